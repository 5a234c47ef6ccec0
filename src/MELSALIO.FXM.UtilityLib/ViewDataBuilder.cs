using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MmSoftware.DtmManager.Parameter.Types;
using MELSALIO.FXM.Interop.Interfaces;
using MELSALIO.FXM.Interop.Types;

namespace MELSALIO.FXM.UtilityLib
{
    /// <summary>
    /// Builds the view data that the DTM's UI places into the controls of the layout, each by its tag
    /// </summary>
    public class ViewDataBuilder
    {
        private readonly ILanguageSupport _languageSupport;

        public ViewDataBuilder(ILanguageSupport languageSupport)
        {
            _languageSupport = languageSupport;
        }

        /// <summary>
        /// Gets the view data of parameters: each parameter's value and state (1: insecure) for the control whose tag is the parameter's id
        /// </summary>
        public string GetViewData(IEnumerable<ParameterCore> parameters, bool enabled)
        {
            var xmlDocument = CreateViewData();
            foreach (var parameter in parameters)
            {
                var controlElement = AppendControl(xmlDocument, parameter.Id, enabled);
                var value = parameter.GetProperty<object>((ushort)PropertyKeyEnum.Value);
                controlElement.SetAttribute("value", Convert.ToString(value, CultureInfo.InvariantCulture));
                controlElement.SetAttribute("state", parameter.GetProperty<bool>((ushort)PropertyKeyEnum.Insecure) ? "1" : "0");
            }
            return xmlDocument.OuterXml;
        }

        /// <summary>
        /// Gets the view data of one control: the XML data it shows; a caption or tooltip resource key, where given, replaces the layout's
        /// </summary>
        public string GetViewData(string controlTag, string xmlData, bool enabled, bool editable, string captionKey, string toolTipKey)
        {
            var xmlDocument = CreateViewData();
            var controlElement = AppendControl(xmlDocument, controlTag, enabled);
            controlElement.SetAttribute("editable", editable ? "true" : "false");
            if (captionKey != null)
            {
                controlElement.SetAttribute("caption", _languageSupport.GetNlsString(captionKey));
            }
            if (toolTipKey != null)
            {
                controlElement.SetAttribute("tooltip", _languageSupport.GetNlsString(toolTipKey));
            }
            controlElement.InnerXml = xmlData;
            return xmlDocument.OuterXml;
        }

        private static XmlDocument CreateViewData()
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml("<ViewData />");
            return xmlDocument;
        }

        private static XmlElement AppendControl(XmlDocument xmlDocument, string controlTag, bool enabled)
        {
            XmlElement controlElement = xmlDocument.CreateElement("Control");
            controlElement.SetAttribute("tag", controlTag);
            controlElement.SetAttribute("enabled", enabled ? "true" : "false");
            xmlDocument.DocumentElement.AppendChild(controlElement);
            return controlElement;
        }
    }
}
