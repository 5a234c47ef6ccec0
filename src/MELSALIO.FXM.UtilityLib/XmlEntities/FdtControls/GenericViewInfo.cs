/*
 * Serializes as a GenericView element; the constructor gives an empty control list so builders can
 * add controls right away.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    /// <summary>
    /// A view, a tab of a tabbed container, with its controls
    /// </summary>
    public class GenericViewInfo
    {
        public GenericViewInfo()
        {
            Controls = new List<ControlInfo>();
        }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("caption")]
        public string Caption { get; set; }

        [XmlAttribute("helpContextId")]
        public string HelpContextId { get; set; }

        /// <summary>
        /// Each control's element name follows its runtime type, with no wrapper element; an
        /// unlisted subtype makes XmlSerializer throw.
        /// </summary>
        [XmlElement("Control", typeof(ControlInfo))]
        [XmlElement("ComboBox", typeof(ComboBoxInfo))]
        [XmlElement("Button", typeof(ButtonInfo))]
        public List<ControlInfo> Controls { get; set; }
    }
}
