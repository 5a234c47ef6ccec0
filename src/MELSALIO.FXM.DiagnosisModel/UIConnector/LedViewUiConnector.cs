/*
 * Produces the LED view's XML by fetching the group keyed by GroupId.StateGroup from the shared
 * diagnosis parameter model. All of that group's parameters go to a new ViewDataBuilder built with
 * the language support. Any failure, including a failed group lookup, is wrapped in an
 * FxmException and logged. The method then returns an empty string, so callers get that instead of
 * an exception.
 */
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter.Groups;
using MELSALIO.FXM.Exceptions;
using MELSALIO.FXM.Interop.Interfaces;
using MELSALIO.FXM.UtilityLib;
using System;
using System.Xml.Schema;

namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    public class LedViewUiConnector
    {
        private readonly DiagnosisOnlineParameterModel _diagnosisParameterModel;
        private readonly ILanguageSupport _languageSupport;

        public LedViewUiConnector(DiagnosisOnlineParameterModel diagnosisParameterModel, ILanguageSupport languageSupport)
        {
            _languageSupport = languageSupport;
            _diagnosisParameterModel = diagnosisParameterModel;
        }

        public string GetXml()
        {
            try
            {
                var stateGroup = _diagnosisParameterModel.GroupAccess.GetGroup(GroupId.StateGroup);
                var viewDataBuilder = new ViewDataBuilder(_languageSupport);
                return viewDataBuilder.GetViewData(stateGroup.ParameterAccess.AllParameters, true);
            }
            catch (Exception ex)
            {
                var exception = new FxmException("Error recreating led view xml data", ex);
                FxmExceptionHandler.LogException(exception);
            }
            return "";
        }
    }
}
