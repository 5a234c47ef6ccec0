namespace MELSALIO.FXM.DiagnosisModel
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using MmSoftware.DtmManager.Configuration;
    using MmSoftware.DtmManager.Globalization;
    using MmSoftware.DtmManager.Parameter;
    using MmSoftware.DtmManager.Parameter.Groups;
    using MmSoftware.DtmManager.Parameter.Interfaces.Base;
    using MmSoftware.DtmManager.Parameter.Types;
    using Schneider.CIPLibrary.Communication.Cip.CipOnlineParameter;
    using MmSoftware.DtmManager.Utilities;
    using Model;

    /// <summary>
    /// The online parameter model of the diagnosis DTM
    /// </summary>
    public class DiagnosisOnlineParameterModel : CipOnlineParameterModel
    {
        /// <summary>The parameter group containing all diagnosis parameters displayed in the property grid UI</summary>
        public IParameterGroup CommonDiagnosisGroup { get; private set; }

        /// <summary>The parameter group containing FxmLedView parameters</summary>
        public IParameterGroup FxmLedViewGroup { get; private set; }

        /// <summary>The parameter group containing FXM slave life list parameters</summary>
        public IParameterGroup FxmSlaveLifelistGroup { get; private set; }

        /// <summary>The online parameter values used for UI data updates</summary>
        private readonly IWorkingCopy _uiWorkingCopy;

        /// <summary>The dynamic parameter groups of the model</summary>
        private readonly List<DynamicParameterGroup> _dynamicParameterGroupList;

        public Dictionary<string, ByteEnumerationParameterInformation> ByteEnumerationParametersInformation { get; set; }

        public Dictionary<string, BitEnumerationParameterInformation> BitEnumerationParametersInformation { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosisOnlineParameterModel"/> class.
        /// </summary>
        public DiagnosisOnlineParameterModel()
        {
            CommonDiagnosisGroup = GroupAccess.CreateGroup("CommonGroup");
            FxmLedViewGroup = GroupAccess.CreateGroup("StateGroup");
            FxmSlaveLifelistGroup = GroupAccess.CreateGroup("LifelistGroup");
            // Define a working copy used for UI data updates
            _uiWorkingCopy = CreateWorkingCopy();
            _dynamicParameterGroupList = new List<DynamicParameterGroup>();
            // Both dictionaries start empty, but their public setters let callers replace them,
            // including with null.
            ByteEnumerationParametersInformation = new Dictionary<string, ByteEnumerationParameterInformation>();
            BitEnumerationParametersInformation = new Dictionary<string, BitEnumerationParameterInformation>();
        }

        /// <summary>
        /// This exposes the base class ApplyDefaultValues to callers outside the model.
        /// </summary>
        public void ApplyParameterDefaultValue()
        {
            ApplyDefaultValues();
        }

        public void AddDynamicParameterGroup(DynamicParameterGroup dynamicParameterGroup)
        {
            // There is no duplicate check, so adding a group with an existing GroupGuid shadows
            // nothing. GetDynamicGroup still returns the earlier one.
            _dynamicParameterGroupList.Add(dynamicParameterGroup);
        }

        public List<DynamicParameterGroup> GetDynamicParameterGroupList()
        {
            // This hands out the live list, not a copy, so callers that add or remove entries
            // change the model's own state.
            return _dynamicParameterGroupList;
        }

        public void SetParametersInvalid()
        {
            // This walks every parameter under DefaultParameterGroup, including nested groups.
            // Parameters that do not implement IOnlineProperties are skipped silently.
            var parameters = DefaultParameterGroup.GetParameterIds(GetGroupParameterOptions.Recursive);
            foreach (var paraId in parameters)
            {
                var parameter = ParameterAccess.GetParameter(paraId) as IOnlineProperties;
                if (parameter != null)
                {
                    // IsInsecure is only ever set to true here, so this method never clears the
                    // flag.
                    parameter.IsInsecure = true;
                }
            }
        }

        public DynamicParameterGroup GetDynamicGroup(string groupId)
        {
            foreach (var parameterGroup in _dynamicParameterGroupList)
            {
                // GroupGuid's string form must equal groupId exactly, since the == comparison is
                // ordinal and case-sensitive. The first matching group in insertion order wins,
                // and null is returned when none matches.
                if (parameterGroup.GroupGuid.ToString() == groupId)
                {
                    return parameterGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a list with all parameter ids contained in the root groups of the common diagnosis group
        /// </summary>
        /// <returns>A list with all common diagnosis parameter ids</returns>
        public List<string> GetAllCommonDiagnosisParameterIds()
        {
            var parameterIds = new List<string>();
            // Only the direct parameter ids of each root group are gathered. Ids that appear in
            // several root groups are not deduplicated, and the result is empty when there are no
            // root groups.
            var groups = CommonDiagnosisGroup.GroupAccess.GetRootGroups();
            foreach (var group in groups)
            {
                parameterIds.AddRange(group.ParameterIds);
            }
            return parameterIds;
        }

        /// <summary>
        /// Get working copy of parameter model
        /// </summary>
        /// <returns>ui working copy</returns>
        public IWorkingCopy GetUiWorkingCopy()
        {
            return _uiWorkingCopy;
        }

        /// <summary>
        /// Creates a new instance of a UShortOnlineParameter and adds it to the group access
        /// </summary>
        /// <param name="id">The id of the parameter</param>
        /// <param name="label">The label token of the parameter</param>
        /// <param name="value">The default value of the parameter</param>
        /// <param name="unit">The unit token of the parameter</param>
        /// <param name="editable">Specifies if the parameter is editable</param>
        /// <param name="readable">Specifies if the parameter is readable</param>
        /// <param name="writable">Specifies if the parameter is writable</param>
        /// <param name="insecure">Specifies if the parameter is insecure</param>
        /// <param name="isDynamic">Specifies if the parameter is dynamic</param>
        /// <returns>The instance of the parameter</returns>
        public UShortOnlineParameter AddUShortParameter(
            string id,
            ResourceToken label,
            ushort value,
            ResourceToken unit,
            bool editable,
            bool readable,
            bool writable,
            bool insecure,
            bool isDynamic)
        {
            // The parameter is registered under id before any of its properties are set.
            var ret = AddParameter<UShortOnlineParameter>(id);
            ret.DefaultValue = value;
            // The range spans the whole ushort type, 0 to 65535, so any value of the type passes
            // the bounds.
            ret.MaximumValue = ushort.MaxValue;
            ret.MinimumValue = ushort.MinValue;
            // Base properties are applied after the value and range are set. Every Add*Parameter
            // method keeps this order.
            SetBaseProperties(ret, label, unit, editable, readable, writable, insecure, isDynamic);
            return ret;
        }

        /// <summary>
        /// Creates a new instance of a ShortOnlineParameter and adds it to the group access
        /// </summary>
        /// <param name="id">The id of the parameter</param>
        /// <param name="label">The label token of the parameter</param>
        /// <param name="value">The default value of the parameter</param>
        /// <param name="unit">The unit token of the parameter</param>
        /// <param name="editable">Specifies if the parameter is editable</param>
        /// <param name="readable">Specifies if the parameter is readable</param>
        /// <param name="writable">Specifies if the parameter is writable</param>
        /// <param name="insecure">Specifies if the parameter is insecure</param>
        /// <param name="isDynamic">Specifies if the parameter is dynamic</param>
        /// <returns>The instance of the parameter</returns>
        public ShortOnlineParameter AddShortParameter(
            string id,
            ResourceToken label,
            short value,
            ResourceToken unit,
            bool editable,
            bool readable,
            bool writable,
            bool insecure,
            bool isDynamic)
        {
            var ret = AddParameter<ShortOnlineParameter>(id);
            ret.DefaultValue = value;
            // The range spans the whole short type, -32768 to 32767.
            ret.MaximumValue = short.MaxValue;
            ret.MinimumValue = short.MinValue;
            SetBaseProperties(ret, label, unit, editable, readable, writable, insecure, isDynamic);
            return ret;
        }

        /// <summary>
        /// Creates a new instance of a SByteOnlineParameter and adds it to the group access
        /// </summary>
        /// <param name="id">The id of the parameter</param>
        /// <param name="label">The label token of the parameter</param>
        /// <param name="value">The default value of the parameter</param>
        /// <param name="unit">The unit token of the parameter</param>
        /// <param name="editable">Specifies if the parameter is editable</param>
        /// <param name="readable">Specifies if the parameter is readable</param>
        /// <param name="writable">Specifies if the parameter is writable</param>
        /// <param name="insecure">Specifies if the parameter is insecure</param>
        /// <param name="isDynamic">Specifies if the parameter is dynamic</param>
        /// <returns>The instance of the parameter</returns>
        public SByteOnlineParameter AddSByteParameter(
            string id,
            ResourceToken label,
            sbyte value,
            ResourceToken unit,
            bool editable,
            bool readable,
            bool writable,
            bool insecure,
            bool isDynamic)
        {
            var ret = AddParameter<SByteOnlineParameter>(id);
            ret.DefaultValue = value;
            // The range spans the whole sbyte type, -128 to 127.
            ret.MaximumValue = sbyte.MaxValue;
            ret.MinimumValue = sbyte.MinValue;
            SetBaseProperties(ret, label, unit, editable, readable, writable, insecure, isDynamic);
            return ret;
        }
    }
}
