namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// Gives information on the running DTM; handed in by the DTM
    /// </summary>
    public interface IDtmInfoProvider
    {
        /// <summary>The name of the role of the user who works with the DTM</summary>
        string UserRoleName { get; }
    }
}
