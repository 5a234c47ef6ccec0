namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// Gives data of the module's configuration; handed in by the DTM
    /// </summary>
    public interface IConfigurationDataProvider
    {
        /// <summary>The configured watchdog and hold-up time, in milliseconds</summary>
        string GetWatchDogAndHoldupTime();
    }
}
