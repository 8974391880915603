// Stand-in for the client shell's module framework (PELDEBEX.Client.Framework, .Attributes): the module registry,
// actions between modules, and BaseForm, the base of a screen that is a module.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Attributes;

namespace PELDEBEX.Client.Framework.Attributes
{
    /// <summary>Names the module that a class is, for the registry.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool AllowMultipleInstances { get; set; }
    }
}

namespace PELDEBEX.Client.Framework
{
    public delegate System.EventArgs ActionModuleHandler(string actionId, object sender, System.EventArgs e);

    public interface IModule : IDisposable
    {
        System.EventArgs PerformAction(string actionId, object sender, System.EventArgs e);
        void PerformAction<TItem, TKey>(TKey key, object sender, System.EventArgs e);
        DialogResult ShowUI(bool modal, Form owner, bool centerToOwner = false);
    }

    /// <summary>One registered module: creates its instances.</summary>
    public class ModuleInfo
    {
        private IModule primary_;

        internal ModuleInfo(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public Type Type { get; }

        /// <summary>The module's main instance, created when first asked for.</summary>
        public IModule PrimaryModule => primary_ ?? (primary_ = CreateModule());

        public IModule CreateModule() => Create(null);

        public IModule CreateModule(bool primary)
        {
            IModule module = CreateModule();
            if (primary) primary_ = module;
            return module;
        }

        /// <summary>Creates an instance that takes its load options in its constructor.</summary>
        public IModule CreateModule(System.EventArgs options, bool primary)
        {
            IModule module = Create(options);
            if (primary) primary_ = module;
            return module;
        }

        private IModule Create(System.EventArgs options)
        {
            if (Type == typeof(Shell.StandInModule)) return new Shell.StandInModule(Name);
            return (IModule)(options == null ? Activator.CreateInstance(Type) : Activator.CreateInstance(Type, options));
        }
    }

    /// <summary>The registry of the modules the shell has loaded.</summary>
    public class ModuleInfoCollection
    {
        private static readonly ModuleInfoCollection instance_ = new ModuleInfoCollection();
        private readonly Dictionary<string, ModuleInfo> modules_ = new Dictionary<string, ModuleInfo>();

        private ModuleInfoCollection()
        {
            Register(typeof(Shell.ContactPanel));
            Register(typeof(Shell.CategoryPanel));
            foreach (string name in Shell.StandInModule.Names)
            {
                modules_[name] = new ModuleInfo(name, typeof(Shell.StandInModule));
            }
        }

        public static ModuleInfoCollection InstanceOf() => instance_;

        public static DefaultModuleEvents DefaultModule { get; } = new DefaultModuleEvents();

        public ModuleInfo this[string name] =>
            modules_.TryGetValue(name, out ModuleInfo info) ? info : throw new KeyNotFoundException("No module is registered as " + name + ".");

        /// <summary>Registers a module class under the name in its [Module] attribute.</summary>
        public ModuleInfo Register(Type type)
        {
            string name = type.GetCustomAttribute<ModuleAttribute>().Name;
            return modules_[name] = new ModuleInfo(name, type);
        }
    }

    /// <summary>Events that the shell's default module raises to every screen.</summary>
    public class DefaultModuleEvents
    {
        private readonly Dictionary<string, ActionModuleHandler> events_ = new Dictionary<string, ActionModuleHandler>();

        public void AddSupportedEvent(string key, ActionModuleHandler handler)
        {
            events_.TryGetValue(key, out ActionModuleHandler handlers);
            events_[key] = handlers + handler;
        }

        public void RemoveSupportedEvent(string key, ActionModuleHandler handler)
        {
            if (events_.TryGetValue(key, out ActionModuleHandler handlers)) events_[key] = handlers - handler;
        }
    }

    public static class DefaultModules
    {
        public const string ContactPanel = "Entity.ContactPanel.Modules.ctrlContactPanel";
        public const string CategoryPanel = "Category.Modules.frmCategoryPanel";
    }

    public static class DefaultActions
    {
        public const string ShowDependentItems = "Default.SupportedKeys.ShowDependentItems";
        public const string RetriveSelectedObjects = "Default.SupportedKeys.RetrieveSelectedObjects";
        public const string GetSelectedItems = "Default.SupportedKeys.GetSelectedItems";
    }

    public static class Actions
    {
        /// <summary>Performs an action on a module's main instance.</summary>
        public static System.EventArgs PerformAction(string module, string action, object sender, System.EventArgs e) =>
            ModuleInfoCollection.InstanceOf()[module].PrimaryModule.PerformAction(action, sender, e);

        public static System.EventArgs PerformAction(IModule module, string action, object sender, System.EventArgs e) =>
            module.PerformAction(action, sender, e);
    }

    /// <summary>A screen that is a module: it performs the actions it registered.</summary>
    public class BaseForm : Form, IModule
    {
        private readonly Dictionary<string, ActionModuleHandler> actions_ = new Dictionary<string, ActionModuleHandler>();

        public virtual void RegisterHandlers()
        {
        }

        /// <summary>Registers a handler for an action; runInBackground is not used by this shell.</summary>
        public void AddSupportedAction(string key, ActionModuleHandler handler, bool runInBackground = false)
        {
            actions_[key] = handler;
        }

        public virtual System.EventArgs PerformAction(string actionId, object sender, System.EventArgs e) =>
            actions_.TryGetValue(actionId, out ActionModuleHandler handler)
                ? handler(actionId, sender, e)
                : throw new NotSupportedException(GetType().Name + " does not support " + actionId + ".");

        public void PerformAction<TItem, TKey>(TKey key, object sender, System.EventArgs e)
        {
            PerformAction(key.ToString(), sender, e);
        }

        public virtual DialogResult ShowUI(bool modal, Form owner, bool centerToOwner = false)
        {
            if (centerToOwner && owner != null) StartPosition = FormStartPosition.CenterParent;
            if (modal) return ShowDialog(owner);
            Show(owner);
            return DialogResult.None;
        }
    }
}
