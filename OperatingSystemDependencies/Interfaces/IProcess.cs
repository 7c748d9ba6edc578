/*
 * Exposes a running process's name and main window title as read-only values.
 */
using System.Windows.Forms;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IProcess
    {
        string Name { get; }

        string MainWindowTitle { get; }
    }
}
