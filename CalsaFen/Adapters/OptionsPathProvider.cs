/*
 * Decides where the personal and team options folders live and remembers them in the options
 * store. GetFolder returns the stored folder for a scope; when none is stored, it computes a
 * default with GetDefaultFolder and saves it through SaveFolder, so the default is stored on first
 * use. The location depends on whether the host reports an all-users installation. If it does,
 * paths sit under the installation folder; otherwise they sit under a per-user application data
 * folder built by GetRootFolder. OptionsFolder applies the same choice to the parent options
 * folder.
 */
using System;
using System.IO;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    internal class OptionsPathProvider : IOptionsPathProvider
    {
        #region Fields

        private readonly AddinHost host;
        private readonly IOptionsStore optionsStore;
        private readonly string installationFolder;

        // the platform's separator: a backslash on Windows
        private static readonly string Separator = Path.DirectorySeparatorChar.ToString();

        #endregion

        #region Constructors

        internal OptionsPathProvider(AddinHost addinHost, string installFolder)
        {
            host = addinHost;
            optionsStore = addinHost.OptionsStore;
            installationFolder = installFolder;
        }

        #endregion

        #region IOptionsPathProvider Members

        /// <summary>
        /// Scopes other than Personal and Team return an empty string. An empty default, which
        /// GetDefaultFolder gives when no application data folder is found, is saved as it is, so
        /// the next call computes it again.
        /// </summary>
        public string GetFolder(OptionsScope scope)
        {
            var result = "";

            // Get folder
            switch (scope)
            {
                case OptionsScope.Personal:
                    result = optionsStore.GetOption<string>(OptionKey.PersonalOptionsFolder, "");
                    if (string.IsNullOrEmpty(result))
                    {
                        result = GetDefaultFolder(scope);
                        SaveFolder(scope, result);
                    }
                    break;
                case OptionsScope.Team:
                    result = optionsStore.GetOption<string>(OptionKey.TeamOptionsFolder, "");
                    if (string.IsNullOrEmpty(result))
                    {
                        result = GetDefaultFolder(scope);
                        SaveFolder(scope, result);
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes only the Personal and Team scopes; any other scope is ignored.
        /// </summary>
        public void SaveFolder(OptionsScope scope, string folder)
        {
            // Save folder
            switch (scope)
            {
                case OptionsScope.Personal:
                    optionsStore.SetOption(OptionKey.PersonalOptionsFolder, folder);
                    break;
                case OptionsScope.Team:
                    optionsStore.SetOption(OptionKey.TeamOptionsFolder, folder);
                    break;
            }
        }

        /// <summary>
        /// Returns the per-user root: the application data folder plus two fixed subfolders, with a
        /// trailing separator. When the platform gives no application data folder it returns an
        /// empty string. The EndsWith check keeps a folder that already ends in a separator from
        /// getting a second one.
        /// </summary>
        public string GetRootFolder()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!string.IsNullOrEmpty(folder))
            {
                if (!folder.EndsWith(Separator, StringComparison.Ordinal))
                {
                    folder += Separator;
                }
                folder += Path.Combine("CalsaFen Software", "CalsaFen8") + Separator;
            }

            return folder;
        }

        /// <summary>
        /// All-users installations keep options in an Options folder beside the installed files;
        /// otherwise the per-user root from GetRootFolder is used.
        /// </summary>
        public string OptionsFolder
        {
            get
            {
                string result;

                if (host.IsInstalledForAllUsers)
                {
                    result = PathHelper.Combine(installationFolder, "Options");
                }
                else
                {
                    result = GetRootFolder();
                }

                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// All-users defaults are the installation folder plus Options and the scope folder, with
        /// no trailing separator. Per-user defaults put the host name between the root and the
        /// scope folder and end with a separator, e.g. root, host name, PersonalOptions, separator.
        /// </summary>
        private string GetDefaultFolder(OptionsScope scope)
        {
            string folder;
            var path = "";
            var result = "";

            if (host.IsInstalledForAllUsers) // addin installed for all users
            {
                folder = installationFolder;
                switch (scope)
                {
                    case OptionsScope.Personal:
                        path = Path.Combine("Options", "PersonalOptions");
                        break;
                    case OptionsScope.Team:
                        path = Path.Combine("Options", "TeamOptions");
                        break;
                }

                result = PathHelper.Combine(folder, path);
            }
            else
            {
                folder = GetRootFolder();
                // Without an application data folder the result stays empty.
                if (!string.IsNullOrEmpty(folder))
                {
                    switch (scope)
                    {
                        case OptionsScope.Personal:
                            path = Path.Combine(host.HostName, "PersonalOptions") + Separator;
                            break;
                        case OptionsScope.Team:
                            path = Path.Combine(host.HostName, "TeamOptions") + Separator;
                            break;
                    }

                    result = PathHelper.Combine(folder, path);
                }
            }

            return result;
        }

        #endregion

    }
}
