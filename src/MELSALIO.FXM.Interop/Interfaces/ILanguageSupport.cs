namespace MELSALIO.FXM.Interop.Interfaces
{
    /// <summary>
    /// Gives the text of a language resource key; handed in by the DTM
    /// </summary>
    public interface ILanguageSupport
    {
        string GetNlsString(string key);
    }
}
