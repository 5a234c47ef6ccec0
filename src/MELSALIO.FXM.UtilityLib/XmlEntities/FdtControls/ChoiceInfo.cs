using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    /// <summary>
    /// A choice: the tag it stands for and its caption
    /// </summary>
    public class ChoiceInfo
    {
        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("caption")]
        public string Caption { get; set; }
    }
}
