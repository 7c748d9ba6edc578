/*
 * Assembles the real implementation of IOperatingSystem. The constructor creates one each of the
 * real file system, registry, process manager, clock and clipboard, and the properties return
 * those same instances for the object's lifetime.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Win32;

using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Libraries;
using OperatingSystemDependencies;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealOperatingSystem : IOperatingSystem
    {
        internal RealOperatingSystem()
        {
            this.FileSystem = new RealFileSystem();
            this.Registry = new RealRegistry();
            this.ProcessManager = new RealProcessManager();
            this.Clock = new RealClock();
            this.Clipboard = new RealClipboard();
        }

        public IFileSystem FileSystem { get; private set; }

        public IRegistry Registry { get; private set; }

        public IProcessManager ProcessManager { get; private set; }

        public IClock Clock { get; private set; }

        public IClipboard Clipboard { get; private set; }

        public string NetRuntimeDirectory
        {
            get
            {
                string netRuntimeDirectory;

                // The runtime directory is given a trailing separator so callers can append file
                // names directly; an empty result is returned unchanged.
                netRuntimeDirectory = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();

                if (!string.IsNullOrEmpty(netRuntimeDirectory))
                {
                    netRuntimeDirectory = PathLibrary.AddBackslash(netRuntimeDirectory);
                }

                return netRuntimeDirectory;
            }
        }

        public int CodePage
        {
            get
            {
                // Reports the code page of Encoding.Default; setting CodePage always throws
                // NotSupportedException.
                return Encoding.Default.CodePage;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
