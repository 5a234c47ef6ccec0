/*
 * Carries a legend title and one caption string per color, including two mixed-color entries; no
 * property has a default, so unset captions stay null.
 */
namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class SlaveLifeListLegend
    {
        public string LegendTitle { get; set; }
        public string WhiteText { get; set; }
        public string YellowText { get; set; }
        public string OrangeText { get; set; }
        public string GreenText { get; set; }
        public string RedText { get; set; }
        public string GrayText { get; set; }
        public string RedOrangeText { get; set; }
        public string OrangeWhiteText { get; set; }
    }
}
