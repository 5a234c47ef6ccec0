// Stand-in for FDT's CIP types (Fdt.Cip, Fdt.Communication.Cip): CIP object addresses, the explicit
// message request and its reply, the CIP service codes, and the channel through which a DTM talks
// to its device. Only the members that the diagnosis model calls.
namespace Fdt.Cip
{
    public class ObjectId
    {
        public ObjectId(ushort classCode, ushort instance) : this(classCode, instance, 0)
        {
        }

        public ObjectId(ushort classCode, ushort instance, ushort attribute)
        {
            Class = classCode;
            Instance = instance;
            Attribute = attribute;
        }

        public ushort Class { get; private set; }

        public ushort Instance { get; private set; }

        /// <summary>The attribute; 0 addresses the whole instance.</summary>
        public ushort Attribute { get; private set; }
    }

    public class ObjectAddress
    {
        public ObjectAddress(ObjectId objectId)
        {
            OId = objectId;
        }

        public ObjectId OId { get; private set; }
    }

    /// <summary>An explicit message: a service at an object address, with its request data.</summary>
    public class CipTransactionRequest
    {
        public CipTransactionRequest(string transactionId, byte serviceCode, ObjectAddress address)
        {
            TransactionId = transactionId;
            ServiceCode = serviceCode;
            Address = address;
            TransactionData = new byte[0];
        }

        public string TransactionId { get; private set; }

        public byte ServiceCode { get; private set; }

        public ObjectAddress Address { get; private set; }

        public byte[] TransactionData { get; set; }
    }

    /// <summary>The reply to an explicit message: the CIP general status (0: success) and the reply data.</summary>
    public class CipTransactionResponse
    {
        public CipTransactionResponse(byte generalStatus, byte[] responseData)
        {
            GeneralStatus = generalStatus;
            ResponseData = responseData;
        }

        public byte GeneralStatus { get; private set; }

        public byte[] ResponseData { get; private set; }
    }
}

namespace Fdt.Communication.Cip.CipTransactionRequest
{
    public enum ServiceCodes : byte
    {
        GetAttributesAll = 0x01,
        SetAttributesAll = 0x02,
        GetAttributeList = 0x03,
        SetAttributeList = 0x04,
        GetAttributeSingle = 0x0E,
        SetAttributeSingle = 0x10,
    }
}

namespace Fdt.Communication.Cip
{
    /// <summary>The channel to the device: sends an explicit message and gives its reply, or null when the device does not answer.</summary>
    public interface ICipChannel
    {
        Fdt.Cip.CipTransactionResponse SendRequest(Fdt.Cip.CipTransactionRequest request);
    }
}
