/*
 * Gives the UI one entry point to the diagnosis views; the constructor builds the
 * common-diagnosis, LED view and slave-list connectors and a DiagnosisRequestHandler, all over the
 * same parameter model. Get methods return XML built synchronously from the model's current
 * values. Request methods queue the matching read or reset on the thread pool and return at once,
 * and the handler announces completion through IUiUpdateService events. The checksum flag set by
 * SetChecksumState decides which event GetDiagnosisLayoutDescription raises, and
 * NotifyUiWhenCommunicationFailed invalidates the model before telling the UI.
 */
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter;
using MmSoftware.DtmManager.Parameter.Groups;
using Schneider.CIPLibrary.Communication;
using Schneider.CIPLibrary.Communication.Cip.CipOnlineParameter;
using Schneider.CIPLibrary.Communication.Cip.EipBusMapping;
using MELSALIO.FXM.CipCommunication;
using MELSALIO.FXM.Exceptions;
using MELSALIO.FXM.Interop.Interfaces;
using MELSALIO.FXM.UtilityLib;
using System.Threading;
using MELSALIO.FXM.DiagnosisModel;
using MELSALIO.FXM.DiagnosisModel.Model;
using Fdt.Communication.Cip;
using Fdt.Cip;
using MELSALIO.FXM.DiagnosisModel.Utility;


namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    public class UiConnectorProxy
    {
        /// <summary>
        /// Event ids raised by this class itself, separate from the 102 to 107 ids the request
        /// handler raises.
        /// </summary>
        private const int InstanceStateChecksumMismatchEvent = 118;
        private const int ClearInstanceStateEvent = 119;
        private const int InvalidParametersEvent = 120;

        private readonly CommonDiagnosisUiConnector _commonDiagnosisUiConnector;
        private readonly LedViewUiConnector _ledViewUiConnector;
        private readonly FxmSlaveListUiConnector _fxmSlaveListUiConnector;
        private readonly DiagnosisRequestHandler _diagnosisRequestHandler;

        private readonly ILanguageSupport _languageSupport;
        private readonly IDtmInfoProvider _dtmInfoProvider;

        private readonly IUiUpdateService _uiUpdateService;

        /// <summary>
        /// Starts true, so until SetChecksumState(false) is called, the layout request raises the
        /// clear event.
        /// </summary>
        private bool _checksumState = true;

        private readonly DiagnosisOnlineParameterModel _parameterModel;

        public UiConnectorProxy(DiagnosisOnlineParameterModel parameterModel, DiagnosisBusMappingModel busMappingModel,
            ILanguageSupport languageSupport, IUiUpdateService updateUiService, CipCommunicationHandler cipCommunicationHandler,
            DiagnosisInstantiator diagnosisInstantiator, IDtmInfoProvider dtmInfoProvider, IConfigurationDataProvider configurationDataProvider, IUnityEventLogger unityEventLogger)
        {
            _commonDiagnosisUiConnector = new CommonDiagnosisUiConnector(parameterModel, languageSupport, configurationDataProvider);
            _ledViewUiConnector = new LedViewUiConnector(parameterModel, languageSupport);
            _fxmSlaveListUiConnector = new FxmSlaveListUiConnector(parameterModel, languageSupport);
            _dtmInfoProvider = dtmInfoProvider;

            _uiUpdateService = updateUiService;
            _languageSupport = languageSupport;

            _parameterModel = parameterModel;
            _diagnosisRequestHandler = new DiagnosisRequestHandler(updateUiService, cipCommunicationHandler, parameterModel, busMappingModel, diagnosisInstantiator);
        }

        public string GetCommonDiagnosisData()
        {
            return _commonDiagnosisUiConnector.GetEntireParametersXml();
        }

        public string GetSpecificCommonDiagnosisData(string parameterIds)
        {
            return _commonDiagnosisUiConnector.GetSpecificParametersXml(parameterIds);
        }


        public string GetLedViewData()
        {
            return _ledViewUiConnector.GetXml();
        }

        public string GetFxmSlaveListData()
        {
            return _fxmSlaveListUiConnector.GetXml();
        }

        /// <summary>
        /// Raises the instance-state event before building the layout: 119 with empty text when the
        /// checksum flag is true, otherwise 118 with a localized tooltip.
        /// </summary>
        public string GetDiagnosisLayoutDescription()
        {
            if(_checksumState)
            {
                _uiUpdateService.OnUpdateUi(ClearInstanceStateEvent, "");
            }
            else
            {
                _uiUpdateService.OnUpdateUi(InstanceStateChecksumMismatchEvent,
                                            _languageSupport.GetNlsString("ICON_TOOLTIP_INSTANCESTATE_CHECKSUM_DISMATCH"));
            }

           
            return DiagnosisLayoutDescription.GetDiagnosisLayoutDescription(_languageSupport, _dtmInfoProvider);
        }

         /// <summary>
         /// Returns before the read runs, and the handler catches and logs CIP errors on the pool
         /// thread. Queued requests have no ordering between them, so two may run at once.
         /// </summary>
         public void RequestCommonDiagnosisData()
        {
            //query common instance data

            ThreadPool.QueueUserWorkItem((x) => { _diagnosisRequestHandler.SendReadDiagnosisInfoRequest(); });

        }

        public void RequestLedViewData()
        {
            ThreadPool.QueueUserWorkItem((x) => _diagnosisRequestHandler.SendReadLedViewInfoRequest());
        }

        public void RequestFxmSlaveListData()
        {
            ThreadPool.QueueUserWorkItem((x) => _diagnosisRequestHandler.SendReadSlaveLivelistInfoRequest());

        }

        /// <summary>
        /// A reset raises no completion event, so the UI gets no notice when the counters are
        /// cleared.
        /// </summary>
        public void RequestResetParameters()
        {
            ThreadPool.QueueUserWorkItem((x) => _diagnosisRequestHandler.SendResetRequest());
   
        }

        /// <summary>
        /// Affects only later calls to GetDiagnosisLayoutDescription; nothing is raised at once.
        /// </summary>
        public void SetChecksumState(bool state)
        {
            _checksumState = state;
        }

        /// <summary>
        /// Parameters are marked invalid before event 120 is raised, so a UI that rereads on the
        /// event sees the invalid state.
        /// </summary>
        public void NotifyUiWhenCommunicationFailed()
        {
            /* destroy parameter to make UI update */
            _parameterModel.SetParametersInvalid();
            _uiUpdateService.OnUpdateUi(InvalidParametersEvent, "");
        }

    }
}
