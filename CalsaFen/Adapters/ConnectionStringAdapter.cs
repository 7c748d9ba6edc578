using CalsaFen.ObjectModel;
using System.Windows.Forms;
using ConnectionDialogBase = CalsaFen.ObjectModel.ProviderEntry;
namespace CalsaFen.Adapters
{
    /// <summary>Specifies the OLE DB connection source.</summary>
    internal class ConnectionStringAdapter : ConnectionDialogBase
    {
        private readonly PackageHost _adapter;
        private readonly string _friendlyName;

        internal ConnectionStringAdapter(PackageHost adapter, string friendlyName)
        {
            _adapter = adapter;
            _friendlyName = friendlyName;
        }

        /// <summary>Opens the dialog in order to edit the connection string of this connection source.</summary>
        public string PromptConnectionString(IWin32Window owner, string currentConnectionString)
        {
            string retour = ConnectionStringBuilder.EditConnectionString(_adapter, owner, _friendlyName);

            // For an ODBC origin, the result is prefixed with the OLE DB provider for ODBC. If the
            // edit returned null, the result is the prefix alone.
            if (_adapter.AssemblyOrigins.Contains(AssemblyOrigin.Odbc))
            {
                retour = "Provider=MSDASQL.1;" + retour;
            }

            return retour;
        }

        /// <summary>Returns the name of this connection source.</summary>
        public override string ToString()
        {
            return _friendlyName;
        }
    }
}
