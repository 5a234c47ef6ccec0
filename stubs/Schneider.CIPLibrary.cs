// Stand-in for the CIP library (Schneider.CIPLibrary.Communication): the online parameter model and
// its typed parameters, the bus mapping of parameters to CIP attributes, and the result of a read.
// Only the members that the diagnosis model calls.
using System.Collections.Generic;
using Fdt.Cip;
using Fdt.Communication.Cip.CipTransactionRequest;
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter;
using MmSoftware.DtmManager.Parameter.Interfaces.Base;
using MmSoftware.DtmManager.Parameter.Types;
using MmSoftware.DtmManager.Utilities;
using Schneider.CIPLibrary.Communication.Cip.CipModeling;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;

namespace Schneider.CIPLibrary.Communication
{
    /// <summary>How a read of parameters ended: Failed where an id had no parameter or no mapping.</summary>
    public enum ParameterAccessResult
    {
        Success,
        Failed,
    }
}

namespace Schneider.CIPLibrary.Communication.Cip
{
    /// <summary>Turns the bytes of a reply into the parameter's value.</summary>
    public delegate T ConvertToTargetType<T>(byte[] data);

    /// <summary>Turns the parameter's value into the bytes of a request.</summary>
    public delegate byte[] ConvertFromTargetType<T>(T value);
}

namespace Schneider.CIPLibrary.Communication.Cip.CipOnlineParameter
{
    /// <summary>An online parameter: a value of its own CLR type, read from the device, insecure until read.</summary>
    public class OnlineParameter<T> : ParameterCore, IOnlineProperties
    {
        public T DefaultValue
        {
            get { return GetProperty<T>(PropertySpec.DefaultValue); }
            set { SetProperty(PropertySpec.DefaultValue, value); }
        }

        public T MaximumValue { get; set; }

        public T MinimumValue { get; set; }

        public bool IsInsecure
        {
            get { return GetProperty<bool>(PropertySpec.Insecure); }
            set { SetProperty(PropertySpec.Insecure, value); }
        }
    }

    public class ByteOnlineParameter : OnlineParameter<byte> { }
    public class SByteOnlineParameter : OnlineParameter<sbyte> { }
    public class ShortOnlineParameter : OnlineParameter<short> { }
    public class UShortOnlineParameter : OnlineParameter<ushort> { }
    public class IntOnlineParameter : OnlineParameter<int> { }
    public class UIntOnlineParameter : OnlineParameter<uint> { }
    public class LongOnlineParameter : OnlineParameter<long> { }
    public class ULongOnlineParameter : OnlineParameter<ulong> { }
    public class FloatOnlineParameter : OnlineParameter<float> { }
    public class DoubleOnlineParameter : OnlineParameter<double> { }
    public class StringOnlineParameter : OnlineParameter<string> { }

    public class CipOnlineParameterModel : ParameterModelBase
    {
        public ByteOnlineParameter AddByteParameter(string id, ResourceToken label, byte value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<ByteOnlineParameter, byte>(id, label, value, byte.MinValue, byte.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public IntOnlineParameter AddIntParameter(string id, ResourceToken label, int value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<IntOnlineParameter, int>(id, label, value, int.MinValue, int.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public UIntOnlineParameter AddUIntParameter(string id, ResourceToken label, uint value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<UIntOnlineParameter, uint>(id, label, value, uint.MinValue, uint.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public LongOnlineParameter AddLongParameter(string id, ResourceToken label, long value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<LongOnlineParameter, long>(id, label, value, long.MinValue, long.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public ULongOnlineParameter AddULongParameter(string id, ResourceToken label, ulong value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<ULongOnlineParameter, ulong>(id, label, value, ulong.MinValue, ulong.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public FloatOnlineParameter AddFloatParameter(string id, ResourceToken label, float value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<FloatOnlineParameter, float>(id, label, value, float.MinValue, float.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public DoubleOnlineParameter AddDoubleParameter(string id, ResourceToken label, double value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<DoubleOnlineParameter, double>(id, label, value, double.MinValue, double.MaxValue, unit, editable, readable, writable, insecure, isDynamic);
        }

        public StringOnlineParameter AddStringParameter(string id, ResourceToken label, string value, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            return Add<StringOnlineParameter, string>(id, label, value, null, null, unit, editable, readable, writable, insecure, isDynamic);
        }

        /// <summary>
        /// Sets the caption, unit and insecure state of a parameter. Whether it may be edited, read or
        /// written, and whether it is dynamic, is not modelled here: nothing writes to the device.
        /// </summary>
        protected void SetBaseProperties(ParameterCore parameter, ResourceToken label, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
        {
            parameter.SetProperty(PropertySpec.Caption, label);
            parameter.SetProperty(PropertySpec.Unit, unit);
            parameter.SetProperty(PropertySpec.Insecure, insecure);
        }

        private TParameter Add<TParameter, T>(string id, ResourceToken label, T value, T minimum, T maximum, ResourceToken unit, bool editable, bool readable, bool writable, bool insecure, bool isDynamic)
            where TParameter : OnlineParameter<T>, new()
        {
            var parameter = AddParameter<TParameter>(id);
            parameter.DefaultValue = value;
            parameter.MinimumValue = minimum;
            parameter.MaximumValue = maximum;
            SetBaseProperties(parameter, label, unit, editable, readable, writable, insecure, isDynamic);
            return parameter;
        }
    }
}

namespace Schneider.CIPLibrary.Communication.Cip.ParameterMapping
{
    using Schneider.CIPLibrary.Communication.Cip;

    /// <summary>Where a parameter's value, or a part of it, stands on the device, and the services that read and write it.</summary>
    public class CipAttributeMapping
    {
        private readonly CipObject _cipObject;

        public CipAttributeMapping(ushort attributeId, CipObject cipObject, CipAttributeType attributeType, ObjectAddress address,
            IList<ServiceCodes> getServices, IList<ServiceCodes> setServices, int bitPosition, int bitLength)
        {
            AttributeId = attributeId;
            _cipObject = cipObject;
            AttributeType = attributeType;
            Address = address;
            CipGetServices = getServices;
            CipSetServices = setServices;
            BitPosition = bitPosition;
            BitLength = bitLength;
        }

        public ushort AttributeId { get; private set; }

        public CipAttributeType AttributeType { get; private set; }

        public ObjectAddress Address { get; private set; }

        public IList<ServiceCodes> CipGetServices { get; private set; }

        public IList<ServiceCodes> CipSetServices { get; private set; }

        public int BitPosition { get; private set; }

        /// <summary>How many bits of the attribute the parameter takes; -1: all of it.</summary>
        public int BitLength { get; private set; }

        public CipObject GetCipObject()
        {
            return _cipObject;
        }
    }

    public abstract class CipParameterMappingBase
    {
        protected CipParameterMappingBase(string parameterId)
        {
            ParameterId = parameterId;
            AttributeMappings = new List<CipAttributeMapping>();
        }

        public string ParameterId { get; private set; }

        /// <summary>The attributes that hold the value, in the order their bytes are joined.</summary>
        public List<CipAttributeMapping> AttributeMappings { get; private set; }

        /// <summary>The value that the bytes read from the device give.</summary>
        public abstract object ConvertToValue(byte[] data);
    }

    public class CipParameterMapping<T> : CipParameterMappingBase
    {
        private readonly ConvertToTargetType<T> _convertToTargetType;
        private readonly ConvertFromTargetType<T> _convertFromTargetType;

        public CipParameterMapping(string parameterId, ConvertToTargetType<T> convertToTargetType, ConvertFromTargetType<T> convertFromTargetType)
            : base(parameterId)
        {
            _convertToTargetType = convertToTargetType;
            _convertFromTargetType = convertFromTargetType;
        }

        public override object ConvertToValue(byte[] data)
        {
            return _convertToTargetType(data);
        }
    }
}

namespace Schneider.CIPLibrary.Communication.Cip.EipBusMapping
{
    using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;

    /// <summary>The mappings of a model's parameters to the attributes of the device.</summary>
    public abstract class EipBusMappingModel
    {
        protected EipBusMappingModel()
        {
            ParameterMappings = new List<CipParameterMappingBase>();
            SetupBusMapping();
        }

        public List<CipParameterMappingBase> ParameterMappings { get; private set; }

        public abstract void SetupBusMapping();
    }
}
