/*
 * Builds the diagnosis parameter model and its CIP bus mapping from three XML files next to the
 * assembly, then adds a fixed set of status and slave-list parameters with their mappings.
 * InitializeParameterAndBusMappingModel runs the steps in order. CIP object definitions go into a
 * dictionary keyed by class code first, because every later mapping looks its CIP object up there.
 * Reset counters come next, then the parameter tree, where each parameter element becomes a typed
 * parameter plus its attribute mappings. Groups marked dynamic are only stored as templates;
 * RecreateDynamicParametersAndBusMapping later expands them into one numbered parameter and CIP
 * instance per unit of a count read from another parameter, and rebuilds them when that count
 * changes. Failures are logged through FxmExceptionHandler rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Fdt.Cip;
using Fdt.Communication.Cip.CipTransactionRequest;
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter;
using MmSoftware.DtmManager.Parameter.Groups;
using MmSoftware.DtmManager.Parameter.Types;
using MmSoftware.DtmManager.Utilities;
using Schneider.CIPLibrary.Communication.Cip.CipModeling;
using Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes;
using Schneider.CIPLibrary.Communication.Cip.CipModeling.CipAttributeTypes.CipElementaryAttributeTypes;
using Schneider.CIPLibrary.Communication.Cip.ParameterMapping;
using Schneider.CIPLibrary.Communication.Cip.Util;
using MELSALIO.FXM.DiagnosisModel.Model;
using MELSALIO.FXM.Exceptions;

namespace MELSALIO.FXM.DiagnosisModel
{
    /// <summary>
    /// Keeps the CIP object definitions and the reset counter list between initialization and later
    /// dynamic rebuilds, and writes into the two models passed to its constructor.
    /// </summary>
    public class DiagnosisInstantiator
    {
        /// <summary>
        /// Class code of the CIP object that the hard-coded LED and slave-list mappings address at
        /// instance 1. The CIP objects file must define this class, since those setup methods index
        /// _cipObjects with it and a missing key throws KeyNotFoundException.
        /// </summary>
        private const ushort CipClassCode = 0x0301;

        /// <summary>
        /// Paths relative to the directory of the executing assembly; each loader resolves its file
        /// with Path.Combine.
        /// </summary>
        private const string DiagnosisParameterXmlFilePath = @"config/SECXMDiagnosisParameters.xml";
        private const string DiagnosisCipObjectsXmlFilePath = @"config/SECXMDiagnosisCipObjects.xml";
        private const string DiagnosisResetCountersXmlFilePath = @"config/SECXMDiagnosisResetCounters.xml";

        private readonly DiagnosisBusMappingModel _busMappingModel;
        private readonly DiagnosisOnlineParameterModel _parameterModel;

        /// <summary>
        /// Maps the accessRule text of attribute elements to the library enum. Keys match
        /// case-sensitively, so any other spelling throws KeyNotFoundException in
        /// LoadCipObjectsFromXmlFile.
        /// </summary>
        private readonly Dictionary<string, CipAttributeAccessRule> _accessRuleDictionary = new Dictionary<string, CipAttributeAccessRule>()
        {
            {"Get", CipAttributeAccessRule.GetOnly}
            , {"Set", CipAttributeAccessRule.SetOnly}
            , {"GetSet", CipAttributeAccessRule.GetSet}
        };

        /// <summary>
        /// Translates service names in GetServices and SetServices elements, both for object-level
        /// service lists and per-mapping lists; an unknown name throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, ServiceCodes> _serviceCodesDictionary = new Dictionary<string, ServiceCodes>()
        {
              { "Get_Attribute_Single"      , ServiceCodes.GetAttributeSingle}
            , { "Get_Attribute_List"        , ServiceCodes.GetAttributeList} 
            , {"Get_Attributes_All"         , ServiceCodes.GetAttributesAll}
            , {"Set_Attribute_Single"       , ServiceCodes.SetAttributeSingle}
            , {"Set_Attribute_List"         , ServiceCodes.SetAttributeList}
            , {"Set_Attributes_All"         , ServiceCodes.SetAttributesAll}
        };


        /// <summary>
        /// Filled by LoadResetCountersFromXmlFile in file order and handed out as-is through
        /// ResetCounterInfos.
        /// </summary>
        private readonly List<ResetCounterInfo> _resetCounterInfos = new List<ResetCounterInfo>();
        /// <summary>
        /// CIP object definitions keyed by class code, filled by LoadCipObjectsFromXmlFile before
        /// any mapping is built; the ushort class codes widen implicitly to the int key.
        /// </summary>
        private readonly Dictionary<int, CipObject> _cipObjects = new Dictionary<int, CipObject>();

        /// <summary>
        /// Only stores the two models; nothing is loaded until
        /// InitializeParameterAndBusMappingModel runs.
        /// </summary>
        public DiagnosisInstantiator(DiagnosisBusMappingModel busMappingModel, DiagnosisOnlineParameterModel parameterModel)
        {
            _busMappingModel = busMappingModel;
            _parameterModel = parameterModel;
        }

        /// <summary>
        /// Order matters here. CIP objects must be in _cipObjects before the parameter file and the
        /// LED and slave-list mappings look them up, and defaults are applied last so they reach
        /// every parameter added before. A second call fails at _cipObjects.Add on the first class
        /// code already present, and that failure is logged.
        /// </summary>
        public void InitializeParameterAndBusMappingModel()
        {
            // Any exception stops the remaining steps and is only logged, so the models may be
            // left partly filled. The parameter file step has its own catch, so its errors do not
            // stop the steps after it.
            try
            {
                LoadCipObjectsFromXmlFile();
                LoadResetCountersFromXmlFile();
                LoadParameterAndBusMappingInformationFromXmlFile();
                // The ids of these status and slave-list parameters match the names given to the
                // mappings in the two bus-mapping steps below.
                SetupFxmStatusParameters();
                SetupFxmSlaveLivelistParameters();
                SetupLedViewBusMapping();
                SetupSlaveLiveListBusMapping();
                _parameterModel.ApplyParameterDefaultValue();
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Initializing parameter information error.", exception);
                FxmExceptionHandler.LogException(fxmException);
            }
        }

        /// <summary>
        /// Reads every child of /Diagnosis/ResetCounters into a ResetCounterInfo. classCode and
        /// attributeId are hexadecimal (Convert.ToUInt16 with base 16 also accepts a 0x prefix), so
        /// "10" gives 16. dynamic goes through bool.Parse, which accepts "true" in any letter case,
        /// unlike the exact "true" comparisons used for parameter flags. A missing node or
        /// attribute throws, and the caller logs it.
        /// </summary>
        private void LoadResetCountersFromXmlFile()
        {
            var doc = new XmlDocument();
            // With the null fallback, Path.Combine yields only the relative path, which then
            // resolves against the current directory.
            var configFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", DiagnosisResetCountersXmlFilePath);
            doc.Load(configFilePath);

            var objectsNode = doc.SelectSingleNode("/Diagnosis/ResetCounters");
            // Each child must be an element carrying all four attributes; a node without them
            // fails on the null attribute access.
            foreach (XmlNode counterNode in objectsNode.ChildNodes)
            {
                var counterId = counterNode.Attributes["id"].InnerText;
                var classCode = Convert.ToUInt16(counterNode.Attributes["classCode"].InnerText, 16);
                var attributeId = Convert.ToUInt16(counterNode.Attributes["attributeId"].InnerText, 16);
                var dynamic = bool.Parse(counterNode.Attributes["dynamic"].InnerText);
                var resetCounterInfo = new ResetCounterInfo() {CounterId = counterId, ClassCode = classCode, AttributeId = attributeId, IsDynamic = dynamic};

                _resetCounterInfos.Add(resetCounterInfo);
            }
        }

        /// <summary>
        /// Builds the static parameter tree and the dynamic templates from
        /// /Diagnosis/ParameterModel, attaching top-level items to the model's
        /// CommonDiagnosisGroup. Unlike the other two loaders it catches and logs its own
        /// exceptions. A bad parameter file therefore leaves the tree partly built but lets
        /// initialization go on with the fixed parameters and mappings.
        /// </summary>
        private void LoadParameterAndBusMappingInformationFromXmlFile()
        {
            try
            {
                var doc = new XmlDocument();
                string configFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", DiagnosisParameterXmlFilePath);
                doc.Load(configFilePath);
                var parameterModelNode = doc.SelectSingleNode("/Diagnosis/ParameterModel");
                SetupCommonDiagnosisSubParameters(parameterModelNode, _parameterModel.CommonDiagnosisGroup);
            }
            catch (Exception exception)
            {
                FxmException fxmException = new FxmException("Configuration xml parse error", exception);
                FxmExceptionHandler.LogException(fxmException);
            }
        }

        /// <summary>
        /// For each dynamic group, compares the current instance count with the count last built;
        /// on a change the group's parameters and mappings are dropped and rebuilt for the new
        /// count. Returns the GroupGuid string of every group visited, taken after any rebuild, so
        /// callers get the new keys. A group whose count parameter is missing is left as it is but
        /// still listed. An exception ends the loop, and the list built so far is returned.
        /// </summary>
        public List<string> RecreateDynamicParametersAndBusMapping()
        {
            var dynamicParameterGuids = new List<string>();
            try
            {
                var dynamicParameterGroups = _parameterModel.GetDynamicParameterGroupList();

                foreach (DynamicParameterGroup dynamicParameterGroup in dynamicParameterGroups)
                {
                    var instanceCountId = dynamicParameterGroup.DependencyInstanceCountId;
                    var parameterAccess = _parameterModel.GetUiWorkingCopy().ParameterAccess;
                    var instanceCountParameter = parameterAccess.GetParameter(instanceCountId);

                    if (instanceCountParameter != null)
                    {
                        // Example: a template with parameter "P", old count 0 and a new value of 3
                        // goes through Remove and then Add, which creates P_1, P_2 and P_3 at CIP
                        // instances 1, 2 and 3 and sets OldInstanceCount to 3. With equal counts
                        // nothing is rebuilt, and existing parameters keep their values.
                        var instanceCount = instanceCountParameter.GetProperty<ushort>(PropertySpec.Value);
                        if (instanceCount != dynamicParameterGroup.OldInstanceCount)
                        {
                            RemoveDynamicParameterAndBusMapping(dynamicParameterGroup);
                            AddDynamicParameterAndBusMapping(dynamicParameterGroup, instanceCount);
                        }
                    }

                    // Added whether or not a rebuild happened, so the result has one entry per
                    // dynamic group unless an exception cut it short.
                    dynamicParameterGuids.Add(dynamicParameterGroup.GroupGuid.ToString());
                }
            }
            catch (Exception exception)
            {
                var fxmException = new FxmException("Error recreating dynamic parameters", exception);
                FxmExceptionHandler.LogException(fxmException);
            }
            return dynamicParameterGuids;
        }

        /// <summary>
        /// Expands one template group. It first creates a child group under ParentGroup keyed by
        /// GroupGuid, which is fresh after RemoveDynamicParameterAndBusMapping. Then, for each
        /// instance from 1 to instanceCount, it adds every template parameter with the suffix "_i"
        /// and copies that parameter's template attribute mappings onto the same CIP instance. A
        /// count of 0 leaves an empty group.
        /// </summary>
        private void AddDynamicParameterAndBusMapping(DynamicParameterGroup dynamicParameterGroup, ushort instanceCount)
        {
            IParameterGroup parentParameterGroup = dynamicParameterGroup.ParentGroup.GroupAccess.CreateGroup(dynamicParameterGroup.GroupGuid.ToString());
            parentParameterGroup.Label = dynamicParameterGroup.LabelResourceKey;
            // The loop number serves both as the id suffix and as the CIP instance id in the
            // address below; e.g. count 2 yields "X_1" and "X_2" at instances 1 and 2.
            for (ushort i = 1; i <= instanceCount; i++)
            {
                foreach (var dynamicParameterInfo in dynamicParameterGroup.GetParameterList())
                {
                    string strId = dynamicParameterInfo.ParameterId + "_" + i;
                    AddParameterToParameterModel(dynamicParameterInfo.ParameterType, strId, dynamicParameterInfo.LabelResourceKey, dynamicParameterInfo.DefaultValue, dynamicParameterInfo.UnitResourceKey, dynamicParameterInfo.Editable, dynamicParameterInfo.Readable, dynamicParameterInfo.Writable, dynamicParameterInfo.Insecure, dynamicParameterInfo.IsDynamic, parentParameterGroup);

                    // Templates were stored under the unsuffixed id by SaveDynamicParameterGroup,
                    // and their addresses carry instance 100, which is replaced below.
                    var cipAttributeMappingList = _busMappingModel.GetDynamicAttributeMappingInfo(dynamicParameterInfo.ParameterId);

                    var dynamicAttributeMappings = new List<CipAttributeMapping>();
                    foreach (CipAttributeMapping cipAttributeMapping in cipAttributeMappingList)
                    {
                        // Copies every field of the template except the address, which keeps the
                        // template's class and takes instance i. The attribute type stays the
                        // template's InstanceAttribute, chosen because the template instance was
                        // nonzero.
                        var cipAttributeMap = new CipAttributeMapping(
                            cipAttributeMapping.AttributeId
                            , cipAttributeMapping.GetCipObject()
                            , cipAttributeMapping.AttributeType
                            , new ObjectAddress(new ObjectId(cipAttributeMapping.Address.OId.Class, i))
                            , cipAttributeMapping.CipGetServices
                            , cipAttributeMapping.CipSetServices
                            , cipAttributeMapping.BitPosition
                            , cipAttributeMapping.BitLength);
                        dynamicAttributeMappings.Add(cipAttributeMap);
                    }
                    // Registered under the suffixed id through the same type switch as static
                    // parameters, so a type missing from that switch gets no mapping.
                    AddParameterBusMappingToBusMappingModel(dynamicParameterInfo.ParameterType, strId, dynamicAttributeMappings);
                }
            }

            // Recorded so that RecreateDynamicParametersAndBusMapping rebuilds only when the count
            // differs again.
            dynamicParameterGroup.OldInstanceCount = instanceCount;
        }

        /// <summary>
        /// Removes the group built by the last expansion, together with each of its parameters and
        /// their bus mappings. It then gives the template a new GroupGuid, so the next expansion
        /// creates its group under a key not used before.
        /// </summary>
        private void RemoveDynamicParameterAndBusMapping(DynamicParameterGroup dynamicParameterGroup)
        {
            IParameterGroup parameterGroup = dynamicParameterGroup.ParentGroup.GroupAccess.GetGroup(dynamicParameterGroup.GroupGuid.ToString());
            if (parameterGroup != null)
            {
                // Each id is removed from both the parameter model and the bus mapping, under the
                // suffixed ids AddDynamicParameterAndBusMapping registered.
                foreach (var parameterId in parameterGroup.ParameterIds)
                {
                    _parameterModel.ParameterAccess.RemoveParameter(parameterId);
                    _busMappingModel.RemoveParameterMapping(parameterId);
                }
                dynamicParameterGroup.ParentGroup.GroupAccess.RemoveGroup(dynamicParameterGroup.GroupGuid.ToString());
            }
            // A new GUID is assigned even when no group was found to remove.
            dynamicParameterGroup.GroupGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Turns a ParameterGroup element with isDynamic="true" into a template: the count
        /// parameter id, the label, the classCode and one DynamicParameterInfo per child element.
        /// No parameter is added to the model here; that happens in
        /// AddDynamicParameterAndBusMapping. OldInstanceCount starts at 0, so the first recreate
        /// with a nonzero count builds the instances.
        /// </summary>
        private void SaveDynamicParameterGroup(XmlNode groupNode, IParameterGroup parentGroup)
        {
            var dependencyInstanceCountId = groupNode.Attributes["dependencyInstanceCountId"].InnerText;
            var captionResourceToken = new ResourceToken("", groupNode.Attributes["labelResourceKey"].InnerText);
            // Hexadecimal and kept on the template; the per-instance addresses take their class
            // from each mapping's own classCode instead.
            var classCode = Convert.ToUInt16(groupNode.Attributes["classCode"].InnerText, 16);
            var dynamicParameterGroup = new DynamicParameterGroup()
            {
                DependencyInstanceCountId = dependencyInstanceCountId,
                ParentGroup = parentGroup,
                LabelResourceKey = captionResourceToken,
                OldInstanceCount = 0,
                ClassCode = classCode
            };

            // Every child node is read as a parameter element, so all attributes below must be
            // present. The flags are true only for the exact lowercase text "true".
            for (int i = 0; i < groupNode.ChildNodes.Count; i++)
            {
                var parameterNode = groupNode.ChildNodes[i];
                var id = parameterNode.Attributes["id"].InnerText;
                var labelResourceKey = new ResourceToken("", parameterNode.Attributes["labelResourceKey"].InnerText);
                var defaultValue = parameterNode.Attributes["defaultValue"].InnerText;
                var unitResourceKey = new ResourceToken("", parameterNode.Attributes["unitResourceKey"].InnerText);
                var editable = parameterNode.Attributes["editable"].InnerText == "true";
                var readable = parameterNode.Attributes["readable"].InnerText == "true";
                var writable = parameterNode.Attributes["writable"].InnerText == "true";
                var insecure = parameterNode.Attributes["insecure"].InnerText == "true";
                var isDynamic = parameterNode.Attributes["isDynamic"].InnerText == "true";
                // Upper-cased so that the type switches ignore the XML's letter case; "uint" and
                // "UINT" behave the same.
                var type = parameterNode.Attributes["type"].InnerText.ToUpper();

                var dynamicParameterInfo = new DynamicParameterInfo()
                {
                    DefaultValue = defaultValue
                    , Editable = editable
                    , Insecure = insecure
                    , IsDynamic = isDynamic
                    , LabelResourceKey = labelResourceKey
                    , ParameterId = id
                    , ParameterType = type
                    , Readable = readable
                    , UnitResourceKey = unitResourceKey
                    , Writable = writable
                };

                // Enum captions are registered under the base id, not once per expanded instance.
                if (type == "BYTEENUM")
                {
                    _parameterModel.ByteEnumerationParametersInformation.Add(id, GetByteEnumInformation(parameterNode));
                }

                if (type == "BITENUM")
                {
                    _parameterModel.BitEnumerationParametersInformation.Add(id, GetBitEnumInformation(parameterNode));
                }

                dynamicParameterGroup.AddParameter(dynamicParameterInfo);

                // Stored as a dynamic template (isDynamic true), so instanceId attributes in this
                // mapping are not read.
                var busMappingNode = parameterNode.SelectSingleNode("./ParameterMapping");
                AddParameterBusMapping(busMappingNode, id, type, true);
            }
            _parameterModel.AddDynamicParameterGroup(dynamicParameterGroup);
        }

        /// <summary>
        /// Builds one CipAttributeMapping per child of the first child of the ParameterMapping
        /// element. classCode, instanceId and attributeId are hexadecimal; bitPosition and
        /// bitLength are decimal. Static mappings go straight into the bus model by type, while
        /// dynamic ones are kept as templates keyed by parameter id. A parameter without a
        /// ParameterMapping element makes busMappingNode null and throws.
        /// </summary>
        private void AddParameterBusMapping(XmlNode busMappingNode, string parameterId, string parameterType, bool isDynamic)
        {
            List<CipAttributeMapping> cipAttributeMappingList = new List<CipAttributeMapping>();
            foreach (XmlNode cipAttributeMappingNode in busMappingNode.FirstChild.ChildNodes)
            {
                ushort attributeClassCode = Convert.ToUInt16(cipAttributeMappingNode.Attributes["classCode"].InnerText, 16);
                // Dynamic templates get instance 100 without reading the XML;
                // AddDynamicParameterAndBusMapping later overwrites it with instance numbers 1 to
                // count.
                ushort attributeInstanceId = 100;
                if (!isDynamic) { attributeInstanceId = Convert.ToUInt16(cipAttributeMappingNode.Attributes["instanceId"].InnerText, 16); }
                ushort attributeId = Convert.ToUInt16(cipAttributeMappingNode.Attributes["attributeId"].InnerText, 16);
                int cipAttributeBitPosition = int.Parse(cipAttributeMappingNode.Attributes["bitPosition"].InnerText);
                int cipAttributeBitLength = int.Parse(cipAttributeMappingNode.Attributes["bitLength"].InnerText);

                List<ServiceCodes> cipAttributeGetServices = new List<ServiceCodes>();
                XmlNode getNode = cipAttributeMappingNode.SelectSingleNode("./GetServices");
                // A missing GetServices element gives an empty list; each child's name must be a
                // key of _serviceCodesDictionary.
                if (getNode != null)
                {
                    cipAttributeGetServices.AddRange(
                        getNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }

                List<ServiceCodes> cipAttributeSetServices = new List<ServiceCodes>();
                XmlNode setNode = cipAttributeMappingNode.SelectSingleNode("./SetServices");
                if (setNode != null)
                {
                    cipAttributeSetServices.AddRange(
                        setNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }

                // Instance 0 addresses the class itself, so instanceId "0" gives ClassAttribute
                // and "1" gives InstanceAttribute. Dynamic templates, at 100, always get
                // InstanceAttribute.
                var cipAttributeType = attributeInstanceId == 0 ? CipAttributeType.ClassAttribute : CipAttributeType.InstanceAttribute;
                var cipAttributeMapping = new CipAttributeMapping(
                        attributeId
                        , _cipObjects[attributeClassCode]
                        , cipAttributeType
                        , new ObjectAddress(new ObjectId(attributeClassCode, attributeInstanceId))
                        , cipAttributeGetServices
                        , cipAttributeSetServices
                        , cipAttributeBitPosition
                        , cipAttributeBitLength);

                cipAttributeMappingList.Add(cipAttributeMapping);
            }

            if (isDynamic)
            {
                _busMappingModel.AddDynamicBusMappingInfo(new DynamicBusMappingInfo()
                {
                    ParameterId = parameterId,
                    CipAttributeMappingList = cipAttributeMappingList
                });
            }
            else
            {
                AddParameterBusMappingToBusMappingModel(parameterType, parameterId, cipAttributeMappingList);
            }
        }

        /// <summary>
        /// Picks the typed mapping method for the upper-cased parameter type. BYTEENUM and BITENUM
        /// map as plain bytes and HEXUDINT as UInt32, matching the byte and uint parameters created
        /// for them. A type not listed adds no mapping and raises no error.
        /// </summary>
        private void AddParameterBusMappingToBusMappingModel(string parameterType, string parameterId, IEnumerable<CipAttributeMapping> cipAttributeMappingList)
        {
            switch (parameterType)
            {
                case "STRING16": _busMappingModel.AddString16ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "IPV4ADDRESS": _busMappingModel.AddIpV4AddressParameterMapping(parameterId, cipAttributeMappingList); break;
                case "SHORTVERSION": _busMappingModel.AddShortVersionParameterMapping(parameterId, cipAttributeMappingList); break;
                case "LONGVERSION": _busMappingModel.AddLongVersionParameterMapping(parameterId, cipAttributeMappingList); break;
                case "FWVERSION": _busMappingModel.AddFwVersionParameterMapping(parameterId, cipAttributeMappingList); break;
                case "MACADDRESS": _busMappingModel.AddMacAddressParameterMapping(parameterId, cipAttributeMappingList); break;
                case "CXMMACADDRESS": _busMappingModel.AddCxmMacAddressParameterMapping(parameterId, cipAttributeMappingList); break;
                case "SINT": _busMappingModel.AddSByteParameterMapping(parameterId, cipAttributeMappingList); break;
                case "INT": _busMappingModel.AddInt16ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "DINT": _busMappingModel.AddInt32ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "LINT": _busMappingModel.AddInt64ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "USINT": _busMappingModel.AddByteParameterMapping(parameterId, cipAttributeMappingList); break;
                case "BYTEENUM": _busMappingModel.AddByteParameterMapping(parameterId, cipAttributeMappingList); break;
                case "BITENUM": _busMappingModel.AddByteParameterMapping(parameterId, cipAttributeMappingList); break;
                case "UINT": _busMappingModel.AddUInt16ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "PERCENT_UINT": _busMappingModel.AddPercentUintParameterMapping(parameterId, cipAttributeMappingList); break;
                case "UDINT": _busMappingModel.AddUInt32ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "HEXUDINT": _busMappingModel.AddUInt32ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "ULINT": _busMappingModel.AddUInt64ParameterMapping(parameterId, cipAttributeMappingList); break;
                case "SINGLE": _busMappingModel.AddSingleParameterMapping(parameterId, cipAttributeMappingList); break;
                case "DOUBLE": _busMappingModel.AddDoubleParameterMapping(parameterId, cipAttributeMappingList); break;
            }
        }

        /// <summary>
        /// Maps the three status parameters from SetupFxmStatusParameters onto attributes 12, 20
        /// and 21 of instance 1 of CipClassCode. They are read only through Get_Attributes_All and
        /// have an empty set-service list. Mapping names must equal those parameter ids. These byte
        /// values are given bit position 0 and length -1, unlike the 64-bit ranges used for the
        /// slave lists.
        /// </summary>
        private void SetupLedViewBusMapping()
        {
            ObjectAddress address = new ObjectAddress(new ObjectId(CipClassCode, 1));
            CipParameterMapping<byte> opStateMapping = new CipParameterMapping<byte>("FxmOpState", CipBusMappingConverter.ConvertToByte, CipBusMappingConverter.ConvertFromByte);
            opStateMapping.AttributeMappings.Add(new CipAttributeMapping(12, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, -1));
            _busMappingModel.AddParameterMapping(opStateMapping);

            CipParameterMapping<byte> fbStateMapping = new CipParameterMapping<byte>("FxmFBState", CipBusMappingConverter.ConvertToByte, CipBusMappingConverter.ConvertFromByte);
            fbStateMapping.AttributeMappings.Add(new CipAttributeMapping(20, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, -1));
            _busMappingModel.AddParameterMapping(fbStateMapping);

            CipParameterMapping<byte> fbHealthStateMapping = new CipParameterMapping<byte>("FxmFBHealth", CipBusMappingConverter.ConvertToByte, CipBusMappingConverter.ConvertFromByte);
            fbHealthStateMapping.AttributeMappings.Add(new CipAttributeMapping(21, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, -1));
            _busMappingModel.AddParameterMapping(fbHealthStateMapping);
        }

        /// <summary>
        /// Maps the eight slave-list parameters onto attributes 22 to 25 of instance 1 of
        /// CipClassCode, two mappings per attribute. The first takes bits from position 0 with
        /// length 64, the second from position 64 with length 64, each converted as UInt64.
        /// Example: attribute 22 feeds "Fxm Slave ProgList 1" from its first 64 bits and "Fxm Slave
        /// ProgList 2" from the next 64.
        /// </summary>
        private void SetupSlaveLiveListBusMapping()
        {
            ObjectAddress address = new ObjectAddress(new ObjectId(CipClassCode, 1));
            CipParameterMapping<ulong> slaveProgList1Mapping = new CipParameterMapping<ulong>("Fxm Slave ProgList 1", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveProgList1Mapping.AttributeMappings.Add(new CipAttributeMapping(22, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, 64));
            _busMappingModel.AddParameterMapping(slaveProgList1Mapping);

            CipParameterMapping<ulong> slaveProgList2Mapping = new CipParameterMapping<ulong>("Fxm Slave ProgList 2", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveProgList2Mapping.AttributeMappings.Add(new CipAttributeMapping(22, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 64, 64));
            _busMappingModel.AddParameterMapping(slaveProgList2Mapping);

            CipParameterMapping<ulong> slaveLiveListMapping1 = new CipParameterMapping<ulong>("Fxm Slave LiveList 1", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveLiveListMapping1.AttributeMappings.Add(new CipAttributeMapping(23, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, 64));
            _busMappingModel.AddParameterMapping(slaveLiveListMapping1);

            CipParameterMapping<ulong> slaveLiveListMapping2 = new CipParameterMapping<ulong>("Fxm Slave LiveList 2", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveLiveListMapping2.AttributeMappings.Add(new CipAttributeMapping(23, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 64, 64));
            _busMappingModel.AddParameterMapping(slaveLiveListMapping2);

            CipParameterMapping<ulong> slaveDiagList1Mapping = new CipParameterMapping<ulong>("Fxm Slave DiagList 1", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveDiagList1Mapping.AttributeMappings.Add(new CipAttributeMapping(24, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, 64));
            _busMappingModel.AddParameterMapping(slaveDiagList1Mapping);

            CipParameterMapping<ulong> slaveDiagList2Mapping = new CipParameterMapping<ulong>("Fxm Slave DiagList 2", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveDiagList2Mapping.AttributeMappings.Add(new CipAttributeMapping(24, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 64, 64));
            _busMappingModel.AddParameterMapping(slaveDiagList2Mapping);

            CipParameterMapping<ulong> slaveWaitList1Mapping = new CipParameterMapping<ulong>("Fxm Slave WaitList 1", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveWaitList1Mapping.AttributeMappings.Add(new CipAttributeMapping(25, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 0, 64));
            _busMappingModel.AddParameterMapping(slaveWaitList1Mapping);

            CipParameterMapping<ulong> slaveWaitList2Mapping = new CipParameterMapping<ulong>("Fxm Slave WaitList 2", CipBusMappingConverter.ConvertToUInt64, CipBusMappingConverter.ConvertFromUInt64);
            slaveWaitList2Mapping.AttributeMappings.Add(new CipAttributeMapping(25, _cipObjects[CipClassCode], CipAttributeType.InstanceAttribute, address,
                    new List<ServiceCodes>() { ServiceCodes.GetAttributesAll }, new List<ServiceCodes>(), 64, 64));
            _busMappingModel.AddParameterMapping(slaveWaitList2Mapping);
        }

        /// <summary>
        /// Walks one level of the ParameterModel XML and recurses into groups. Non-element nodes
        /// such as comments have null Attributes and are skipped. A ParameterGroup becomes either a
        /// dynamic template or a new child group with a fresh GUID key, whose children are handled
        /// the same way. Any other element is a static parameter, added to parentGroup with its
        /// enum information and bus mapping.
        /// </summary>
        private void SetupCommonDiagnosisSubParameters(XmlNode xmlNode, IParameterGroup parentGroup)
        {
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                var item = xmlNode.ChildNodes[i];
                if (item.Attributes != null)
                {
                    if (item.Name == "ParameterGroup")
                    {
                        // isDynamic is optional on groups, where absent or any text but "true"
                        // yields a normal group; on parameter elements it is required.
                        if (item.Attributes["isDynamic"] != null && item.Attributes["isDynamic"].InnerText == "true")
                        {
                            SaveDynamicParameterGroup(item, parentGroup);
                        }
                        else
                        {
                            // Static groups get a random GUID key, so their keys differ on every
                            // run.
                            IParameterGroup parameterGroup = parentGroup.GroupAccess.CreateGroup(Guid.NewGuid().ToString());
                            parameterGroup.Label = new ResourceToken("", item.Attributes["labelResourceKey"].InnerText);
                            SetupCommonDiagnosisSubParameters(item, parameterGroup);
                        }
                    }
                    else
                    {
                        var type = item.Attributes["type"].InnerText.ToUpper();
                        var id = item.Attributes["id"].InnerText;
                        var labelResourceKey = new ResourceToken("", item.Attributes["labelResourceKey"].InnerText);
                        var defaultValue = item.Attributes["defaultValue"].InnerText;
                        var unitResourceKey = new ResourceToken("", item.Attributes["unitResourceKey"].InnerText);
                        var editable = item.Attributes["editable"].InnerText == "true";
                        var readable = item.Attributes["readable"].InnerText == "true";
                        var writable = item.Attributes["writable"].InnerText == "true";
                        var insecure = item.Attributes["insecure"].InnerText == "true";
                        var isDynamic = item.Attributes["isDynamic"].InnerText == "true";

                        // The parameter is created before its bus mapping. An unknown type adds no
                        // parameter, but the mapping code below still runs for it.
                        AddParameterToParameterModel(type, id, labelResourceKey, defaultValue, unitResourceKey, editable, readable, writable, insecure, isDynamic, parentGroup);

                        if (type == "BYTEENUM")
                        {
                            _parameterModel.ByteEnumerationParametersInformation.Add(id, GetByteEnumInformation(item));
                        }

                        if (type == "BITENUM")
                        {
                            _parameterModel.BitEnumerationParametersInformation.Add(id, GetBitEnumInformation(item));
                        }

                        var busMappingNode = item.SelectSingleNode("./ParameterMapping");
                        AddParameterBusMapping(busMappingNode, id, type, false);
                    }
                }
            }
        }

        /// <summary>
        /// Collects every EnumEntries/EnumEntry below the parameter as value and caption pairs.
        /// value is a decimal number from 0 to 255 (byte.Parse), so "256" or "0x01" throws. An
        /// element without entries yields empty information.
        /// </summary>
        private ByteEnumerationParameterInformation GetByteEnumInformation(XmlNode parameterNode)
        {
            ByteEnumerationParameterInformation byteEnumerationParameterInformation = new ByteEnumerationParameterInformation();
            XmlNodeList byteEnumerationEntryNodes = parameterNode.SelectNodes("./EnumEntries/EnumEntry");
            foreach (XmlNode byteEnumerationEntryNode in byteEnumerationEntryNodes)
            {
                byte value = byte.Parse(byteEnumerationEntryNode.Attributes["value"].InnerText);
                ResourceToken captionResourceKey = new ResourceToken("", byteEnumerationEntryNode.Attributes["captionResourceKey"].InnerText);
                byteEnumerationParameterInformation.AddEntry(value, captionResourceKey);
            }

            return byteEnumerationParameterInformation;
        }

        /// <summary>
        /// Each BitParameters/BitParameter gives a decimal byte position and a caption, plus its
        /// own nested EnumEntry value and caption pairs. Bits and entries are added in document
        /// order.
        /// </summary>
        private BitEnumerationParameterInformation GetBitEnumInformation(XmlNode parameterNode)
        {
            BitEnumerationParameterInformation bitEnumerationParameterInformation = new BitEnumerationParameterInformation();
            XmlNodeList bitEnumerationEntryNodes = parameterNode.SelectNodes("./BitParameters/BitParameter");
            foreach (XmlNode bitEnumerationEntryNode in bitEnumerationEntryNodes)
            {
                byte value = byte.Parse(bitEnumerationEntryNode.Attributes["position"].InnerText);
                ResourceToken captionResourceKey = new ResourceToken("", bitEnumerationEntryNode.Attributes["captionResourceKey"].InnerText);
                BitInformation bitInformation = new BitInformation() { Position = value, CaptionResourceToken = captionResourceKey };

                XmlNodeList bitEntryNodes = bitEnumerationEntryNode.SelectNodes("./EnumEntries/EnumEntry");
                foreach (XmlNode bitEnumerationEntryNode2 in bitEntryNodes)
                {
                    byte value2 = byte.Parse(bitEnumerationEntryNode2.Attributes["value"].InnerText);
                    ResourceToken captionResourceKey2 = new ResourceToken("", bitEnumerationEntryNode2.Attributes["captionResourceKey"].InnerText);
                    bitInformation.AddEntry(value2, captionResourceKey2);
                }

                bitEnumerationParameterInformation.AddBitInformation(bitInformation);
            }

            return bitEnumerationParameterInformation;
        }

        /// <summary>
        /// Creates the typed parameter for one type name and attaches it to parentGroup. Integer
        /// defaults are parsed with the current culture; floating-point ones use InvariantCulture,
        /// so "0.5" parses on any locale. The seven string-like types share one string parameter
        /// and need no parsing. A default outside the type's range, e.g. "300" for USINT, throws
        /// OverflowException. An unmatched type leaves parameter null and nothing is added.
        /// </summary>
        private void AddParameterToParameterModel(string parameterType, string id, ResourceToken labelResourceKey, string defaultValue, ResourceToken unitResourceKey, bool editable, bool readable, bool writable, bool insecure, bool isDynamic, IParameterGroup parentGroup)
        {
            ParameterCore parameter = null;
            switch (parameterType)
            {
                case "STRING16":
                case "IPV4ADDRESS":
                case "SHORTVERSION":
                case "LONGVERSION":
                case "FWVERSION":
                case "MACADDRESS":
                case "CXMMACADDRESS":
                    parameter = _parameterModel.AddStringParameter(id, labelResourceKey, defaultValue, unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "SINT":
                    parameter = _parameterModel.AddSByteParameter(id, labelResourceKey, sbyte.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "INT":
                    parameter = _parameterModel.AddShortParameter(id, labelResourceKey, short.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "DINT":
                    parameter = _parameterModel.AddIntParameter(id, labelResourceKey, int.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "LINT":
                    parameter = _parameterModel.AddLongParameter(id, labelResourceKey, long.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "USINT":
                case "BYTEENUM":
                case "BITENUM":
                    parameter = _parameterModel.AddByteParameter(id, labelResourceKey, byte.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    parameter.Description = new ResourceToken(parameterType);  // Use description property to hold parameter type information.
                    break;
                case "UINT":
                    parameter = _parameterModel.AddUShortParameter(id, labelResourceKey, ushort.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "UDINT":
                    parameter = _parameterModel.AddUIntParameter(id, labelResourceKey, uint.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "HEXUDINT":
                    parameter = _parameterModel.AddUIntParameter(id, labelResourceKey, uint.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    // Displays the value in hex, e.g. 255 as "0xFF"; the stored value stays a
                    // uint.
                    parameter.SetProperty(PropertySpec.Format, "0x{0:X}");
                    break;
                case "ULINT":
                    parameter = _parameterModel.AddULongParameter(id, labelResourceKey, ulong.Parse(defaultValue), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "SINGLE": 
                    parameter = _parameterModel.AddFloatParameter(id, labelResourceKey, float.Parse(defaultValue, CultureInfo.InvariantCulture), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
                case "PERCENT_UINT":
                    // PERCENT_UINT is held as a float shown with two decimals, e.g. 12.5 as
                    // "12.50"; its bus mapping goes through AddPercentUintParameterMapping.
                    parameter = _parameterModel.AddFloatParameter(id, labelResourceKey, float.Parse(defaultValue, CultureInfo.InvariantCulture), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    parameter.SetProperty(PropertySpec.Format, "{0:0.00}");
                    break;
                case "DOUBLE":
                    parameter = _parameterModel.AddDoubleParameter(id, labelResourceKey, double.Parse(defaultValue, CultureInfo.InvariantCulture), unitResourceKey, editable, readable, writable, insecure, isDynamic);
                    break;
            }

            if (parameter != null)
            {
                parentGroup.AddParameter(parameter, false);
            }
        }

        /// <summary>
        /// Reads each /Diagnosis/CipObjects child into a CipObject keyed by its hexadecimal
        /// classCode. The class and instance get and set service lists stay empty when their
        /// element is missing. Attributes are created in document order and, by access rule, also
        /// appended to the Get_Attributes_All or Set_Attributes_All structure lists, so the order
        /// of attribute elements sets the order of those lists. A duplicate classCode throws in
        /// Dictionary.Add.
        /// </summary>
        private void LoadCipObjectsFromXmlFile()
        {
            var doc = new XmlDocument();
            var configFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", DiagnosisCipObjectsXmlFilePath);
            doc.Load(configFilePath);

            var objectsNode = doc.SelectSingleNode("/Diagnosis/CipObjects");
            foreach (XmlNode objectNode in objectsNode.ChildNodes)
            {
                ushort classCode = Convert.ToUInt16(objectNode.Attributes["classCode"].InnerText, 16);
                CipObject cipObject = new CipObject(classCode);

                List<ServiceCodes> classGetServices = new List<ServiceCodes>();
                var classGetServicesParentNode = objectNode.SelectSingleNode("./ClassServices/GetServices");
                if (classGetServicesParentNode != null)
                {
                    classGetServices.AddRange(
                        classGetServicesParentNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }
                cipObject.SetClassGetServices(classGetServices);

                List<ServiceCodes> classSetServices = new List<ServiceCodes>();
                var classSetServicesParentNode = objectNode.SelectSingleNode("./ClassServices/SetServices");
                if (classSetServicesParentNode != null)
                {
                    classSetServices.AddRange(
                        classSetServicesParentNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }
                cipObject.SetClassSetServices(classSetServices);

                List<ServiceCodes> instanceGetServices = new List<ServiceCodes>();
                var instanceGetServicesParentNode = objectNode.SelectSingleNode("./InstanceServices/GetServices");
                if (instanceGetServicesParentNode != null)
                {
                    instanceGetServices.AddRange(
                        instanceGetServicesParentNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }
                cipObject.SetInstanceGetServices(instanceGetServices);

                List<ServiceCodes> instanceSetServices = new List<ServiceCodes>();
                var instanceSetServicesParentNode = objectNode.SelectSingleNode("./InstanceServices/SetServices");
                if (instanceSetServicesParentNode != null)
                {
                    instanceSetServices.AddRange(
                        instanceSetServicesParentNode.ChildNodes.Cast<XmlNode>()
                                          .Select(serviceNode => _serviceCodesDictionary[serviceNode.Attributes["name"].InnerText]));
                }
                cipObject.SetInstanceSetServices(instanceSetServices);

                var classAttributesNode = objectNode.SelectSingleNode("./ClassAttributes");
                if (classAttributesNode != null)
                {
                    foreach (XmlNode attributeNode in classAttributesNode.ChildNodes)
                    {
                        var id = Convert.ToUInt16(attributeNode.Attributes["id"].InnerText, 16);
                        var attributeType = attributeNode.Attributes["type"].InnerText;
                        var accessRule = attributeNode.Attributes["accessRule"].InnerText;
                        CipAttribute attribute = CreateCipAttribute(id, CipAttributeType.ClassAttribute, _accessRuleDictionary[accessRule], attributeType, attributeNode);

                        cipObject.ClassAttributes.Add(attribute);
                        // Example: a GetOnly attribute joins only the get structure, a SetOnly
                        // attribute only the set structure, and a GetSet attribute both.
                        if (attribute.AccessRule == CipAttributeAccessRule.GetOnly
                            || attribute.AccessRule == CipAttributeAccessRule.GetSet)
                        {
                            cipObject.StructureOfClassGetAttributesAll.Add(attribute);
                        }

                        if (attribute.AccessRule == CipAttributeAccessRule.SetOnly
                            || attribute.AccessRule == CipAttributeAccessRule.GetSet)
                        {
                            cipObject.StructureOfClassSetAttributesAll.Add(attribute);
                        }
                    }
                }

                var instanceAttributesNode = objectNode.SelectSingleNode("./InstanceAttributes");
                if (instanceAttributesNode != null)
                {
                    foreach (XmlNode attributeNode in instanceAttributesNode.ChildNodes)
                    {
                        var id = Convert.ToUInt16(attributeNode.Attributes["id"].InnerText, 16);
                        var attributeType = attributeNode.Attributes["type"].InnerText;
                        var accessRule = attributeNode.Attributes["accessRule"].InnerText;

                        CipAttribute attribute = CreateCipAttribute(id, CipAttributeType.InstanceAttribute, _accessRuleDictionary[accessRule], attributeType, attributeNode);

                        cipObject.InstanceAttributes.Add(attribute);
                        if (attribute.AccessRule == CipAttributeAccessRule.GetOnly
                            || attribute.AccessRule == CipAttributeAccessRule.GetSet)
                        {
                            cipObject.StructureOfInstanceGetAttributesAll.Add(attribute);
                        }

                        if (attribute.AccessRule == CipAttributeAccessRule.SetOnly
                            || attribute.AccessRule == CipAttributeAccessRule.GetSet)
                        {
                            cipObject.StructureOfInstanceSetAttributesAll.Add(attribute);
                        }
                    }
                }

                _cipObjects.Add(cipObject.ClassCode, cipObject);
            }
        }

        /// <summary>
        /// Returns the library attribute for the upper-cased type name; any name not listed falls
        /// back to a USINT attribute instead of failing. STRUCT and ARRAY build their inner
        /// attributes through the bus model's CreateNoArgumentAttribute.
        /// </summary>
        private CipAttribute CreateCipAttribute(ushort attributeId, CipAttributeType attributeType, CipAttributeAccessRule accessRule, string attributeDataType, XmlNode attributeNode)
        {
            attributeDataType = attributeDataType.ToUpper();

            switch (attributeDataType)
            {
                case "BOOL": return new CipBoolAttribute(attributeId, attributeType, accessRule);
                case "SINT": return new CipSIntAttribute(attributeId, attributeType, accessRule);
                case "INT": return new CipIntAttribute(attributeId, attributeType, accessRule);
                case "DINT": return new CipDIntAttribute(attributeId, attributeType, accessRule);
                case "LINT": return new CipLIntAttribute(attributeId, attributeType, accessRule);
                case "USINT": return new CipUSIntAttribute(attributeId, attributeType, accessRule);
                case "UINT": return new CipUIntAttribute(attributeId, attributeType, accessRule);
                case "UDINT": return new CipUDIntAttribute(attributeId, attributeType, accessRule);
                case "ULINT": return new CipULIntAttribute(attributeId, attributeType, accessRule);
                case "REAL": return new CipRealAttribute(attributeId, attributeType, accessRule);
                case "LREAL": return new CipLRealAttribute(attributeId, attributeType, accessRule);
                case "ITIME": return new CipITimeAttribute(attributeId, attributeType, accessRule);
                case "TIME": return new CipTimeAttribute(attributeId, attributeType, accessRule);
                case "FTIME": return new CipFTimeAttribute(attributeId, attributeType, accessRule);
                case "LTIME": return new CipLTimeAttribute(attributeId, attributeType, accessRule);
                case "DATE": return new CipDateAttribute(attributeId, attributeType, accessRule);
                case "TOD": return new CipTimeOfDayAttribute(attributeId, attributeType, accessRule);
                case "DT": return new CipDateAndTimeAttribute(attributeId, attributeType, accessRule);
                case "STRING": return new CipStringAttribute(attributeId, attributeType, accessRule);
                case "STRING2": return new CipString2Attribute(attributeId, attributeType, accessRule);
                case "STRINGN": return new CipStringNAttribute(attributeId, attributeType, accessRule);
                case "SHORT_STRING": return new CipShortStringAttribute(attributeId, attributeType, accessRule);
                case "STRINGI": return new CipStringIAttribute(attributeId, attributeType, accessRule);
                case "BYTE": return new CipByteAttribute(attributeId, attributeType, accessRule);
                case "WORD": return new CipWordAttribute(attributeId, attributeType, accessRule);
                case "DWORD": return new CipDWordAttribute(attributeId, attributeType, accessRule);
                case "LWORD": return new CipLWordAttribute(attributeId, attributeType, accessRule);
                case "EPATH": return new CipEPathAttribute(attributeId, attributeType, accessRule);
                case "ENGUNIT": return new CipEngUnitAttribute(attributeId, attributeType, accessRule);

                case "STRUCT":
                    // Every child of a STRUCT attribute must carry a type attribute, and the
                    // members follow the XML order.
                    var subAttributeTypes = from XmlNode subNode in attributeNode.ChildNodes
                        select subNode.Attributes["type"].InnerText;
                    var cipAttributes = (from subAttributeDataType in subAttributeTypes
                                         select _busMappingModel.CreateNoArgumentAttribute(subAttributeDataType)).ToList();
                    return new CipStructureAttribute(attributeId, attributeType, accessRule, cipAttributes);

                case "ARRAY":
                    var elementType = attributeNode.Attributes["elementType"].InnerText;
                    var length = attributeNode.Attributes["length"].InnerText;
                    // length is parsed as a decimal byte, so an array is limited to 255 elements
                    // here.
                    return new CipArrayAttribute(attributeId, attributeType, accessRule, byte.Parse(length), _busMappingModel.CreateNoArgumentAttribute(elementType));
                    
            }
            return new CipUSIntAttribute(attributeId, attributeType, accessRule);
        }

        /// <summary>
        /// Adds the three module status byte parameters to the LED view group, each with default 0.
        /// The positional flags follow the order seen in AddParameterToParameterModel: not
        /// editable, readable, not writable, insecure, dynamic. Their ids must match the names in
        /// SetupLedViewBusMapping.
        /// </summary>
        private void SetupFxmStatusParameters()
        {
            var opStateParam = _parameterModel.AddByteParameter("FxmOpState", T("CXM_MODULE_STATUS"),
                0, C(""), false, true, false, true, true);
            _parameterModel.FxmLedViewGroup.AddParameter(opStateParam, false);

            var fbStateParam = _parameterModel.AddByteParameter("FxmFBState", T("CANOPEN_BUS_STATUS"),
                0, C(""), false, true, false, true, true);
            _parameterModel.FxmLedViewGroup.AddParameter(fbStateParam, false);

            var fbHealthParam = _parameterModel.AddByteParameter("FxmFBHealth", T("CANOPEN_HEALTH"),
                0, C(""), false, true, false, true, true);
            _parameterModel.FxmLedViewGroup.AddParameter(fbHealthParam, false);
        }

        /// <summary>
        /// Adds eight UInt64 slave-list parameters with default 0, with editable, readable,
        /// writable and insecure set and isDynamic cleared. They are then attached to the slave
        /// list group in the same order. Their ids are the mapping names
        /// SetupSlaveLiveListBusMapping links to one 64-bit half of attributes 22 to 25.
        /// </summary>
        private void SetupFxmSlaveLivelistParameters()
        {
            var slaveProgList1Param = _parameterModel.AddULongParameter("Fxm Slave ProgList 1", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveProgList2Param = _parameterModel.AddULongParameter("Fxm Slave ProgList 2", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveLiveList1Param = _parameterModel.AddULongParameter("Fxm Slave LiveList 1", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveLiveList2Param = _parameterModel.AddULongParameter("Fxm Slave LiveList 2", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveDiagList1Param = _parameterModel.AddULongParameter("Fxm Slave DiagList 1", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveDiagList2Param = _parameterModel.AddULongParameter("Fxm Slave DiagList 2", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveWaitList1Param = _parameterModel.AddULongParameter("Fxm Slave WaitList 1", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            var slaveWaitList2Param = _parameterModel.AddULongParameter("Fxm Slave WaitList 2", new ResourceToken(""), 0,
                new ResourceToken(""), true, true, true, true, false);

            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveProgList1Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveProgList2Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveLiveList1Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveLiveList2Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveDiagList1Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveDiagList2Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveWaitList1Param, false);
            _parameterModel.FxmSlaveLifelistGroup.AddParameter(slaveWaitList2Param, false);
        }

        /// <summary>
        /// Wraps text in the one-argument ResourceToken form; used here for the unit of the status
        /// parameters.
        /// </summary>
        private ResourceToken C(string constant)
        {
            return new ResourceToken(constant);
        }

        /// <summary>
        /// Uses the two-argument ResourceToken form with an empty first argument, the same form the
        /// XML loaders use for label and unit keys.
        /// </summary>
        private ResourceToken T(string token)
        {
            return new ResourceToken("", token);
        }

        /// <summary>
        /// Returns the internal list itself, so callers see later additions and any change they
        /// make affects this instance; it is empty until initialization has run.
        /// </summary>
        public List<ResetCounterInfo> ResetCounterInfos
        {
            get { return _resetCounterInfos; }
        }
    }
}
