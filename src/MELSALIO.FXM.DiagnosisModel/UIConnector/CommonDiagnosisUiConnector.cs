/*
 * Builds the XML behind the common diagnosis property grid. It can build a partial update for a
 * comma-separated list of parameter ids, or a full update that walks the CommonDiagnosisGroup
 * tree. Both paths create a Parameters root marked "Part" or "All", append Parameter elements
 * through the base class's AppendParameterData, and pass the serialized XML to BuildViewData with
 * the "CommonDiagnosis_PropertyGrid" tag. A failure while appending elements is logged, and
 * whatever was built up to then is still returned. Any other failure is logged and yields an empty
 * string.
 */
using System;
using System.Xml;
using MmSoftware.DtmManager.Parameter;
using MmSoftware.DtmManager.Parameter.Groups;
using MmSoftware.DtmManager.Parameter.ParameterAccess;
using MELSALIO.FXM.DiagnosisModel.Model;
using MELSALIO.FXM.Exceptions;
using MELSALIO.FXM.Interop.Interfaces;

namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    public class CommonDiagnosisUiConnector : UiConnectorBase
    {
        #region Member fields

        /// <summary>
        /// Supplies the configured watchdog and hold-up time, which is not read from the parameter
        /// model.
        /// </summary>
        private readonly IConfigurationDataProvider _configurationDataProvider;
        private const string WatchDogAndHoldupTimeResourceKey = "CONFIGURED_WATCH_DOG";
        /// <summary>
        /// The label token of the group that gets the extra watchdog element in a full build.
        /// </summary>
        private const string IoConnectionsGroupResourceKey = "DIAGNOSIS_IO_CONNECTION";

        #endregion Member fields

        #region Constructors

        public CommonDiagnosisUiConnector(DiagnosisOnlineParameterModel diagnosisParameterModel, ILanguageSupport languageSupport, IConfigurationDataProvider configurationDataProvider) :
            base(diagnosisParameterModel, languageSupport)
        {
            _configurationDataProvider = configurationDataProvider;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a partial update for a list of ids such as "A,B", appending one element per id in
        /// list order.
        /// </summary>
        public string GetSpecificParametersXml(string parameterIds)
        {
            try
            {
                var xmlDocument = new XmlDocument();

                // Ids are not trimmed, so text such as "A, B" passes " B" on as written. A null
                // argument throws here, and the outer catch turns that into an empty string.
                var parameterIdStrings = parameterIds.Split(',');

                xmlDocument.LoadXml("<Parameters />");
                XmlElement parametersElement = xmlDocument.DocumentElement;
                parametersElement.SetAttribute("updateType", "Part");

                // One failing id ends the loop, but the elements appended before it stay in the
                // document and are still returned.
                try
                {
                    foreach (var parameterId in parameterIdStrings)
                    {
                        AppendParameterData(xmlDocument, parametersElement, parameterId);
                    }
                }
                catch (Exception exception)
                {
                    var fxmException = new FxmException("Xml build error", exception);
                    FxmExceptionHandler.LogException(fxmException);
                }

                return BuildViewData(xmlDocument.OuterXml, "CommonDiagnosis_PropertyGrid");
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Error creating specific diagnosis xml data", exception);
                FxmExceptionHandler.LogException(fxmException);
            }

            return "";
        }

        /// <summary>
        /// Builds a full update by recursing from the common diagnosis root group.
        /// </summary>
        public string GetEntireParametersXml()
        {
            try
            {
                var xmlDocument = new XmlDocument();

                xmlDocument.LoadXml("<Parameters />");
                XmlElement parametersElement = xmlDocument.DocumentElement;
                parametersElement.SetAttribute("updateType", "All");

                // Exceptions from the subgroup walk propagate up to this catch, because the walk
                // and its recursive calls run outside their own try block.
                try
                {
                    AppendSubGroupParameterElements(ParameterModel.CommonDiagnosisGroup, xmlDocument, parametersElement);
                }
                catch (Exception exception)
                {
                    var fxmException = new FxmException("Xml build error", exception);
                    FxmExceptionHandler.LogException(fxmException);
                }

                return BuildViewData(xmlDocument.OuterXml, "CommonDiagnosis_PropertyGrid");
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Error creating common diagnosis xml data", exception);
                FxmExceptionHandler.LogException(fxmException);
            }
            return "";

        }

        /// <summary>
        /// Creates an element from the configured value, with state "0" (the marker
        /// AppendParameterData uses for secure values). A provider value of 50 becomes "50", then a
        /// space, then the localized UNIT_milliseconds text.
        /// </summary>
        private XmlElement BuildWatchDogAndHoldupTimeElement(XmlDocument xmlDocument)
        {
            var watchDogAndHoldupTime = _configurationDataProvider.GetWatchDogAndHoldupTime();

            XmlElement watchDogAndHoldupTimeElement = xmlDocument.CreateElement("Parameter");
            watchDogAndHoldupTimeElement.SetAttribute("name", LanguageSupport.GetNlsString(WatchDogAndHoldupTimeResourceKey));

            watchDogAndHoldupTime = watchDogAndHoldupTime + " " + LanguageSupport.GetNlsString("UNIT_milliseconds");
            watchDogAndHoldupTimeElement.SetAttribute("value", watchDogAndHoldupTime);
            watchDogAndHoldupTimeElement.SetAttribute("state", "0");
            return watchDogAndHoldupTimeElement;
        }

        /// <summary>
        /// Appends a group's own parameters under parentElement, then one child element per
        /// subgroup. Ordinary subgroups are filled recursively; dynamic groups are expanded per
        /// instance instead.
        /// </summary>
        private void AppendSubGroupParameterElements(IParameterGroup parentGroup, XmlDocument xmlDocument, XmlElement parentElement)
        {
            try
            {
                // The watchdog element is placed before that group's own parameters.
                if (parentGroup.Label.Token == IoConnectionsGroupResourceKey)
                {
                    parentElement.AppendChild(BuildWatchDogAndHoldupTimeElement(xmlDocument));
                }
                foreach (var parameterId in parentGroup.ParameterIds)
                {
                    AppendParameterData(xmlDocument, parentElement, parameterId);
                }
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Xml build error", exception);
                FxmExceptionHandler.LogException(fxmException);
            }

            // This loop is outside the try above, so a failure among the direct parameters still
            // lets the subgroups be built.
            foreach (var subGroup in parentGroup.GroupAccess.GetRootGroups())
            {
                // A non-null result means the subgroup is dynamic. It is then expanded from the
                // model's instance count, and its own nested subgroups are not walked.
                DynamicParameterGroup dynamicParameterGroup = ParameterModel.GetDynamicGroup(subGroup.Id);

                if (dynamicParameterGroup != null)
                {
                    // Add one extra group element for each of the supported dynamic group instances
                    for (var instanceNumber = 1; instanceNumber <= dynamicParameterGroup.OldInstanceCount; instanceNumber++)
                    {
                        // Build an extra group element
                        XmlElement subGroupElement = xmlDocument.CreateElement("Parameter");
                        // The caption resource is used as a format string with the instance number
                        // as {0}. OldInstanceCount 3 yields three elements numbered 1 to 3, and a
                        // count of 0 yields none.
                        subGroupElement.SetAttribute("name", String.Format(LanguageSupport.GetNlsString(subGroup.Label.Token), instanceNumber));
                        subGroupElement.SetAttribute("value", "");
                        parentElement.AppendChild(subGroupElement);

                        // Add all contained parameter of the dynamic group (use the appended instance number to reference the parameter)
                        foreach (DynamicParameterInfo dynamicParameterInfo in dynamicParameterGroup.GetParameterList())
                        {
                            // The instance suffix gives ids like "P_2". The base class strips this
                            // suffix again when it looks up enumeration information.
                            var parameterId = dynamicParameterInfo.ParameterId + "_" + instanceNumber;
                            AppendParameterData(xmlDocument, subGroupElement, parameterId);
                        }
                    }
                }
                else
                {
                    XmlElement subGroupElement = xmlDocument.CreateElement("Parameter");
                    subGroupElement.SetAttribute("name", LanguageSupport.GetNlsString(subGroup.Label.Token));
                    subGroupElement.SetAttribute("value", "");
                    parentElement.AppendChild(subGroupElement);

                    // Nested groups become nested Parameter elements under the element just
                    // appended.
                    AppendSubGroupParameterElements(subGroup, xmlDocument, subGroupElement);
                }
            }
        }

        #endregion Methods
    }
}
