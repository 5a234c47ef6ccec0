/*
 * Builds the slave list grid XML from four pairs of 64-bit diagnosis parameters: the prog list,
 * live list, diag list and wait list. Each pair is merged into a BitArray by
 * BitOperation.GetSlaveLivelistData. For every address from 1 to 126, the combination of bits
 * decides a DeviceStates value and an optional tooltip. Each address becomes a Device element
 * under a SlaveList root marked "All", and the result is wrapped by ViewDataBuilder for
 * "SlaveList_DataGridView". If any of the eight source parameters is insecure, every classified
 * device is reported as CommunicationLost. Any failure is logged and yields an empty string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using MmSoftware.DtmManager.Parameter.Interfaces.Base;
using MmSoftware.DtmManager.Parameter.ParameterAccess;
using MELSALIO.FXM.DiagnosisModel.Utility;
using MELSALIO.FXM.Exceptions;
using MELSALIO.FXM.Interop.Interfaces;
using MELSALIO.FXM.Interop.Types;
using MELSALIO.FXM.UtilityLib;
using MELSALIO.FXM.UtilityLib.DiagonosisInteractionModel;
using MELSALIO.FXM.UtilityLib.DiagonosisInteractionModel.DeviceStateInformation;

namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    /// <summary>
    /// Connects the slave list diagnosis UI to the diagnosis model
    /// </summary>
    public class FxmSlaveListUiConnector
    {
        private readonly DiagnosisOnlineParameterModel _diagnosisParameterModel;
        private readonly ILanguageSupport _languageSupport;

        #region Constructor

        public FxmSlaveListUiConnector(DiagnosisOnlineParameterModel diagnosisParameterModel, ILanguageSupport languageSupport)
        {
            _languageSupport = languageSupport;
            _diagnosisParameterModel = diagnosisParameterModel;
        }

        #endregion Constructor

        /// <summary>
        /// Builds the slave list xml data for the diagnosis slave list UI component
        /// </summary>
        /// <returns>The xml data as string</returns>
        public string GetXml()
        {
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.LoadXml("<SlaveList />");
                XmlElement xmlRootElement = xmlDocument.DocumentElement;
                // The null check also guards the AppendChild call further down.
                if (xmlRootElement != null) xmlRootElement.SetAttribute("updateType", "All");

                // Parameters are read from the model's own ParameterAccess here, not from the UI
                // working copy that the property-grid connectors use.
                var parameterModelCore = _diagnosisParameterModel.ParameterAccess;

                // A missing parameter surfaces as an exception at the latest in the insecure check
                // below, where it ends in the catch and the method returns an empty string.
                var progListData1Parameter = parameterModelCore.GetParameter("Fxm Slave ProgList 1");
                var progListData1 = progListData1Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                var progListData2Parameter = parameterModelCore.GetParameter("Fxm Slave ProgList 2");
                var progListData2 = progListData2Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                // Address n is read from index n - 1, so addresses 1 to 126 use indices 0 to 125
                // of each merged array.
                BitArray configuredDeviceBitArray = BitOperation.GetSlaveLivelistData(progListData1, progListData2);

                var liveListData1Parameter = parameterModelCore.GetParameter("Fxm Slave LiveList 1");
                var liveListData1 = liveListData1Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                var liveListData2Parameter = parameterModelCore.GetParameter("Fxm Slave LiveList 2");
                var liveListData2 = liveListData2Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                BitArray activeDevicesBitArray = BitOperation.GetSlaveLivelistData(liveListData1, liveListData2);

                var diagListData1Parameter = parameterModelCore.GetParameter("Fxm Slave DiagList 1");
                var diagListData1 = diagListData1Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                var diagListData2Parameter = parameterModelCore.GetParameter("Fxm Slave DiagList 2");
                var diagListData2 = diagListData2Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                BitArray deviceWithDiagnosesBitArray = BitOperation.GetSlaveLivelistData(diagListData1, diagListData2);

                var waitListData1Parameter = parameterModelCore.GetParameter("Fxm Slave WaitList 1");
                var waitListData1 = waitListData1Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                var waitListData2Parameter = parameterModelCore.GetParameter("Fxm Slave WaitList 2");
                var waitListData2 = waitListData2Parameter.GetProperty<UInt64>((ushort)PropertyKeyEnum.Value);
                BitArray suppressedDevicesBitArray = BitOperation.GetSlaveLivelistData(waitListData1, waitListData2);

                // Every source parameter must implement IOnlineProperties; otherwise the cast
                // throws and the method returns an empty string.
                var insecure = ((IOnlineProperties)progListData1Parameter).IsInsecure || ((IOnlineProperties)progListData2Parameter).IsInsecure ||
                               ((IOnlineProperties)liveListData1Parameter).IsInsecure || ((IOnlineProperties)liveListData2Parameter).IsInsecure ||
                               ((IOnlineProperties)diagListData1Parameter).IsInsecure || ((IOnlineProperties)diagListData2Parameter).IsInsecure ||
                               ((IOnlineProperties)waitListData1Parameter).IsInsecure || ((IOnlineProperties)waitListData2Parameter).IsInsecure;

                // Every address from 1 to 126 gets a Device element, whether or not it is
                // configured.
                for (var deviceAddress = 1;
                     deviceAddress <= 126;
                     deviceAddress++)
                {
                    // Unknown remains the state for unconfigured addresses. It also remains for
                    // configured addresses that have both the wait bit and the diag bit set, since
                    // no branch below matches those two combinations.
                    var deviceState = DeviceStates.Unknown;
                    var deviceStateToolTip = "";

                    // Branches compare the wait (suppressed), live (active) and diag bits. For
                    // example, a configured address with the wait bit clear, the live bit set and
                    // the diag bit set becomes Warning.
                    if (configuredDeviceBitArray[deviceAddress - 1])
                    {
                        if (!suppressedDevicesBitArray[deviceAddress - 1] && activeDevicesBitArray[deviceAddress - 1]
                            && !deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.RunSynchron;
                        }
                        else if (suppressedDevicesBitArray[deviceAddress - 1] && activeDevicesBitArray[deviceAddress - 1]
                            && !deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.ApplicationPassive;
                        }
                        else if (!suppressedDevicesBitArray[deviceAddress - 1] && activeDevicesBitArray[deviceAddress - 1]
                            && deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.Warning;
                        }
                        else if (!suppressedDevicesBitArray[deviceAddress - 1] && !activeDevicesBitArray[deviceAddress - 1]
                            && deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.Error;
                        }
                        else if (!suppressedDevicesBitArray[deviceAddress - 1] && !activeDevicesBitArray[deviceAddress - 1]
                            && !deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.NotResponding;
                        }
                        else if (suppressedDevicesBitArray[deviceAddress - 1] && !activeDevicesBitArray[deviceAddress - 1]
                            && !deviceWithDiagnosesBitArray[deviceAddress - 1])
                        {
                            deviceState = DeviceStates.Disconnect;
                        }
                    }

                    // Only NotResponding and Error get a tooltip, formatted with the device
                    // address as {0}. Every other state keeps an empty tooltip.
                    switch (deviceState)
                    {
                        case DeviceStates.NotResponding:
                            deviceStateToolTip = string.Format(_languageSupport.GetNlsString("SLAVELIST_STATE_NOT_RESPONDING"), deviceAddress);
                            break;
                        case DeviceStates.Error:
                            deviceStateToolTip = string.Format(_languageSupport.GetNlsString("SLAVELIST_STATE_ERROR"), deviceAddress);
                            break;
                    }

                    // Insecure data overrides every classified state and clears its tooltip.
                    // Unconfigured addresses stay Unknown.
                    if (insecure && deviceState != DeviceStates.Unknown)
                    {
                        deviceState = DeviceStates.CommunicationLost;
                        deviceStateToolTip = "";
                    }

                    XmlElement deviceElement = xmlDocument.CreateElement("Device");
                    deviceElement.SetAttribute("id", deviceAddress.ToString(CultureInfo.InvariantCulture));
                    // The state is written as the enum's integer value, in invariant culture.
                    deviceElement.SetAttribute("state", ((Int32)deviceState).ToString(CultureInfo.InvariantCulture));
                    deviceElement.SetAttribute("tooltip", deviceStateToolTip);

                    if (xmlRootElement != null) xmlRootElement.AppendChild(deviceElement);
                }

                var viewDataBuilder = new ViewDataBuilder(_languageSupport);
                return viewDataBuilder.GetViewData("SlaveList_DataGridView", xmlDocument.OuterXml, true, false, null, null);
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Error recreating slave list xml data", exception);
                FxmExceptionHandler.LogException(fxmException);
            }
            return "";
        }
    }
}
