/*
 * Stores options and per-host settings as values under the current user's registry hive, through
 * an injected registry wrapper. The host kind given to the constructor fixes a host subkey. Every
 * key except the shared one is built from a fixed base key, that host subkey and a folder subkey.
 * GetOption and SetOption map an OptionKey to a value name and pick its key: host-specific options
 * live in the host's Other folder, while the one shared option sits directly under the base key.
 * GetValue, SetValue, SubkeyExists and DeleteSubkey work with any value name inside a chosen
 * folder of the host subkey.
 */
using System;
using Microsoft.Win32;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    internal class RegistryOptionsStore : IOptionsStore
    {
        #region Fields

        private readonly IRegistry registry;
        /// <summary>
        /// Host subkey with a leading backslash, such as \VB60. It is fixed at construction so it
        /// can be appended directly to the base key.
        /// </summary>
        private readonly string hostKey;
        /// <summary>
        /// All reads and writes use the current user's hive, so options are stored per user.
        /// </summary>
        private const RegistryHive Hive = RegistryHive.CurrentUser;

        #endregion

        #region Constructors

        /// <summary>
        /// GetHostKey throws ArgumentOutOfRangeException for a host kind it has no subkey for, so
        /// no instance is created for such a host.
        /// </summary>
        internal RegistryOptionsStore(IRegistry registryAccess, HostKind hostKind)
        {
            registry = registryAccess;
            hostKey = GetHostKey(hostKind);
        }

        #endregion

        #region Methods

        /// <summary>
        /// OptionKey.None is ignored. For example, Debug under host kind VB60 is written as value
        /// Debug under the base key plus \VB60\Other. DoNotShowOptionsWindowFirstTime is written
        /// straight under the base key and is shared by every host.
        /// </summary>
        public void SetOption<T>(OptionKey option, T value)
        {
            if (option == OptionKey.None)
            {
                return;
            }

            // For host-specific options this is hostKey. The empty root returned for the shared
            // option goes unused, because that option takes the base key branch.
            var root = GetRootKey(option);

            string key;

            // Host-specific options always land in the Other folder; the other folders are reached
            // only through GetValue and SetValue.
            if (IsHostSpecific(option))
            {
                key = GetSubkey(RegistryFolder.Other, root);
            }
            else
            {
                key = GetBaseKey();
            }

            // An option with no value name case gets null here, and that null is handed to the
            // registry wrapper unchanged.
            var valueName = GetValueName(option);
            registry.SetValue(Hive, key, valueName, value);
        }

        /// <summary>
        /// Picks the key the same way SetOption does, so a value is read from the place it was
        /// written. OptionKey.None returns the default without touching the registry.
        /// </summary>
        public T GetOption<T>(OptionKey option, T defaultValue)
        {
            if (option == OptionKey.None)
            {
                return defaultValue;
            }

            var root = GetRootKey(option);

            string key;

            if (IsHostSpecific(option))
            {
                key = GetSubkey(RegistryFolder.Other, root);
            }
            else
            {
                key = GetBaseKey();
            }

            var valueName = GetValueName(option);
            var result = registry.GetValue(Hive, key, valueName, defaultValue);

            return result;
        }

        /// <summary>
        /// Reads a named value from a folder of the current host's subkey. For example, folder
        /// WindowSizes under host kind VBA reads from the base key plus \VBA\WindowSizes.
        /// </summary>
        public T GetValue<T>(RegistryFolder folder, string valueName, T defaultValue)
        {
            var key = GetSubkey(folder, hostKey);
            var result = registry.GetValue(Hive, key, valueName, defaultValue);
            return result;
        }

        /// <summary>
        /// Writes into the same host folder path that GetValue reads from.
        /// </summary>
        public void SetValue<T>(RegistryFolder folder, string valueName, T value)
        {
            var key = GetSubkey(folder, hostKey);
            registry.SetValue(Hive, key, valueName, value);
        }

        /// <summary>
        /// Checks only the current host's folder subkey; folders of other hosts have different
        /// paths.
        /// </summary>
        public bool SubkeyExists(RegistryFolder folder)
        {
            var key = GetSubkey(folder, hostKey);
            var result = registry.ExistsSubkey(Hive, key);
            return result;
        }

        /// <summary>
        /// Deletes only the current host's folder subkey; the same folder of other hosts is left
        /// alone.
        /// </summary>
        public void DeleteSubkey(RegistryFolder folder)
        {
            var key = GetSubkey(folder, hostKey);
            registry.DeleteSubkey(Hive, key);
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Returns the host subkey for every option except DoNotShowOptionsWindowFirstTime, which
        /// gets an empty root so it is not tied to a host.
        /// </summary>
        private string GetRootKey(OptionKey option)
        {
            string result;
            switch (option)
            {
                case OptionKey.DoNotShowOptionsWindowFirstTime:
                    result = "";
                    break;
                default:
                    result = hostKey;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Appends the folder name to the base key plus root. The root is normally the host subkey
        /// with its leading backslash, so the result reads base key, host, folder. A folder with no
        /// case returns null.
        /// </summary>
        private static string GetSubkey(RegistryFolder folder, string root)
        {
            string result = null;
            
            var prefix = GetBaseKey() + root;

            switch (folder)
            {
                case RegistryFolder.Other:
                    result = prefix + @"\Other";
                    break;
                case RegistryFolder.WindowSizes:
                    result = prefix + @"\WindowSizes";
                    break;
                case RegistryFolder.MainToolBarSettings:
                    result = prefix + @"\MainToolBarSettings";
                    break;
                case RegistryFolder.OtherUtilitiesToolBarSettings:
                    result = prefix + @"\OtherUtilitiesToolBarSettings";
                    break;
                case RegistryFolder.ToolWindowsGUIDs:
                    result = prefix + @"\ToolWindowsGUIDs";
                    break;
                case RegistryFolder.ToolWindowsVisibility:
                    result = prefix + @"\ToolWindowsVisibility";
                    break;
                case RegistryFolder.FindList:
                    result = prefix + @"\FindList";
                    break;
                case RegistryFolder.FileNameRegularExpression:
                    result = prefix + @"\FileNameRegularExpression";
                    break;
                case RegistryFolder.FavoriteCodeElementsColumnOrder:
                    result = prefix + @"\FavoriteCodeElementsColumnOrder";
                    break;
                case RegistryFolder.FavoriteSolutionsColumnOrder:
                    result = prefix + @"\FavoriteSolutionsColumnOrder";
                    break;
                case RegistryFolder.ReviewsToExecute:
                    result = prefix + @"\ReviewsToExecute";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Agrees with GetRootKey: the same single option is the only one treated as shared across
        /// hosts.
        /// </summary>
        private static bool IsHostSpecific(OptionKey option)
        {
            var result = true;
            if (option == OptionKey.DoNotShowOptionsWindowFirstTime)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Every key this class builds starts with this path, under the current user's hive.
        /// </summary>
        private static string GetBaseKey()
        {
            return @"Software\CalsaFen Software\CalsaFen8";
        }

        /// <summary>
        /// Each value name equals the option's name. Any key with no case, OptionKey.None included,
        /// maps to null; GetOption and SetOption rule out only None before calling this.
        /// </summary>
        private static string GetValueName(OptionKey option)
        {
            string result = null;

            switch (option)
            {
                case OptionKey.Debug:
                    result = "Debug";
                    break;
                case OptionKey.GenerateNameFromText:
                    result = "GenerateNameFromText";
                    break;
                case OptionKey.SmartDesignModeActivated:
                    result = "SmartDesignModeActivated";
                    break;
                case OptionKey.SearchOptionMatchCase:
                    result = "SearchOptionMatchCase";
                    break;
                case OptionKey.SearchOptionMatchWholeWord:
                    result = "SearchOptionMatchWholeWord";
                    break;
                case OptionKey.SearchOptionExcludeComments:
                    result = "SearchOptionExcludeComments";
                    break;
                case OptionKey.SearchOptionExcludeLiterals:
                    result = "SearchOptionExcludeLiterals";
                    break;
                case OptionKey.SearchOptionUse:
                    result = "SearchOptionUse";
                    break;
                case OptionKey.OutputOptionUseNewResultTab:
                    result = "OutputOptionUseNewResultTab";
                    break;
                case OptionKey.OutputOptionShowCodeElements:
                    result = "OutputOptionShowCodeElements";
                    break;
                case OptionKey.PersonalOptionsListWidth:
                    result = "PersonalOptionsListWidth";
                    break;
                case OptionKey.TeamOptionsListWidth:
                    result = "TeamOptionsListWidth";
                    break;
                case OptionKey.CodeLibrarySplitterOrientation:
                    result = "CodeLibrarySplitterOrientation";
                    break;
                case OptionKey.UseEnumFullNameValue:
                    result = "UseEnumFullNameValue";
                    break;
                case OptionKey.NewMethodAssistantDefaultPropertyStyle:
                    result = "NewMethodAssistantDefaultPropertyStyle";
                    break;
                case OptionKey.PersonalOptionsFolder:
                    result = "PersonalOptionsFolder";
                    break;
                case OptionKey.TeamOptionsFolder:
                    result = "TeamOptionsFolder";
                    break;
                case OptionKey.ControlExplorerTreeHeight:
                    result = "ControlExplorerTreeHeight";
                    break;
                case OptionKey.DisableKeyboardShortcuts:
                    result = "DisableKeyboardShortcuts";
                    break;
                case OptionKey.FilterFavoriteCodeElementsByCurrentFile:
                    result = "FilterFavoriteCodeElementsByCurrentFile";
                    break;
                case OptionKey.WindowsXPCompatibilityProblemWarningShown:
                    result = "WindowsXPCompatibilityProblemWarningShown";
                    break;
                case OptionKey.TrialFirstDayWarningShown:
                    result = "TrialFirstDayWarningShown";
                    break;
                case OptionKey.KeepOpenModifiedDocuments:
                    result = "KeepOpenModifiedDocuments";
                    break;
                case OptionKey.ControlExplorerConstantFilter:
                    result = "ControlExplorerConstantFilter";
                    break;
                case OptionKey.ControlExplorerFieldFilter:
                    result = "ControlExplorerFieldFilter";
                    break;
                case OptionKey.ControlExplorerEnumFilter:
                    result = "ControlExplorerEnumFilter";
                    break;
                case OptionKey.ControlExplorerEventFilter:
                    result = "ControlExplorerEventFilter";
                    break;
                case OptionKey.ControlExplorerStructFilter:
                    result = "ControlExplorerStructFilter";
                    break;
                case OptionKey.ControlExplorerPropertyFilter:
                    result = "ControlExplorerPropertyFilter";
                    break;
                case OptionKey.ControlExplorerMethodWithoutReturnValueFilter:
                    result = "ControlExplorerMethodWithoutReturnValueFilter";
                    break;
                case OptionKey.ControlExplorerMethodWithReturnValueFilter:
                    result = "ControlExplorerMethodWithReturnValueFilter";
                    break;
                case OptionKey.ControlExplorerPublicAccessFilter:
                    result = "ControlExplorerPublicAccessFilter";
                    break;
                case OptionKey.ControlExplorerFriendAccessFilter:
                    result = "ControlExplorerFriendAccessFilter";
                    break;
                case OptionKey.ControlExplorerPrivateAccessFilter:
                    result = "ControlExplorerPrivateAccessFilter";
                    break;
                case OptionKey.HeadersToInsert:
                    result = "HeadersToInsert";
                    break;
                case OptionKey.LastPreferredScopeWhenAskingUser:
                    result = "LastPreferredScopeWhenAskingUser";
                    break;
                case OptionKey.CodeExplorerSortColumnNumber1:
                    result = "CodeExplorerSortColumnNumber1";
                    break;
                case OptionKey.CodeExplorerSortColumnNumber2:
                    result = "CodeExplorerSortColumnNumber2";
                    break;
                case OptionKey.CodeExplorerSortOrder:
                    result = "CodeExplorerSortOrder";
                    break;
                case OptionKey.FavoriteCodeElementsSortColumnNumber1:
                    result = "FavoriteCodeElementsSortColumnNumber1";
                    break;
                case OptionKey.FavoriteCodeElementsSortColumnNumber2:
                    result = "FavoriteCodeElementsSortColumnNumber2";
                    break;
                case OptionKey.FavoriteCodeElementsSortOrder:
                    result = "FavoriteCodeElementsSortOrder";
                    break;
                case OptionKey.TaskListSortColumnNumber1:
                    result = "TaskListSortColumnNumber1";
                    break;
                case OptionKey.TaskListSortColumnNumber2:
                    result = "TaskListSortColumnNumber2";
                    break;
                case OptionKey.TaskListSortOrder:
                    result = "TaskListSortOrder";
                    break;
                case OptionKey.TaskListTabPageSelected:
                    result = "TaskListTabPageSelected";
                    break;
                case OptionKey.ResetCommands:
                    result = "ResetCommands";
                    break;
                case OptionKey.DoNotShowOptionsWindowFirstTime:
                    result = "DoNotShowOptionsWindowFirstTime";
                    break;
                case OptionKey.UserOptionsDeployed:
                    result = "UserOptionsDeployed";
                    break;
                case OptionKey.ReplacePanelVisible:
                    result = "ReplacePanelVisible";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each supported host kind maps to a subkey that starts with a backslash. Any other value
        /// throws, which makes the constructor fail.
        /// </summary>
        private static string GetHostKey(HostKind hostVersion)
        {
            string result;
            switch (hostVersion)
            {
                case HostKind.VB50:
                    result = @"\VB50";
                    break;
                case HostKind.VB60:
                    result = @"\VB60";
                    break;
                case HostKind.VBA:
                    result = @"\VBA";
                    break;
                case HostKind.VS2010:
                    result = @"\VS2010";
                    break;
                case HostKind.VS2012:
                    result = @"\VS2012";
                    break;
                case HostKind.VS2013:
                    result = @"\VS2013";
                    break;
                case HostKind.VS2015:
                    result = @"\VS2015";
                    break;
                case HostKind.VS2017:
                    result = @"\VS2017";
                    break;
                case HostKind.VS2019:
                    result = @"\VS2019";
                    break;
                case HostKind.VS2022:
                    result = @"\VS2022";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("hostVersion", "The host version is not valid.");
            }

            return result;
        }

        #endregion
    }
}
