using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CalsaFen.Adapters;
using EnvDTE;
using StandInVs;
using Xunit;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The Visual Studio add-in (CalsaFen8) connected as Visual Studio connects it, by the driver's Connection, to the
    /// stand-in Visual Studio over a copy of tests/VsSolution (a C# and a VB project).
    /// </summary>
    public sealed class VsHostTests : IDisposable
    {
        /// <summary>
        /// Registration order must match this array, because the first test compares the names in
        /// sequence after adding the "CalsaFen8VS." prefix.
        /// </summary>
        internal static readonly string[] CommandNames =
        {
            "GenerateXmlDocumentation", "GenerateHtmlDocumentation", "InsertCodeElementHeader", "AddSelectionToTeamCodeLibrary",
            "AddSelectionToPersonalCodeLibrary", "CloseAllWindows", "CloseAllWindowsButActiveOne", "CloseAllDesignerWindows", "CloseAllCodeWindows"
        };

        /// <summary>
        /// This is the path of the sample copy. Dispose deletes its parent directory, which also
        /// holds the PersonalOptions folder created by one test.
        /// </summary>
        private readonly string folder;
        private readonly StandInDte dte;
        private readonly Connection addIn;

        public VsHostTests()
        {
            this.folder = SampleFolder.Copy("VsSolution");
            this.dte = new StandInDte(this.folder);
            // Connects the add-in the same way the driver does.
            this.addIn = Connection.Connect(this.dte);
            ((CalsaFen8)this.addIn.Instance).GetPlugInForIntegrationTests();
            // Deleting the log means assertions that read it see only this test's messages.
            // File.Delete does nothing when the file is absent.
            File.Delete(MessageLog);
        }

        public void Dispose()
        {
            // The add-in is disconnected before its files are deleted.
            this.addIn.Disconnect();
            Directory.Delete(Path.GetDirectoryName(this.folder), true);
        }

        /// <summary>
        /// This must be the same path that the host's test error mode writes to.
        /// </summary>
        private static string MessageLog
        {
            get { return Path.Combine(Path.GetTempPath(), "CalsaFen8.log"); }
        }

        [Fact]
        public void Connecting_registers_the_nine_commands_with_menu_and_toolbar_buttons_and_disconnecting_removes_the_buttons()
        {
            Assert.Equal(CommandNames.Select(n => "CalsaFen8VS." + n), this.dte.CommandsObject.All.Select(c => c.Name));
            // Every registered command must report itself as both supported and enabled.
            Assert.All(this.dte.CommandsObject.All, c => Assert.Equal(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled, c.QueryStatus()));
            StandInCommandBar toolbar = this.dte.CommandBarsObject.Bars.Single(b => b.Name == "CalsaFen");
            // The add-in's own toolbar holds nine command buttons. The total of 18 counts every
            // bar, so nine more buttons sit elsewhere, on the menus.
            Assert.Equal(9, toolbar.AllButtons.Count(b => b.Command != null));
            Assert.Equal(18, this.dte.CommandBarsObject.AllButtons.Count());

            this.addIn.Disconnect();

            // After disconnecting, both the add-in's toolbar and every button are gone.
            Assert.DoesNotContain(this.dte.CommandBarsObject.Bars, b => b.Name == "CalsaFen");
            Assert.Empty(this.dte.CommandBarsObject.AllButtons);
        }

        [Fact]
        public void An_unknown_command_reaches_the_error_report_which_the_test_mode_writes_to_its_log()
        {
            object argument = null;
            object result = null;
            bool handled = false;

            // An unknown name leaves handled false, and the name is logged without its prefix.
            this.addIn.CommandTarget.Exec("CalsaFen8VS.NoSuchCommand", vsCommandExecOption.vsCommandExecOptionDoDefault, ref argument, ref result, ref handled);

            Assert.False(handled);
            Assert.Contains("Unknown command: NoSuchCommand", File.ReadAllText(MessageLog));
        }

        [Fact]
        public void GenerateXmlDocumentation_in_batch_mode_writes_the_projects_components_and_code_elements()
        {
            // Passing an output path as the argument runs the export without asking for a file.
            string output = Path.Combine(this.folder, "Sample.xml");

            this.dte.ExecuteCommand("CalsaFen8VS.GenerateXmlDocumentation", output);

            XDocument xml = XDocument.Load(output);
            // Projects appear in the order Shapes, then Ledger.
            Assert.Equal(new[] { "Shapes", "Ledger" }, xml.Root.Elements("Project").Select(p => (string)p.Attribute("Name")));
            // Keys take the form "Kind FullName". GroupBy with First keeps the first of any
            // repeated key, where ToDictionary alone would throw on a duplicate.
            Dictionary<string, XElement> elements = xml.Descendants("CodeElement").GroupBy(e => (string)e.Attribute("Kind") + " " + (string)e.Attribute("FullName")).ToDictionary(g => g.Key, g => g.First());
            Assert.Equal("public double Area()", (string)elements["Method Shapes.Circle.Area"].Element("Declaration"));
            // The comment comes from the plain line comment above Area in Circle.cs.
            Assert.Equal("The area of the circle.", (string)elements["Method Shapes.Circle.Area"].Element("Comment"));
            // Visual Basic full names carry no namespace, as in "Account" and "Account.Balance".
            Assert.Contains("An account and its entries.", (string)elements["Class Account"].Element("DocComment"));
            Assert.Equal("Public Function Balance() As Decimal", (string)elements["Method Account.Balance"].Element("Declaration"));
            Assert.Contains("Module Books", elements.Keys);
            Assert.Contains("EnumMember Shapes.Unit.Inch", elements.Keys);
        }

        [Fact]
        public void CloseAllWindowsButActiveOne_leaves_only_the_active_document_open()
        {
            this.dte.OpenFile(Path.Combine(this.folder, "Ledger", "Account.vb"));
            // Circle.cs is opened last and so becomes the active document that must survive.
            this.dte.OpenFile(Path.Combine(this.folder, "Shapes", "Circle.cs"));

            this.dte.ExecuteCommand("CalsaFen8VS.CloseAllWindowsButActiveOne", "");

            Assert.Equal(new[] { "Circle.cs" }, this.dte.DocumentWindows.Select(w => w.Caption));
        }

        [Fact]
        public void CloseAllDesignerWindows_closes_the_designer_view_and_leaves_the_code_window_open()
        {
            // ShapeForm.cs is opened in the designer view, so only that window counts as a
            // designer window.
            this.dte.OpenFile(Path.Combine(this.folder, "Shapes", "ShapeForm.cs"), Constants.vsViewKindDesigner);
            this.dte.OpenFile(Path.Combine(this.folder, "Shapes", "Circle.cs"));

            this.dte.ExecuteCommand("CalsaFen8VS.CloseAllDesignerWindows", "");

            Assert.Equal(new[] { "Circle.cs" }, this.dte.DocumentWindows.Select(w => w.Caption));
        }

        [Fact]
        public void GenerateHtmlDocumentation_in_batch_mode_writes_html_that_lists_the_code_elements_and_deletes_its_xml()
        {
            string output = Path.Combine(this.folder, "Sample.htm");

            this.dte.ExecuteCommand("CalsaFen8VS.GenerateHtmlDocumentation", output);

            string html = File.ReadAllText(output);
            Assert.Contains("<h2>Project Shapes</h2>", html);
            Assert.Contains("Shapes.Circle.Area", html);
            Assert.Contains("Public Function Balance() As Decimal", html);
            Assert.Contains("A circle given by its radius.", html);
            // The export must leave no CalsaFen*.xml file in the temp folder.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "CalsaFen*.xml"));
        }

        [Fact]
        public void A_custom_xsl_file_given_by_its_full_path_is_used_and_one_that_does_not_exist_is_reported_and_nothing_is_written()
        {
            string output = Path.Combine(this.folder, "Sample.htm");
            string custom = Path.Combine(this.folder, "Custom.xsl");
            // The custom stylesheet is a copy of the shipped CalsaFen.xsl with a changed heading,
            // so the output shows which stylesheet was used.
            File.WriteAllText(custom, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalsaFen.xsl")).Replace("<h1>Documentation</h1>", "<h1>Custom</h1>"));
            // The HTML export reads its XslFile value from this key under HKEY_CURRENT_USER.
            string key = @"Software\CalsaFen Software\CalsaFen8\VS\Commands\HtmlExportCommand";
            Action<string> exportWith = xsl =>
            {
                using (Microsoft.Win32.RegistryKey settings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key))
                {
                    settings.SetValue("XslFile", xsl);
                }
                this.dte.ExecuteCommand("CalsaFen8VS.GenerateHtmlDocumentation", output);
            };
            try
            {
                exportWith(custom);
                Assert.Contains("<h1>Custom</h1>", File.ReadAllText(output));
                // Deleting the first output lets the final File.Exists check prove that the run
                // with the missing stylesheet wrote nothing.
                File.Delete(output);
                exportWith(Path.Combine(this.folder, "Missing.xsl"));
            }
            finally
            {
                // Removing the key keeps the custom stylesheet setting from applying to later
                // tests.
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key);
            }

            Assert.Contains("Missing.xsl' was not found", File.ReadAllText(MessageLog));
            Assert.False(File.Exists(output));
        }

        /// <summary>
        /// Opens the file, or reuses its window, places the cursor at a line and column counted
        /// from 1, runs the command and returns the document text afterwards. Earlier edits in the
        /// same document remain.
        /// </summary>
        private string RunAt(string file, int line, int column, string command)
        {
            StandInWindow window = this.dte.OpenFile(Path.Combine(this.folder, file));
            window.DocumentObject.TextDocumentObject.SelectionObject.MoveToLineAndOffset(line, column);
            this.dte.ExecuteCommand("CalsaFen8VS." + command, "");
            return window.DocumentObject.Text;
        }

        [Fact]
        public void InsertCodeElementHeader_puts_the_language_header_above_the_declaration_of_the_cursor_with_its_name_filled()
        {
            string csharp = this.RunAt(Path.Combine("Shapes", "Circle.cs"), 23, 20, "InsertCodeElementHeader");
            Assert.Contains("        // The area of the circle.\r\n        /// <summary>\r\n        /// Area\r\n        /// </summary>\r\n        public double Area()", csharp);

            string basic = this.RunAt(Path.Combine("Ledger", "Account.vb"), 13, 25, "InsertCodeElementHeader");
            Assert.Contains("    \'\'\' <summary>\r\n    \'\'\' Balance\r\n    \'\'\' </summary>\r\n    Public Function Balance() As Decimal", basic);
        }

        [Fact]
        public void InsertCodeElementHeader_puts_the_header_above_a_struct_a_field_and_a_constant_of_either_language()
        {
            this.RunAt(Path.Combine("Shapes", "Grid.cs"), 12, 20, "InsertCodeElementHeader");
            string grid = this.RunAt(Path.Combine("Shapes", "Grid.cs"), 8, 24, "InsertCodeElementHeader");
            Assert.Contains("            /// <summary>\r\n            /// Corners\r\n            /// </summary>\r\n            const int Corners = 4;", grid);
            Assert.Contains("    /// <summary>\r\n    /// Shelf\r\n    /// </summary>\r\n    public struct Shelf", grid);

            string circle = this.RunAt(Path.Combine("Shapes", "Circle.cs"), 10, 30, "InsertCodeElementHeader");
            Assert.Contains("        /// <summary>\r\n        /// radius\r\n        /// </summary>\r\n        private readonly double radius;", circle);

            string books = this.RunAt(Path.Combine("Ledger", "Account.vb"), 29, 20, "InsertCodeElementHeader");
            Assert.Contains("    \'\'\' <summary>\r\n    \'\'\' Currency\r\n    \'\'\' </summary>\r\n    Public Const Currency", books);
        }

        [Fact]
        public void InsertCodeElementHeader_puts_the_header_above_an_event_a_delegate_and_a_Visual_Basic_module()
        {
            this.RunAt(Path.Combine("Shapes", "Grid.cs"), 18, 30, "InsertCodeElementHeader");
            string grid = this.RunAt(Path.Combine("Shapes", "Grid.cs"), 15, 40, "InsertCodeElementHeader");
            Assert.Contains("        /// <summary>\r\n        /// Moved\r\n        /// </summary>\r\n        public event System.EventHandler Moved;", grid);
            Assert.Contains("    /// <summary>\r\n    /// Resized\r\n    /// </summary>\r\n    public delegate void Resized", grid);

            string books = this.RunAt(Path.Combine("Ledger", "Account.vb"), 28, 20, "InsertCodeElementHeader");
            // A module header starts at column 0, after a blank line.
            Assert.Contains("\r\n\r\n\'\'\' <summary>\r\n\'\'\' Books\r\n\'\'\' </summary>\r\nPublic Module Books", books);
        }

        [Fact]
        public void InsertCodeElementHeader_describes_a_void_method_a_constructor_and_a_Visual_Basic_Sub_and_Function_by_their_kind()
        {
            // The folder lies beside the sample copy, so Dispose deletes it as well.
            string personal = Path.Combine(Path.GetDirectoryName(this.folder), "PersonalOptions");
            // A single template serves both languages, with {0} filled by the language name. Its
            // text keeps "//" even for Visual Basic, which is why the Visual Basic asserts below
            // expect "//".
            string header = "<Header><Name>Kind</Name><Language>{0}</Language><Kinds>All</Kinds><Active>true</Active><Text>// $(CODE_ELEMENT_KIND_DESCRIPTION) $(CODE_ELEMENT_NAME)</Text></Header>";
            Directory.CreateDirectory(personal);
            File.WriteAllText(Path.Combine(personal, "CodeElementHeaders.xml"), "<CodeElementHeaders>" + string.Format(header, "CSharp") + string.Format(header, "VisualBasic") + "</CodeElementHeaders>");
            CalsaFen.ObjectModel.IOptionsStore options = ((CalsaFen.ObjectModel.AddinHost)((CalsaFen8)this.addIn.Instance).GetPlugInForIntegrationTests()).OptionsStore;
            // The option is reset to an empty value in the finally block, so this header set stops
            // applying after the test.
            options.SetOption(CalsaFen.ObjectModel.OptionKey.PersonalOptionsFolder, personal);
            try
            {
                string form = this.RunAt(Path.Combine("Shapes", "ShapeForm.Designer.cs"), 5, 25, "InsertCodeElementHeader");
                // A void C# method is described by the kind "Sub".
                Assert.Contains("        // Sub InitializeComponent\r\n        private void InitializeComponent()", form);
                string circle = this.RunAt(Path.Combine("Shapes", "Circle.cs"), 12, 20, "InsertCodeElementHeader");
                Assert.Contains("        // Constructor Circle\r\n        public Circle(double radius)", circle);

                this.RunAt(Path.Combine("Ledger", "Account.vb"), 13, 25, "InsertCodeElementHeader");
                string account = this.RunAt(Path.Combine("Ledger", "Account.vb"), 9, 20, "InsertCodeElementHeader");
                Assert.Contains("    // Sub Post\r\n    Public Sub Post", account);
                Assert.Contains("    // Function Balance\r\n    Public Function Balance", account);
            }
            finally
            {
                options.SetOption(CalsaFen.ObjectModel.OptionKey.PersonalOptionsFolder, "");
            }
        }

        [Fact]
        public void InsertCodeElementHeader_outside_any_declaration_reports_it_and_changes_nothing()
        {
            string text = this.RunAt(Path.Combine("Ledger", "Account.vb"), 2, 1, "InsertCodeElementHeader");

            // Line endings are normalised because the document text and the file on disk may end
            // lines differently.
            Assert.Equal(File.ReadAllText(Path.Combine(this.folder, "Ledger", "Account.vb")).Replace("\r\n", "\n"), text.Replace("\r\n", "\n"));
            Assert.Contains("The cursor position (2, 1) does not belong to the declaration of a code element", File.ReadAllText(MessageLog));
        }

        [Fact]
        public void Closing_all_windows_but_the_active_one_asks_for_unsaved_changes_and_the_cancel_answer_closes_nothing()
        {
            StandInDte interactive = new StandInDte(this.folder);
            Connection user = Connection.Connect(interactive);
            List<string> dialogs = new List<string>();
            // Answers every dialog with Cancel and records its text.
            DialogWatcher.Start(System.Windows.Forms.DialogResult.Cancel, dialogs.Add);
            // Changing the text gives Account.vb unsaved changes.
            interactive.OpenFile(Path.Combine(this.folder, "Ledger", "Account.vb")).DocumentObject.Text = "' changed";
            interactive.OpenFile(Path.Combine(this.folder, "Shapes", "Circle.cs"));

            interactive.ExecuteCommand("CalsaFen8VS.CloseAllWindowsButActiveOne", "");

            DialogWatcher.Stop();
            user.Disconnect();
            // Cancelling leaves both windows open.
            Assert.Equal(2, interactive.DocumentWindows.Count());
            Assert.Contains(dialogs, d => d.Contains("save"));
        }
    }
}
