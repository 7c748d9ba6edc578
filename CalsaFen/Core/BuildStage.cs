/*
 * Names three build stages numbered from 1, so the value 0 has no name.
 */
namespace CalsaFen.Core
{
    internal enum BuildStage
    {
        Debug = 1,
        Information = 2,
        Warning = 3
    }
}
