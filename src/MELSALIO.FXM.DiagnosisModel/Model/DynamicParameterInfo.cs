using MmSoftware.DtmManager.Globalization;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    /// <summary>
    /// One parameter of a DynamicParameterGroup. DefaultValue is held as a string whatever the
    /// ParameterType.
    /// </summary>
    public class DynamicParameterInfo
    {
        // this variable name and value is input into the parameter model xml file
        public string ParameterType { get; set; }
        public string ParameterId { get; set; }
        public ResourceToken LabelResourceKey { get; set; }
        public string DefaultValue { get; set; }
        public ResourceToken UnitResourceKey { get; set; }
        public bool Editable { get; set; }
        public bool Readable { get; set; }
        public bool Writable { get; set; }
        public bool Insecure { get; set; }

        public bool IsDynamic { get; set; }
    }
}
