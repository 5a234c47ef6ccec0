namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// The actions that a control of the UI triggers
    /// </summary>
    public enum UiAction : byte
    {
        /// <summary>Reset of the module's counters</summary>
        Action3 = 3,
    }
}
