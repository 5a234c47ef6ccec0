namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// The event logger of the programming software; handed in by the DTM
    /// </summary>
    public interface IUnityEventLogger
    {
    }
}
