/*
 * Shared base for the diagnosis UI connectors. It holds the parameter model and language support
 * and turns a parameter id into Parameter elements. AppendParameterData reads the value, caption,
 * unit, insecure flag and type from the model's UI working copy. BYTEENUM values are replaced by a
 * localized caption, and BITENUM values are expanded into one element per bit. A few ids get their
 * value scaled or wrapped, and a display format is applied when one is set. BuildViewData wraps
 * the finished XML string through ViewDataBuilder.
 */
using System;
using System.Xml;
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter.Groups;
using MmSoftware.DtmManager.Parameter.ParameterAccess;
using MmSoftware.DtmManager.Parameter.Types;
using MELSALIO.FXM.DiagnosisModel.Model;
using MELSALIO.FXM.Interop.Interfaces;
using MELSALIO.FXM.Interop.Types;
using MELSALIO.FXM.UtilityLib;

namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    public class UiConnectorBase
    {
        #region Member fields

        protected readonly DiagnosisOnlineParameterModel ParameterModel;

        protected readonly ILanguageSupport LanguageSupport;

        #endregion Member fields

        #region Constructors

        public UiConnectorBase(DiagnosisOnlineParameterModel diagnosisParameterModel, ILanguageSupport languageSupport)
        {
            LanguageSupport = languageSupport;
            ParameterModel = diagnosisParameterModel;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Appends nothing when the id is unknown in the UI working copy, so callers can pass ids
        /// that may not exist.
        /// </summary>
        protected void AppendParameterData(XmlDocument xmlDocument, XmlElement parentElement, string parameterId)
        {
            var parameter = ParameterModel.GetUiWorkingCopy().ParameterAccess.GetParameter(parameterId);
            if (parameter == null)
            {
                return;
            }
            object parameterValue = parameter.GetProperty<object>((ushort)PropertyKeyEnum.Value);
            var parameterCaptionResource = parameter.GetProperty<ResourceToken>((ushort)PropertyKeyEnum.Caption);
            var parameterUnitStringResource = parameter.GetProperty<ResourceToken>((ushort)PropertyKeyEnum.Unit);
            var parameterIsInsecure = parameter.GetProperty<bool>((ushort)PropertyKeyEnum.Insecure);
            var parameterTypeConstant = parameter.GetProperty<ResourceToken>((ushort)PropertyKeyEnum.ParameterType);

            // The unit gets a leading space, or is empty when the token is empty, so it can be
            // appended directly to the value.
            string unitString = parameterUnitStringResource.Token == "" ? "" : " " + LanguageSupport.GetNlsString(parameterUnitStringResource.Token);

            //Replace the byte enum value with its related string value
            if (parameterTypeConstant != null && parameterTypeConstant.ConstantValue.Equals("BYTEENUM"))
            {
                parameterValue = GetByteEnumParameterValue(parameterId, parameterValue);
            }

            if (parameterTypeConstant != null && parameterTypeConstant.ConstantValue.Equals("BITENUM"))
            {
                // Bit enumerations return early, so the scaling, wrapping and display-format steps
                // below do not apply to them.
                AddBitEnumParameterData(xmlDocument, parentElement, parameterId, parameterValue, unitString, parameterIsInsecure);
                return;
            }

            if (parameterId == "FXM_FB_MAX_SCAN" || parameterId == "FXM_FB_LAST_SCAN" || parameterId == "FXM_FB_MIN_SCAN")
            {
                // The value must be a boxed UInt32, since unboxing any other type throws. A stored
                // 25 becomes 2500.
                parameterValue = (UInt32)parameterValue * 100;
            }

            if (parameterId == "CPU_RATE_AVAILABLE")
            {
                // A value of 40 becomes the text "<40>".
                parameterValue = "<" + parameterValue + ">";
            }

            //Create the parameter element for the current diagnosis parameter
            XmlElement parameterElement = xmlDocument.CreateElement("Parameter");
            parameterElement.SetAttribute("name", LanguageSupport.GetNlsString(parameterCaptionResource.Token));

            string parameterValueString = parameterValue.ToString();
            if (parameter.HasProperty((ushort)PropertyKeyEnum.DisplayFormat))
            {
                string parameterFormatString = parameter.GetProperty<string>((ushort)PropertyKeyEnum.DisplayFormat);
                // "G" is skipped and treated like no format. Any other string is used as a
                // composite format with the value as {0}, so "0x{0:X2}" applied to 26 gives
                // "0x1A".
                if (parameterFormatString != null && !parameterFormatString.Equals("G"))
                {
                    parameterValueString = string.Format(parameterFormatString, parameterValue);
                }
            }

            parameterElement.SetAttribute("value", parameterValueString + unitString);
            // The state is "1" for insecure values and "0" otherwise.
            parameterElement.SetAttribute("state", parameterIsInsecure ? "1" : "0");

            parentElement.AppendChild(parameterElement);
        }

        /// <summary>
        /// Looks up the caption for a byte value. For dynamic instance ids such as "P_2", it
        /// retries the lookup with the text before the last underscore, "P".
        /// </summary>
        private object GetByteEnumParameterValue(string parameterId, object parameterValue)
        {
            if (!ParameterModel.ByteEnumerationParametersInformation.ContainsKey(parameterId))
            {
                // An id that is unknown and has no underscore gives LastIndexOf -1, and Substring
                // then throws.
                parameterId = parameterId.Substring(0, parameterId.LastIndexOf('_'));
            }

            // The unboxing cast requires the value to be a boxed Byte.
            ResourceToken captionResourceToken = ParameterModel.ByteEnumerationParametersInformation[parameterId].GetCaptionResourceToken((Byte)parameterValue);
            return LanguageSupport.GetNlsString(captionResourceToken.Token);
        }

        /// <summary>
        /// Writes one Parameter element per configured bit, using the same underscore suffix
        /// fallback for dynamic ids. All bits share the parameter's unit and insecure state.
        /// </summary>
        private void AddBitEnumParameterData(XmlDocument xmlDocument, XmlElement parentElement, string parameterId,
                                            object parameterValue, string parameterUnitString, bool parameterInsecure)
        {
            if (!ParameterModel.BitEnumerationParametersInformation.ContainsKey(parameterId))
            {
                parameterId = parameterId.Substring(0, parameterId.LastIndexOf('_'));
            }

            BitEnumerationParameterInformation bitEnumerationParameterInformation = ParameterModel.BitEnumerationParametersInformation[parameterId];
            Byte bitEnumParameterValue = (Byte)parameterValue;

            foreach (BitInformation bitInformation in bitEnumerationParameterInformation.GetBitInformationList())
            {
                // Extracts a single bit. For example, a value of 5 (binary 101) at position 2
                // gives (5 >> 2) & 1 = 1, which selects the caption for bit state 1.
                int bitValue = (bitEnumParameterValue >> bitInformation.Position) & 1;
                ResourceToken bitCaptionResourceToken = bitInformation.GetCaptionResourceToken((Byte)bitValue);

                //Create the parameter element for the current diagnosis parameter
                XmlElement parameterElement = xmlDocument.CreateElement("Parameter");
                parameterElement.SetAttribute("name", LanguageSupport.GetNlsString(bitInformation.CaptionResourceToken.Token));
                parameterElement.SetAttribute("value", LanguageSupport.GetNlsString(bitCaptionResourceToken.Token) + parameterUnitString);
                parameterElement.SetAttribute("state", parameterInsecure ? "1" : "0");

                parentElement.AppendChild(parameterElement);
            }
        }

        protected string BuildViewData(string parameterData, string controlTag)
        {
            var viewDataBuilder = new ViewDataBuilder(LanguageSupport);

            // Both connectors pass the same fixed flags and null arguments here.
            return viewDataBuilder.GetViewData(controlTag, parameterData, true, false, null, null);
        }

        #endregion Methods
    }
}
