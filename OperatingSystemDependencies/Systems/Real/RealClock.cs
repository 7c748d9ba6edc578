/*
 * Implements IClock with the system's local time. Now includes the time of day; Today is the same
 * date at midnight.
 */
using System;

using OperatingSystemDependencies.Interfaces;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealClock : IClock
    {
        public DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }

        public DateTime Today
        {
            get
            {
                return DateTime.Today;
            }
        }
    }
}
