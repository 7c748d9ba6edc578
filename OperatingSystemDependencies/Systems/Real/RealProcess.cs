/*
 * Wraps a System.Diagnostics.Process as an IProcess, reads its name and main window title on
 * demand, and lets RealProcessManager kill it. Dispose releases the wrapped Process, after which
 * the wrapper can no longer be used.
 */
using System;
using System.Diagnostics;

using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Libraries;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealProcess : IProcess, IDisposable
    {
        private Process process;

        internal RealProcess(Process process)
        {
            this.process = process;
        }

        public string Name
        {
            get
            {
                return this.process.ProcessName;
            }
        }

        public string MainWindowTitle
        {
            get
            {
                IntPtr mainWindowHandle;
                string mainWindowTitle = "";

                // A process without a main window has a zero handle, so an empty title is returned
                // without calling GetWindowText.
                mainWindowHandle = this.process.MainWindowHandle;

                if (mainWindowHandle != IntPtr.Zero)
                {
                    mainWindowTitle = NativeMethods.GetWindowTextByHwnd(mainWindowHandle);
                }

                return mainWindowTitle;
            }
        }

        internal void Kill()
        {
            this.process.Kill();
        }

        #region IDisposable implementation

        public void Dispose()
        {
            // The null check makes repeated Dispose calls harmless.
            if (this.process != null)
            {
                this.process.Dispose();
                this.process = null;
            }
        }

        #endregion IDisposable implementation
    }
}
