/*
 * Wraps the operating system, VBE and add-in in a HostContext and returns it as a HostExtension.
 */
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    public static class AddInHostFactory
    {
        public static HostExtension CreateAddInHost(IOperatingSystem operatingSystem, VBE vbe, AddIn addIn)
        {
            // Each call builds a new HostContext; nothing is cached or shared between calls.
            return new HostContext(operatingSystem, vbe, addIn);
        }
    }
}
