/*
 * Drives the Visual Studio host layer on a fresh copy of `VsSolution`, set up as CalsaFen8's
 * Connect and Startup do it. A `StandInDte` opens the copy, an `AddInController` and a
 * `PackageHost` are built over it, `ErrorMode` is set to `Test`, and the controller is
 * initialized. `Dispose` closes every document window, disposes the controller and then the host,
 * and deletes the copy's parent directory. `Item` finds a project item by project name and file
 * name without messages. The tests cover the solution model and its events, the text accessor,
 * closing dependent documents, the form designer and theming.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CalsaFen.Adapters;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using StandInVs;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The jobs of the Visual Studio host layer, on the host context and controller made and started as CalsaFen8's
    /// Connect and Startup make them (PackageHost, AddInController) over the stand-in Visual Studio holding a copy of
    /// tests/VsSolution.
    /// </summary>
    public sealed class VsHostJobsTests : IDisposable
    {
        private readonly string folder;
        private readonly StandInDte dte;
        private readonly AddInController controller;
        private readonly PackageHost host;

        public VsHostJobsTests()
        {
            this.folder = SampleFolder.Copy("VsSolution");
            IOperatingSystem operatingSystem = Factory.CreateRealOperatingSystem();
            this.dte = new StandInDte(this.folder);
            this.controller = new AddInController(operatingSystem, null, false);
            this.host = new PackageHost(this.controller, operatingSystem, this.dte.Com, new StandInAddIn(Program.ProgId).Com);
            // The error mode is set before `Initialize`, so it already applies while the
            // controller starts.
            this.host.ErrorMode = ErrorMode2.Test;
            this.controller.Initialize(this.host, ConnectionStage.AfterStartup);
        }

        public void Dispose()
        {
            // `ToList` takes a snapshot first, because closing a window changes `DocumentWindows`
            // while it is being walked.
            foreach (StandInWindow window in this.dte.DocumentWindows.ToList())
            {
                window.Close();
            }
            this.controller.Dispose();
            this.host.Dispose();
            Directory.Delete(Path.GetDirectoryName(this.folder), true);
        }

        private ProjectItemAdapter Item(string project, string file)
        {
            // `Silent` lookups are used for both the project and the item; a miss leaves null for
            // the cast and the caller.
            ProjectAdapter found = (ProjectAdapter)this.host.Solution.FindProject(project, ProjectSearchKey.Name, LookupOptions2.Silent);
            return (ProjectItemAdapter)found.FindProjectItem(file, AddMode.ByFileName, LookupOptions2.Silent);
        }

        [Fact]
        public void The_solution_model_finds_projects_reads_their_settings_and_items_and_passes_on_the_solution_events()
        {
            SolutionAdapter solution = this.host.Solution;
            List<string> events = new List<string>();
            // Each handler appends a tag, so the final list records which events were raised and
            // in what order.
            solution.ProjectAdded += (sender, e) => events.Add("added " + e.Project.Name);
            solution.ProjectRemoved += (sender, e) => events.Add("removed " + e.Project.Name);
            solution.ProjectRenamed += (sender, e) => events.Add("renamed " + e.Project.Name);
            solution.SolutionOpened += (sender, e) => events.Add("opened");
            solution.BeforeClose += (sender, e) => events.Add("closing");

            Assert.Equal(new[] { "Shapes", "Ledger" }, solution.GetProjects(AssemblyOrigin.All).Cast<ProjectAdapter>().Select(p => p.Name));
            ProjectAdapter ledger = (ProjectAdapter)solution.FindProject("Ledger", ProjectSearchKey.Name, LookupOptions2.Silent);
            Assert.Equal(new[] { "System.Collections.Generic" }, ledger.Imports);
            Assert.Contains("System", ledger.References.Select(r => r.Name));
            Assert.Equal(new[] { "Debug", "Release" }, ledger.ConfigurationNames);
            // The output path is the configuration's bin folder with a trailing directory
            // separator.
            Assert.Equal(Path.Combine(this.folder, "Ledger", "bin", "Debug") + Path.DirectorySeparatorChar, ledger.OutputPath);
            ProjectItemAdapter account = this.Item("Ledger", "Account.vb");
            Assert.Equal(Path.Combine(this.folder, "Ledger", "Account.vb"), account.GetFilePath(PathFormat.FullPath));
            // The file is opened in the DTE before its line counts are read.
            this.dte.OpenFile(account.GetFilePath(PathFormat.FullPath));
            Assert.Equal(22, account.ReadProperty("CodeLineCount"));
            Assert.Equal(3, account.ReadProperty("CommentLineCount"));
            // The designer file is listed as the only child of its form's project item.
            Assert.Equal(new[] { "ShapeForm.Designer.cs" }, this.Item("Shapes", "ShapeForm.cs").GetChildren(ChildKind.All).Cast<ProjectItemAdapter>().Select(c => c.Name));

            // The sequence is: add a second project from Shapes.csproj, rename it, remove it, then
            // close and reopen the solution. Reopening raises only "opened", not a `ProjectAdded`
            // for each project, so "added Shapes" appears once.
            EnvDTE.Project added = this.dte.SolutionObject.AddFromFile(Path.Combine(this.folder, "Shapes", "Shapes.csproj"));
            added.Name = "Figures";
            this.dte.SolutionObject.Remove(added);
            this.dte.SolutionObject.Close();
            this.dte.SolutionObject.Open(this.dte.SolutionObject.SolutionFile);

            Assert.Equal(new[] { "added Shapes", "renamed Figures", "removed Figures", "closing", "opened" }, events);
        }

        [Fact]
        public void The_text_of_an_open_document_is_read_searched_and_replaced()
        {
            this.dte.OpenFile(Path.Combine(this.folder, "Shapes", "Circle.cs"));
            DocumentTextAccessor text = this.Item("Shapes", "Circle.cs").Document.TextDocumentAdapter;

            // `TextAt` takes a one-based line number. `TextBetween` takes both of its lines
            // inclusively and joins them with "\r\n".
            Assert.Equal("    public class Circle : IShape", text.TextAt(8));
            Assert.Equal("    public interface IShape\r\n    {", text.TextBetween(29, 30));
            int line = 0, start = 0, endLine = 0, end = 0;
            // Columns are one-based with an exclusive end. "Circle" starts at column 18, after
            // four spaces, "public", a space, "class" and a space, and ends before 24. The call
            // succeeds and fills the four ref values with that span. When the given line no longer
            // reads the same, it returns false.
            Assert.True(text.TryMatchText("Circle", "    public class Circle : IShape", 8, 18, 8, 24, TextComparison.CheckLines, ref line, ref start, ref endLine, ref end));
            Assert.Equal(new[] { 8, 18, 8, 24 }, new[] { line, start, endLine, end });
            Assert.False(text.TryMatchText("Circle", "    public class Square", 8, 18, 8, 24, TextComparison.CheckLines, ref line, ref start, ref endLine, ref end));

            Assert.True(text.MatchesTextAround(@"\bradius\b", "size"));
            Assert.Equal("            this.size = size;", text.TextAt(14));
            Assert.False(text.MatchesTextAround("diameter", "size"));
        }

        [Fact]
        public void Closing_a_document_closes_its_dependent_files_without_saving_and_opens_them_again()
        {
            string form = Path.Combine(this.folder, "Shapes", "ShapeForm.cs");
            string designer = Path.Combine(this.folder, "Shapes", "ShapeForm.Designer.cs");
            // Three windows are opened: the form's designer view, its code view and its designer
            // file.
            this.dte.OpenFile(form, EnvDTE.Constants.vsViewKindDesigner);
            this.dte.OpenFile(form);
            this.dte.OpenFile(designer);
            DocumentTextAccessor designerText = this.Item("Shapes", "ShapeForm.Designer.cs").Document.TextDocumentAdapter;
            // Renaming in the designer file leaves that document changed and unsaved.
            Assert.True(designerText.MatchesTextAround("ShapeForm", "Renamed"));

            Assert.True(this.Item("Shapes", "ShapeForm.cs").Document.CloseDocuments());

            // After `CloseDocuments` the same three windows are open again, all saved, and the
            // designer text equals the file on disk. The edit was therefore dropped rather than
            // saved. Line endings are normalized before comparing.
            Assert.Equal(new[] { form, form, designer }, this.dte.DocumentWindows.Select(w => w.DocumentObject.FullName).OrderBy(f => f));
            Assert.Equal(new[] { "ShapeForm.cs", "ShapeForm.cs [Design]", "ShapeForm.Designer.cs" }, this.dte.DocumentWindows.Select(w => w.Caption).OrderBy(c => c));
            Assert.True(this.dte.DocumentWindows.All(w => w.DocumentObject.Saved));
            Assert.Equal(File.ReadAllText(designer).Replace("\r\n", "\n"), this.Item("Shapes", "ShapeForm.Designer.cs").Document.TextDocumentAdapter.TextBetween(1, 1000).Replace("\r\n", "\n"));
        }

        [Fact]
        public void A_form_in_the_designer_selects_renames_and_sets_its_controls_orders_them_by_position_and_commits_or_cancels_its_transactions()
        {
            DteWindow window = (DteWindow)this.host.OpenWindow(Path.Combine(this.folder, "Shapes", "ShapeForm.cs"), ActionKind.DesignerHost);
            DesignSurfaceAdapter designer = (DesignSurfaceAdapter)window.CreateDesigner(DesignMode.Editable);

            // `ShowMessage` would report a miss; the later `Silent` lookup of an unknown name just
            // returns null.
            ComponentAdapter box = (ComponentAdapter)designer.SelectControl("nameBox", LookupOptions2.ShowMessage);
            Assert.Equal(new[] { "nameBox" }, designer.SelectedComponents.Select(c => c.GetComponentName()));
            Assert.Null(designer.SelectControl("noSuchBox", LookupOptions2.Silent));
            // Renaming to a name another control already has fails, and the failure is written to
            // CalsaFen8.log in the temp folder.
            Assert.False(box.TryRename("okButton", ErrorDisplayMode.DisplayOnError));
            Assert.Contains("okButton", File.ReadAllText(Path.Combine(Path.GetTempPath(), "CalsaFen8.log")));
            Assert.True(box.TryRename("shapeName", ErrorDisplayMode.DisplayOnError));
            // A successful rename keeps the same component object, now found under its new name.
            Assert.Same(box.Component, designer.FindComponent("shapeName").Component);
            // The property is set by the dotted path "Location.X" and parsed with the invariant
            // culture; the Y coordinate stays 12.
            Assert.True(box.SetProperty("Location.X", 90, CultureInfo.InvariantCulture, ErrorDisplayMode.DisplayOnError));
            Assert.Equal(new System.Drawing.Point(90, 12), ((System.Windows.Forms.Control)box.Component).Location);

            List<ComponentItem> ordered = new List<ComponentItem>();
            // `tabOrder` is a running counter passed by ref into the recursive collection,
            // starting at -1.
            int tabOrder = -1;
            ((ComponentAdapter)designer.RootNode).CollectItems(null, null, ChildSource.Flat, ItemFilterFlags.None, SortMode.TabIndexComputed, ChildMode.Recursive, "", 0, ordered, ref tabOrder);
            // The expected list fixes both the order of collection and each item's `IndexPath`.
            // These differ: nameLabel is second with 2, and okButton is third with 1.
            Assert.Equal(new[] { "shapeName 0", "nameLabel 2", "okButton 1" }, ordered.Cast<ComponentAdapter>().Select(c => c.GetComponentName() + " " + c.IndexPath));

            // This is the `IDesignerHost` of the only document window that has a designer, the one
            // opened above.
            System.ComponentModel.Design.IDesignerHost designerHost = this.dte.DocumentWindows.Single(w => w.Designer != null).Designer.Host;
            List<bool> closed = new List<bool>();
            designerHost.TransactionClosed += (sender, e) => closed.Add(e.TransactionCommitted);
            // A committed transaction reports true and a cancelled one false. Afterwards no
            // transaction is left open on the host.
            designer.CreateTransaction("Rename").Commit();
            designer.CreateTransaction("Move").Cancel();
            Assert.Equal(new[] { true, false }, closed);
            Assert.False(designerHost.InTransaction);

            // With standard properties only and the tab-order filter, `Text` is kept, while
            // `Name`, `TabIndex` and `Handle` are left out.
            SortedList<string, IPropertyEntry> properties = ((ComponentTypeInfo)box.TypeInfo).GetBrowsableProperties(default(BrowseFilter), NameFilter.pcStandardPropertiesOnly, TabIndexFilter.pTaborderOnly, default(ExpandMode));
            Assert.Contains("Text", properties.Keys);
            Assert.DoesNotContain("Name", properties.Keys);
            Assert.DoesNotContain("TabIndex", properties.Keys);
            Assert.DoesNotContain("Handle", properties.Keys);
        }

        [Fact]
        public void The_theme_takes_the_dark_colours_of_Visual_Studio_when_they_change_and_themes_a_form_with_them()
        {
            int changes = 0;
            this.host.ThemeChanged += (sender, e) => changes++;
            VsThemeAdapter theme = this.host.Theme;
            // Until the DTE reports a theme change, the theme does not use Visual Studio's
            // colours.
            Assert.False(theme.UsesVsColors);

            System.Drawing.Color dark = System.Drawing.Color.FromArgb(37, 37, 38);
            System.Drawing.Color light = System.Drawing.Color.FromArgb(241, 241, 241);
            // Colours are keyed by the integers the DTE's theme change expects. A single change
            // raises `ThemeChanged` once.
            this.dte.ChangeTheme(new Dictionary<int, System.Drawing.Color> { { -162, dark }, { -170, light }, { -173, System.Drawing.Color.FromArgb(51, 51, 55) } });

            Assert.Equal(1, changes);
            Assert.True(theme.UsesVsColors);
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                System.Windows.Forms.GroupBox group = new System.Windows.Forms.GroupBox();
                form.Controls.Add(group);
                // `ThemeForm` also reaches child controls: the form gets the dark back colour and
                // the group box inside it the light fore colour.
                theme.ThemeForm(form);
                Assert.Equal(dark.ToArgb(), form.BackColor.ToArgb());
                Assert.Equal(light.ToArgb(), group.ForeColor.ToArgb());
            }
        }
    }
}
