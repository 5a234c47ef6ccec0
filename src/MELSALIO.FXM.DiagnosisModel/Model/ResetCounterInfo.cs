/*
 * Holds a counter id with a CIP class code, an attribute id and a dynamic flag.
 */
using System;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class ResetCounterInfo
    {
        public String CounterId { get; set; }
        public UInt16 ClassCode { get; set; }
        public UInt16 AttributeId { get; set; }
        public Boolean IsDynamic { get; set; }
        
    }

}
