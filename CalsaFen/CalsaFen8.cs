/*
 * COM-visible Visual Studio add-in entry point that receives the host's lifecycle and command
 * callbacks and forwards them to an AddInController through a PackageHost adapter. OnConnection
 * stores the DTE application and add-in objects; Connect then builds the controller and adapter
 * once, either at once for after-startup loading or from OnStartupComplete, checks the satellite
 * dll and calls Startup to initialize the controller. Exec and QueryStatus translate command names
 * and route them to the controller while _plugin is non-null. OnBeginShutdown and a user-initiated
 * unload dispose both objects, after which commands report unsupported.
 */
using System;

using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using EnvDTE;
using EnvDTE80;

using Array = System.Array;

using Commands2 = EnvDTE80.Commands2;
using CommandBars = Microsoft.VisualStudio.CommandBars;

using VSLangProj;
using CalsaFen.ObjectModel;
using CalsaFen.Adapters;

namespace CalsaFen
{
    /// <summary>
    /// The ProgId and Guid are the COM identity the host uses to create this class, so changing
    /// them registers a different class.
    /// </summary>
    [ProgId("CalsaFen8VS"), Guid("DBC80F22-BABD-48B1-BACE-47EDD8437E45")]
    [ComVisible(true)]
    public sealed class CalsaFen8: IDisposable, IDTExtensibility2, EnvDTE.IDTCommandTarget
    {
        /// <summary>
        /// Created together in Connect and set back to null in Dispose; a non-null _plugin is what
        /// Exec and QueryStatus treat as connected.
        /// </summary>
        private PackageHost _adapter = null;
        private AddInController _plugin = null;
        /// <summary>
        /// Set in OnConnection before Connect runs, and passed to the controller during Startup.
        /// </summary>
        private ConnectionStage _connectMode;
        private AddIn _addInInstance;
        private EnvDTE80.DTE2 _applicationObject;
        
        private void Startup()
        {
            ActionRequest request = null;

            // Check if already instancied
            if (_plugin.Initialized)
                return;
            
            if (_adapter != null)
            {
                try
                {
                    request = _adapter.StartupRequest;
                    // Without a startup request the controller stays uninitialized, and because
                    // Connect returns early once _plugin exists, Startup is not tried again.
                    if (request != null)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        _plugin.Initialize(_adapter, _connectMode);
                    }
                }
                catch (Exception ex)
                {
                    // Initialization errors are logged, not rethrown, so the host keeps running;
                    // the finally block restores the cursor either way.
                    AddInController.LogUnhandledException(_adapter, ex, "", "");
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Create the plugin and the adapter, check the satellite dll and start
        /// </summary>
        private void Connect()
        {
            OperatingSystemDependencies.Interfaces.IOperatingSystem operatingSystem;
            IHostMessages messages;
            bool canStart = false;

            // Check if already created
            if (_plugin != null)
                return;

            // Connect can be reached from both OnConnection and OnStartupComplete; the earlier
            // check makes the second call a no-op.
            operatingSystem = OperatingSystemDependencies.Factory.CreateRealOperatingSystem();
            messages = new WordSpellChecker();
            _plugin = new AddInController(operatingSystem, messages, true);
            // The controller is built first because the adapter takes it as a constructor
            // argument.
            _adapter = new PackageHost(_plugin, operatingSystem, _applicationObject, _addInInstance);

            // Test satellite dll
            string satelliteDll = _adapter.GetSatelliteDllPath();
            // An empty satellite path means none is needed; a path to a missing file throws, which
            // the calling callback logs while _plugin and _adapter stay set, so no later Connect
            // retries.
            if (!String.IsNullOrEmpty(satelliteDll))
            {
                if (operatingSystem.FileSystem.ExistsFile(satelliteDll))
                    canStart = true;
                else
                    throw new FileNotFoundException("Satellite dll not found: " + satelliteDll);
            }
            else
            {
                canStart = true;
            }

            if (canStart)
                Startup();
        }
        
        /// <summary>
        /// Disconnect from Visual Studio (Visual Studio is closing)
        /// </summary>
        private void Disconnect()
        {
            try
            {
                Dispose();
            }
            catch (InvalidComObjectException)
            {
                // An exception was raised just after closing Visual Studio
            }
            catch (Exception ex)
            {
                AddInController.LogUnhandledException(_adapter, ex, "", "");
            }
        }
        
        private void ExecuteInternalCommand(string commandfullName, string command)
        {
            // Used for toggle commands: the category is stripped with StringHelper and the
            // argument is passed on, whereas the no-argument path in Exec uses the adapter's name
            // translation.
            string commandWithoutCategory = StringHelper.GetInternalCommandName(commandfullName, AssemblyOrigin.CalsaFen);
            
            _plugin.ExecuteInternalCommand(commandWithoutCategory, command);
        }

        /// <summary>
        /// INTERNAL USE ONLY
        /// </summary>
        internal AddInController GetPlugInForIntegrationTests()
        {

            // Requires a prior Connect, since _adapter is null before it and after Dispose.
            _adapter.ErrorMode = ErrorMode2.Test;
            return _plugin;
        }

        public void Dispose()
        {
            // The controller is disposed before the adapter, and each field is nulled so a second
            // Dispose does nothing and the command callbacks see the add-in as disconnected.
            if (_plugin != null)
            {
                _plugin.Dispose();
                _plugin = null;
            }
            if (_adapter != null)
            {
                _adapter.Dispose();
                _adapter = null;
            }
        }

        #region IDTExtensibility2 interface

        void IDTExtensibility2.OnConnection(object application, ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                // Application and addin
                _applicationObject = (EnvDTE80.DTE2)application;
                // A failed cast ends in the catch below, where _adapter may still be null when the
                // exception is logged.
                _addInInstance = (AddIn)addInInst;
                
                // Connection mode
                switch (connectMode)
                {
                    // At startup only the stage is recorded and Connect waits for
                    // OnStartupComplete; other modes match no case and record nothing.
                    case ConnectMode.ext_cm_Startup:
                        _connectMode = ConnectionStage.FromStartup;
                        break;

                    case ConnectMode.ext_cm_AfterStartup:
                        _connectMode = ConnectionStage.AfterStartup;
                        Connect();
                        break;
                }

            }
            catch (Exception ex)
            {
                AddInController.LogUnhandledException(_adapter, ex, "", "");
            }
        }

        void IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
            try
            {
                Connect();
            }
            catch (Exception ex)
            {
                AddInController.LogUnhandledException(_adapter, ex, "", "");
            }
        }

        void IDTExtensibility2.OnDisconnection(DisconnectMode removeMode, ref Array custom)
        {
            switch (removeMode)
            {   // Unload
                // Only a user-initiated unload disposes here; host shutdown goes through
                // OnBeginShutdown.
                case DisconnectMode.ext_dm_UserClosed:
                    Disconnect();
                    break;
            }
        }

        void IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
            Disconnect();
        }

        void IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        #endregion

        #region IDTCommendTarget interface

        void EnvDTE.IDTCommandTarget.Exec(string commandFullName, EnvDTE.vsCommandExecOption executeOption, ref object variantIn, ref object variantOut, ref bool handled)
        {
            try
            {
                handled = false;
                // Only the default execute option is handled; otherwise handled stays false so the
                // host can route the command elsewhere.
                if (_plugin != null && executeOption == EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault)
                {
                    if (_plugin != null)
                    {
                        if (variantIn != null)
                        {   // Toggle a command
                            string param = variantIn.ToString();
                            ExecuteInternalCommand(commandFullName, param);
                        }
                        else
                        {   // Launch command
                            string commandWithoutCategory = _adapter.GetInternalCommandFullName(commandFullName);
                            _plugin.ExecuteInternalCommand(commandWithoutCategory);
                        }
                        // Set only after the command returns; an exception skips it, leaving
                        // handled false, and is logged.
                        handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                AddInController.LogUnhandledException(_adapter, ex, "", "");
            }
        }

        /// <summary>
        /// Maps each controller flag to its EnvDTE counterpart by OR-ing onto Unsupported; for
        /// example Supported plus Enabled gives vsCommandStatusSupported | vsCommandStatusEnabled.
        /// </summary>
        private static EnvDTE.vsCommandStatus GetCommandStatus(CommandStatusFlags status)
        {
            EnvDTE.vsCommandStatus vsStatus = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
            if ((status & CommandStatusFlags.Supported) != 0)
                vsStatus |= EnvDTE.vsCommandStatus.vsCommandStatusSupported;
            if ((status & CommandStatusFlags.Enabled) != 0)
                vsStatus |= EnvDTE.vsCommandStatus.vsCommandStatusEnabled;
            if ((status & CommandStatusFlags.Latched) != 0)
                vsStatus |= EnvDTE.vsCommandStatus.vsCommandStatusLatched;
            if ((status & CommandStatusFlags.Ninched) != 0)
                vsStatus |= EnvDTE.vsCommandStatus.vsCommandStatusNinched;
            return vsStatus;
        }

        void EnvDTE.IDTCommandTarget.QueryStatus(string commandFullName, EnvDTE.vsCommandStatusTextWanted neededText, ref EnvDTE.vsCommandStatus statusOption, ref object commandText)
        {
            try
            {
                // Defaulting first means a request for text, a disconnected add-in or a thrown
                // exception all report the command as unsupported; commandText is never set.
                statusOption = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
                if (neededText == EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
                {
                    if (_plugin != null)
                    {
                        string commandWithoutCategory = _adapter.GetInternalCommandFullName(commandFullName);
                        CommandStatusFlags status = _plugin.GetCommandStatus(commandWithoutCategory);
                        statusOption = GetCommandStatus(status);
                    }
                }
            }
            catch (Exception ex)
            {
                AddInController.LogUnhandledException(_adapter, ex, "", "");
            }
        }

        #endregion
    }
}
