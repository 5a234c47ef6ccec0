using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fdt.Cip;
using Fdt.Communication.Cip;
using Fdt.Communication.Cip.CipTransactionRequest;
using MmSoftware.DtmManager.Parameter.Interfaces.Base;
using MmSoftware.DtmManager.Utilities;
using Schneider.CIPLibrary.Communication;
using Schneider.CIPLibrary.Communication.Cip.CipModeling;
using Schneider.CIPLibrary.Communication.Cip.CipOnlineParameter;
using Schneider.CIPLibrary.Communication.Cip.EipBusMapping;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;
using MELSALIO.FXM.Exceptions;

namespace MELSALIO.FXM.CipCommunication
{
    /// <summary>
    /// Reads parameters from the device, and sends explicit messages to it, over the DTM's CIP channel
    /// </summary>
    public class CipCommunicationHandler
    {
        private readonly ICipChannel _channel;

        public CipCommunicationHandler(ICipChannel channel)
        {
            _channel = channel;
        }

        /// <summary>
        /// Reads the parameters of these ids from the attributes they are mapped to, stores their values, now secure,
        /// then calls back with the callback object. Throws when the device does not answer a request.
        /// </summary>
        public void ReadParameters(CipOnlineParameterModel parameterModel, EipBusMappingModel busMappingModel, IEnumerable<string> parameterIds,
            Action<ParameterAccessResult, object> callback, object callbackObject)
        {
            var result = ParameterAccessResult.Success;
            var replies = new Dictionary<Tuple<ServiceCodes, ushort, ushort, ushort>, byte[]>();
            foreach (var parameterId in parameterIds.ToList())
            {
                var parameter = parameterModel.ParameterAccess.GetParameter(parameterId);
                var parameterMapping = busMappingModel.ParameterMappings.FirstOrDefault(mapping => mapping.ParameterId == parameterId);
                if (parameter == null || parameterMapping == null)
                {
                    result = ParameterAccessResult.Failed;
                    continue;
                }

                var data = parameterMapping.AttributeMappings.SelectMany(mapping => ReadAttribute(mapping, replies)).ToArray();
                parameter.SetProperty(PropertySpec.Value, parameterMapping.ConvertToValue(data));
                ((IOnlineProperties)parameter).IsInsecure = false;
            }
            callback(result, callbackObject);
        }

        public void SendExplicitMessage(CipTransactionRequest request)
        {
            Send(request);
        }

        /// <summary>
        /// Reads an attribute with the first service its mapping lists, then cuts the reply to the mapped bits.
        /// A request already answered in this read is not sent again.
        /// </summary>
        private byte[] ReadAttribute(CipAttributeMapping attributeMapping, Dictionary<Tuple<ServiceCodes, ushort, ushort, ushort>, byte[]> replies)
        {
            var service = attributeMapping.CipGetServices.First();
            var objectId = attributeMapping.Address.OId;
            var getAll = service == ServiceCodes.GetAttributesAll;
            var address = new ObjectAddress(getAll
                ? new ObjectId(objectId.Class, objectId.Instance)
                : new ObjectId(objectId.Class, objectId.Instance, attributeMapping.AttributeId));

            var key = Tuple.Create(service, address.OId.Class, address.OId.Instance, address.OId.Attribute);
            byte[] data;
            if (!replies.TryGetValue(key, out data))
            {
                data = Send(new CipTransactionRequest(Guid.NewGuid().ToString(), (byte)service, address));
                replies[key] = data;
            }
            if (getAll)
            {
                data = CutAttribute(data, attributeMapping);
            }
            return CutBits(data, attributeMapping.BitPosition, attributeMapping.BitLength);
        }

        /// <summary>
        /// Cuts a Get_Attributes_All reply to the mapped attribute, by the structure of the reply that its CIP object gives
        /// </summary>
        private static byte[] CutAttribute(byte[] reply, CipAttributeMapping attributeMapping)
        {
            var cipObject = attributeMapping.GetCipObject();
            var structure = attributeMapping.AttributeType == CipAttributeType.ClassAttribute
                ? cipObject.StructureOfClassGetAttributesAll
                : cipObject.StructureOfInstanceGetAttributesAll;

            var offset = 0;
            foreach (var attribute in structure)
            {
                var length = attribute.GetLength(reply, offset);
                if (attribute.Id == attributeMapping.AttributeId)
                {
                    return new ArraySegment<byte>(reply, offset, length).ToArray();
                }
                offset += length;
            }
            throw new FxmException(string.Format("Attribute {0} is not part of the Get_Attributes_All reply of class 0x{1:X4}",
                attributeMapping.AttributeId, cipObject.ClassCode), null);
        }

        /// <summary>
        /// Gets the bits from that position on, least significant first; a bit length of -1 takes all the data
        /// </summary>
        private static byte[] CutBits(byte[] data, int bitPosition, int bitLength)
        {
            if (bitLength < 0)
            {
                return data;
            }
            var bits = new BitArray(data);
            var result = new byte[(bitLength + 7) / 8];
            for (var i = 0; i < bitLength; i++)
            {
                if (bits[bitPosition + i])
                {
                    result[i / 8] |= (byte)(1 << (i % 8));
                }
            }
            return result;
        }

        private byte[] Send(CipTransactionRequest request)
        {
            var response = _channel.SendRequest(request);
            var objectId = request.Address.OId;
            if (response == null || response.GeneralStatus != 0)
            {
                throw new FxmException(string.Format("Service 0x{0:X2} at class 0x{1:X4}, instance {2}, attribute {3}: {4}",
                    request.ServiceCode, objectId.Class, objectId.Instance, objectId.Attribute,
                    response == null ? "the device does not answer" : string.Format("general status 0x{0:X2}", response.GeneralStatus)), null);
            }
            return response.ResponseData;
        }
    }
}
