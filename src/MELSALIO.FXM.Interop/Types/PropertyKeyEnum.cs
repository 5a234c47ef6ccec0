using MmSoftware.DtmManager.Utilities;

namespace MELSALIO.FXM.Interop.Types
{
    /// <summary>
    /// The keys of the parameter properties that the UI reads
    /// </summary>
    public enum PropertyKeyEnum : ushort
    {
        Value = PropertySpec.Value,
        Caption = PropertySpec.Caption,
        Unit = PropertySpec.Unit,
        Insecure = PropertySpec.Insecure,
        /// <summary>The parameter's type, held in its description</summary>
        ParameterType = PropertySpec.Description,
        DisplayFormat = PropertySpec.Format,
    }
}
