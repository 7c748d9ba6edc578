/*
 * Implements IProcessManager with System.Diagnostics.Process. A lookup wraps each found process in
 * a RealProcess, a launch goes through the shell, and a kill casts back to RealProcess.
 */
using System.Collections.Generic;
using System.Diagnostics;

using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Libraries;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealProcessManager : IProcessManager
    {
        /// <summary>
        /// Returns an empty list when no process matches. Each RealProcess owns its Process handle
        /// and is IDisposable.
        /// </summary>
        public List<IProcess> GetProcessesByName(string processName)
        {
            List<IProcess> processes = new List<IProcess>();
            RealProcess realProcess;

            foreach (Process process in Process.GetProcessesByName(processName))
            {
                realProcess = new RealProcess(process);
                processes.Add(realProcess);
            }

            return processes;
        }

        public void ShellExecute(string command, string verb, string arguments)
        {
            Process process = null;
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                Verb = verb,
                Arguments = arguments,
                FileName = command,
                WindowStyle = ProcessWindowStyle.Normal,
                UseShellExecute = true,
            };

            try
            {
                // UseShellExecute lets the verb and file associations apply. The launch is not
                // tracked, so any returned handle is released at once.
                process = Process.Start(processStartInfo);
            }
            finally
            {
                if (process != null)
                {
                    process.Dispose();
                }
            }
        }

        /// <summary>
        /// Only accepts IProcess objects created by this manager; any other implementation makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public void KillProcess(IProcess process)
        {
            ((RealProcess)process).Kill();
        }
    }
}
