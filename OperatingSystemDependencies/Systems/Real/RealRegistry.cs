using System;
using System.Globalization;
using Microsoft.Win32;
using OperatingSystemDependencies.Interfaces;

namespace OperatingSystemDependencies.Systems.Real
{
    /// <summary>
    /// Registry access through Microsoft.Win32. Booleans are stored as the strings "1" and "0" so
    /// that GetValue&lt;bool&gt; and SetValue&lt;bool&gt; round-trip.
    /// </summary>
    internal class RealRegistry : IRegistry
    {
        /// <summary>
        /// Any stored value whose text differs from this reads back as false.
        /// </summary>
        private const string VALUE_NUMERIC_TRUE = "1";
        private const string VALUE_NUMERIC_FALSE = "0";

        /// <summary>
        /// Gets the value of the specified value name in the subkey from
        /// HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The value of the specified value name.</returns>
        public T GetValue<T>(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName, T defaultValue)
        {
            T value = defaultValue;

            // An empty subkey name skips the registry entirely and returns defaultValue.
            if (!String.IsNullOrEmpty(fullSubkeyName))
            {
                using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
                {
                    // Null for hives that OpenRegistryKeyFromRegistryHive does not map, in which
                    // case defaultValue is returned.
                    if (baseKey != null)
                    {
                        using (RegistryKey registryKey = baseKey.OpenSubKey(fullSubkeyName, false))
                        {
                            // A missing subkey also returns defaultValue.
                            if (registryKey != null)
                            {
                                // When the value name is absent, the registry hands back
                                // defaultValue itself, so it passes through the same conversion
                                // below.
                                object registryValue = registryKey.GetValue(valueName, defaultValue);

                                // Non-bool data is compared by text. DWORD 1 or "1" gives true; 0,
                                // "0" and "true" all give false. A bool default is left untouched.
                                if (true
                                    && typeof(T) == typeof(bool)    // If we are expecting a boolean value,
                                    && (registryValue is bool) == false)    // and we got a numerical value (0 or 1)
                                {
                                    registryValue = (registryValue.ToString() == VALUE_NUMERIC_TRUE);
                                }

                                // The invariant culture keeps parsing independent of the user
                                // locale, so stored "1.5" becomes double 1.5 everywhere. Data that
                                // cannot convert throws instead of falling back to defaultValue.
                                value = (T)Convert.ChangeType(registryValue, typeof(T), CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the value of the specified value name in the subkey from
        /// HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The value of the specified value name.</returns>
        public T GetValue<T>(RegistryHive registryHive, string fullSubkeyName, string valueName, T defaultValue)
        {
            // RegistryView.Default selects the view that matches the process bitness; the other
            // parameterless-view overloads do the same.
            return GetValue(RegistryView.Default, registryHive, fullSubkeyName, valueName, defaultValue);
        }

        /// <summary>
        /// Creates a subkey in HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and sets the value of the
        /// specified value name to the specified value.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        /// <param name="value">Value string</param>
        public void SetValue<T>(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName, T value)
        {
            // An empty subkey name makes the call a silent no-op.
            if (!String.IsNullOrEmpty(fullSubkeyName))
            {
                using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
                {
                    if (baseKey != null)
                    {
                        // CreateSubKey creates any missing keys along the path, or opens the
                        // existing one, for writing.
                        using (RegistryKey registryKey = baseKey.CreateSubKey(fullSubkeyName))
                        {
                            if (registryKey != null)
                            {
                                object registryValue;

                                if (typeof(T) == typeof(bool))
                                {
                                    // For example, true is written as the string "1", not as a
                                    // DWORD.
                                    registryValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? VALUE_NUMERIC_TRUE : VALUE_NUMERIC_FALSE; // We save a bool value as a numeric 0 or 1
                                }
                                else
                                {
                                    // Other types are stored as given. RegistryKey.SetValue picks
                                    // the kind from the runtime type: int becomes a DWORD, while
                                    // most other types become strings.
                                    registryValue = value;
                                }

                                registryKey.SetValue(valueName, registryValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a subkey in HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and sets the value of the
        /// specified value name to the specified value.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        /// <param name="value">Value string</param>
        public void SetValue<T>(RegistryHive registryHive, string fullSubkeyName, string valueName, T value)
        {
            SetValue<T>(RegistryView.Default, registryHive, fullSubkeyName, valueName, value);
        }

        /// <summary>
        /// Opens a subkey beneath HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and removes the 
        /// specified value name from the key.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        public void DeleteValue(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName)
        {
            using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
            {
                if (baseKey != null)
                {
                    // Opened writable, which deleting a value requires. A missing subkey is a
                    // no-op, but a missing value name makes DeleteValue throw ArgumentException.
                    using (RegistryKey registryKey = baseKey.OpenSubKey(fullSubkeyName, true))
                    {
                        if (registryKey != null)
                        {
                            registryKey.DeleteValue(valueName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a subkey beneath HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and removes the 
        /// specified value name from the key.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <param name="valueName">Value name</param>
        public void DeleteValue(RegistryHive registryHive, string fullSubkeyName, string valueName)
        {
            this.DeleteValue(RegistryView.Default, registryHive, fullSubkeyName, valueName);
        }

        /// <summary>
        /// Creates a subkey in HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE. If the key already exists, 
        /// this method opens it.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        public void CreateSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName)
        {
            using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
            {
                if (baseKey != null)
                {
                    // The key is closed straight away because only its creation matters.
                    baseKey.CreateSubKey(fullSubkeyName).Close();
                }
            }
        }

        /// <summary>
        /// Creates a subkey in HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE. If the key already exists, 
        /// this method opens it.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        public void CreateSubkey(RegistryHive registryHive, string fullSubkeyName)
        {
            this.CreateSubkey(RegistryView.Default, registryHive, fullSubkeyName);
        }

        /// <summary>
        /// Open a subkey from HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and
        /// checks if it exists.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <returns>"true" if the subkey exists.</returns>
        public bool ExistsSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName)
        {
            bool existsSubkey = false;

            using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
            {
                if (baseKey != null)
                {
                    // A key that exists but cannot be read counts as absent, because
                    // SecurityException is swallowed.
                    try
                    {
                        RegistryKey registryKey;

                        registryKey = baseKey.OpenSubKey(fullSubkeyName, false);

                        if (registryKey != null)
                        {
                            existsSubkey = true;
                            registryKey.Close();
                        }
                    }
                    catch (System.Security.SecurityException)
                    {
                        /* Args.. access denied */
                    }
                }
            }

            return existsSubkey;
        }

        /// <summary>
        /// Open a subkey from HKEY_CLASSES_ROOT, HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE and
        /// checks if it exists.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <returns>"true" if the subkey exists.</returns>
        public bool ExistsSubkey(RegistryHive registryHive, string fullSubkeyName)
        {
            return ExistsSubkey(RegistryView.Default, registryHive, fullSubkeyName);
        }

        /// <summary>
        /// Deletes the specified subkey.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        public void DeleteSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName)
        {
            using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
            {
                if (baseKey != null)
                {
                    // Removes the subkey with all its descendants; throws ArgumentException if the
                    // subkey does not exist.
                    baseKey.DeleteSubKeyTree(fullSubkeyName);
                }
            }
        }

        /// <summary>
        /// Deletes the specified subkey.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        public void DeleteSubkey(RegistryHive registryHive, string fullSubkeyName)
        {
            DeleteSubkey(RegistryView.Default, registryHive, fullSubkeyName);
        }

        /// <summary>
        /// Gets an array of strings that contains all the subkey names.
        /// </summary>
        /// <param name="registryView">Registry subview</param>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <returns>Array of subkeys (empty array if null).</returns>
        public string[] GetSubkeys(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName)
        {
            string[] subkeys = null;

            using (RegistryKey baseKey = OpenRegistryKeyFromRegistryHive(registryView, registryHive))
            {
                if (baseKey != null)
                {
                    try
                    {
                        using (RegistryKey registryKey = baseKey.OpenSubKey(fullSubkeyName, false))
                        {
                            if (registryKey != null)
                            {
                                subkeys = registryKey.GetSubKeyNames();
                            }
                        }
                    }
                    catch (System.Security.SecurityException)
                    {
                        /* Args.. access denied */
                    }
                }
            }

            // A missing subkey, an unmapped hive and denied access all yield an empty array, never
            // null.
            if (subkeys == null)
            {
                subkeys = new string[0];
            }

            return subkeys;
        }

        /// <summary>
        /// Gets an array of strings that contains all the subkey names.
        /// </summary>
        /// <param name="registryHive">Registry hive</param>
        /// <param name="fullSubkeyName">Subkey name</param>
        /// <returns>Array of subkeys (empty array if null).</returns>
        public string[] GetSubkeys(RegistryHive registryHive, string fullSubkeyName)
        {
            return GetSubkeys(RegistryView.Default, registryHive, fullSubkeyName);
        }

        /// <summary>
        /// Maps the hive to its base key in the given view. Hive values not listed return null,
        /// which every caller treats as nothing to do. Callers dispose the returned key.
        /// </summary>
        private static RegistryKey OpenRegistryKeyFromRegistryHive(RegistryView registryView, RegistryHive registryHive)
        {
            RegistryKey registryKey = null;

            switch (registryHive)
            {
                case RegistryHive.ClassesRoot:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, registryView);
                    break;
                case RegistryHive.CurrentUser:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView);
                    break;
                case RegistryHive.LocalMachine:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                    break;
                case RegistryHive.Users:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.Users, registryView);
                    break;
                case RegistryHive.PerformanceData:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.PerformanceData, registryView);
                    break;
                case RegistryHive.CurrentConfig:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, registryView);
                    break;
                case RegistryHive.DynData:
                    registryKey = RegistryKey.OpenBaseKey(RegistryHive.DynData, registryView);
                    break;
                default:
                    break;
            }

            return registryKey;
        }
    }
}
