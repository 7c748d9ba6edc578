/*
 * Builds lists of provider entries from three sources: the data sources and providers exposed by
 * two COM services that the host extension creates, the OLE DB provider classes registered under
 * the registry's CLSID key, and whatever ProviderSource returns. The COM path uses late binding
 * throughout: every call on the services, data sources and providers goes through
 * Type.InvokeMember with invariant culture, so member names are resolved at run time. The methods
 * share no state beyond the injected registry and host extension, and they can be called in any
 * order. The first two build a new list on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;
using CalsaFen.ObjectModel;
using DataProviderEntry = CalsaFen.Adapters.ConnectionDialogAdapter;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    internal class DataProviderCatalog : ProviderCatalogBase
    {
        /// <summary>
        /// Registry access, used only by ReadRegistryProviders.
        /// </summary>
        private readonly IRegistry _IRegistry;
        /// <summary>
        /// Creates the two COM services in EnumerateDataSourceProviders and is passed on to every
        /// entry that method builds.
        /// </summary>
        private readonly HostExtension _hostExtension;

        internal DataProviderCatalog(IRegistry registry, HostExtension hostExtension)
        {
            _IRegistry = registry;
            _hostExtension = hostExtension;
        }

        /// <summary>
        /// Get all available data source providers
        /// </summary>
        /// <returns>A list containing the providers of each data source</returns>
        public List<ProviderEntry> EnumerateDataSourceProviders()
        {
            var olds = new List<ProviderEntry>();

            // Create the data source service
            object dataSourceService = _hostExtension.CreateComObject(new Guid("69bd65b1-1c44-49c6-b83a-fb0353334545"), new Guid("69bd65b1-1c44-49c6-b83a-fb0353334545"));
            // If the data source service can't be created, the method returns the empty list
            // without trying the provider service.
            if (dataSourceService != null)
            {
                Type dataSourceServiceType = dataSourceService.GetType();

                // Create the data provider service
                object providerService = _hostExtension.CreateComObject(new Guid("bcd55999-b818-4240-9528-3d96274477c9"), new Guid("bcd55999-b818-4240-9528-3d96274477c9"));
                // Both services are needed, so a null provider service also yields an empty list.
                if (providerService != null)
                {
                    Type providerServiceType = providerService.GetType();

                    // Get data sources
                    var dataSources = (Array)dataSourceServiceType.InvokeMember("GetDataSources", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, dataSourceService, null, CultureInfo.InvariantCulture);
                    // Each element of the GetDataSources array is treated as a data source object
                    // and queried by reflection on its run-time type.
                    foreach (object dataSource in dataSources)
                    {
                        Type dataSourceType = dataSource.GetType();

                        // Get all providers for the data source
                        var providerGuids = (Array)dataSourceType.InvokeMember("GetProviders", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, dataSource, null, CultureInfo.InvariantCulture);

                        // The data source's Guid and DisplayName are read once here and reused for
                        // every provider under it.
                        var dataSourceGuid = (Guid)dataSourceType.InvokeMember("Guid", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, dataSource, null, CultureInfo.InvariantCulture);
                        var dataSourceName = (string)dataSourceType.InvokeMember("DisplayName", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, dataSource, null, CultureInfo.InvariantCulture);

                        // Entries aren't deduplicated, so a provider listed under several data
                        // sources gives one entry per data source.
                        foreach (Guid providerGuid in providerGuids)
                        {
                            // Exclude some providers
                            switch (providerGuid.ToString().ToUpperInvariant())
                            {
                                // Guid.ToString() yields lowercase hex digits, so the value is
                                // upper-cased first to match these uppercase labels.
                                case "C3D4F4CE-2C48-4381-B4D6-34FA50C51C86":
                                case "7F041D59-D76A-44ED-9AA2-FBF6B0548B80":
                                    // This continue applies to the enclosing foreach, so the
                                    // provider is skipped before any provider object is fetched.
                                    continue;
                            }

                            // Create the DataProvider object
                            object provider = providerServiceType.InvokeMember("GetDataProvider", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, providerService, new object[] { providerGuid }, CultureInfo.InvariantCulture);
                            Type providerType = provider.GetType();
                            // The provider's display name is the base of the entry's name.
                            var displayName = (string)providerType.InvokeMember("DisplayName", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, provider, null, CultureInfo.InvariantCulture);

                            // Only the one data source below qualifies the name. For example,
                            // provider "A" under a data source named "B" becomes "A (B)". Every
                            // other data source keeps the bare provider name.
                            switch (dataSourceGuid.ToString().ToUpperInvariant())
                            {
                                case "485C80D5-BC85-46DB-9E6D-4238A0AD7B6B":

                                    // Append data source display name to provider name
                                    displayName = displayName + " (" + dataSourceName + ")";
                                    break;
                            }

                            // Each entry carries the host extension, the final name and both
                            // GUIDs.
                            var entry = new DataProviderEntry(_hostExtension, displayName, providerGuid, dataSourceGuid);
                            olds.Add(entry);
                        }
                    }
                }
            }

            // Empty when either service is missing or when no data source lists a provider that
            // survives the exclusions above.
            return olds;
        }

        /// <summary>
        /// Returns all OLE DB Providers installed, using information from registry.
        /// </summary>
        /// <returns>A list of providers</returns>
        public List<ProviderEntry> ReadRegistryProviders()
        {
            var olds = new List<ProviderEntry>();

            // Enumerate through all registered CLSID classes, looking for OLE DB CLSIDs
            string[] clsids = _IRegistry.GetSubkeys(RegistryHive.ClassesRoot, @"CLSID");
            // A null list of CLSIDs is treated like no classes and yields an empty list.
            if (clsids != null)
            {
                foreach (string clsid in clsids)
                {
                    string[] subkeys = _IRegistry.GetSubkeys(RegistryHive.ClassesRoot, "CLSID\\" + clsid);
                    // CLSIDs whose subkeys come back null are skipped.
                    if (subkeys != null)
                    {
                        foreach (string subkey in subkeys)
                        {
                            // The comparison is ordinal and case-sensitive, so a class counts as
                            // an OLE DB provider only when it has a subkey spelled exactly this
                            // way.
                            if (subkey == "OLE DB Provider")
                            {
                                // This is an OLE DB provider
                                string keyPath = "CLSID\\" + clsid;

                                // Both reads pass empty strings as the last two arguments to the
                                // registry wrapper. The ProgID and description are taken from the
                                // ProgID and OLE DB Provider subkeys under this CLSID.
                                string progId = _IRegistry.GetValue<string>(RegistryHive.ClassesRoot, keyPath + @"\ProgID", "", "");
                                string description = _IRegistry.GetValue<string>(RegistryHive.ClassesRoot, keyPath + @"\OLE DB Provider", "", "");

                                var entry = new OleDbProviderEntry(progId, description);
                                olds.Add(entry);
                                // Scanning of this CLSID's subkeys stops at the first match, so
                                // each class adds at most one entry.
                                break;
                            }
                        }
                    }
                }
            }

            return olds;
        }

        /// <summary>
        /// Unlike the other two methods, this one uses neither the registry nor the host extension
        /// and returns ProviderSource's list as is.
        /// </summary>
        public List<ProviderEntry> LoadProviders()
        {
            return ProviderSource.GetProviders();
        }
    }
}
