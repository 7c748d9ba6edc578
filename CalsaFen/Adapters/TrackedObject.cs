using System.Collections;
using System.Diagnostics;

namespace CalsaFen.Adapters
{
    /// <summary>Wraps a COM object so that the tracker can check that it is released.</summary>
    /// <typeparam name="T0">Type of the original instance.</typeparam>
    internal class TrackedObject<T0>: ITrackedObject
    {
        private readonly T0 _target;
        private readonly ComObjectTracker _factory;
        private readonly IList _l;
        private readonly StackTrace _trace;

        #region Constructor

        /// <summary>Wraps a COM object in a safer class.</summary>
        /// <param name="target">COM object to wrap.</param>
        /// <param name="factory">Factory which creates the wrapper. This factory will be queried at release time in order to
        /// check if the wrapper was correctly released.</param>
        /// <param name="l">List in which to put the wrapper.</param>
        internal TrackedObject(T0 target, ComObjectTracker factory, IList l)
        {
            _target = target;
            _factory = factory;
            _l = l;

            // A wrapper is listed and given a creation stack only while the factory is tracking.
            // Otherwise CreationStack stays null and the list is left unchanged.
            if (factory.IsTracking)
            {
                // The stack is captured at construction, so it records where the wrapper was
                // created.
                _trace = new StackTrace();
                _l.Add(this);
            }
        }

        #endregion

        #region Properties

        /// <summary>Returns wrapped target.</summary>
        internal T0 Value
        {
            get { return _target; }
        }

        /// <summary>Returns the stack trace for the wrapper instance, or <code>null</code> if wrapper tracking is not enabled.</summary>
        internal StackTrace CreationStack
        {
            get { return _trace; }
        }

        #endregion

        #region ITrackedObject Members

        /// <summary>
        /// This is an explicit implementation, so Target can only be reached through
        /// ITrackedObject. Typed callers use Value.
        /// </summary>
        object ITrackedObject.Target
        {
            get { return _target; }
        }

        /// <summary>Stops tracking the wrapper and releases the wrapped object.</summary>
        public void Release()
        {
            // The same list is passed back so the factory can remove this wrapper from the list it
            // was added to.
            _factory.UntrackAndRelease(_l, this);
        }

        #endregion
    }
}
