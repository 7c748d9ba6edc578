// Stand-in for the VBA editor: the designer of a UserForm (an MSForms UserForm of FM20.DLL), held in memory:
// the form, its Controls collection and its controls, their names and their selection in the designer.
// The MSForms interfaces are declared in the add-in's assembly (CalsaFen/Microsoft.Vbe.Interop.Forms and stubs/Interop/Forms), which the
// stand-in does not reference. As a COM object answers QueryInterface, each object here is a transparent
// proxy that answers the casts to the MSForms interfaces it stands for (by name) and serves the members
// that the add-in calls; any other member fails as the editor fails for an unsupported call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace StandInVbe
{
    /// <summary>An MSForms object: a transparent proxy castable to the MSForms interfaces named.</summary>
    internal abstract class FormsObject : RealProxy, IRemotingTypeInfo
    {
        const string FormsNamespace = "Microsoft.Vbe.Interop.Forms.";
        readonly HashSet<string> interfaces;
        object proxy;

        protected FormsObject(params string[] interfaceNames)
            : base(typeof(MarshalByRefObject))
        {
            interfaces = new HashSet<string>(interfaceNames);
        }

        /// <summary>The object the add-in sees.</summary>
        internal object Proxy => proxy ?? (proxy = GetTransparentProxy());

        public string TypeName
        {
            get { return GetType().FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.FullName.StartsWith(FormsNamespace, StringComparison.Ordinal)
                && interfaces.Contains(fromType.FullName.Substring(FormsNamespace.Length));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            try
            {
                object result;
                switch (call.MethodName)
                {
                    case "Equals": result = ReferenceEquals(call.Args[0], Proxy); break;
                    case "GetHashCode": result = RuntimeHelpers.GetHashCode(this); break;
                    case "ToString": result = GetType().Name; break;
                    case "GetType": result = typeof(MarshalByRefObject); break;
                    default: result = Call(call.MethodName, call.Args); break;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        /// <summary>A member by its name as the interface declares it (get_X / set_X for a property).</summary>
        protected abstract object Call(string member, object[] args);

        protected static Exception NotServed(string member)
        {
            return new NotSupportedException("MSForms member not served by the stand-in VBA editor: " + member);
        }
    }

    /// <summary>The UserForm of a form component's designer.</summary>
    internal sealed class FormDesigner : FormsObject
    {
        internal FormDesigner()
            : base("UserForm", "_UserForm", "IOptionFrame", "FormEvents_Event")
        {
            Controls = new FormControls(this, null);
        }

        internal FormControls Controls { get; }

        protected override object Call(string member, object[] args)
        {
            switch (member)
            {
                case "get_Controls": return Controls.Proxy;
                case "get_Selected": return new FormControls(this, Controls.Selected()).Proxy;
                default: throw NotServed(member);
            }
        }
    }

    /// <summary>The Controls collection of a form (0-based, as MSForms), or a snapshot of its selected controls.</summary>
    internal sealed class FormControls : FormsObject
    {
        readonly FormDesigner form;
        readonly List<FormControl> items;
        readonly bool isSnapshot;

        internal FormControls(FormDesigner form, List<FormControl> snapshot)
            : base("Controls")
        {
            this.form = form;
            isSnapshot = snapshot != null;
            items = snapshot ?? new List<FormControl>();
        }

        internal List<FormControl> Selected()
        {
            return items.FindAll(control => control.InSelection);
        }

        FormControl Find(string name)
        {
            return items.Find(control => string.Equals(control.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        FormControl Item(object index)
        {
            if (index is string name)
            {
                return Find(name) ?? throw VbaError.InvalidCall("no control named " + name);
            }
            int position = Convert.ToInt32(index, CultureInfo.InvariantCulture);
            if (position < 0 || position >= items.Count) throw VbaError.InvalidCall("control index " + position);
            return items[position];
        }

        /// <summary>Adds a control of the ProgID ("Forms.CommandButton.1"), named as given or CommandButton1, 2...</summary>
        FormControl Add(string progId, object name)
        {
            if (isSnapshot) throw NotServed("Add on the selection");
            string[] parts = (progId ?? "").Split('.');
            // Any ProgID of the form Forms.X is accepted here, and X becomes the name stem; the
            // MSForms designer fails for a ProgID that is not registered.
            if (parts.Length < 2 || !string.Equals(parts[0], "Forms", StringComparison.OrdinalIgnoreCase)) throw VbaError.CannotCreate(progId);

            string controlName = Lookup.IsMissing(name) ? "" : Convert.ToString(name, CultureInfo.InvariantCulture);
            if (controlName.Length == 0)
            {
                for (int number = 1; ; number++)
                {
                    controlName = parts[1] + number.ToString(CultureInfo.InvariantCulture);
                    if (Find(controlName) == null) break;
                }
            }
            else if (Find(controlName) != null)
            {
                throw VbaError.NameConflict(controlName);
            }

            FormControl control = new FormControl(form, controlName);
            items.Add(control);
            return control;
        }

        protected override object Call(string member, object[] args)
        {
            switch (member)
            {
                case "get_Count": return items.Count;
                case "Item": return Item(args[0]).Proxy;
                case "Add": return Add((string)args[0], args[1]).Proxy;
                case "Remove":
                    if (isSnapshot) throw NotServed("Remove on the selection");
                    items.Remove(Item(args[0]));
                    return null;
                default: throw NotServed(member);
            }
        }
    }

    /// <summary>A control on a form: its name and whether the designer has it selected.</summary>
    internal sealed class FormControl : FormsObject
    {
        readonly FormDesigner form;

        internal FormControl(FormDesigner form, string name)
            : base("IControl")
        {
            this.form = form;
            Name = name;
        }

        internal string Name { get; private set; }

        internal bool InSelection { get; private set; }

        protected override object Call(string member, object[] args)
        {
            switch (member)
            {
                case "get_Name": return Name;
                // Any name is taken here, an empty or duplicate one included; MSForms refuses a
                // name already used on the form.
                case "set_Name": Name = (string)args[0]; return null;
                case "get_Parent": return form.Proxy;
                case "get_InSelection": return InSelection;
                case "set_InSelection": InSelection = (bool)args[0]; return null;
                default: throw NotServed(member);
            }
        }
    }
}
