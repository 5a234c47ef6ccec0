/*
 * Collects BitInformation entries for one bit-enumeration parameter. GetBitInformationList returns
 * the stored list itself, not a copy, so a caller's changes to it alter this object.
 */
using System.Collections.Generic;
using MmSoftware.DtmManager.Globalization;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class BitEnumerationParameterInformation
    {
        private readonly List<BitInformation>
            _bitInformations = new List<BitInformation>();

        public List<BitInformation> GetBitInformationList()
        {
            return _bitInformations;
        }

        public void AddBitInformation(BitInformation bitInformation)
        {
            _bitInformations.Add(bitInformation);
        }

    }
}
