/*
 * Finds processes by name, launches commands through the shell with a verb, and kills a process
 * found this way.
 */
using System.Collections.Generic;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IProcessManager
    {
        List<IProcess> GetProcessesByName(string processName);

        void ShellExecute(string command, string verb, string arguments);

        void KillProcess(IProcess process);
    }
}
