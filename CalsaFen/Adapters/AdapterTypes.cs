using System;

namespace CalsaFen.Adapters
{
    /// <summary>How Visual Studio connects the add-in (Extensibility's ext_ConnectMode values).</summary>
    internal enum ConnectMode
    {
        /// <summary>
        /// Each value equals the host's ext_ConnectMode number, so keep them unchanged wherever a
        /// mode is converted by cast.
        /// </summary>
        ext_cm_AfterStartup = 0,
        ext_cm_Startup = 1,
        ext_cm_External = 2,
        ext_cm_CommandLine = 3,
        ext_cm_Solution = 4,
        ext_cm_UISetup = 5
    }

    /// <summary>How Visual Studio disconnects the add-in (Extensibility's ext_DisconnectMode values).</summary>
    internal enum DisconnectMode
    {
        ext_dm_HostShutdown = 0,
        ext_dm_UserClosed = 1,
        ext_dm_UISetupComplete = 2,
        ext_dm_SolutionClosed = 3
    }

    /// <summary>When the add-in was connected: with Visual Studio's start or after it.</summary>
    internal enum ConnectionStage
    {
        FromStartup = 0,
        /// <summary>
        /// Takes the value 1 implicitly.
        /// </summary>
        AfterStartup
    }

    /// <summary>The state of a command, as the controller reports it.</summary>
    [Flags]
    internal enum CommandStatusFlags
    {
        /// <summary>
        /// Flags: each member is its own bit, so states combine; Supported | Enabled is 3.
        /// </summary>
        None = 0,
        Supported = 1,
        Enabled = 2,
        Latched = 4,
        Ninched = 8
    }

    /// <summary>A wrapped COM object that its tracker checks is released.</summary>
    internal interface ITrackedObject
    {
        object Target { get; }

        void Release();
    }

    /// <summary>What the add-in's adapters ask of the Visual Studio host beyond HostExtension (PackageHost).</summary>
    internal interface IAdapterHostProvider
    {
        bool UsesBraces(CalsaFen.ObjectModel.AssemblyOrigin language);
    }
}
