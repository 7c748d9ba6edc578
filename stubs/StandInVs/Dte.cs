// Stand-in for Visual Studio's automation object (DTE / DTE2): its version and registry root, the solution read from
// a folder, the open documents and their windows, the commands and command bars, the add-in's AddIn object and the
// solution events. Only the members the add-in calls are served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;

namespace StandInVs
{
    public sealed class StandInDte : ComObject<DTE2>
    {
        readonly List<StandInWindow> windows = new List<StandInWindow>();

        public StandInDte(string solutionFolder)
        {
            MainWindowObject = new StandInWindow(this, "Microsoft Visual Studio", vsWindowType.vsWindowTypeMainWindow, null);
            SolutionObject = new StandInSolution(this, solutionFolder);
            CommandsObject = new StandInCommands(this);
            CommandBarsObject = new StandInCommandBars();
            EventsObject = new StandInEvents(this);
        }

        protected override Type[] MoreInterfaces => new[] { typeof(_DTE), typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider) };

        public StandInShell Shell { get; } = new StandInShell();
        public StandInUIShell UIShell { get; } = new StandInUIShell();

        /// <summary>The shell services by their service id; others are not served (E_NOINTERFACE).</summary>
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            object service = guidService == typeof(Microsoft.VisualStudio.Shell.Interop.SVsShell).GUID ? Shell.Com
                : guidService == typeof(Microsoft.VisualStudio.Shell.Interop.SVsUIShell).GUID ? (object)UIShell.Com : null;
            ppvObject = service == null ? IntPtr.Zero : System.Runtime.InteropServices.Marshal.GetIUnknownForObject(service);
            return service == null ? unchecked((int)0x80004002) : 0;
        }

        /// <summary>Change the colours of the theme and tell the listeners, as switching the theme in Tools, Options does.</summary>
        public void ChangeTheme(System.Collections.Generic.IDictionary<int, System.Drawing.Color> systemColors)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, System.Drawing.Color> color in systemColors)
            {
                UIShell.SystemColors[color.Key] = color.Value;
            }
            Shell.Broadcast();
        }

        public StandInWindow MainWindowObject { get; }

        /// <summary>The main window of Visual Studio, a real (hidden) window that owns the add-in's dialogs.</summary>
        public System.Windows.Forms.Form MainForm { get; } = new System.Windows.Forms.Form { Text = "Microsoft Visual Studio", ShowInTaskbar = false };
        public StandInSolution SolutionObject { get; }
        public StandInCommands CommandsObject { get; }
        public StandInCommandBars CommandBarsObject { get; }
        public StandInEvents EventsObject { get; }
        public StandInWindow ActiveWindowObject { get; internal set; }

        /// <summary>What the add-in showed or asked, as the driver prints it.</summary>
        public List<string> Log { get; } = new List<string>();

        public IEnumerable<StandInWindow> DocumentWindows => windows.Where(w => w.DocumentObject != null);

        /// <summary>
        /// The version, registry root and locale id are fixed, where Visual Studio reports those of
        /// the running instance and its interface language.
        /// </summary>
        public string get_Version() => "17.0";
        public string get_RegistryRoot() => @"Software\Microsoft\VisualStudio\17.0";
        public int get_LocaleID() => 1033;
        public string get_FullName() => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devenv.exe");
        public Solution get_Solution() => SolutionObject.Com;
        public Commands get_Commands() => CommandsObject.Com;
        public object get_CommandBars() => CommandBarsObject.Com;
        public Window get_MainWindow() => MainWindowObject.Com;
        public Window get_ActiveWindow() => (ActiveWindowObject ?? MainWindowObject).Com;
        public Document get_ActiveDocument() => ActiveWindowObject?.DocumentObject?.Com;
        public Events get_Events() => EventsObject.Com;
        /// <summary>
        /// Only the document windows opened through OpenFile are listed, without the tool windows
        /// that Visual Studio's Windows collection also holds.
        /// </summary>
        public Windows get_Windows() => new Collection<Windows, Window>(windows.Select(w => w.Com)).Com;
        public Documents get_Documents() => new Collection<Documents, Document>(windows.Select(w => w.DocumentObject).Where(d => d != null).Distinct().Select(d => d.Com)).Com;
        public ItemOperations get_ItemOperations() => new StandInItemOperations(this).Com;
        public Debugger get_Debugger() => new StandInDebugger().Com;
        /// <summary>The project of the active document, else the first project (what Solution Explorer has selected).</summary>
        public object get_ActiveSolutionProjects() => new[] { ActiveWindowObject?.DocumentObject?.ProjectItemObject?.ProjectObject ?? SolutionObject.ProjectList.FirstOrDefault() }
            .Where(p => p != null).Select(p => (object)p.Com).ToArray();
        /// <summary>
        /// Category and Page are ignored and every page gives the same two values, where Visual
        /// Studio returns the properties of the page named.
        /// </summary>
        public Properties get_Properties(string Category, string Page) => new StandInProperties(new Dictionary<string, object>
        {
            { "TabSize", 4 }, { "IndentStyle", (int)vsIndentStyle.vsIndentStyleSmart }
        }).Com;

        public void ExecuteCommand(string CommandName, string CommandArgs = "") => CommandsObject.Raise(CommandName, CommandArgs);

        /// <summary>Open a file of the solution in a document window and make it the active window.</summary>
        public StandInWindow OpenFile(string fileName, string viewKind = Constants.vsViewKindCode)
        {
            // Any view kind but vsViewKindDesigner, vsViewKindPrimary included, opens the code
            // view, while Visual Studio opens a form's primary view in its designer.
            bool designer = viewKind == Constants.vsViewKindDesigner;
            StandInWindow window = windows.FirstOrDefault(w => w.DocumentObject != null && string.Equals(w.DocumentObject.FullName, fileName, StringComparison.OrdinalIgnoreCase)
                && (w.Designer != null) == designer);
            if (window == null)
            {
                StandInProjectItem item = SolutionObject.FindItem(fileName);
                StandInDocument document = item?.DocumentObject ?? new StandInDocument(this, null, fileName);
                window = new StandInWindow(this, Path.GetFileName(fileName) + (designer ? " [Design]" : ""), vsWindowType.vsWindowTypeDocument, document)
                {
                    Designer = designer ? new StandInDesigner(fileName) : null
                };
                windows.Add(window);
            }
            ActiveWindowObject = window;
            return window;
        }

        internal void Closed(StandInWindow window)
        {
            windows.Remove(window);
            if (ActiveWindowObject == window)
            {
                ActiveWindowObject = windows.LastOrDefault();
            }
        }
    }

    /// <summary>The debugger: nothing is debugged here, Visual Studio is always in design mode.</summary>
    public sealed class StandInDebugger : ComObject<Debugger>
    {
        public dbgDebugMode get_CurrentMode() => dbgDebugMode.dbgDesignMode;
    }

    /// <summary>The AddIn object Visual Studio hands to the add-in it connects.</summary>
    public sealed class StandInAddIn : ComObject<AddIn>
    {
        readonly string progId;

        public StandInAddIn(string progId)
        {
            this.progId = progId;
        }

        /// <summary>The connected add-in (AddIn.Object): the commands it names are executed through it.</summary>
        public object Instance { get; set; }

        public object get_Object() => Instance;

        public string get_ProgID() => progId;
        public string get_Name() => progId;
        public string get_SatelliteDllPath() => "";
    }

    /// <summary>A window of Visual Studio: the main window or a document window.</summary>
    public sealed class StandInWindow : ComObject<Window>
    {
        readonly StandInDte dte;

        internal StandInWindow(StandInDte dte, string caption, vsWindowType type, StandInDocument document)
        {
            this.dte = dte;
            Caption = caption;
            Type = type;
            DocumentObject = document;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(Window2) };

        public string Caption { get; set; }
        public vsWindowType Type { get; }
        public StandInDocument DocumentObject { get; }

        public Document get_Document() => DocumentObject?.Com;
        public ProjectItem get_ProjectItem() => DocumentObject?.ProjectItemObject?.Com;
        public Project get_Project() => DocumentObject?.ProjectItemObject?.ProjectObject?.Com;
        public IntPtr get_HWnd() => dte.MainForm.Handle;
        /// <summary>
        /// Visible is always true and setting it does nothing, where Visual Studio shows or hides
        /// the window.
        /// </summary>
        public bool get_Visible() => true;
        public void set_Visible(bool value) { }
        public string get_ObjectKind() => DocumentObject == null ? "" : Designer != null ? Constants.vsViewKindDesigner : Constants.vsViewKindCode;
        public vsWindowState get_WindowState() => vsWindowState.vsWindowStateNormal;
        /// <summary>The text selection of a code window; the components selected in a designer window.</summary>
        public object get_Selection() => Designer != null
            ? ((System.ComponentModel.Design.ISelectionService)Designer.Host.GetService(typeof(System.ComponentModel.Design.ISelectionService))).GetSelectedComponents()
            : DocumentObject?.TextDocumentObject.SelectionObject.Com;
        /// <summary>The designer of a form opened in the designer view; null for a code window.</summary>
        public StandInDesigner Designer { get; internal set; }

        /// <summary>The window's own object: the designer host of a designer window, a TextWindow for a code window.</summary>
        public object get_Object() => Designer != null ? Designer.Host : DocumentObject == null ? null : (object)ComStandIn.Create<TextWindow>(this);
        public Window get_Parent() => Com;
        public bool get_Linkable() => DocumentObject == null;
        public bool get_IsFloating() => false;
        public bool get_AutoHides() => false;
        /// <summary>
        /// The position and size are fixed, where Visual Studio reports the window's real geometry.
        /// </summary>
        public int get_Left() => 0;
        public int get_Top() => 0;
        public int get_Width() => 800;
        public int get_Height() => 600;
        public DTE get_DTE() => (DTE)dte.Com;

        /// <summary>
        /// Activating the main window does nothing here, unlike in Visual Studio.
        /// </summary>
        public void Activate()
        {
            if (DocumentObject != null)
            {
                dte.ActiveWindowObject = this;
            }
        }

        public void Close(vsSaveChanges SaveChanges = vsSaveChanges.vsSaveChangesNo)
        {
            if (DocumentObject != null)
            {
                // vsSaveChangesPrompt neither saves nor discards the document and asks nothing,
                // where Visual Studio prompts the user.
                if (SaveChanges == vsSaveChanges.vsSaveChangesYes)
                {
                    DocumentObject.Save("");
                }
                else if (SaveChanges == vsSaveChanges.vsSaveChangesNo)
                {
                    DocumentObject.Discard();
                }
                dte.Log.Add("closed " + Caption);
                Designer?.Dispose();
                dte.Closed(this);
            }
        }
    }

    public sealed class StandInItemOperations : ComObject<ItemOperations>
    {
        readonly StandInDte dte;

        internal StandInItemOperations(StandInDte dte)
        {
            this.dte = dte;
        }

        public Window OpenFile(string FileName, string ViewKind = Constants.vsViewKindPrimary) => dte.OpenFile(FileName, ViewKind).Com;
    }

    /// <summary>A collection of COM objects served as an EnvDTE collection interface (Count, Item, enumeration).</summary>
    public sealed class Collection<TCollection, TItem> : ComObject<TCollection> where TCollection : class
    {
        readonly List<TItem> items;
        readonly Func<TItem, string> nameOf;

        public Collection(IEnumerable<TItem> items, Func<TItem, string> nameOf = null)
        {
            this.items = items.ToList();
            this.nameOf = nameOf;
        }

        public int get_Count() => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public TItem Item(object index)
        {
            if (index is string name)
            {
                TItem found = nameOf == null ? default(TItem) : items.FirstOrDefault(i => string.Equals(nameOf(i), name, StringComparison.OrdinalIgnoreCase));
                if (found == null)
                {
                    throw new ArgumentException("No item " + name);
                }
                return found;
            }
            int position = Convert.ToInt32(index);
            if (position < 1 || position > items.Count)
            {
                throw new ArgumentException("No item " + position);
            }
            return items[position - 1];
        }
    }

    /// <summary>A property page of Visual Studio, a project or an item: named values.</summary>
    public sealed class StandInProperties : ComObject<Properties>
    {
        readonly Dictionary<string, object> values;

        public StandInProperties(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public int get_Count() => values.Count;
        public IEnumerator GetEnumerator() => values.Keys.Select(k => new StandInProperty(values, k).Com).ToList().GetEnumerator();

        public Property Item(object index)
        {
            // The index is always taken as a name, so a number looks up a property named by its
            // digits instead of the one at that position, unlike Visual Studio's Properties.Item.
            string name = Convert.ToString(index);
            if (!values.ContainsKey(name))
            {
                throw new ArgumentException("No property " + name);
            }
            return new StandInProperty(values, name).Com;
        }
    }

    public sealed class StandInProperty : ComObject<Property>
    {
        readonly Dictionary<string, object> values;
        readonly string name;

        internal StandInProperty(Dictionary<string, object> values, string name)
        {
            this.values = values;
            this.name = name;
        }

        public string get_Name() => name;
        public object get_Value() => values[name];
        public void set_Value(object value) => values[name] = value;
    }

    /// <summary>The events of Visual Studio the add-in listens to: the solution's.</summary>
    public sealed class StandInEvents : ComObject<Events>
    {
        internal StandInEvents(StandInDte dte)
        {
            SolutionEventsObject = new StandInSolutionEvents();
            BuildEventsObject = new StandInBuildEvents();
        }

        protected override Type[] MoreInterfaces => new[] { typeof(Events2) };

        public StandInSolutionEvents SolutionEventsObject { get; }
        public StandInBuildEvents BuildEventsObject { get; }

        public SolutionEvents get_SolutionEvents() => SolutionEventsObject.Com;
        public BuildEvents get_BuildEvents() => BuildEventsObject.Com;
    }

    public sealed class StandInSolutionEvents : ComObject<SolutionEvents>
    {
        protected override Type[] MoreInterfaces => new[] { typeof(_dispSolutionEvents_Event) };

        public event _dispSolutionEvents_OpenedEventHandler Opened;
        public event _dispSolutionEvents_BeforeClosingEventHandler BeforeClosing;
        public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;
        public event _dispSolutionEvents_ProjectAddedEventHandler ProjectAdded;
        public event _dispSolutionEvents_ProjectRemovedEventHandler ProjectRemoved;
        public event _dispSolutionEvents_ProjectRenamedEventHandler ProjectRenamed;
        public event _dispSolutionEvents_RenamedEventHandler Renamed;
        public event _dispSolutionEvents_QueryCloseSolutionEventHandler QueryCloseSolution;

        internal void RaiseOpened() => Opened?.Invoke();
        internal void RaiseBeforeClosing() => BeforeClosing?.Invoke();
        internal void RaiseAfterClosing() => AfterClosing?.Invoke();
        internal void RaiseProjectAdded(Project project) => ProjectAdded?.Invoke(project);
        internal void RaiseProjectRemoved(Project project) => ProjectRemoved?.Invoke(project);
        internal void RaiseProjectRenamed(Project project, string oldName) => ProjectRenamed?.Invoke(project, oldName);

        internal bool RaiseQueryClose()
        {
            bool cancel = false;
            QueryCloseSolution?.Invoke(ref cancel);
            return cancel;
        }
    }

    public sealed class StandInBuildEvents : ComObject<BuildEvents>
    {
        protected override Type[] MoreInterfaces => new[] { typeof(_dispBuildEvents_Event) };

#pragma warning disable CS0067 // nothing is built here
        public event _dispBuildEvents_OnBuildBeginEventHandler OnBuildBegin;
        public event _dispBuildEvents_OnBuildDoneEventHandler OnBuildDone;
#pragma warning restore CS0067
    }
}
