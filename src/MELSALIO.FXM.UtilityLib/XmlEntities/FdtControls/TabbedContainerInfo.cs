/*
 * A TabbedContainer element of the application area, with its views as repeated GenericView
 * elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    public class TabbedContainerInfo
    {
        public TabbedContainerInfo()
        {
            // The list starts empty so AddGenericView can append without a null check.
            Views = new List<GenericViewInfo>();
        }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("caption")]
        public string Caption { get; set; }

        [XmlAttribute("helpContextId")]
        public string HelpContextId { get; set; }

        /// <summary>
        /// Written as true or false; it is false unless set.
        /// </summary>
        [XmlAttribute("displayTabImage")]
        public bool DisplayTabImage { get; set; }

        [XmlElement("GenericView")]
        public List<GenericViewInfo> Views { get; set; }
    }
}
