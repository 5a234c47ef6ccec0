// Stand-in for the M&M Software DTM framework (MmSoftware.DtmManager): the parameter model that the
// diagnosis model builds on. Only the members that the diagnosis model calls: resource tokens,
// parameters holding typed properties, nested parameter groups found by id, and a working copy.
using System.Collections.Generic;
using System.Linq;
using MmSoftware.DtmManager.Configuration;
using MmSoftware.DtmManager.Globalization;
using MmSoftware.DtmManager.Parameter.Groups;
using MmSoftware.DtmManager.Parameter.ParameterAccess;
using MmSoftware.DtmManager.Parameter.Types;
using MmSoftware.DtmManager.Utilities;

namespace MmSoftware.DtmManager.Globalization
{
    /// <summary>A text given either as a constant value or as a token of the language resources.</summary>
    public class ResourceToken
    {
        public ResourceToken(string constantValue) : this(constantValue, "")
        {
        }

        public ResourceToken(string constantValue, string token)
        {
            ConstantValue = constantValue;
            Token = token;
        }

        public string ConstantValue { get; private set; }

        public string Token { get; private set; }
    }
}

namespace MmSoftware.DtmManager.Utilities
{
    /// <summary>The keys of the properties that a parameter holds.</summary>
    public static class PropertySpec
    {
        public const ushort Value = 1;
        public const ushort DefaultValue = 2;
        public const ushort Caption = 3;
        public const ushort Unit = 4;
        public const ushort Insecure = 5;
        public const ushort Description = 6;
        public const ushort Format = 7;
    }
}

namespace MmSoftware.DtmManager.Parameter.Interfaces.Base
{
    public interface IOnlineProperties
    {
        bool IsInsecure { get; set; }
    }
}

namespace MmSoftware.DtmManager.Parameter.Types
{
    /// <summary>A parameter: an id and a set of properties by key.</summary>
    public class ParameterCore
    {
        private readonly Dictionary<ushort, object> _properties = new Dictionary<ushort, object>();

        public string Id { get; internal set; }

        public ResourceToken Description
        {
            get { return GetProperty<ResourceToken>(PropertySpec.Description); }
            set { SetProperty(PropertySpec.Description, value); }
        }

        /// <summary>The property of that key; a value that was never set reads as the default value.</summary>
        public T GetProperty<T>(ushort key)
        {
            lock (_properties)
            {
                if (_properties.TryGetValue(key, out var value)
                    || (key == PropertySpec.Value && _properties.TryGetValue(PropertySpec.DefaultValue, out value)))
                {
                    return (T)value;
                }
            }
            return default(T);
        }

        public void SetProperty(ushort key, object value)
        {
            lock (_properties)
            {
                _properties[key] = value;
            }
        }

        public bool HasProperty(ushort key)
        {
            lock (_properties)
            {
                return _properties.ContainsKey(key);
            }
        }
    }
}

namespace MmSoftware.DtmManager.Parameter.ParameterAccess
{
    /// <summary>The parameters of a group or a model, in the order they were added.</summary>
    public class ParameterCollection
    {
        private readonly List<ParameterCore> _parameters = new List<ParameterCore>();

        public IEnumerable<ParameterCore> AllParameters
        {
            get { return _parameters.ToList(); }
        }

        public ParameterCore GetParameter(string id)
        {
            return _parameters.FirstOrDefault(parameter => parameter.Id == id);
        }

        public void RemoveParameter(string id)
        {
            _parameters.RemoveAll(parameter => parameter.Id == id);
        }

        internal void Add(ParameterCore parameter)
        {
            _parameters.Add(parameter);
        }
    }
}

namespace MmSoftware.DtmManager.Parameter.Groups
{
    public enum GetGroupParameterOptions
    {
        Direct,
        Recursive,
    }

    public interface IParameterGroup
    {
        string Id { get; }

        ResourceToken Label { get; set; }

        IEnumerable<string> ParameterIds { get; }

        ParameterCollection ParameterAccess { get; }

        ParameterGroupAccess GroupAccess { get; }

        void AddParameter(ParameterCore parameter, bool notify);

        IEnumerable<string> GetParameterIds(GetGroupParameterOptions options);
    }

    public class ParameterGroup : IParameterGroup
    {
        public ParameterGroup(string id)
        {
            Id = id;
            Label = new ResourceToken("");
            ParameterAccess = new ParameterCollection();
            GroupAccess = new ParameterGroupAccess();
        }

        public string Id { get; private set; }

        public ResourceToken Label { get; set; }

        public IEnumerable<string> ParameterIds
        {
            get { return GetParameterIds(GetGroupParameterOptions.Direct); }
        }

        public ParameterCollection ParameterAccess { get; private set; }

        public ParameterGroupAccess GroupAccess { get; private set; }

        /// <summary>Adds the parameter to this group; the framework's change notification is not modelled.</summary>
        public void AddParameter(ParameterCore parameter, bool notify)
        {
            ParameterAccess.Add(parameter);
        }

        public IEnumerable<string> GetParameterIds(GetGroupParameterOptions options)
        {
            var ids = ParameterAccess.AllParameters.Select(parameter => parameter.Id);
            if (options == GetGroupParameterOptions.Recursive)
            {
                ids = ids.Concat(GroupAccess.GetRootGroups().SelectMany(group => group.GetParameterIds(options))).Distinct();
            }
            return ids.ToList();
        }
    }

    /// <summary>The sub-groups of a group.</summary>
    public class ParameterGroupAccess
    {
        private readonly List<IParameterGroup> _groups = new List<IParameterGroup>();

        public IParameterGroup CreateGroup(string id)
        {
            var group = new ParameterGroup(id);
            _groups.Add(group);
            return group;
        }

        /// <summary>The group of that id among the sub-groups and, below them, their own sub-groups.</summary>
        public IParameterGroup GetGroup(string id)
        {
            foreach (var group in GetRootGroups())
            {
                var found = group.Id == id ? group : group.GroupAccess.GetGroup(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void RemoveGroup(string id)
        {
            _groups.RemoveAll(group => group.Id == id);
        }

        public IEnumerable<IParameterGroup> GetRootGroups()
        {
            return _groups.ToList();
        }
    }
}

namespace MmSoftware.DtmManager.Configuration
{
    public interface IWorkingCopy
    {
        ParameterCollection ParameterAccess { get; }
    }
}

namespace MmSoftware.DtmManager.Parameter
{
    /// <summary>A parameter model: every parameter stands in its default group, which holds the other groups.</summary>
    public abstract class ParameterModelBase
    {
        protected ParameterModelBase()
        {
            DefaultParameterGroup = new ParameterGroup("");
        }

        public IParameterGroup DefaultParameterGroup { get; private set; }

        public ParameterGroupAccess GroupAccess
        {
            get { return DefaultParameterGroup.GroupAccess; }
        }

        public ParameterCollection ParameterAccess
        {
            get { return DefaultParameterGroup.ParameterAccess; }
        }

        /// <summary>A working copy that sees the model's parameters and their latest values.</summary>
        public IWorkingCopy CreateWorkingCopy()
        {
            return new WorkingCopy(ParameterAccess);
        }

        public void ApplyDefaultValues()
        {
            foreach (var parameter in ParameterAccess.AllParameters.Where(p => p.HasProperty(PropertySpec.DefaultValue)))
            {
                parameter.SetProperty(PropertySpec.Value, parameter.GetProperty<object>(PropertySpec.DefaultValue));
            }
        }

        protected T AddParameter<T>(string id) where T : ParameterCore, new()
        {
            var parameter = new T { Id = id };
            DefaultParameterGroup.AddParameter(parameter, false);
            return parameter;
        }

        private class WorkingCopy : IWorkingCopy
        {
            public WorkingCopy(ParameterCollection parameterAccess)
            {
                ParameterAccess = parameterAccess;
            }

            public ParameterCollection ParameterAccess { get; private set; }
        }
    }
}
