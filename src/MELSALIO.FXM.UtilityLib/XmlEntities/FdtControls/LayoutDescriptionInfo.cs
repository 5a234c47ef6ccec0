using System.Collections.Generic;
using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    /// <summary>
    /// The layout of the DTM's UI: a navigation area whose entries choose the containers of the application area
    /// </summary>
    [XmlRoot("LayoutDescription")]
    public class LayoutDescriptionInfo
    {
        public NavigationAreaInfo NavigationArea { get; set; }

        [XmlArray("ApplicationArea")]
        [XmlArrayItem("TabbedContainer")]
        public List<TabbedContainerInfo> ApplicationArea { get; set; }
    }

    public class NavigationAreaInfo
    {
        public NavigationAreaInfo()
        {
            Entries = new List<ChoiceInfo>();
        }

        [XmlAttribute("visible")]
        public bool Visible { get; set; }

        [XmlElement("Entry")]
        public List<ChoiceInfo> Entries { get; set; }
    }
}
