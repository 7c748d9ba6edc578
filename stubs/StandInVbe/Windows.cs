// Stand-in for the VBA editor: its windows (a code window per code pane, a designer window per opened
// form, tool windows created by add-ins) and the add-ins collection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using VBClassicExtensibility;

namespace StandInVbe
{
    public sealed class VbeWindow : Window
    {
        readonly Func<string> caption;

        internal VbeWindow(vbext_WindowType type, Func<string> caption)
        {
            Type = type;
            this.caption = caption;
        }

        public vbext_WindowType Type { get; }

        public string Caption => caption();

        public bool Visible { get; set; }

        /// <summary>Closes the window: it stays known to its pane or designer, hidden until shown again.</summary>
        public void Close()
        {
            Visible = false;
        }

        /// <summary>The object a tool window hosts (the DocObj CreateToolWindow handed back).</summary>
        public object HostedObject { get; internal set; }
    }

    public sealed class VbeWindows : Windows
    {
        readonly Vbe vbe;
        readonly List<VbeWindow> toolWindows = new List<VbeWindow>();

        internal VbeWindows(Vbe vbe)
        {
            this.vbe = vbe;
        }

        List<VbeWindow> All()
        {
            List<VbeWindow> windows = new List<VbeWindow>();
            foreach (VbeProject project in vbe.ProjectList)
            {
                foreach (VbeComponent component in project.Components.Items) windows.AddRange(component.OpenWindows());
            }
            windows.AddRange(toolWindows);
            return windows;
        }

        public int Count => All().Count;

        public Window Item(object index)
        {
            return Lookup.Item(All(), index, w => w.Caption, VbaError.SubscriptOutOfRange);
        }

        /// <summary>
        /// Creates a (hidden) tool window hosting a new instance of the managed class registered under ProgId
        /// (its [ProgId] attribute, else its full name), searched in the loaded assemblies.
        /// </summary>
        public Window CreateToolWindow(AddIn AddInInst, string ProgId, string Caption, string GuidPosition, ref object DocObj)
        {
            Type type = FindProgId(ProgId) ?? throw VbaError.CannotCreate(ProgId);
            object hosted = Activator.CreateInstance(type);
            string caption = Caption;
            VbeWindow window = new VbeWindow(vbext_WindowType.vbext_wt_ToolWindow, () => caption) { HostedObject = hosted };
            toolWindows.Add(window);
            DocObj = hosted;
            return window;
        }

        static Type FindProgId(string progId)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || !type.IsClass || type.IsAbstract) continue;
                    ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    string name = attribute != null ? attribute.Value : type.FullName;
                    if (string.Equals(name, progId, StringComparison.OrdinalIgnoreCase)) return type;
                }
            }
            return null;
        }
    }

    public sealed class VbeAddins : Addins
    {
        readonly List<VbeAddIn> items = new List<VbeAddIn>();

        internal VbeAddIn Add(string progId, string description)
        {
            VbeAddIn addIn = new VbeAddIn(progId) { Description = description };
            items.Add(addIn);
            return addIn;
        }

        public int Count => items.Count;

        /// <summary>An add-in by 1-based index or by ProgId.</summary>
        public AddIn Item(object index)
        {
            return Lookup.Item(items, index, a => a.ProgId, VbaError.SubscriptOutOfRange);
        }
    }

    public sealed class VbeAddIn : AddIn
    {
        internal VbeAddIn(string progId)
        {
            ProgId = progId;
        }

        public string ProgId { get; }

        public string Description { get; set; }

        /// <summary>Whether the add-in is connected; the host driver connects it and sets this.</summary>
        public bool Connect { get; set; }

        /// <summary>The object the add-in exposes to others (add-ins set it to themselves when connecting).</summary>
        public object Object { get; set; }
    }
}
