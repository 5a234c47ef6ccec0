// Stand-in for the CIP library's object model (Schneider.CIPLibrary.Communication.Cip.CipModeling):
// CIP objects with their attributes, and the attribute types, each of which knows how many bytes
// its value takes in a reply, so that a Get_Attributes_All reply can be cut into attributes.
using System.Collections.Generic;
using System.Linq;
using Fdt.Communication.Cip.CipTransactionRequest;
using Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes;

namespace Schneider.CIPLibrary.Communication.Cip.CipModeling
{
    public enum CipAttributeType
    {
        ClassAttribute,
        InstanceAttribute,
    }

    public enum CipAttributeAccessRule
    {
        GetOnly,
        SetOnly,
        GetSet,
    }

    public class CipObject
    {
        private List<ServiceCodes> _classGetServices = new List<ServiceCodes>();
        private List<ServiceCodes> _classSetServices = new List<ServiceCodes>();
        private List<ServiceCodes> _instanceGetServices = new List<ServiceCodes>();
        private List<ServiceCodes> _instanceSetServices = new List<ServiceCodes>();

        public CipObject(ushort classCode)
        {
            ClassCode = classCode;
            ClassAttributes = new List<CipAttribute>();
            InstanceAttributes = new List<CipAttribute>();
            StructureOfClassGetAttributesAll = new List<CipAttribute>();
            StructureOfClassSetAttributesAll = new List<CipAttribute>();
            StructureOfInstanceGetAttributesAll = new List<CipAttribute>();
            StructureOfInstanceSetAttributesAll = new List<CipAttribute>();
        }

        public ushort ClassCode { get; private set; }

        public List<CipAttribute> ClassAttributes { get; private set; }

        public List<CipAttribute> InstanceAttributes { get; private set; }

        /// <summary>The attributes of a class Get_Attributes_All reply, in their order.</summary>
        public List<CipAttribute> StructureOfClassGetAttributesAll { get; private set; }

        public List<CipAttribute> StructureOfClassSetAttributesAll { get; private set; }

        /// <summary>The attributes of an instance Get_Attributes_All reply, in their order.</summary>
        public List<CipAttribute> StructureOfInstanceGetAttributesAll { get; private set; }

        public List<CipAttribute> StructureOfInstanceSetAttributesAll { get; private set; }

        public void SetClassGetServices(List<ServiceCodes> services)
        {
            _classGetServices = services;
        }

        public void SetClassSetServices(List<ServiceCodes> services)
        {
            _classSetServices = services;
        }

        public void SetInstanceGetServices(List<ServiceCodes> services)
        {
            _instanceGetServices = services;
        }

        public void SetInstanceSetServices(List<ServiceCodes> services)
        {
            _instanceSetServices = services;
        }
    }
}

namespace Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes
{
    using Schneider.CIPLibrary.Communication.Cip.CipModeling;

    public abstract class CipAttribute
    {
        protected CipAttribute()
        {
        }

        protected CipAttribute(ushort id, CipAttributeType attributeType, CipAttributeAccessRule accessRule)
        {
            Id = id;
            AttributeType = attributeType;
            AccessRule = accessRule;
        }

        public ushort Id { get; private set; }

        public CipAttributeType AttributeType { get; private set; }

        public CipAttributeAccessRule AccessRule { get; private set; }

        /// <summary>How many bytes the value takes that starts at this offset of a reply.</summary>
        public abstract int GetLength(byte[] data, int offset);
    }

    public class CipStructureAttribute : CipAttribute
    {
        private readonly List<CipAttribute> _members;

        public CipStructureAttribute(ushort id, CipAttributeType attributeType, CipAttributeAccessRule accessRule, List<CipAttribute> members)
            : base(id, attributeType, accessRule)
        {
            _members = members;
        }

        public override int GetLength(byte[] data, int offset)
        {
            return _members.Aggregate(0, (length, member) => length + member.GetLength(data, offset + length));
        }
    }

    public class CipArrayAttribute : CipAttribute
    {
        private readonly byte _length;
        private readonly CipAttribute _element;

        public CipArrayAttribute(ushort id, CipAttributeType attributeType, CipAttributeAccessRule accessRule, byte length, CipAttribute element)
            : base(id, attributeType, accessRule)
        {
            _length = length;
            _element = element;
        }

        public override int GetLength(byte[] data, int offset)
        {
            var length = 0;
            for (var i = 0; i < _length; i++)
            {
                length += _element.GetLength(data, offset + length);
            }
            return length;
        }
    }
}

namespace Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes.CipElementaryAttributeTypes
{
    using System;
    using Schneider.CIPLibrary.Communication.Cip.CipModeling;

    /// <summary>An elementary type whose value always takes the same number of bytes.</summary>
    public abstract class CipFixedSizeAttribute : CipAttribute
    {
        private readonly int _size;

        protected CipFixedSizeAttribute(int size)
        {
            _size = size;
        }

        protected CipFixedSizeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule, int size)
            : base(id, type, rule)
        {
            _size = size;
        }

        public override int GetLength(byte[] data, int offset)
        {
            return _size;
        }
    }

    public class CipBoolAttribute : CipFixedSizeAttribute { public CipBoolAttribute() : base(1) { } public CipBoolAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 1) { } }
    public class CipSIntAttribute : CipFixedSizeAttribute { public CipSIntAttribute() : base(1) { } public CipSIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 1) { } }
    public class CipIntAttribute : CipFixedSizeAttribute { public CipIntAttribute() : base(2) { } public CipIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }
    public class CipDIntAttribute : CipFixedSizeAttribute { public CipDIntAttribute() : base(4) { } public CipDIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipLIntAttribute : CipFixedSizeAttribute { public CipLIntAttribute() : base(8) { } public CipLIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 8) { } }
    public class CipUSIntAttribute : CipFixedSizeAttribute { public CipUSIntAttribute() : base(1) { } public CipUSIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 1) { } }
    public class CipUIntAttribute : CipFixedSizeAttribute { public CipUIntAttribute() : base(2) { } public CipUIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }
    public class CipUDIntAttribute : CipFixedSizeAttribute { public CipUDIntAttribute() : base(4) { } public CipUDIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipULIntAttribute : CipFixedSizeAttribute { public CipULIntAttribute() : base(8) { } public CipULIntAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 8) { } }
    public class CipRealAttribute : CipFixedSizeAttribute { public CipRealAttribute() : base(4) { } public CipRealAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipLRealAttribute : CipFixedSizeAttribute { public CipLRealAttribute() : base(8) { } public CipLRealAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 8) { } }
    public class CipITimeAttribute : CipFixedSizeAttribute { public CipITimeAttribute() : base(2) { } public CipITimeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }
    public class CipTimeAttribute : CipFixedSizeAttribute { public CipTimeAttribute() : base(4) { } public CipTimeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipFTimeAttribute : CipFixedSizeAttribute { public CipFTimeAttribute() : base(4) { } public CipFTimeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipLTimeAttribute : CipFixedSizeAttribute { public CipLTimeAttribute() : base(8) { } public CipLTimeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 8) { } }
    public class CipDateAttribute : CipFixedSizeAttribute { public CipDateAttribute() : base(2) { } public CipDateAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }
    public class CipTimeOfDayAttribute : CipFixedSizeAttribute { public CipTimeOfDayAttribute() : base(4) { } public CipTimeOfDayAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipDateAndTimeAttribute : CipFixedSizeAttribute { public CipDateAndTimeAttribute() : base(6) { } public CipDateAndTimeAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 6) { } }
    public class CipByteAttribute : CipFixedSizeAttribute { public CipByteAttribute() : base(1) { } public CipByteAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 1) { } }
    public class CipWordAttribute : CipFixedSizeAttribute { public CipWordAttribute() : base(2) { } public CipWordAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }
    public class CipDWordAttribute : CipFixedSizeAttribute { public CipDWordAttribute() : base(4) { } public CipDWordAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 4) { } }
    public class CipLWordAttribute : CipFixedSizeAttribute { public CipLWordAttribute() : base(8) { } public CipLWordAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 8) { } }
    public class CipEngUnitAttribute : CipFixedSizeAttribute { public CipEngUnitAttribute() : base(2) { } public CipEngUnitAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule, 2) { } }

    /// <summary>STRING: a UINT character count, then one byte a character.</summary>
    public class CipStringAttribute : CipAttribute
    {
        public CipStringAttribute() { }
        public CipStringAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }
        public override int GetLength(byte[] data, int offset) { return 2 + BitConverter.ToUInt16(data, offset); }
    }

    /// <summary>STRING2: a UINT character count, then two bytes a character.</summary>
    public class CipString2Attribute : CipAttribute
    {
        public CipString2Attribute() { }
        public CipString2Attribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }
        public override int GetLength(byte[] data, int offset) { return 2 + 2 * BitConverter.ToUInt16(data, offset); }
    }

    /// <summary>STRINGN: a UINT character size, a UINT character count, then the characters.</summary>
    public class CipStringNAttribute : CipAttribute
    {
        public CipStringNAttribute() { }
        public CipStringNAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }
        public override int GetLength(byte[] data, int offset) { return 4 + BitConverter.ToUInt16(data, offset) * BitConverter.ToUInt16(data, offset + 2); }
    }

    /// <summary>SHORT_STRING: a USINT character count, then one byte a character.</summary>
    public class CipShortStringAttribute : CipAttribute
    {
        public CipShortStringAttribute() { }
        public CipShortStringAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }
        public override int GetLength(byte[] data, int offset) { return 1 + data[offset]; }
    }

    /// <summary>EPATH: a UINT path size in 16-bit words, then the padded path.</summary>
    public class CipEPathAttribute : CipAttribute
    {
        public CipEPathAttribute() { }
        public CipEPathAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }
        public override int GetLength(byte[] data, int offset) { return 2 + 2 * BitConverter.ToUInt16(data, offset); }
    }

    /// <summary>STRINGI: a USINT string count, then per string its language (3 bytes), its string type, its UINT character set and the string.</summary>
    public class CipStringIAttribute : CipAttribute
    {
        public CipStringIAttribute() { }
        public CipStringIAttribute(ushort id, CipAttributeType type, CipAttributeAccessRule rule) : base(id, type, rule) { }

        public override int GetLength(byte[] data, int offset)
        {
            var position = offset + 1;
            for (var i = 0; i < data[offset]; i++)
            {
                CipAttribute text;
                switch (data[position + 3])
                {
                    case 0xD0: text = new CipStringAttribute(); break;
                    case 0xD5: text = new CipString2Attribute(); break;
                    case 0xD9: text = new CipStringNAttribute(); break;
                    default: text = new CipShortStringAttribute(); break;
                }
                position += 6;
                position += text.GetLength(data, position);
            }
            return position - offset;
        }
    }
}
