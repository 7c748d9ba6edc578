using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Core
{
    /// <summary>
    /// What the commands share: the services they look up and the dialogs they open.
    /// </summary>
    public class ProviderContext
    {
        private readonly Dictionary<Type, Type> dialogs = new Dictionary<Type, Type>();

        public ProviderContext(IOperatingSystem operatingSystem, HostExtension host, AddinHost services)
        {
            OperatingSystem = operatingSystem;
            Host = host;
            Services = services;
            // Created last, after the other properties are set, because the services receive this
            // context.
            ServiceProvider = new ProviderServices(this);
        }

        public IOperatingSystem OperatingSystem { get; private set; }

        public HostExtension Host { get; private set; }

        public AddinHost Services { get; private set; }

        public ProviderServices ServiceProvider { get; private set; }

        /// <summary>
        /// Name the dialog that edits the options of a settings type.
        /// </summary>
        public void RegisterDialog(Type settingsType, Type dialogType)
        {
            // Registering a settings type again replaces its dialog.
            dialogs[settingsType] = dialogType;
        }

        /// <summary>
        /// Open a dialog modally: the form of the given type, or the dialog registered for a settings type.
        /// The form is created with (ProviderContext, argument) when it takes them, else with (ProviderContext), else with no argument.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, Type dialogType, object argument)
        {
            DialogResult result = DialogResult.Cancel;
            Type formType;

            // A type that is not a Form is taken as a settings type. An unregistered one leaves
            // formType null, so no dialog opens and the result is Cancel.
            if (!typeof(Form).IsAssignableFrom(dialogType))
            {
                dialogs.TryGetValue(dialogType, out formType);
            }
            else
            {
                formType = dialogType;
            }

            if (formType != null)
            {
                // The form is disposed as soon as its modal run ends.
                using (Form form = CreateForm(formType, argument))
                {
                    result = form.ShowDialog(owner);
                }
            }

            return result;
        }

        private Form CreateForm(Type formType, object argument)
        {
            Form form;

            // The two-argument constructor is looked up by the argument's runtime type. A null
            // argument skips straight to the context-only constructor.
            if (argument != null && formType.GetConstructor(new[] { typeof(ProviderContext), argument.GetType() }) != null)
            {
                form = (Form)Activator.CreateInstance(formType, this, argument);
            }
            else if (formType.GetConstructor(new[] { typeof(ProviderContext) }) != null)
            {
                form = (Form)Activator.CreateInstance(formType, this);
            }
            else
            {
                // The last resort needs a public parameterless constructor, or
                // Activator.CreateInstance throws.
                form = (Form)Activator.CreateInstance(formType);
            }

            return form;
        }
    }

    /// <summary>
    /// One instance of each service, created on first use with the context when its constructor takes it.
    /// </summary>
    public class ProviderServices
    {
        private readonly ProviderContext context;
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        internal ProviderServices(ProviderContext context)
        {
            this.context = context;
        }

        public void AddService<T>(T service) where T : class
        {
            // Replaces any instance of T, including one GetService created earlier.
            services[typeof(T)] = service;
        }

        public T GetService<T>() where T : class
        {
            object service;

            // Instances are keyed by the exact requested type, so GetService of a base type and of
            // a derived type yield separate instances.
            if (!services.TryGetValue(typeof(T), out service))
            {
                if (typeof(T).GetConstructor(new[] { typeof(ProviderContext) }) != null)
                {
                    service = Activator.CreateInstance(typeof(T), context);
                }
                else
                {
                    service = Activator.CreateInstance(typeof(T));
                }
                // The new instance is cached, so later calls return the same object.
                services.Add(typeof(T), service);
            }

            return (T)service;
        }
    }
}
