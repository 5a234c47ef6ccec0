namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// Tells the DTM's UI that data is ready or a state changed; handed in by the DTM
    /// </summary>
    public interface IUiUpdateService
    {
        /// <summary>
        /// eventId is one of the event constants (102 to 120). text is "" except for the checksum
        /// mismatch event, which carries its tooltip.
        /// </summary>
        void OnUpdateUi(int eventId, string text);
    }
}
