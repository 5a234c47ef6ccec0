/*
 * Turns diagnosis reads and counter resets into calls on the CIP communication handler and reports
 * completion to the UI through IUiUpdateService. Each read passes an event id as the callback
 * object, and the completion callbacks cast it back and raise that id as a UI update. The
 * common-diagnosis read chains a second step: once it finishes, the instantiator rebuilds the
 * dynamic parameters and bus mapping, and the returned dynamic groups are read with event 102. A
 * reset becomes one get-and-clear explicit message per distinct object, sent one after another.
 * Errors are caught and logged, not thrown to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.Communication.Cip;
using Fdt.Cip;
using MmSoftware.DtmManager.Parameter.Groups;
using Schneider.CIPLibrary.Communication;
using Schneider.CIPLibrary.Communication.Cip.CipOnlineParameter;
using Schneider.CIPLibrary.Communication.Cip.EipBusMapping;
using MELSALIO.FXM.CipCommunication;
using MELSALIO.FXM.DiagnosisModel.Model;
using MELSALIO.FXM.DiagnosisModel.Utility;
using MELSALIO.FXM.Exceptions;
using MELSALIO.FXM.Interop.Interfaces;

namespace MELSALIO.FXM.DiagnosisModel
{
    public class DiagnosisRequestHandler
    {
        /// <summary>
        /// UI event ids, each handed to ReadParameters as the callback object and returned to the
        /// callbacks as a boxed int.
        /// </summary>
        private const int DynamicParameterInitEvent = 102;
        private const int LedViewInitEvent = 104;
        private const int SlaveLifelistInitEvent = 106;
        private const int ReadParametersEvent = 107;
        /// <summary>
        /// Service code placed in every reset transaction request.
        /// </summary>
        private const byte GetAndClearServiceCode = 76;

        private readonly IUiUpdateService _updateUiService;
        private readonly CipCommunicationHandler _cipCommunicationHandler;
        private readonly DiagnosisOnlineParameterModel _parameterModel;
        private readonly DiagnosisBusMappingModel _busMappingModel;
        private readonly DiagnosisInstantiator _diagnosisInstantiator;

        public DiagnosisRequestHandler(IUiUpdateService updateUiService, CipCommunicationHandler cipCommunicationHandler,DiagnosisOnlineParameterModel parameterModel, DiagnosisBusMappingModel busMappingModel, DiagnosisInstantiator diagnosisInstantiator)
        {
            _updateUiService = updateUiService;
            _cipCommunicationHandler = cipCommunicationHandler;
            _parameterModel = parameterModel;
            _busMappingModel = busMappingModel;
            _diagnosisInstantiator = diagnosisInstantiator;
        }

        /// <summary>
        /// Sends the requests in list order on the calling thread. If building throws or a send
        /// throws, the exception is logged and any later requests are not sent. No UI event is
        /// raised for a reset.
        /// </summary>
        public void SendResetRequest()
        {
            var resetCounterInfos = _diagnosisInstantiator.ResetCounterInfos;
            try
            {
                var transactionRequestList = CreateGetAndClearTransactionRequests(resetCounterInfos);

                transactionRequestList.ForEach((request) =>
                {
                    _cipCommunicationHandler.SendExplicitMessage(request);
                });

            }
            catch (Exception ex)
            {

                FxmExceptionHandler.LogSystemException(ex);
            }

        }

        /// <summary>
        /// Reads the common diagnosis parameters with event 107. Completion goes to
        /// ReadStaticCommonDiagnosisDataFinishedCallback rather than the plain callback, and that
        /// is what starts the dynamic-parameter read.
        /// </summary>
        public void SendReadDiagnosisInfoRequest()
        {
            var diagnosisParameterIds = _parameterModel.GetAllCommonDiagnosisParameterIds();

            try
            {
                _cipCommunicationHandler.ReadParameters(_parameterModel, _busMappingModel, diagnosisParameterIds
                                                        , ReadStaticCommonDiagnosisDataFinishedCallback, ReadParametersEvent);
            }
            catch (Exception ex)
            {
                var exception = new FxmException("Cip library error", ex);
                FxmExceptionHandler.LogException(exception);
            }


        }

        /// <summary>
        /// Unlike the other reads, a failure here still raises event 104 with empty text, so the
        /// LED view is told to refresh.
        /// </summary>
        public void SendReadLedViewInfoRequest()
        {
            var ledViewParameterIds = _parameterModel.FxmLedViewGroup.ParameterIds;

            try
            {
                _cipCommunicationHandler.ReadParameters(_parameterModel, _busMappingModel, ledViewParameterIds
                                                        , ReadDataFinishedCallback, LedViewInitEvent);
            }
            catch (Exception ex)
            {
                _updateUiService.OnUpdateUi(LedViewInitEvent, "");
                var exception = new FxmException("Cip library error", ex);
                FxmExceptionHandler.LogException(exception);
            }
        }

        public void SendReadSlaveLivelistInfoRequest()
        {
            var slaveLifelistIds = _parameterModel.FxmSlaveLifelistGroup.ParameterIds;

            try
            {
                _cipCommunicationHandler.ReadParameters(_parameterModel, _busMappingModel, slaveLifelistIds
                                                       , ReadDataFinishedCallback, SlaveLifelistInitEvent);
            }
            catch (Exception ex)
            {
                var exception = new FxmException("Cip library error", ex);
                FxmExceptionHandler.LogException(exception);
            }
        }


        /// <summary>
        /// Ignores the access result; the UI receives only the finished event id and empty text.
        /// </summary>
        private void ReadDataFinishedCallback(ParameterAccessResult result, object callbackObject)
        {
            // Throws InvalidCastException unless the callback object is a boxed int, which every
            // ReadParameters call in this class supplies.
            var type = (int)callbackObject;
            _updateUiService.OnUpdateUi(type, "");
        }

        /// <summary>
        /// Raises the static read's event before the dynamic groups are rebuilt. It starts the
        /// dynamic read only when at least one group id comes back, so an empty list ends the chain
        /// with no event 102.
        /// </summary>
        private void ReadStaticCommonDiagnosisDataFinishedCallback(ParameterAccessResult result, object callbackObject)
        {
            var type = (int)callbackObject;
            _updateUiService.OnUpdateUi(type, "");

            var dynamicGroupIdList = _diagnosisInstantiator.RecreateDynamicParametersAndBusMapping();
            if (dynamicGroupIdList.Count() != 0)
            {
                ReadDynamicParametersData(dynamicGroupIdList);
            }
        }

        /// <summary>
        /// Gathers the parameter ids of all listed groups so they are read by a single
        /// ReadParameters call with event 102. The group lookups sit outside the try, so only
        /// failures from ReadParameters are caught here.
        /// </summary>
        private void ReadDynamicParametersData(IEnumerable<string> dynamicGroupIds)
        {
            var parameterIdList = new List<string>();
            foreach (var groupId in dynamicGroupIds)
            {
                var group = _parameterModel.GroupAccess.GetGroup(groupId);
                parameterIdList.AddRange(group.ParameterIds);
            }

            try
            {
                _cipCommunicationHandler.ReadParameters(_parameterModel, _busMappingModel, parameterIdList
                                                , ReadDataFinishedCallback, DynamicParameterInitEvent);
            }
            catch (Exception ex)
            {
                var exception = new FxmException("Cip library error", ex);
                FxmExceptionHandler.LogException(exception);
            }


        }


        /// <summary>
        /// A non-dynamic info yields instance 1 only. A dynamic info yields instances 1 through
        /// OldInstanceCount of the first dynamic group with the same class code. For example, a
        /// count of 3 gives instances 1, 2 and 3 with the info's attribute id, and a count of 0
        /// gives none. First throws if no group matches, and SendResetRequest logs that.
        /// Duplicates, as judged by ObjectIdComparer, are then dropped, so an object named by
        /// several infos is cleared once.
        /// </summary>
        private List<CipTransactionRequest> CreateGetAndClearTransactionRequests(List<ResetCounterInfo> resetCounterInfos)
        {
            // first, we store all ObjectIds need to be cleared
            var objectIdList = new List<ObjectId>();
            foreach (var resetCounterInfo in resetCounterInfos)
            {
                if (resetCounterInfo.IsDynamic)
                {
                    var dynamicGroups = _parameterModel.GetDynamicParameterGroupList();
                    var dynamicGroup = dynamicGroups.First(group => group.ClassCode == resetCounterInfo.ClassCode);

                    var instanceCount = dynamicGroup.OldInstanceCount;
                    for (UInt16 index = 1; index <= instanceCount; index++)
                    {
                        var objectId = new ObjectId(resetCounterInfo.ClassCode, index, (byte)resetCounterInfo.AttributeId);
                        objectIdList.Add(objectId);
                    }
                }
                else
                {
                    var objectId = new ObjectId(resetCounterInfo.ClassCode, 1, (byte)resetCounterInfo.AttributeId);
                    objectIdList.Add(objectId);
                }
            }

            // second, we remove duplicated ObjectId
            objectIdList = objectIdList
                .Distinct(new ObjectIdComparer())
                .ToList();

            // third, we create a TransactionRequest for each ObjectId
            var requests = new List<CipTransactionRequest>();
            foreach (var objectId in objectIdList)
            {
                var transactionId = Guid.NewGuid().ToString();
                var objectAddress = new ObjectAddress(objectId);

                // A fresh GUID string gives each request its own transaction id, and the request
                // carries an empty data array.
                var request = new CipTransactionRequest(transactionId, GetAndClearServiceCode, objectAddress)
                {
                    TransactionData = new byte[] { }
                };

                requests.Add(request);
            }

            return requests;
        }
    }
}
