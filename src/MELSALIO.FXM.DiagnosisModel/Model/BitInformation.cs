/*
 * Describes one bit position of a bit-enumeration parameter: a caption token plus a table from bit
 * value to caption token. AddEntry throws on a value already added, and GetCaptionResourceToken
 * throws KeyNotFoundException for a value never added.
 */
using System.Collections.Generic;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class BitInformation
    {
        public byte Position { get; set; }

        public MmSoftware.DtmManager.Globalization.ResourceToken CaptionResourceToken { get; set; }
        
        private readonly Dictionary<byte, MmSoftware.DtmManager.Globalization.ResourceToken>
            _entries = new Dictionary<byte, MmSoftware.DtmManager.Globalization.ResourceToken>();

        public void AddEntry(byte value, MmSoftware.DtmManager.Globalization.ResourceToken captionResourceToken)
        {
            _entries.Add(value, captionResourceToken);
        }

        public MmSoftware.DtmManager.Globalization.ResourceToken GetCaptionResourceToken(byte value)
        {
            return _entries[value];
        }
    }
}
