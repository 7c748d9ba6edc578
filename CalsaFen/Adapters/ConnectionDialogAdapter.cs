/*
 * Represents one connection source whose connection string is edited in a dialog reached entirely
 * by late binding. A COM object is created from a class id through the HostExtension, and every
 * member of it and of the dialog it produces is called with Type.InvokeMember. The dialog opens
 * with the stored source and provider preselected and the current string shown, and the edited
 * string is returned only when ShowDialog reports true.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using CalsaFen.ObjectModel;
using CalsaFen.HostExtensibility.Abstractions;
using ConnectionDialogBase = CalsaFen.ObjectModel.ProviderEntry;

namespace CalsaFen.Adapters
{
    /// <summary>Specifies the OLE DB connection source.</summary>
    internal class ConnectionDialogAdapter : ConnectionDialogBase
    {
        private readonly HostExtension _adapter;
        private readonly string _friendlyName;
        private readonly Guid _selectedProvider;
        private readonly Guid _selectedSource;

        /// <summary>
        /// The two GUIDs are later set as the dialog's SelectedSource and SelectedProvider.
        /// </summary>
        internal ConnectionDialogAdapter(HostExtension adapter, string friendlyName, Guid selectedProvider, Guid selectedSource)
        {
            _adapter = adapter;
            _friendlyName = friendlyName;
            _selectedProvider = selectedProvider;
            _selectedSource = selectedSource;
        }

        /// <summary>Opens the dialog in order to edit the connection string of this connection source.</summary>
        public string PromptConnectionString(IWin32Window owner, string currentConnectionString)
        {
            object dataLinksInstance = null;
            Type dataType = null;
            object dataLinks = null;
            Type linksType = null;
            string connectionString2 = null;

            // Any exception from creation or from the late-bound calls propagates to the caller
            // once the finally block has tried to dispose the dialog.
            try
            {
                var armDataLinks = new Guid("D77E81FC-873E-4283-A0F8-CF1CCE8CC42B");
                dataLinksInstance = _adapter.CreateComObject(armDataLinks, armDataLinks);
                dataType = dataLinksInstance.GetType();

                dataLinks = dataType.InvokeMember("CreateConnectionDialog",
                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinksInstance, null, CultureInfo.InvariantCulture);
                // Member names are resolved at run time, so a missing or misspelled member
                // surfaces as an exception from InvokeMember, not at compile time.
                linksType = dataLinks.GetType();

                // Set the available connection sources
                linksType.InvokeMember("AddAllSources",
                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinks, null, CultureInfo.InvariantCulture);

                // Set the defaults for the connection dialog
                linksType.InvokeMember("SelectedSource", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinks, new object[] {_selectedSource}, CultureInfo.InvariantCulture);
                // Sources are added first, then the defaults are set, all before ShowDialog so the
                // dialog opens with them.
                linksType.InvokeMember("SelectedProvider", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinks, new object[] {_selectedProvider}, CultureInfo.InvariantCulture);
                linksType.InvokeMember("DisplayConnectionString", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinks, new object[] {currentConnectionString}, CultureInfo.InvariantCulture);

                // Call to show dialog
                var connectionEdited = (bool)linksType.InvokeMember("ShowDialog",
                    BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                    null, dataLinks, null, CultureInfo.InvariantCulture);

                // Get the resulting connection string
                if (connectionEdited)
                {
                    // When ShowDialog returns false the method returns null, so null marks a
                    // dialog that was not confirmed, distinct from an empty string.
                    connectionString2 = (string)linksType.InvokeMember("DisplayConnectionString",
                        BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance,
                        null, dataLinks, null, CultureInfo.InvariantCulture);
                }
            }
            finally
            {
                // Dispose the dialog
                linksType?.InvokeMember("Dispose", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null,
                    dataLinks, null, CultureInfo.InvariantCulture);
            }

            // The Dispose call in finally runs only once the dialog exists, since linksType stays
            // null until then.
            return connectionString2;
        }

        /// <summary>Returns the name of this connection source.</summary>
        public override string ToString()
        {
            return _friendlyName;
        }
    }
}
