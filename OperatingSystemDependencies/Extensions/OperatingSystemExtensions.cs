/*
 * Attaches to each IOperatingSystem instance at most one object per type T, created with new T()
 * on first request and returned unchanged afterwards. The ConditionalWeakTable ties each
 * instance's dictionary to that instance's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using OperatingSystemDependencies.Interfaces;

namespace OperatingSystemDependencies.Extensions
{
    /// <summary>
    /// Objects attached to an operating system instance: one of each type, created on first use.
    /// </summary>
    public static class OperatingSystemExtensions
    {
        private static readonly ConditionalWeakTable<IOperatingSystem, Dictionary<Type, object>> extensions = new ConditionalWeakTable<IOperatingSystem, Dictionary<Type, object>>();

        public static T GetExtension<T>(this IOperatingSystem operatingSystem) where T : class, new()
        {
            Dictionary<Type, object> attached;
            object extension;

            attached = extensions.GetOrCreateValue(operatingSystem);

            // The lock keeps two threads from both creating a T for the same instance.
            lock (attached)
            {
                if (!attached.TryGetValue(typeof(T), out extension))
                {
                    extension = new T();
                    attached.Add(typeof(T), extension);
                }
            }

            return (T)extension;
        }
    }
}
