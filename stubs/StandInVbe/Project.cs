// Stand-in for the VBA editor: a project read from a folder of .bas / .cls / .frm files, its components
// and their properties.
using System;
using System.Collections.Generic;
using System.IO;
using VBClassicExtensibility;

namespace StandInVbe
{
    public sealed class VbeProject : VBProject
    {
        readonly VbeComponents components;
        readonly VbeReferences references;
        string name;

        VbeProject(Vbe vbe, string folder, string name)
        {
            Vbe = vbe;
            Folder = folder;
            this.name = name;
            FileName = Path.Combine(folder, name + ".vbp");
            BuildFileName = Path.Combine(folder, name + ".dll");
            Description = "";
            HelpFile = "";
            components = new VbeComponents(this);
            references = new VbeReferences(this);
        }

        internal static VbeProject FromFolder(Vbe vbe, string folder)
        {
            string fullPath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!Directory.Exists(fullPath)) throw new DirectoryNotFoundException("No folder " + fullPath);
            VbeProject project = new VbeProject(vbe, fullPath, Path.GetFileName(fullPath));
            List<string> files = new List<string>(Directory.GetFiles(fullPath));
            files.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                if (ComponentFile.TypeOfExtension(file) != null) project.components.Import(file);
            }
            return project;
        }

        internal Vbe Vbe { get; }

        /// <summary>The folder the project was read from.</summary>
        public string Folder { get; }

        internal VbeComponents Components => components;

        public string Name
        {
            get { return name; }
            set
            {
                // This stub rejects only an empty name or one already used by another loaded
                // project. The VBA editor also refuses a project name that is not a valid
                // identifier.
                if (string.IsNullOrEmpty(value)) throw VbaError.InvalidCall("empty project name");
                if (value == name) return;
                foreach (VbeProject other in Vbe.ProjectList)
                {
                    if (other != this && string.Equals(other.Name, value, StringComparison.OrdinalIgnoreCase)) throw VbaError.NameConflict(value);
                }
                string oldName = name;
                name = value;
                Vbe.Projects.RaiseRenamed(this, oldName);
            }
        }

        /// <summary>Where the project would be saved: the folder joined with the name the project had when read, plus ".vbp".</summary>
        public string FileName { get; }

        public string BuildFileName { get; set; }

        public string Description { get; set; }

        public int HelpContextID { get; set; }

        public string HelpFile { get; set; }

        /// <summary>
        /// Always reports no protection, unlike the VBA editor, which reports a project locked for
        /// viewing as vbext_pp_locked.
        /// </summary>
        public vbext_ProjectProtection Protection => vbext_ProjectProtection.vbext_pp_none;

        public VBComponents VBComponents => components;

        public References References => references;
    }

    public sealed class VbeComponents : VBComponents
    {
        readonly List<VbeComponent> items = new List<VbeComponent>();

        internal VbeComponents(VbeProject project)
        {
            Project = project;
        }

        internal VbeProject Project { get; }

        internal IList<VbeComponent> Items => items;

        internal VbeComponent Find(string name)
        {
            return items.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public VBProject Parent => Project;

        public int Count => items.Count;

        public VBComponent Item(object index)
        {
            return Lookup.Item(items, index, c => c.Name, VbaError.SubscriptOutOfRange);
        }

        /// <summary>A new empty component named Module1 / Class1 / UserForm1 (the lowest number free).</summary>
        public VBComponent Add(vbext_ComponentType ComponentType)
        {
            string stem;
            switch (ComponentType)
            {
                case vbext_ComponentType.vbext_ct_StdModule: stem = "Module"; break;
                case vbext_ComponentType.vbext_ct_ClassModule: stem = "Class"; break;
                case vbext_ComponentType.vbext_ct_MSForm: stem = "UserForm"; break;
                default: throw VbaError.InvalidCall("cannot add a component of type " + ComponentType);
            }
            VbeComponent component = new VbeComponent(this, new ComponentFile(ComponentType, UniqueName(stem, 1)));
            items.Add(component);
            return component;
        }

        /// <summary>Reads a .bas / .cls / .frm file into a new component; a name already taken gets a number appended.</summary>
        public VBComponent Import(string FileName)
        {
            if (!File.Exists(FileName)) throw VbaError.FileNotFound(FileName);
            ComponentFile file = ComponentFile.Read(FileName);
            if (Find(file.Name) != null) file.Name = UniqueName(file.Name, 1);
            VbeComponent component = new VbeComponent(this, file);
            items.Add(component);
            return component;
        }

        public void Remove(VBComponent VBComponent)
        {
            VbeComponent component = VBComponent as VbeComponent;
            if (component == null || !items.Remove(component)) throw VbaError.InvalidCall("not a component of this project");
            Project.Vbe.OnComponentRemoved(component);
        }

        string UniqueName(string stem, int first)
        {
            for (int number = first; ; number++)
            {
                string candidate = stem + number;
                if (Find(candidate) == null) return candidate;
            }
        }
    }

    public sealed class VbeComponent : VBComponent
    {
        readonly VbeComponents owner;
        readonly ComponentFile file;
        readonly VbeProperties properties;
        VbeWindow designerWindow;
        FormDesigner designer;

        internal VbeComponent(VbeComponents owner, ComponentFile file)
        {
            this.owner = owner;
            this.file = file;
            Module = new VbeCodeModule(this, file.Code);
            List<VbeProperty> list = new List<VbeProperty> { new VbeProperty("Name", () => Name, v => Name = Convert.ToString(v)) };
            foreach (VbeProperty formProperty in file.FormProperties) list.Add(formProperty);
            properties = new VbeProperties(list);
        }

        internal VbeProject Project => owner.Project;

        internal VbeCodeModule Module { get; }

        internal VbeWindow DesignerWindowIfOpen => designerWindow;

        public string Name
        {
            get { return file.Name; }
            set
            {
                // This stub rejects only an empty name or one already used in the project. The VBA
                // editor also refuses a component name that is not a valid identifier, such as one
                // containing spaces.
                if (string.IsNullOrEmpty(value)) throw VbaError.InvalidCall("empty component name");
                VbeComponent other = owner.Find(value);
                if (other != null && other != this) throw VbaError.NameConflict(value);
                file.Name = value;
            }
        }

        public vbext_ComponentType Type => file.Type;

        public CodeModule CodeModule => Module;

        /// <summary>The designer window of a form (created on first use, hidden); null for code-only components.</summary>
        public Window DesignerWindow()
        {
            if (Type != vbext_ComponentType.vbext_ct_MSForm) return null;
            if (designerWindow == null)
            {
                designerWindow = new VbeWindow(vbext_WindowType.vbext_wt_Designer, () => Project.Name + " - " + Name + " (UserForm)");
            }
            return designerWindow;
        }

        /// <summary>The form designer object: an MSForms UserForm held in memory (see FormDesigner); null for code-only components.</summary>
        public object Designer
        {
            get
            {
                if (Type != vbext_ComponentType.vbext_ct_MSForm) return null;
                if (designer == null) designer = new FormDesigner();
                return designer.Proxy;
            }
        }

        public VBComponents Collection => owner;

        public Properties Properties => properties;

        /// <summary>Brings the component to the front: the designer of a form, else the code pane.</summary>
        public void Activate()
        {
            if (Type == vbext_ComponentType.vbext_ct_MSForm)
            {
                VbeWindow window = (VbeWindow)DesignerWindow();
                window.Visible = true;
                Project.Vbe.OnActivated(this, null, window);
            }
            else
            {
                Module.Pane.Show();
            }
        }

        public bool HasOpenDesigner => designerWindow != null && designerWindow.Visible;

        /// <summary>Writes the component as the VBA editor exports it (header, attributes, then the code lines).</summary>
        public void Export(string FileName)
        {
            file.Write(FileName);
        }

        internal IList<VbeWindow> OpenWindows()
        {
            List<VbeWindow> windows = new List<VbeWindow>();
            if (Module.Pane.OwnWindow.Visible) windows.Add(Module.Pane.OwnWindow);
            if (designerWindow != null && designerWindow.Visible) windows.Add(designerWindow);
            return windows;
        }
    }

    public sealed class VbeProperties : Properties
    {
        readonly List<VbeProperty> items;

        internal VbeProperties(List<VbeProperty> items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public Property Item(object index)
        {
            return Lookup.Item(items, index, p => p.Name, VbaError.SubscriptOutOfRange);
        }
    }

    public sealed class VbeProperty : Property
    {
        readonly Func<object> getter;
        readonly Action<object> setter;
        object value;

        /// <summary>A property holding its value.</summary>
        internal VbeProperty(string name, object value, bool quoted)
        {
            Name = name;
            this.value = value;
            Quoted = quoted;
        }

        /// <summary>A property standing for a member of its owner (the Name property of a component).</summary>
        internal VbeProperty(string name, Func<object> getter, Action<object> setter)
        {
            Name = name;
            this.getter = getter;
            this.setter = setter;
            Quoted = true;
        }

        /// <summary>Whether a form file writes the value in quotes (a string the file quoted, or one set through Value).</summary>
        internal bool Quoted { get; private set; }

        public string Name { get; }

        public object Value
        {
            get { return getter != null ? getter() : value; }
            set
            {
                if (setter != null)
                {
                    setter(value);
                    return;
                }
                this.value = value;
                Quoted = value is string;
            }
        }
    }
}
