/*
 * Holds the parameter infos and metadata of one dynamic parameter group; the reset request builder
 * finds a group by ClassCode and clears instances 1 through OldInstanceCount.
 */
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter.Groups;
using System;
using System.Collections.Generic;

namespace MELSALIO.FXM.DiagnosisModel.Model
{
    public class DynamicParameterGroup
    {
        private readonly List<DynamicParameterInfo> _dynamicParameterList;
        public IParameterGroup ParentGroup { get; set; }
        public string DependencyInstanceCountId { get; set; }
        public ResourceToken LabelResourceKey { get; set; }

        public Guid GroupGuid { get; set; }
        public UInt16 OldInstanceCount { get; set; }

        public UInt16 ClassCode { get; set; }

        public DynamicParameterGroup()
        {
            _dynamicParameterList = new List<DynamicParameterInfo>();
            // Each new group gets its own GUID.
            GroupGuid = Guid.NewGuid();
        }

        public void AddParameter(DynamicParameterInfo parameter)
        {
            this._dynamicParameterList.Add(parameter);
        }

        public List<DynamicParameterInfo> GetParameterList()
        {
            // Returns the internal list itself, so changes made by a caller alter the group's
            // contents.
            return this._dynamicParameterList;
        }
    }
}
