/*
 * Tests the add-in's shared services against real resources, the real registry and a temporary
 * folder. It covers string formatting, the options store, the options folder provider, the dialog
 * service when no one can answer, the template catalog, the image list cache and the loading of
 * two forms. Each test gets its own folder, made in the constructor. Dispose deletes that folder
 * and the HKCU options key the stores write to for VS2022, so one test's values do not reach the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using CalsaFen.Adapters;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using Microsoft.Win32;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using Xunit;

namespace CalsaFen.Tests
{
    public class SharedServicesTests : IDisposable
    {
        /// <summary>
        /// The store writes under this key for HostKind.VS2022; Dispose removes it after every
        /// test.
        /// </summary>
        private const string OptionsKey = @"Software\CalsaFen Software\CalsaFen8\VS2022";

        private readonly IOperatingSystem os = Factory.CreateRealOperatingSystem();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calsafen-services-" + Guid.NewGuid().ToString("N"));

        public SharedServicesTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
            if (this.os.Registry.ExistsSubkey(RegistryHive.CurrentUser, OptionsKey))
            {
                this.os.Registry.DeleteSubkey(RegistryHive.CurrentUser, OptionsKey);
            }
        }

        private static StringResourceProvider Strings()
        {
            StringResourceProvider provider = new StringResourceProvider();
            // Fixing the culture to en-US makes the asserted English texts independent of the
            // machine's culture.
            provider.SetCulture(CultureInfo.GetCultureInfo("en-US"));
            return provider;
        }

        [Fact]
        public void StringsAreFormattedFromTheResources()
        {
            StringResourceProvider strings = Strings();

            Assert.Equal("The file 'a.txt' was not found.", strings.FormatWithArgs("MsgFileNotFound", "a.txt"));
            Assert.Contains("\r\n", strings.Format("MsgActionWhenClosingDocuments"));
            // An unknown key gives null from both methods instead of throwing.
            Assert.Null(strings.Format("MsgNoSuchMessage"));
            Assert.Null(strings.FormatWithArgs("MsgNoSuchMessage", "a"));
            // An argument count that does not fit the message throws: none for MsgFileNotFound,
            // which takes one above, and one for MsgNoSolutionOpen.
            Assert.Throws<InvalidOperationException>(() => strings.FormatWithArgs("MsgFileNotFound"));
            Assert.Throws<InvalidOperationException>(() => strings.FormatWithArgs("MsgNoSolutionOpen", "a"));
        }

        [Fact]
        public void OptionValuesAreSavedAndReadBackUnderTheHostKey()
        {
            RegistryOptionsStore store = new RegistryOptionsStore(this.os.Registry, HostKind.VS2022);

            store.SetOption(OptionKey.GenerateNameFromText, true);
            store.SetValue(RegistryFolder.WindowSizes, "Dialog", "10,20");

            // A second store reads the flag back, so the value went to the registry rather than
            // staying inside the first store.
            Assert.True(new RegistryOptionsStore(this.os.Registry, HostKind.VS2022).GetOption(OptionKey.GenerateNameFromText, false));
            Assert.Equal("10,20", store.GetValue(RegistryFolder.WindowSizes, "Dialog", ""));
            Assert.True(store.SubkeyExists(RegistryFolder.WindowSizes));
            // Deleting the WindowSizes subkey drops its values, so the read after it falls back to
            // the default "none".
            store.DeleteSubkey(RegistryFolder.WindowSizes);
            Assert.False(store.SubkeyExists(RegistryFolder.WindowSizes));
            Assert.Equal("none", store.GetValue(RegistryFolder.WindowSizes, "Dialog", "none"));
        }

        [Fact]
        public void PersonalOptionsFolderIsResolvedOnceAndSaved()
        {
            RegistryOptionsStore store = new RegistryOptionsStore(this.os.Registry, HostKind.VS2022);
            // The host double answers OptionsStore with the real store and HostName with "VS2022";
            // other members return defaults.
            AddinHost host = InterfaceDouble<AddinHost>.Create(("OptionsStore", args => store), ("HostName", args => "VS2022"));
            OptionsPathProvider paths = new OptionsPathProvider(host, this.folder);

            // The first request builds a folder path ending in VS2022\PersonalOptions\ and saves
            // it as the PersonalOptionsFolder option, which the next assertion reads.
            string personal = paths.GetFolder(OptionsScope.Personal);

            Assert.EndsWith(Path.Combine("VS2022", "PersonalOptions") + Path.DirectorySeparatorChar, personal);
            Assert.Equal(personal, store.GetOption(OptionKey.PersonalOptionsFolder, ""));
            // A saved folder then wins over the built one, and the team scope keeps a folder of
            // its own.
            paths.SaveFolder(OptionsScope.Personal, this.folder);
            Assert.Equal(this.folder, paths.GetFolder(OptionsScope.Personal));
            Assert.NotEqual(this.folder, paths.GetFolder(OptionsScope.Team));
        }

        [Fact]
        public void DialogServiceLogsOrAnswersWhenNotInteractive()
        {
            string log = Path.Combine(this.folder, "messages.log");
            // With no log file set, an error message throws ExtensibilityException. Questions get
            // the affirmative button of their set, Yes or OK, and folder browsing returns the
            // start folder.
            DialogService dialogs = new DialogService(this.os.FileSystem, ButtonImageMode.None);

            Assert.Throws<ExtensibilityException>(() => dialogs.ShowMessage("Stop here", MessageBoxIcon.Error));
            Assert.Equal(DialogResult.Yes, dialogs.ShowMessageAndGetResult(null, "Save?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
            Assert.Equal(DialogResult.OK, dialogs.ShowMessageAndGetResult(null, "Go on?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question));
            Assert.Equal(this.folder, dialogs.BrowseForFolder(null, "Folder", this.folder));

            // Once a log path is set, messages are written to that file as plain text with nothing
            // added.
            dialogs.LogFilePath = log;
            dialogs.ShowMessage("Written to the log", MessageBoxIcon.Information);
            Assert.Equal("Written to the log", File.ReadAllText(log));
        }

        [Fact]
        public void TemplateCatalogHoldsTheTagsOfItsHost()
        {
            StringResourceProvider strings = Strings();
            // The template set depends on the host features: the VB6 feature brings
            // ProjectGroupName but not SolutionName, while C# has SolutionName.
            Dictionary<TemplateKind, TextTemplate> classic = new DefaultTextTemplateCatalog(new List<HostFeature> { HostFeature.VisualBasic_6_0_x86 }, strings).Templates;
            Dictionary<TemplateKind, TextTemplate> dotNet = new DefaultTextTemplateCatalog(new List<HostFeature> { HostFeature.CSharp }, strings).Templates;

            Assert.Equal("CODE_ELEMENT_NAME", dotNet[TemplateKind.CodeElementName].Tag);
            Assert.Equal("Code element name", dotNet[TemplateKind.CodeElementName].Description);
            Assert.True(dotNet.ContainsKey(TemplateKind.SolutionName));
            Assert.False(classic.ContainsKey(TemplateKind.SolutionName));
            Assert.True(classic.ContainsKey(TemplateKind.ProjectGroupName));
            Assert.Equal("firstName", dotNet[TemplateKind.PropertyNameWithLowerInitial].Sample);
        }

        [Fact]
        public void ImageListsFollowTheThemeAndAreCached()
        {
            bool dark = false;
            // IsDarkMode reads the captured dark variable at each call, so flipping it between
            // requests changes the theme the cache sees; ScaleByDpi returns its argument
            // unchanged.
            IHost host = InterfaceDouble<IHost>.Create(("ScaleByDpi", args => args[0]), ("Dpi", args => 16), ("HighDpi", args => 16), ("IsDarkMode", args => dark));
            ImageListCache images = new ImageListCache(host);

            ImageList standard = images.GetObjectImageList(eObject.TristateTreeView);
            dark = true;
            // A dark request yields a list different from the standard one, and repeating that
            // request returns the same cached instance.
            ImageList themed = images.GetObjectImageList(eObject.TristateTreeView);

            Assert.Equal(4, standard.Images.Count);
            Assert.Equal(new System.Drawing.Size(16, 16), standard.ImageSize);
            Assert.NotSame(standard, themed);
            Assert.Same(themed, images.GetObjectImageList(eObject.TristateTreeView));
            Assert.Equal(58, images.GetParentImageList(eMember.Feature).Images.Count);
        }

        [Fact]
        public void ErrorReportFormAndImageFormsLoadTheirResources()
        {
            using (ErrorReportForm form = new ErrorReportForm(new DialogService(this.os.FileSystem, ButtonImageMode.None)))
            {
                // Showing the form and pumping messages runs its load handling; the using block
                // then closes and disposes it.
                form.Show();
                Application.DoEvents();
            }
            // Only construction is checked here; this form is never shown.
            using (ImageResourcesForm form = new ImageResourcesForm())
            {
                Assert.NotNull(form);
            }
        }
    }
}
