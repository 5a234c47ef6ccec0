using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    /// <summary>
    /// A control of a view: its type, the tag that its view data is addressed by, its caption and position
    /// </summary>
    public class ControlInfo
    {
        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("caption")]
        public string Caption { get; set; }

        [XmlAttribute("x")]
        public int X { get; set; }

        [XmlAttribute("y")]
        public int Y { get; set; }

        /// <summary>The XML data that the control is given with the layout</summary>
        public string Data { get; set; }
    }

    public class ComboBoxInfo : ControlInfo
    {
        public ChoiceCollectionInfo ChoiceCollection { get; set; }
    }

    public class ButtonInfo : ControlInfo
    {
        /// <summary>The action id that the button triggers, with its parameter id</summary>
        [XmlAttribute("actionId")]
        public int ActionId { get; set; }

        [XmlAttribute("parameterId")]
        public string ParameterId { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }
    }
}
