/*
 * Exercises the VBA-editor host layer against a `Vbe` editor opened on a fresh copy of the sample
 * project. The constructor copies the folder, opens it in `Vbe`, and builds a `HostContext`
 * through `AddInHostFactory`. Each test then drives `FolderHost`, a project node or a component
 * item and checks the result. Where an edit is made through the host, the test reads the module
 * text back directly from the editor's code module with `CodeOf`, so the check does not depend on
 * the host layer that made the edit. `Dispose` deletes the copy's parent directory, which also
 * holds the extra files and folders that some tests create beside the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using StandInVbe;
using VBClassicExtensibility;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The VBA-editor host, created by AddInHostFactory over the stand-in editor that holds a copy of
    /// tests/CalsaFen.Tests/VbeProject (VbeProject.vbp, Orders.bas, Customer.cls).
    /// </summary>
    public sealed class VbeHostTests : IDisposable
    {
        /// <summary>
        /// Path of the copied project folder. Tests put sibling files and folders in its parent
        /// directory, so the recursive delete in `Dispose` removes them too.
        /// </summary>
        private readonly string folder;
        /// <summary>
        /// Real operating-system dependencies, passed to the host factory and, through their
        /// `Registry`, to the form designer host.
        /// </summary>
        private readonly IOperatingSystem operatingSystem = Factory.CreateRealOperatingSystem();
        private readonly Vbe vbe;
        private readonly HostContext host;

        public VbeHostTests()
        {
            // xUnit builds a new instance for every test, so each test edits its own copy and
            // never sees another test's changes.
            this.folder = SampleFolder.Copy("VbeProject");
            this.vbe = Vbe.OpenFolder(this.folder);
            // The factory result is cast to `HostContext` because the tests need its `FolderHost`.
            // The add-in is registered in the editor under the name "CalsaFen.Tests".
            this.host = (HostContext)AddInHostFactory.CreateAddInHost(this.operatingSystem, this.vbe, this.vbe.AddAddIn("CalsaFen.Tests", "tests"));
        }

        public void Dispose()
        {
            // Deletes the parent of the copy rather than the copy itself. This takes Helpers.bas
            // and the Export, Library and Second folders with it.
            Directory.Delete(Path.GetDirectoryName(this.folder), true);
        }

        /// <summary>
        /// Looked up again on every read rather than cached, by the .vbp file name with
        /// `LoadMode.FileName`. Each access therefore reflects the editor's current state.
        /// </summary>
        private VbProjectNode Project
        {
            get { return (VbProjectNode)this.host.FolderHost.FindProject("VbeProject.vbp", LoadMode.FileName); }
        }

        /// <summary>
        /// Finds a component of the project by its component name. A miss makes the cast act on
        /// null, and the caller fails on first use.
        /// </summary>
        private VbComponentItem Component(string name)
        {
            return (VbComponentItem)this.Project.FindProjectItem(name, ComponentLoadMode.ByName);
        }

        internal static string CodeOf(Vbe vbe, string componentName)
        {
            CodeModule module = vbe.FindComponent(componentName).CodeModule;
            return module.get_Lines(1, module.CountOfLines);
        }

        [Fact]
        public void Projects_are_listed_and_found_by_name_and_by_file()
        {
            // `SolutionOrder` lists the projects as the folder host orders them; the copy holds a
            // single project.
            List<IProjectComponent> projects = this.host.FolderHost.CollectProjects(HostFeature.SolutionOrder);

            Assert.Equal(new[] { "VbeProject" }, projects.Select(p => p.ProjectName));
            // Under `LoadMode.Name` a project is matched by the combined form "Name (file)". The
            // bare project name is therefore not found and gives null.
            Assert.Equal("VbeProject", this.host.FolderHost.FindProject("VbeProject (VbeProject.vbp)", LoadMode.Name).ProjectName);
            Assert.Equal("VbeProject", this.host.FolderHost.FindProject("VbeProject.vbp", LoadMode.FileName).ProjectName);
            Assert.Null(this.host.FolderHost.FindProject("VbeProject", LoadMode.Name));
        }

        [Fact]
        public void A_module_lists_its_code_elements_read_from_its_text()
        {
            // Code elements are parsed from the module's source text, one element per declaration.
            List<CodeElementInfo> elements = this.Component("Orders").CodeElements;
            Func<string, CodeElementInfo> element = name => elements.Single(e => e.Name == name);

            Assert.Equal(CodeElementKind.DeclareStatement, element("GetTickCount").Kind);
            Assert.Equal(CodeElementKind.Variable, element("OrderCount").Kind);
            Assert.Equal(CodeElementKind.Variable, element("mTotal").Kind);
            Assert.Equal(FunctionKind.Sub, element("AddOrder").GetMethodKind());
            Assert.Equal(FunctionKind.Function, element("Total").GetMethodKind());
            // `Property Get` and `Property Let` share the name `Count`, so they come back as two
            // elements, Get then Let.
            Assert.Equal(new[] { FunctionKind.PropertyGet, FunctionKind.PropertyLet }, elements.Where(e => e.Name == "Count").Select(e => e.GetMethodKind()).ToArray());

            CodeElementInfo states = element("OrderState");
            Assert.Equal(CodeElementKind.Enum, states.Kind);
            // Enum members are reached through `GetChildren`, while the fields of a Type are
            // reached through `NestedMembers`.
            Assert.Equal(new[] { "osOpen", "osShipped" }, states.GetChildren().Select(e => e.Name));
            CodeElementInfo line = element("OrderLine");
            Assert.Equal(CodeElementKind.Type, line.Kind);
            Assert.Equal(new[] { "Item", "Quantity" }, line.NestedMembers.Select(e => e.Name));
        }

        [Fact]
        public void A_text_cursor_finds_and_replaces_text_in_a_module()
        {
            DocumentModel document = this.Component("Orders").CodeModule;
            CodeCursor cursor = document.DocumentStart;

            // On success the cursor moves to the start of the match and `matchEnd` receives the
            // position just after it. The two together bound the range that `TryReplace` rewrites.
            Assert.True(cursor.TryFindFirst("mTotal + amount", SearchFlags.None, out CodeCursor matchEnd));
            Assert.Equal(20, cursor.Line);
            Assert.True(cursor.TryReplace(matchEnd, "mTotal - amount", ReplaceOptions.None));

            Assert.Contains("    mTotal = mTotal - amount\r\n", CodeOf(this.vbe, "Orders"));
            Assert.False(document.DocumentStart.TryFindFirst("NoSuchText", SearchFlags.None, out matchEnd));

            // A line is inserted through the editor directly, behind the host's back. The cursor
            // has to be taken again from `DocumentStart` to search the new text.
            this.vbe.FindComponent("Orders").CodeModule.InsertLines(21, "    msg = \"Grüße\": total = 1");
            cursor = document.DocumentStart;
            Assert.True(cursor.TryFindFirst("total = 1", SearchFlags.None, out matchEnd));
            // Offsets are one-based and count characters. 't' is the 20th character, after four
            // spaces, `msg = "` and the seven characters `Grüße":` plus a space. The end is 20 + 9
            // = 29, just past "total = 1". If the two non-ASCII letters counted as UTF-8 bytes,
            // the start would be 22.
            Assert.Equal(new[] { 21, 20, 29 }, new[] { cursor.Line, cursor.CharOffset, matchEnd.CharOffset });
            Assert.True(cursor.TryReplace(matchEnd, "total = 2", ReplaceOptions.None));
            Assert.Contains("    msg = \"Grüße\": total = 2\r\n", CodeOf(this.vbe, "Orders"));

            cursor = document.DocumentStart;
            Assert.True(cursor.TryMoveTo(23, 1));
            // `Duplicate` gives an empty range at (23, 1), so the replace inserts text without
            // removing any. The check then pins where the inserted line lands between `AddOrder`'s
            // End Sub and `Total`.
            Assert.True(cursor.TryReplace(cursor.Duplicate(), "Private Const Rate As Long = 3", ReplaceOptions.None));
            Assert.Contains("End Sub\r\nPrivate Const Rate As Long = 3\r\nPublic Function Total", CodeOf(this.vbe, "Orders"));
        }

        [Fact]
        public void A_project_imports_a_file_exports_to_a_folder_and_cleans_itself_keeping_its_code()
        {
            // Written beside the copied folder rather than inside it, so the export below contains
            // only the project's components.
            string extra = Path.Combine(Path.GetDirectoryName(this.folder), "Helpers.bas");
            // The `VB_Name` attribute gives the imported component the name "Helpers", the name
            // `CodeOf` looks it up by.
            File.WriteAllText(extra, "Attribute VB_Name = \"Helpers\"\r\nPublic Function Twice(ByVal x As Long) As Long\r\n    Twice = 2 * x\r\nEnd Function\r\n");
            VbProjectNode project = this.Project;

            project.ImportFiles(new List<string> { extra });
            Assert.Contains("Twice = 2 * x", CodeOf(this.vbe, "Helpers"));

            string exportFolder = Path.Combine(Path.GetDirectoryName(this.folder), "Export");
            Directory.CreateDirectory(exportFolder);
            project.ExportToFolder(exportFolder);
            // One file per component, with .bas or .cls by kind. The names are sorted because
            // `Directory.GetFiles` returns them in no set order.
            Assert.Equal(new[] { "Customer.cls", "Helpers.bas", "Orders.bas" }, Directory.GetFiles(exportFolder).Select(Path.GetFileName).OrderBy(n => n));

            // The text is captured before `ExportAndReimport` so the check can show the round trip
            // leaves each module's code unchanged.
            string orders = CodeOf(this.vbe, "Orders");
            string customer = CodeOf(this.vbe, "Customer");
            project.ExportAndReimport();
            Assert.Equal(orders, CodeOf(this.vbe, "Orders"));
            Assert.Equal(customer, CodeOf(this.vbe, "Customer"));
        }

        [Fact]
        public void References_are_listed_and_removed()
        {
            string otherFolder = Path.Combine(Path.GetDirectoryName(this.folder), "Library");
            Directory.CreateDirectory(otherFolder);
            // Loading an empty folder adds a project found as "Library.vbp", named after the
            // folder.
            this.vbe.LoadFolder(otherFolder);
            VbProjectNode project = this.Project;

            project.AddReferenceProject(this.host.FolderHost.FindProject("Library.vbp", LoadMode.FileName));
            Assert.Equal(new[] { "Library" }, project.ReferenceNames);

            project.FindReferenceByName("Library").Remove();
            // Checked through a freshly looked-up node and through the earlier node: both must see
            // the reference gone.
            Assert.Empty(this.Project.ReferenceNames);
            Assert.Null(project.FindReferenceByName("Library"));
        }

        [Fact]
        public void The_form_designer_selects_and_deletes_a_control_on_a_UserForm()
        {
            // The new UserForm is added through the editor object model to the first project (the
            // collection is 1-based). The host then finds it by the name the editor generated.
            VBComponent form = this.vbe.VBProjects.Item(1).VBComponents.Add(vbext_ComponentType.vbext_ct_MSForm);
            VbComponentItem formItem = this.Component(form.Name);
            FormsComponentHost designer = new FormsComponentHost(this.operatingSystem.Registry, this.host, formItem, default(ApplyMode));
            // Controls are created by their Forms ProgIDs; the second argument becomes the
            // control's name.
            designer.CreateComponent("Forms.CommandButton.1", "cmdOk", null);
            designer.CreateComponent("Forms.TextBox.1", "txtName", null);

            ICodeMember selected = designer.SelectComponent("cmdOk");
            Assert.Equal("cmdOk", selected.Name);
            Assert.Equal(new[] { "cmdOk" }, designer.SelectedComponents.Select(c => c.Name));

            // Deleting the selected control removes only that control; the other one stays.
            designer.DeleteComponent(selected);
            Assert.Null(designer.FindComponent("cmdOk"));
            Assert.NotNull(designer.FindComponent("txtName"));
        }

        [Fact]
        public void The_project_watcher_raises_ProjectAdded_when_a_project_is_added()
        {
            List<string> added = new List<string>();
            // The handler is attached and `ConnectEvents` is called before the folder is loaded,
            // so the load happens while the watcher is connected.
            this.host.FolderHost.ProjectAdded += (sender, e) => added.Add(e.Project.ProjectName);
            this.host.FolderHost.ConnectEvents();

            string otherFolder = Path.Combine(Path.GetDirectoryName(this.folder), "Second");
            Directory.CreateDirectory(otherFolder);
            this.vbe.LoadFolder(otherFolder);

            Assert.Equal(new[] { "Second" }, added);
        }
    }
}
