/*
 * Maps byte values to caption resource tokens for an enumeration parameter.
 */
using System.Collections.Generic;
using MmSoftware.DtmManager.Globalization;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class ByteEnumerationParameterInformation : IEnumerationInformation
    {
        private readonly Dictionary<byte, ResourceToken> _entries = new Dictionary<byte, ResourceToken>();

        public void AddEntry(byte value, ResourceToken captionResourceToken)
        {
            // Dictionary.Add throws if the value was already added.
            _entries.Add(value, captionResourceToken);
        }

        public ResourceToken GetCaptionResourceToken(byte value)
        {
            // An unregistered value throws KeyNotFoundException.
            return _entries[value];
        }
    }
}
