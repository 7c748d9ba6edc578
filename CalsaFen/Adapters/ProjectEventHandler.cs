/*
 * Project event handler that keeps the operating system interface, host extension and add-in host
 * passed to its constructor. It reads the add-in host's Strings once during construction and
 * stores it, so a different object returned later by Strings isn't picked up.
 */
using OperatingSystemDependencies.Interfaces;
using CalsaFen.HostExtensibility.Abstractions;

using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    internal class ProjectEventHandler : ProjectEventBase
    {
        private readonly IOperatingSystem _IOperatingSystem;
        private readonly HostExtension _hostExtension;
        private readonly AddinHost _addinHost;
        private readonly IStringResourceProvider _stringResources;

        internal ProjectEventHandler(IOperatingSystem operatingSystem, HostExtension hostExtension, AddinHost addinHost)
        {
            _IOperatingSystem = operatingSystem;
            _hostExtension = hostExtension;
            _addinHost = addinHost;
            _stringResources = addinHost.Strings;
        }

        public void HandleEvent(ProjectEventArgs eventArgs)
        {
        }
    }
}
