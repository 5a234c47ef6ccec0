// Stand-in for the FXM module itself: a plain device, not a model of its firmware. It holds CIP
// attribute values loaded from a small text file and answers explicit messages on them through FDT's
// channel: Get_Attribute_Single, Get_Attributes_All (the instance's attributes in attribute order) and
// Get_And_Clear (the value, then zero); anything it does not hold gets an error reply.
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.Cip;
using Fdt.Communication.Cip;
using Fdt.Communication.Cip.CipTransactionRequest;

namespace DeviceStandIn
{
    public class FxmDevice : ICipChannel
    {
        private const byte GetAndClearServiceCode = 0x4C;
        private const byte PathDestinationUnknown = 0x05;
        private const byte ServiceNotSupported = 0x08;
        private const byte AttributeNotSupported = 0x14;

        private readonly SortedDictionary<(ushort Class, ushort Instance, ushort Attribute), byte[]> _attributes =
            new SortedDictionary<(ushort, ushort, ushort), byte[]>();

        /// <summary>
        /// Loads attribute values, one a line: class, instance and attribute, then the value's bytes,
        /// all in hex ("0301 1 0C 02"); '#' starts a comment. A line for an attribute already held replaces its value.
        /// </summary>
        public void Load(IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                var fields = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                {
                    continue;
                }
                var key = (Convert.ToUInt16(fields[0], 16), Convert.ToUInt16(fields[1], 16), Convert.ToUInt16(fields[2], 16));
                lock (_attributes)
                {
                    _attributes[key] = Convert.FromHexString(string.Concat(fields.Skip(3)));
                }
            }
        }

        public CipTransactionResponse SendRequest(CipTransactionRequest request)
        {
            var address = request.Address.OId;
            var key = (address.Class, address.Instance, address.Attribute);
            lock (_attributes)
            {
                var instance = _attributes.Where(a => a.Key.Class == address.Class && a.Key.Instance == address.Instance).ToList();
                if (instance.Count == 0)
                {
                    return new CipTransactionResponse(PathDestinationUnknown, new byte[0]);
                }
                switch (request.ServiceCode)
                {
                    case (byte)ServiceCodes.GetAttributesAll:
                        return new CipTransactionResponse(0, instance.SelectMany(a => a.Value).ToArray());
                    case (byte)ServiceCodes.GetAttributeSingle:
                    case GetAndClearServiceCode:
                        byte[] value;
                        if (!_attributes.TryGetValue(key, out value))
                        {
                            return new CipTransactionResponse(AttributeNotSupported, new byte[0]);
                        }
                        if (request.ServiceCode == GetAndClearServiceCode)
                        {
                            _attributes[key] = new byte[value.Length];
                        }
                        return new CipTransactionResponse(0, value);
                    default:
                        return new CipTransactionResponse(ServiceNotSupported, new byte[0]);
                }
            }
        }
    }
}
