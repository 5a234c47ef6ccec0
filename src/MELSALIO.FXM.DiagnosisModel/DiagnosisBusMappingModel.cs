/*
 * Keeps the mappings between diagnosis parameters and CIP attributes for one bus model. Each typed
 * Add…ParameterMapping method wraps the given attribute mappings in a CipParameterMapping<T> built
 * with a to-converter and from-converter from CipBusMappingConverter. It then hands that mapping
 * to AddParameterMapping, which appends it to the inherited ParameterMappings collection;
 * RemoveParameterMapping takes the first entry with a given id back out. A separate private list
 * of DynamicBusMappingInfo records, filled through AddDynamicBusMappingInfo, is searched by
 * parameter id in GetDynamicAttributeMappingInfo. CreateNoArgumentAttribute turns a data type name
 * into a new CIP attribute object built with no constructor arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Schneider.CIPLibrary.Communication.Cip;
using Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes;
using Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes.CipElementaryAttributeTypes;
using Schneider.CIPLibrary.Communication.Cip.EipBusMapping;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;
using Schneider.CIPLibrary.Communication.Cip.Util;
using MELSALIO.FXM.DiagnosisModel.Model;

namespace MELSALIO.FXM.DiagnosisModel
{
    public class DiagnosisBusMappingModel : EipBusMappingModel
    {
        /// <summary>
        /// Entries stay in insertion order and AddDynamicBusMappingInfo never checks for
        /// duplicates, so when a ParameterId repeats the lookup below only ever sees the first one
        /// added.
        /// </summary>
        private readonly List<DynamicBusMappingInfo> _dynamicBusMappingList = new List<DynamicBusMappingInfo>();

        /// <summary>
        /// Left empty: the mappings this model holds come in through the Add methods below rather
        /// than being set up here.
        /// </summary>
        public override void SetupBusMapping()
        {
        }
        public void AddDynamicBusMappingInfo(DynamicBusMappingInfo busMappingInfo)
        {
            _dynamicBusMappingList.Add(busMappingInfo);
        }

        public List<CipAttributeMapping> GetDynamicAttributeMappingInfo(String parameterId)
        {
            // Scans in insertion order and returns the CipAttributeMappingList of the first entry
            // whose ParameterId matches. That is the stored list instance itself, so changes made
            // by the caller show up in later lookups. With no match, FirstOrDefault yields null,
            // so callers must handle a null result.
            return _dynamicBusMappingList.Where(dynamicBusMappingInfo => dynamicBusMappingInfo.ParameterId == parameterId).Select(dynamicBusMappingInfo => dynamicBusMappingInfo.CipAttributeMappingList).FirstOrDefault();
        }

        public void AddParameterMapping(CipParameterMappingBase parameterMapping)
        {
            // No check is made for an existing mapping with the same ParameterId, so adding one id
            // twice leaves both entries in ParameterMappings.
            ParameterMappings.Add(parameterMapping);
        }

        public void RemoveParameterMapping(String parameterId)
        {
            // Removes at most one mapping, the first whose ParameterId equals parameterId; an
            // unknown id leaves the collection unchanged. The break ends the foreach right after
            // Remove, so the loop does not go on enumerating a collection it has just changed.
            foreach (CipParameterMappingBase parameterMapping in ParameterMappings)
            {
                if (parameterMapping.ParameterId == parameterId)
                { ParameterMappings.Remove(parameterMapping); break; }
            }
        }

        public void AddString16ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // Like the other typed Add methods, this pairs one to-converter with one
            // from-converter for a single value type. It copies the given attribute mappings into
            // the new mapping in their enumeration order and registers it only after that, so the
            // mapping is complete when it enters ParameterMappings.
            CipParameterMapping<string> string16ParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToString16),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromString16));

            string16ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(string16ParameterMapping);
        }


        public void AddShortVersionParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // Same pattern as the String16 mapping, with the ShortVersion converter pair; the
            // parameter value is handled as a string.
            CipParameterMapping<string> shortVersionParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToShortVersion),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromShortVersion));

            shortVersionParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(shortVersionParameterMapping);
        }

        public void AddLongVersionParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // Uses the LongVersion converter pair; the parameter value is again a string.
            CipParameterMapping<string> longVersionParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToLongVersion),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromLongVersion));

            longVersionParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(longVersionParameterMapping);
        }

        public void AddIpV4AddressParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // String-valued mapping through the IpV4Address converter pair.
            CipParameterMapping<string> ipV4AdrParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToIpV4Address),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromIpV4Address));

            ipV4AdrParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(ipV4AdrParameterMapping);
        }

        public void AddMacAddressParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // String-valued mapping through the MacAddress converter pair in both directions.
            CipParameterMapping<string> macAddressParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToMacAddress),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromMacAddress));

            macAddressParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(macAddressParameterMapping);
        }

        public void AddCxmMacAddressParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // Differs from AddMacAddressParameterMapping only in its to-direction converter.
            CipParameterMapping<string> macAddressParameterMapping = new CipParameterMapping<string>(parameterId,
                new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToCxmMacAddress),
                new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromMacAddress));//CxmMac address do not require special ConvertFromMacAddress function
            macAddressParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(macAddressParameterMapping);
        }

        public void AddSByteParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // The signed integer methods from here through AddInt64ParameterMapping each pick the
            // converter pair named for their width. T is set to the matching C# type: sbyte,
            // short, int or long.
            CipParameterMapping<sbyte> sbyteParameterMapping = new CipParameterMapping<sbyte>(parameterId,
                new ConvertToTargetType<sbyte>(CipBusMappingConverter.ConvertToSByte),
                new ConvertFromTargetType<sbyte>(CipBusMappingConverter.ConvertFromSByte));

            sbyteParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(sbyteParameterMapping);
        }

        public void AddInt16ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<short> int16ParameterMapping = new CipParameterMapping<short>(parameterId,
                new ConvertToTargetType<short>(CipBusMappingConverter.ConvertToInt16),
                new ConvertFromTargetType<short>(CipBusMappingConverter.ConvertFromInt16));

            int16ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(int16ParameterMapping);
        }

        public void AddInt32ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<int> int32ParameterMapping = new CipParameterMapping<int>(parameterId,
                new ConvertToTargetType<int>(CipBusMappingConverter.ConvertToInt32),
                new ConvertFromTargetType<int>(CipBusMappingConverter.ConvertFromInt32));

            int32ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(int32ParameterMapping);
        }

        public void AddInt64ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<long> int64ParameterMapping = new CipParameterMapping<long>(parameterId,
                new ConvertToTargetType<long>(CipBusMappingConverter.ConvertToInt64),
                new ConvertFromTargetType<long>(CipBusMappingConverter.ConvertFromInt64));

            int64ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(int64ParameterMapping);
        }

        public void AddByteParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // The unsigned counterparts follow in the same order: byte, ushort, uint, ulong.
            CipParameterMapping<byte> byteParameterMapping = new CipParameterMapping<byte>(parameterId,
                new ConvertToTargetType<byte>(CipBusMappingConverter.ConvertToByte),
                new ConvertFromTargetType<byte>(CipBusMappingConverter.ConvertFromByte));

            byteParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(byteParameterMapping);
        }

        public void AddUInt16ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<ushort> uint16ParameterMapping = new CipParameterMapping<ushort>(parameterId,
                new ConvertToTargetType<ushort>(CipBusMappingConverter.ConvertToUInt16),
                new ConvertFromTargetType<ushort>(CipBusMappingConverter.ConvertFromUInt16));

            uint16ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(uint16ParameterMapping);
        }

        public void AddUInt32ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<uint> uint32ParameterMapping = new CipParameterMapping<uint>(parameterId,
                new ConvertToTargetType<uint>(CipBusMappingConverter.ConvertToUInt32),
                new ConvertFromTargetType<uint>(CipBusMappingConverter.ConvertFromUInt32));

            uint32ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(uint32ParameterMapping);
        }

        public void AddUInt64ParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<ulong> uint64ParameterMapping = new CipParameterMapping<ulong>(parameterId,
                new ConvertToTargetType<ulong>(CipBusMappingConverter.ConvertToUInt64),
                new ConvertFromTargetType<ulong>(CipBusMappingConverter.ConvertFromUInt64));

            uint64ParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(uint64ParameterMapping);
        }

        public void AddSingleParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // Floating point: float for the Single converters here, and double in the next method.
            CipParameterMapping<float> floatParameterMapping = new CipParameterMapping<float>(parameterId,
                new ConvertToTargetType<float>(CipBusMappingConverter.ConvertToSingle),
                new ConvertFromTargetType<float>(CipBusMappingConverter.ConvertFromSingle));

            floatParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(floatParameterMapping);
        }

        public void AddDoubleParameterMapping(String parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            CipParameterMapping<double> doubleParameterMapping = new CipParameterMapping<double>(parameterId,
                new ConvertToTargetType<double>(CipBusMappingConverter.ConvertToDouble),
                new ConvertFromTargetType<double>(CipBusMappingConverter.ConvertFromDouble));

            doubleParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(doubleParameterMapping);
        }

        /// <summary>
        /// Returns a fresh attribute object for a CIP elementary type name, built with no
        /// constructor arguments.
        /// </summary>
        public CipAttribute CreateNoArgumentAttribute(string attributeDataType)
        {
            // Upper-casing makes the match case-insensitive, so "dint" and "Dint" both give
            // CipDIntAttribute. A null name throws a NullReferenceException here, before the
            // switch is reached.
            attributeDataType = attributeDataType.ToUpper();
            switch (attributeDataType)
            {
                case "BOOL":
                    {
                        return new CipBoolAttribute();
                    }
                case "SINT":
                    {
                        return new CipSIntAttribute();
                    }
                case "INT":
                    {
                        return new CipIntAttribute();
                    }
                case "DINT":
                    {
                        return new CipDIntAttribute();
                    }
                case "LINT":
                    {
                        return new CipLIntAttribute();
                    }
                case "USINT":
                    {
                        return new CipUSIntAttribute();
                    }
                case "UINT":
                    {
                        return new CipUIntAttribute();
                    }
                case "UDINT":
                    {
                        return new CipUDIntAttribute();
                    }
                case "ULINT":
                    {
                        return new CipULIntAttribute();
                    }
                case "REAL":
                    {
                        return new CipRealAttribute();
                    }
                case "LREAL":
                    {
                        return new CipLRealAttribute();
                    }
                case "ITIME":
                    {
                        return new CipITimeAttribute();
                    }
                case "TIME":
                    {
                        return new CipTimeAttribute();
                    }
                case "FTIME":
                    {
                        return new CipFTimeAttribute();
                    }
                case "LTIME":
                    {
                        return new CipLTimeAttribute();
                    }
                case "DATE":
                    {
                        return new CipDateAttribute();
                    }
                // Abbreviated names are matched as written: TOD gives CipTimeOfDayAttribute and DT
                // gives CipDateAndTimeAttribute.
                case "TOD":
                    {
                        return new CipTimeOfDayAttribute();
                    }
                case "DT":
                    {
                        return new CipDateAndTimeAttribute();
                    }
                case "STRING":
                    {
                        return new CipStringAttribute();
                    }
                case "STRING2":
                    {
                        return new CipString2Attribute();
                    }
                case "STRINGN":
                    {
                        return new CipStringNAttribute();

                    }
                case "SHORT_STRING":
                    {
                        return new CipShortStringAttribute();
                    }
                case "STRINGI":
                    {
                        return new CipStringIAttribute();
                    }
                case "BYTE":
                    {
                        return new CipByteAttribute();
                    }
                case "WORD":
                    {
                        return new CipWordAttribute();
                    }
                case "DWORD":
                    {
                        return new CipDWordAttribute();
                    }
                case "LWORD":
                    {
                        return new CipLWordAttribute();
                    }
                case "EPATH":
                    {
                        return new CipEPathAttribute();
                    }
                case "ENGUNIT":
                    {
                        return new CipEngUnitAttribute();
                    }
                // Any name not listed, such as a misspelling like "UNIT", falls back to
                // CipUIntAttribute. The caller gets no error for an unknown name.
                default:
                    return new CipUIntAttribute();
            }
        }
        #region add through parameter type
        internal void AddPercentUintParameterMapping(string parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // The parameter side is a float passed through the PercentUInt16 converter pair. The
            // method is internal, so only code in this assembly can call it.
            CipParameterMapping<float> percentUintParameterMapping = new CipParameterMapping<float>(parameterId,
               new ConvertToTargetType<float>(CipBusMappingConverter.ConvertToPercentUInt16),
               new ConvertFromTargetType<float>(CipBusMappingConverter.ConvertFromPercentUInt16));

            percentUintParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(percentUintParameterMapping);
        }
        #endregion

        #region add through parameter characteristic
        public void AddFwVersionParameterMapping(string parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            // String-valued mapping through the FwVersion converter pair, registered the same way
            // as the typed methods above.
            CipParameterMapping<string> fwVersionParameterMapping = new CipParameterMapping<string>(parameterId,
               new ConvertToTargetType<string>(CipBusMappingConverter.ConvertToFwVersion),
               new ConvertFromTargetType<string>(CipBusMappingConverter.ConvertFromFwVersion));

            fwVersionParameterMapping.AttributeMappings.AddRange(cipAttributeMappingList);
            AddParameterMapping(fwVersionParameterMapping);
        }
        #endregion
    }
}
