/*
 * Returns a new RealOperatingSystem on each call, so extensions attached through GetExtension are
 * not shared between the returned instances.
 */
using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Systems.Real;

namespace OperatingSystemDependencies
{
    public static class Factory
    {
        public static IOperatingSystem CreateRealOperatingSystem()
        {
            return new RealOperatingSystem();
        }
    }
}
