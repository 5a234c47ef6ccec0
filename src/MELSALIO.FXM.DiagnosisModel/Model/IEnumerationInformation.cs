/*
 * Maps byte values to caption resource tokens; AddEntry registers a pair and
 * GetCaptionResourceToken looks one up.
 */
namespace MELSALIO.FXM.DiagnosisModel.Model
{
    using MmSoftware.DtmManager.Globalization;

    public interface IEnumerationInformation
    {
        ResourceToken GetCaptionResourceToken(byte value);

        void AddEntry(byte value, ResourceToken captionResourceToken);
    }
}
