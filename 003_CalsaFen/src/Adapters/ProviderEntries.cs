using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// A data provider named by its programmatic identifier: its connection string names the provider.
    /// </summary>
    internal class OleDbProviderEntry : ProviderEntry
    {
        private readonly string _progId;
        private readonly string _description;

        internal OleDbProviderEntry(string progId, string description)
        {
            _progId = progId;
            _description = description;
        }

        /// <summary>
        /// The connection string with this provider: the current one's Provider replaced, or set.
        /// </summary>
        public string PromptConnectionString(IWin32Window owner, string currentConnectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = currentConnectionString ?? "";
            builder["Provider"] = _progId;
            return builder.ConnectionString;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(_description) ? _progId : _description;
        }
    }

    /// <summary>
    /// The data providers of the .NET Framework installation.
    /// </summary>
    internal static class ProviderSource
    {
        internal static List<ProviderEntry> GetProviders()
        {
            var providers = new List<ProviderEntry>();
            DataTable table = DbProviderFactories.GetFactoryClasses();
            foreach (DataRow row in table.Rows)
            {
                providers.Add(new OleDbProviderEntry(Convert.ToString(row["InvariantName"]), Convert.ToString(row["Name"])));
            }
            return providers;
        }
    }
}
