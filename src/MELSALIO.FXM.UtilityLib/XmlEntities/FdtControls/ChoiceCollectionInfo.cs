/*
 * Holds a combo box's choices, written as repeated Choice elements with no wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls
{
    public class ChoiceCollectionInfo
    {
        [XmlElement("Choice")]
        public List<ChoiceInfo> Choices { get; set; }
    }
}
