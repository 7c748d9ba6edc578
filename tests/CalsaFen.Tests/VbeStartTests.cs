/*
 * Runs the whole add-in on a `Vbe` editor that holds a fresh copy of the sample project. `Start`
 * builds a `HostContext` and an `AddInController` and initializes the controller at
 * `ConnectionStage.AfterStartup`. The tests then check the command buttons, click them through
 * `VbaEditor`, and read the resulting module text back with `VbeHostTests.CodeOf`. Tests that use
 * `Start` dispose the controller first and then the host. The click test instead connects the
 * add-in class through `VbaEditor.Connect` and ends with `Disconnect`. Everything a test writes
 * goes under the copy's parent directory, which `Dispose` deletes.
 */
using System;
using System.IO;
using System.Linq;
using CalsaFen.Adapters;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using StandInVbe;
using StandInVs;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The add-in on the stand-in VBA editor holding a copy of tests/CalsaFen.Tests/VbeProject: its add-in class
    /// (CalsaFen8VBClassic) connected as the editor connects it, and the controller on the editor's host context.
    /// </summary>
    public sealed class VbeStartTests : IDisposable
    {
        private readonly string folder;
        private readonly Vbe vbe;

        public VbeStartTests()
        {
            // xUnit creates a new instance per test, so each test gets its own copy of the
            // project.
            this.folder = SampleFolder.Copy("VbeProject");
            this.vbe = Vbe.OpenFolder(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(this.folder), true);
        }

        /// <summary>
        /// The controller on the editor's host context, initialized as the add-in class does it.
        /// </summary>
        private AddInController Start(out HostContext host)
        {
            IOperatingSystem operatingSystem = Factory.CreateRealOperatingSystem();
            // The add-in is registered under `VbaEditor.ProgId`, the ProgId the editor's button
            // helpers are built around.
            host = (HostContext)AddInHostFactory.CreateAddInHost(operatingSystem, this.vbe, this.vbe.AddAddIn(VbaEditor.ProgId, "CalsaFen"));
            AddInController controller = new AddInController(operatingSystem, null, true);
            // The controller builds its commands during `Initialize`; `AfterStartup` is the stage
            // it is started with here.
            controller.Initialize(host, ConnectionStage.AfterStartup);
            return controller;
        }

        [Fact]
        public void The_controller_puts_a_button_for_each_command_on_the_editor_and_disconnecting_releases_them_all()
        {
            HostContext host;
            AddInController controller = this.Start(out host);

            // The editor gets the same commands, in the same order, as the Visual Studio host's
            // `VsHostTests.CommandNames`, one button per command with the command name as its tag.
            Assert.Equal(VsHostTests.CommandNames, VbaEditor.Buttons(this.vbe).Select(b => b.Tag));
            Assert.Equal("Close All Code Windows", VbaEditor.Buttons(this.vbe).Last().Caption);

            // The controller is disposed before the host it was initialized on. Once both are gone
            // no buttons remain and `ComHelper` must report every COM object released.
            controller.Dispose();
            host.Dispose();

            Assert.Empty(VbaEditor.Buttons(this.vbe));
            host.ComHelper.CheckAllReleased();
        }

        [Fact]
        public void Clicking_a_button_of_the_connected_add_in_runs_its_command_and_the_active_designer_stays_open()
        {
            // Connecting through the add-in class creates the controller itself; the returned
            // connection is disconnected at the end of the test.
            Connection addIn = VbaEditor.Connect(this.vbe);
            VbeCodePane pane = this.vbe.ActivateCodePane("Orders");

            // `Click` returns true once the button's command has run; afterwards the Orders code
            // window must be hidden.
            Assert.True(VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "CloseAllCodeWindows")));

            Assert.False(pane.Window.Visible);

            VbeCodePane customer = this.vbe.ActivateCodePane("Customer");
            VBClassicExtensibility.VBComponent form = this.vbe.VBProjects.Item(1).VBComponents.Add(VBClassicExtensibility.vbext_ComponentType.vbext_ct_MSForm);
            // Activating the new form makes its designer the active window.
            // `CloseAllWindowsButActiveOne` must therefore hide the Customer code pane and keep
            // the designer visible.
            form.Activate();

            VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "CloseAllWindowsButActiveOne"));

            Assert.False(customer.Window.Visible);
            Assert.True(form.DesignerWindow().Visible);
            addIn.Disconnect();
        }

        [Fact]
        public void GenerateXmlDocumentation_in_batch_mode_writes_the_components_and_procedures_of_the_editor_project()
        {
            HostContext host;
            AddInController controller = this.Start(out host);
            // Written inside the copied folder, so it is deleted with the copy.
            string output = Path.Combine(this.folder, "VbeProject.xml");

            // Runs the command with an output path rather than through a button, so the file is
            // written without any dialog.
            controller.ExecuteInternalCommand("GenerateXmlDocumentation", output);

            System.Xml.Linq.XDocument xml = System.Xml.Linq.XDocument.Load(output);
            Assert.Equal(new[] { "Customer", "Orders" }, xml.Descendants("Component").Select(c => (string)c.Attribute("Name")));
            // Each procedure is written with its "Component.Name" full name and its declaration
            // line exactly as in the source.
            Assert.Contains(xml.Descendants("CodeElement"), e => (string)e.Attribute("FullName") == "Customer.Rename" && (string)e.Element("Declaration") == "Public Sub Rename(ByVal newName As String)");
            controller.Dispose();
            host.Dispose();
        }

        [Fact]
        public void Clicking_InsertCodeElementHeader_puts_the_VBA_header_above_the_code_element_of_the_cursor_with_its_kind()
        {
            HostContext host;
            AddInController controller = this.Start(out host);
            this.vbe.ActivateCodePane("Orders");
            System.Collections.Generic.List<string> dialogs = new System.Collections.Generic.List<string>();
            // `DialogResult.None` with `dialogs.Add` records every dialog that appears without
            // answering it. The list must stay empty, so the header command has to run without
            // prompting. The watcher is stopped in `finally` so a failure does not leave it
            // running.
            DialogWatcher.Start(System.Windows.Forms.DialogResult.None, dialogs.Add);
            try
            {
                // From the bottom up, so that each header leaves the lines above it in place: a procedure, a Type member, a module variable; then a class's event.
                foreach (int[] cursor in new[] { new[] { 18, 12 }, new[] { 14, 7 }, new[] { 5, 12 } })
                {
                    // An empty selection places the caret at (line, column) inside the element
                    // that gets the header.
                    this.vbe.SetSelection(cursor[0], cursor[1], cursor[0], cursor[1]);
                    VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "InsertCodeElementHeader"));
                }
                this.vbe.ActivateCodePane("Customer");
                // On Customer the caret is placed inside the `Renamed` event declaration.
                this.vbe.SetSelection(4, 15, 4, 15);
                VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "InsertCodeElementHeader"));
            }
            finally
            {
                DialogWatcher.Stop();
            }

            Assert.Empty(dialogs);

            // The header is the line "' Kind Name" followed by this dashed rule, and the rule sits
            // directly above the element's declaration.
            string rule = "'--------------------------------------------------------------------------------\r\n";
            string text = VbeHostTests.CodeOf(this.vbe, "Orders");
            Assert.Contains("\r\n' Sub AddOrder\r\n", text);
            Assert.Contains(rule + "Public Sub AddOrder(ByVal amount As Currency)", text);
            Assert.Contains("\r\n' User-Defined Type Field Item\r\n", text);
            Assert.Contains(rule + "    Item As String", text);
            Assert.Contains("\r\n' Module Field mTotal\r\n", text);
            Assert.Contains(rule + "Private mTotal As Currency", text);
            Assert.Contains("\r\n' Event Renamed\r\n", VbeHostTests.CodeOf(this.vbe, "Customer"));
            Assert.Contains(rule + "Public Event Renamed(ByVal newName As String)", VbeHostTests.CodeOf(this.vbe, "Customer"));
            // `Total` was not under any caret, so its `CommentLineCount` of 0 shows no header was
            // put above it. The controller is cast to `AddinHost` to reach `Properties`.
            CodeElementInfo total = host.FolderHost.FindProject("VbeProject.vbp", LoadMode.FileName).FindProjectItem("Orders", ComponentLoadMode.ByName).CodeElements.Single(e => e.Name == "Total");
            Assert.Equal(0, ((CalsaFen.ObjectModel.AddinHost)controller).Properties.GetCodeElementProperty(total, "CommentLineCount"));
            controller.Dispose();
            host.Dispose();
        }

        [Fact]
        public void The_selections_added_to_the_personal_code_library_are_saved_in_its_default_folder()
        {
            string configuration = Path.Combine(Path.GetDirectoryName(this.folder), "config");
            // `XDG_CONFIG_HOME` is pointed at a folder beside the copy, so the library is written
            // there and deleted with it. The previous value is kept and put back in `finally`.
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configuration);
            HostContext host;
            AddInController controller = this.Start(out host);
            CalsaFen.ObjectModel.IOptionsStore options = ((CalsaFen.ObjectModel.AddinHost)controller).OptionsStore;
            // An empty personal options folder makes the library use its default location under
            // the configuration folder; it is reset to empty again afterwards.
            options.SetOption(CalsaFen.ObjectModel.OptionKey.PersonalOptionsFolder, "");
            this.vbe.ActivateCodePane("Orders");
            try
            {
                this.vbe.SetSelection(19, 1, 20, 100);
                // The watcher answers the dialog with OK, and the third argument supplies the text
                // that becomes the template's `Name` attribute.
                DialogWatcher.Start(System.Windows.Forms.DialogResult.OK, text => { }, "Count orders");
                VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "AddSelectionToPersonalCodeLibrary"));
                this.vbe.SetSelection(24, 1, 24, 100);
                DialogWatcher.Start(System.Windows.Forms.DialogResult.OK, text => { }, "Read total");
                VbaEditor.Click(VbaEditor.Buttons(this.vbe).Single(b => b.Tag == "AddSelectionToPersonalCodeLibrary"));
            }
            finally
            {
                DialogWatcher.Stop();
                options.SetOption(CalsaFen.ObjectModel.OptionKey.PersonalOptionsFolder, "");
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                controller.Dispose();
                host.Dispose();
            }

            // Default location of the library under the redirected configuration folder.
            string library = Path.Combine(configuration, "CalsaFen Software", "CalsaFen8", "VBA", "PersonalOptions", "CodeLibrary.xml");
            System.Xml.Linq.XElement[] items = System.Xml.Linq.XDocument.Load(library).Root.Elements("CodeTemplate").ToArray();
            Assert.Equal(new[] { "Count orders", "Read total" }, items.Select(i => (string)i.Attribute("Name")));
            // Line endings are normalized so the check holds whichever endings the stored XML text
            // keeps.
            Assert.Equal("    OrderCount = OrderCount + 1\n    mTotal = mTotal + amount", items[0].Value.Replace("\r\n", "\n"));
            Assert.Equal("    Total = mTotal", items[1].Value.Replace("\r\n", "\n"));
        }
    }
}
