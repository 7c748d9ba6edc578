using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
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

        /// <summary>
        /// progId goes into the Provider keyword; description is used only for display.
        /// </summary>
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
            // The owner window is not used and no dialog is shown. A null current string counts as
            // empty, giving just the Provider entry. DbConnectionStringBuilder matches keys
            // case-insensitively, so an existing "provider" entry is replaced, not duplicated. A
            // malformed current string throws ArgumentException.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = currentConnectionString ?? "";
            builder["Provider"] = _progId;
            return builder.ConnectionString;
        }

        public override string ToString()
        {
            // Falls back to the programmatic identifier when the description is null or empty.
            return string.IsNullOrEmpty(_description) ? _progId : _description;
        }
    }

    /// <summary>
    /// The OLE DB data providers installed on this machine.
    /// </summary>
    internal static class ProviderSource
    {
        internal static List<ProviderEntry> GetProviders()
        {
            var providers = new List<ProviderEntry>();
            DataTable table = new OleDbEnumerator().GetElements();
            foreach (DataRow row in table.Rows)
            {
                // Convert.ToString turns a DBNull cell into an empty string, so a missing
                // description falls back to the progId in ToString.
                providers.Add(new OleDbProviderEntry(Convert.ToString(row["SOURCES_NAME"]), Convert.ToString(row["SOURCES_DESCRIPTION"])));
            }
            return providers;
        }
    }
}
