/*
 * Supplies the current date and time through a replaceable interface.
 */
using System;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IClock
    {
        DateTime Now { get; }

        DateTime Today { get; }
    }
}
