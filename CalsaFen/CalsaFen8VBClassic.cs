/*
 * Connects the add-in to the classic Visual Basic editor through IDTExtensibility2. On connection
 * it creates the real operating-system services, builds the host context from the editor and
 * add-in objects, and starts an AddInController on that context. The connection stage it passes
 * depends on whether the editor was starting up. A user close or the start of shutdown disposes
 * the controller and then the host.
 */
using System;
using System.Runtime.InteropServices;

using VBClassicExtensibility;

using CalsaFen.Adapters;
using CalsaFen.HostExtensibility.Implementations;

namespace CalsaFen
{
    /// <summary>
    /// The add-in class the VBA editor (and the VB6 IDE) creates and connects: it starts the add-in on the editor's
    /// host context, as CalsaFen8 does on Visual Studio.
    /// </summary>
    [ProgId("CalsaFen8VBClassic"), Guid("AA4E9F5C-D3B6-412D-9ED8-416127D15BC6")]
    [ComVisible(true)]
    public sealed class CalsaFen8VBClassic : IDisposable, IDTExtensibility2
    {
        private HostContext _host = null;
        private AddInController _plugin = null;

        /// <summary>
        /// The controller is released before the host it was initialized on. Each field is set to
        /// null so that a second call, such as OnBeginShutdown after OnDisconnection, does nothing
        /// more.
        /// </summary>
        public void Dispose()
        {
            if (_plugin != null)
            {
                _plugin.Dispose();
                _plugin = null;
            }
            if (_host != null)
            {
                _host.Dispose();
                _host = null;
            }
        }

        #region IDTExtensibility2 interface

        void IDTExtensibility2.OnConnection(object application, ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                OperatingSystemDependencies.Interfaces.IOperatingSystem operatingSystem = OperatingSystemDependencies.Factory.CreateRealOperatingSystem();
                // The factory's result is cast to HostContext, and a result of any other type
                // throws InvalidCastException, which is caught below.
                _host = (HostContext)AddInHostFactory.CreateAddInHost(operatingSystem, (VBE)application, (AddIn)addInInst);
                _plugin = new AddInController(operatingSystem, new WordSpellChecker(), true);
                // Only the startup connect mode maps to FromStartup, and every other mode maps to
                // AfterStartup.
                _plugin.Initialize(_host, connectMode == ConnectMode.ext_cm_Startup ? ConnectionStage.FromStartup : ConnectionStage.AfterStartup);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown; _host is still null here if the failure
                // came before or during its creation.
                AddInController.LogUnhandledException(_host, ex, "", "");
            }
        }

        void IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
        }

        void IDTExtensibility2.OnDisconnection(DisconnectMode removeMode, ref Array custom)
        {
            // Only a user close disposes here, and other disconnect modes leave both objects in
            // place.
            if (removeMode == DisconnectMode.ext_dm_UserClosed)
            {
                Dispose();
            }
        }

        void IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
            Dispose();
        }

        void IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        #endregion
    }
}
