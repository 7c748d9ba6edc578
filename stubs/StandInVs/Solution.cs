// Stand-in for Visual Studio's solution model: a solution read from a folder (its .sln, or the .csproj / .vbproj
// files in it), each project with its source files (the Compile items of the project file, or every .cs / .vb file
// below its folder for SDK-style projects), references, imports and configurations, and each file as a project
// item with its document and its code model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using EnvDTE;
using EnvDTE80;
using VSLangProj;

namespace StandInVs
{
    public sealed class StandInSolution : ComObject<Solution>
    {
        readonly StandInDte dte;
        readonly List<StandInProject> projects = new List<StandInProject>();

        internal StandInSolution(StandInDte dte, string folder)
        {
            this.dte = dte;
            folder = Path.GetFullPath(folder);
            string solutionFile = Directory.GetFiles(folder, "*.sln").FirstOrDefault();
            SolutionFile = solutionFile ?? Path.Combine(folder, Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)) + ".sln");
            IEnumerable<string> projectFiles = solutionFile != null
                ? Regex.Matches(File.ReadAllText(solutionFile), @"^Project\(""[^""]*""\)\s*=\s*""[^""]*""\s*,\s*""([^""]+\.(cs|vb)proj)""", RegexOptions.Multiline)
                    .Cast<Match>().Select(m => Path.Combine(folder, m.Groups[1].Value.Replace('\\', Path.DirectorySeparatorChar)))
                : Directory.GetFiles(folder, "*.csproj", SearchOption.AllDirectories).Concat(Directory.GetFiles(folder, "*.vbproj", SearchOption.AllDirectories)).OrderBy(f => f);
            foreach (string projectFile in projectFiles)
            {
                projects.Add(new StandInProject(dte, this, projectFile));
            }
        }

        protected override Type[] MoreInterfaces => new[] { typeof(Solution2), typeof(_Solution) };

        public string SolutionFile { get; }
        public IEnumerable<StandInProject> ProjectList => projects;
        public bool IsOpen { get; private set; } = true;

        public string get_FullName() => IsOpen ? SolutionFile : "";
        public string get_FileName() => get_FullName();
        public int get_Count() => projects.Count;
        public DTE get_DTE() => (DTE)dte.Com;
        public Projects get_Projects() => new Collection<Projects, Project>(projects.Select(p => p.Com), p => p.UniqueName).Com;
        public Project Item(object index) => get_Projects().Item(index);
        public IEnumerator GetEnumerator() => projects.Select(p => p.Com).ToList().GetEnumerator();
        public Properties get_Properties() => new StandInProperties(new Dictionary<string, object> { { "Name", Path.GetFileNameWithoutExtension(SolutionFile) }, { "Path", SolutionFile } }).Com;
        public SolutionBuild get_SolutionBuild() => new StandInSolutionBuild().Com;

        public ProjectItem FindProjectItem(string FileName) => FindItem(FileName)?.Com;

        internal StandInProjectItem FindItem(string fileName)
        {
            return projects.SelectMany(p => p.AllItems).FirstOrDefault(i => string.Equals(i.FullPath, Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase));
        }

        public void Close(bool SaveFirst = false)
        {
            if (dte.EventsObject.SolutionEventsObject.RaiseQueryClose())
            {
                return;
            }
            dte.EventsObject.SolutionEventsObject.RaiseBeforeClosing();
            foreach (StandInWindow window in dte.DocumentWindows.ToList())
            {
                window.Close(SaveFirst ? vsSaveChanges.vsSaveChangesYes : vsSaveChanges.vsSaveChangesNo);
            }
            IsOpen = false;
            dte.EventsObject.SolutionEventsObject.RaiseAfterClosing();
        }

        /// <summary>Open the solution again after it was closed, as File > Open > Project/Solution does.</summary>
        public void Open(string FileName)
        {
            IsOpen = true;
            dte.EventsObject.SolutionEventsObject.RaiseOpened();
        }

        /// <summary>Add a project file to the solution, as File > Add > Existing Project does.</summary>
        public Project AddFromFile(string FileName, bool Exclusive = false)
        {
            // Exclusive is ignored and the project is always added to this solution, whereas
            // Visual Studio closes the current solution and opens the project in a new one when
            // Exclusive is true.
            StandInProject project = new StandInProject(dte, this, Path.GetFullPath(FileName));
            projects.Add(project);
            dte.EventsObject.SolutionEventsObject.RaiseProjectAdded(project.Com);
            return project.Com;
        }

        public void Remove(Project proj)
        {
            StandInProject project = (StandInProject)ComStandIn.TargetOf(proj);
            projects.Remove(project);
            dte.EventsObject.SolutionEventsObject.RaiseProjectRemoved(project.Com);
        }
    }

    public sealed class StandInSolutionBuild : ComObject<SolutionBuild>
    {
        /// <summary>
        /// The build state is fixed at not started in this stub, whereas Visual Studio reports the
        /// state of the current or last solution build.
        /// </summary>
        public vsBuildState get_BuildState() => vsBuildState.vsBuildStateNotStarted;
        /// <summary>
        /// This always gives 0, whereas Visual Studio gives the number of projects that failed in
        /// the last build.
        /// </summary>
        public int get_LastBuildInfo() => 0;
    }

    public sealed class StandInProject : ComObject<Project>
    {
        public const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public const string VisualBasicKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

        readonly StandInDte dte;
        readonly StandInSolution solution;
        readonly List<StandInProjectItem> items = new List<StandInProjectItem>();
        readonly Dictionary<string, object> properties;

        internal StandInProject(StandInDte dte, StandInSolution solution, string fileName)
        {
            this.dte = dte;
            this.solution = solution;
            FullName = fileName;
            name = Path.GetFileNameWithoutExtension(fileName);
            IsVisualBasic = fileName.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase);
            string folder = Path.GetDirectoryName(fileName);
            XDocument document = XDocument.Load(fileName);
            Func<string, string> property = name => document.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            IEnumerable<string> includes(string kind) => document.Descendants().Where(e => e.Name.LocalName == kind)
                .Select(e => (string)e.Attribute("Include")).Where(i => i != null);
            string extension = IsVisualBasic ? ".vb" : ".cs";
            List<string> sources = includes("Compile").Select(i => Path.Combine(folder, i.Replace('\\', Path.DirectorySeparatorChar))).ToList();
            if (document.Root.Attribute("Sdk") != null)
            {
                sources = Directory.GetFiles(folder, "*" + extension, SearchOption.AllDirectories)
                    .Where(f => !f.Substring(folder.Length).Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)
                        && !f.Substring(folder.Length).Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar))
                    .OrderBy(f => f).ToList();
            }
            foreach (string source in sources)
            {
                items.Add(new StandInProjectItem(dte, this, Path.GetFullPath(source)));
            }
            // X.Designer.cs stands under X.cs, as the Solution Explorer nests it.
            foreach (StandInProjectItem item in items.ToList())
            {
                string main = item.FullPath.Replace(".Designer" + extension, extension);
                StandInProjectItem parent = items.FirstOrDefault(i => i != item && i.FullPath == main);
                if (parent != null)
                {
                    items.Remove(item);
                    parent.Children.Add(item);
                    item.ParentItem = parent;
                }
            }
            References = includes("Reference").Select(r => r.Split(',')[0]).Concat(new[] { "mscorlib", "System" }).Distinct().ToList();
            ProjectReferences = includes("ProjectReference").Select(r => Path.GetFullPath(Path.Combine(folder, r.Replace('\\', Path.DirectorySeparatorChar)))).ToList();
            Imports = includes("Import").ToList();
            properties = new Dictionary<string, object>
            {
                { "RootNamespace", property("RootNamespace") ?? ProjectName },
                { "DefaultNamespace", property("RootNamespace") ?? ProjectName },
                { "AssemblyName", property("AssemblyName") ?? ProjectName },
                { "FullPath", folder + Path.DirectorySeparatorChar },
                { "OutputFileName", (property("AssemblyName") ?? ProjectName) + ((property("OutputType") ?? "Library") == "Library" ? ".dll" : ".exe") },
                { "OutputType", Array.IndexOf(new[] { "winexe", "exe", "library" }, (property("OutputType") ?? "Library").ToLowerInvariant()) },
                { "TargetFrameworkMoniker", ".NETFramework,Version=v4.8" },
                { "AssemblyVersion", "1.0.0.0" },
                { "AssemblyFileVersion", "1.0.0.0" },
                { "Product", ProjectName },
                { "OptionStrict", 0 },
            };
        }

        public string FullName { get; }
        string name;

        public string ProjectName => name;
        internal StandInSolution SolutionObject => solution;
        public string get_Name() => name;
        public bool IsVisualBasic { get; }
        public List<string> References { get; }
        public List<string> ProjectReferences { get; }
        public List<string> Imports { get; }
        public IEnumerable<StandInProjectItem> AllItems => items.Concat(items.SelectMany(i => i.Children));

        public void set_Name(string value)
        {
            string oldName = name;
            name = value;
            dte.EventsObject.SolutionEventsObject.RaiseProjectRenamed(Com, oldName);
        }
        public string get_FileName() => FullName;
        public string get_UniqueName() => MakeRelative(Path.GetDirectoryName(solution.SolutionFile), FullName);
        public string get_Kind() => IsVisualBasic ? VisualBasicKind : CSharpKind;
        /// <summary>
        /// A project always reports itself saved in this stub, whereas Visual Studio gives false
        /// while it has unsaved changes.
        /// </summary>
        public bool get_Saved() => true;
        public DTE get_DTE() => (DTE)dte.Com;
        public ProjectItem get_ParentProjectItem() => null;
        public object get_ExtenderNames() => new object[0];
        public object get_Extender(string ExtenderName) => null;
        public Properties get_Properties() => new StandInProperties(properties).Com;
        public ProjectItems get_ProjectItems() => new StandInProjectItems(this, null, items).Com;
        public ConfigurationManager get_ConfigurationManager() => new StandInConfigurationManager(FullName).Com;
        public object get_Object() => new StandInVsProject(this).Com;
        public CodeModel get_CodeModel() => new StandInProjectCodeModel(this).Com;

        static string MakeRelative(string folder, string path)
        {
            string prefix = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? path.Substring(prefix.Length) : path;
        }
    }

    public sealed class StandInProjectItems : ComObject<ProjectItems>
    {
        readonly StandInProject project;
        readonly StandInProjectItem parent;
        readonly List<StandInProjectItem> items;

        internal StandInProjectItems(StandInProject project, StandInProjectItem parent, List<StandInProjectItem> items)
        {
            this.project = project;
            this.parent = parent;
            this.items = items;
        }

        public int get_Count() => items.Count;
        public IEnumerator GetEnumerator() => items.Select(i => i.Com).ToList().GetEnumerator();
        public ProjectItem Item(object index) => new Collection<ProjectItems, ProjectItem>(items.Select(i => i.Com), i => i.Name).Item(index);
        public object get_Parent() => parent == null ? (object)project.Com : parent.Com;
        public Project get_ContainingProject() => project.Com;
    }

    public sealed class StandInProjectItem : ComObject<ProjectItem>
    {
        public const string PhysicalFileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        readonly StandInDte dte;

        internal StandInProjectItem(StandInDte dte, StandInProject project, string fullPath)
        {
            this.dte = dte;
            ProjectObject = project;
            FullPath = fullPath;
            DocumentObject = new StandInDocument(dte, this, fullPath);
        }

        public StandInProject ProjectObject { get; }
        public string FullPath { get; }
        public StandInDocument DocumentObject { get; }
        public List<StandInProjectItem> Children { get; } = new List<StandInProjectItem>();
        /// <summary>The item this one is nested under (X.cs for X.Designer.cs); null for a top-level item.</summary>
        internal StandInProjectItem ParentItem { get; set; }

        public string get_Name() => Path.GetFileName(FullPath);
        public string get_FileNames(short index) => FullPath;
        public short get_FileCount() => 1;
        public string get_Kind() => PhysicalFileKind;
        public Project get_ContainingProject() => ProjectObject.Com;
        public ProjectItems get_Collection() => ParentItem == null ? ProjectObject.get_ProjectItems() : ParentItem.get_ProjectItems();
        public ProjectItems get_ProjectItems() => new StandInProjectItems(ProjectObject, this, Children).Com;
        public Project get_SubProject() => null;
        public object get_Object() => null;
        public bool get_Saved() => DocumentObject.Saved;
        public DTE get_DTE() => (DTE)dte.Com;
        public Properties get_Properties() => new StandInProperties(new Dictionary<string, object>
        {
            { "FullPath", FullPath }, { "FileName", Path.GetFileName(FullPath) }, { "Extension", Path.GetExtension(FullPath) }, { "BuildAction", 1 }
        }).Com;

        /// <summary>The document, while a window shows it.</summary>
        public Document get_Document() => dte.DocumentWindows.Any(w => w.DocumentObject == DocumentObject) ? DocumentObject.Com : null;
        /// <summary>
        /// ViewKind is ignored, so any window on the document counts, whatever view it shows.
        /// </summary>
        public bool get_IsOpen(string ViewKind = Constants.vsViewKindAny) => get_Document() != null;
        public Window Open(string ViewKind = Constants.vsViewKindPrimary) => dte.OpenFile(FullPath).Com;
        public FileCodeModel get_FileCodeModel() => new StandInFileCodeModel(this).Com;
        public void Save(string FileName = "") => DocumentObject.Save(FileName);
    }

    public sealed class StandInConfigurationManager : ComObject<ConfigurationManager>
    {
        readonly string projectFile;

        internal StandInConfigurationManager(string projectFile)
        {
            this.projectFile = projectFile;
        }

        /// <summary>
        /// The active configuration is always Debug, whatever Visual Studio would have selected,
        /// and the project file's own configurations are not read.
        /// </summary>
        public Configuration get_ActiveConfiguration() => new StandInConfiguration(projectFile, "Debug").Com;
        public object get_ConfigurationRowNames() => new object[] { "Debug", "Release" };
        public object get_PlatformNames() => new object[] { "Any CPU" };
        public int get_Count() => 2;
        /// <summary>
        /// The Platform argument is ignored; a numeric index of 1 gives Debug and any other number
        /// gives Release, with no range check.
        /// </summary>
        public Configuration Item(object index, string Platform = "") =>
            new StandInConfiguration(projectFile, index is string name ? name : (Convert.ToInt32(index) == 1 ? "Debug" : "Release")).Com;
    }

    public sealed class StandInConfiguration : ComObject<Configuration>
    {
        readonly string name;
        readonly Dictionary<string, object> properties;

        internal StandInConfiguration(string projectFile, string name)
        {
            this.name = name;
            // OutputPath is always bin plus the configuration name, not the OutputPath set in the
            // project file as Visual Studio gives it.
            properties = new Dictionary<string, object> { { "OutputPath", Path.Combine("bin", name) + Path.DirectorySeparatorChar } };
        }

        public string get_ConfigurationName() => name;
        public string get_PlatformName() => "Any CPU";
        public Properties get_Properties() => new StandInProperties(properties).Com;
    }

    /// <summary>The VSProject of a C# or VB project (Project.Object): its references and imports.</summary>
    public sealed class StandInVsProject : ComObject<VSProject>
    {
        readonly StandInProject project;

        internal StandInVsProject(StandInProject project)
        {
            this.project = project;
        }

        public References get_References() => new StandInReferences(project).Com;
        public Imports get_Imports() => new StandInImports(project).Com;
        public ProjectItem get_WebReferencesFolder() => null;
        public Project get_Project() => project.Com;
    }

    public sealed class StandInReferences : ComObject<References>
    {
        readonly StandInProject project;

        internal StandInReferences(StandInProject project)
        {
            this.project = project;
        }

        IEnumerable<StandInReference> All => project.References.Select(r => new StandInReference(project, r, null))
            .Concat(project.ProjectReferences.Select(r => new StandInReference(project, Path.GetFileNameWithoutExtension(r), r)));

        public int get_Count() => All.Count();
        public IEnumerator GetEnumerator() => All.Select(r => r.Com).ToList().GetEnumerator();
        public Reference Item(object index) => new Collection<References, Reference>(All.Select(r => r.Com), r => r.Name).Item(index);

        public Reference Add(string bstrPath)
        {
            project.References.Add(Path.GetFileNameWithoutExtension(bstrPath));
            return Item(Path.GetFileNameWithoutExtension(bstrPath));
        }

        public Reference AddProject(Project pProject)
        {
            project.ProjectReferences.Add(pProject.FullName);
            return Item(pProject.Name);
        }
    }

    public sealed class StandInReference : ComObject<Reference>
    {
        readonly StandInProject project;
        readonly string name;
        readonly string projectFile;

        internal StandInReference(StandInProject project, string name, string projectFile)
        {
            this.project = project;
            this.name = name;
            this.projectFile = projectFile;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(VSLangProj80.Reference3) };

        public string get_Name() => name;
        public string get_Identity() => name;
        public string get_Path() => projectFile ?? name + ".dll";
        public string get_Version() => "4.0.0.0";
        public int get_MajorVersion() => 4;
        public int get_MinorVersion() => 0;
        public string get_Description() => name;
        public string get_Culture() => "";
        public string get_PublicKeyToken() => "";
        public prjReferenceType get_Type() => prjReferenceType.prjReferenceTypeAssembly;
        public Project get_SourceProject() => projectFile == null ? null
            : project.SolutionObject.ProjectList.FirstOrDefault(p => string.Equals(p.FullName, projectFile, StringComparison.OrdinalIgnoreCase))?.Com;
        public Project get_ContainingProject() => project.Com;

        public void Remove()
        {
            if (projectFile != null)
            {
                project.ProjectReferences.Remove(projectFile);
            }
            else
            {
                project.References.Remove(name);
            }
        }
    }

    public sealed class StandInImports : ComObject<Imports>
    {
        readonly StandInProject project;

        internal StandInImports(StandInProject project)
        {
            this.project = project;
        }

        public int get_Count() => project.Imports.Count;
        public IEnumerator GetEnumerator() => project.Imports.GetEnumerator();
        public string Item(int lIndex) => project.Imports[lIndex - 1];
        public void Add(string bstrImport) => project.Imports.Add(bstrImport);
        public void Remove(object index) => project.Imports.Remove(index as string ?? project.Imports[Convert.ToInt32(index) - 1]);
    }

    /// <summary>The code model of a project: its language and the top-level elements of its files.</summary>
    public sealed class StandInProjectCodeModel : ComObject<CodeModel>
    {
        readonly StandInProject project;

        internal StandInProjectCodeModel(StandInProject project)
        {
            this.project = project;
        }

        public string get_Language() => project.IsVisualBasic ? StandInFileCodeModel.VisualBasicLanguage : StandInFileCodeModel.CSharpLanguage;
        public CodeElements get_CodeElements() => StandInFileCodeModel.Elements(project.AllItems.SelectMany(i => new StandInFileCodeModel(i).TopLevel()));
        public Project get_Parent() => project.Com;
    }
}
