/*
 * Serves as the entry point for the diagnosis UI. Initialize creates a DiagnosisInstantiator and a
 * UiConnectorProxy that share the parameter model and bus mapping model, then has the instantiator
 * fill both models. Every later Get, Request, checksum and failure-notification call is forwarded
 * to that proxy, so Initialize must run first or those calls throw NullReferenceException.
 * TriggerAction turns the reset button's action id into a parameter reset request.
 */
namespace MELSALIO.FXM.DiagnosisModel
{
    using Interop.Interfaces;
    using Interop.Configuration;
    using UIConnector;
    using CipCommunication;
    using Exceptions;

    public class DiagnosisController
    {
        /// <summary>
        /// Created with the controller and passed by reference to both the instantiator and the
        /// proxy, so the values the instantiator writes are the ones the proxy reads.
        /// </summary>
        private readonly DiagnosisOnlineParameterModel _parameterModel = new DiagnosisOnlineParameterModel();
        private readonly DiagnosisBusMappingModel _busMappingModel = new DiagnosisBusMappingModel();
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private UiConnectorProxy _connectorProxy;

        /// <summary>
        /// Initializes the specified language support.
        /// </summary>
        /// <param name="languageSupport">The language support.</param>
        /// <param name="updateUiService">The UI update service.</param>
        /// <param name="cipCommunicationHandler">The CIP communication handler.</param>
        /// <param name="dtmInfoProvider">DTM Info Provider</param>
        /// <param name="configurationDataProvider">The configuration data provider.</param>
        /// <param name="unityEventLogger">The event logger.</param>
        public void Initialize(
            ILanguageSupport languageSupport,
            IUiUpdateService updateUiService,
            CipCommunicationHandler cipCommunicationHandler,
            IDtmInfoProvider dtmInfoProvider,
            IConfigurationDataProvider configurationDataProvider,
            IUnityEventLogger unityEventLogger
            )
        {
            // The instantiator takes the models in bus mapping, parameter order, the reverse of
            // the proxy's constructor below.
            var diagnosisInstantiator = new DiagnosisInstantiator(
                _busMappingModel,
                _parameterModel);

            _connectorProxy = new UiConnectorProxy(
                _parameterModel,
                _busMappingModel,
                languageSupport,
                updateUiService,
                cipCommunicationHandler,
                diagnosisInstantiator,
                dtmInfoProvider,
                configurationDataProvider,
                unityEventLogger);

            // Runs only after the proxy is built, so the proxy already holds the same model
            // instances when they are filled.
            diagnosisInstantiator.InitializeParameterAndBusMappingModel();
        }

        public string GetCommonDiagnosisData()
        {
            return _connectorProxy.GetCommonDiagnosisData();
        }

        public string GetLedViewData()
        {
            return _connectorProxy.GetLedViewData();
        }

        public string GetFxmSlaveListData()
        {
            return _connectorProxy.GetFxmSlaveListData();
        }

        public string GetSpecificCommonDiagnosisData(string parameterIds)
        {
            return _connectorProxy.GetSpecificCommonDiagnosisData(parameterIds);
        }

        public string GetSpecificLedViewData(string parameterIds)
        {
            return "";
        }

        public string GetSpecificSlaveListData(string parameterIds)
        {
            return "";
        }

        public string GetDiagnosisLayoutDescription()
        {
            return _connectorProxy.GetDiagnosisLayoutDescription();
        }

        public void RequestCommonDiagnosisData()
        {
            _connectorProxy.RequestCommonDiagnosisData();
        }

        public void RequestLedViewData()
        {
            _connectorProxy.RequestLedViewData();
        }

        public void RequestFxmSlaveListData()
        {
            _connectorProxy.RequestFxmSlaveListData();
        }

        /// <summary>
        /// Only actionId is examined; viewId and parameterId are ignored.
        /// DiagnosisLayoutDescription registers the reset button with (int)UiAction.Action3, which
        /// is the value matched here. Any other action id does nothing.
        /// </summary>
        public void TriggerAction(string viewId, string parameterId, int actionId)
        {
            if (actionId == (byte)UiAction.Action3)
            {
                //Reset
                _connectorProxy.RequestResetParameters();
              
            }
        }

        public void SetChecksumState(bool state)
        {
            _connectorProxy.SetChecksumState(state);
        }

        public void NotifyUiWhenCommunicationFailed()
        {
            _connectorProxy.NotifyUiWhenCommunicationFailed();
        }

    }
}
