/*
 * Declares an abstraction over the Windows registry for getting, setting and deleting values and
 * for creating, checking, deleting and listing subkeys. Every operation has two overloads, one
 * also taking a RegistryView, and all address a key by hive plus subkey path.
 */
using Microsoft.Win32;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IRegistry
    {
        /// <summary>
        /// T is inferred from the defaultValue argument, so the type of what callers pass decides
        /// the returned type.
        /// </summary>
        T GetValue<T>(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName, T defaultValue);
        T GetValue<T>(RegistryHive registryHive, string fullSubkeyName, string valueName, T defaultValue);
        /// <summary>
        /// T is inferred from value, so the argument's static type picks the generic instantiation.
        /// </summary>
        void SetValue<T>(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName, T value);
        void SetValue<T>(RegistryHive registryHive, string fullSubkeyName, string valueName, T value);
        void DeleteValue(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName, string valueName);
        void DeleteValue(RegistryHive registryHive, string fullSubkeyName, string valueName);
        void CreateSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName);
        void CreateSubkey(RegistryHive registryHive, string fullSubkeyName);
        bool ExistsSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName);
        bool ExistsSubkey(RegistryHive registryHive, string fullSubkeyName);
        void DeleteSubkey(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName);
        void DeleteSubkey(RegistryHive registryHive, string fullSubkeyName);
        string[] GetSubkeys(RegistryView registryView, RegistryHive registryHive, string fullSubkeyName);
        string[] GetSubkeys(RegistryHive registryHive, string fullSubkeyName);        
    }
}
