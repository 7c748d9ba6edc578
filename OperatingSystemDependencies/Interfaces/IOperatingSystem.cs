/*
 * Gathers the file system, registry, process, clock and clipboard abstractions, plus the runtime
 * directory and code page, behind one root object.
 */
using System.Windows.Forms;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IOperatingSystem
    {
        IFileSystem FileSystem { get; }

        IRegistry Registry { get; }

        IProcessManager ProcessManager { get; }

        IClock Clock { get; }

        IClipboard Clipboard { get; }

        string NetRuntimeDirectory { get; }

        int CodePage
        {
            get;
            set;
        }
    }
}
