/*
 * Pairs a parameter id with its CIP attribute mappings; DiagnosisBusMappingModel stores these and
 * looks them up by ParameterId.
 */
using System;
using System.Collections.Generic;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class DynamicBusMappingInfo
    {
        public String ParameterId { get; set; }
        public List<CipAttributeMapping> CipAttributeMappingList { get; set; }
    }
}
