using System.Collections;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// A COM object of the host that the tracker checks is released.
    /// </summary>
    internal abstract class ComObjectHandle : CalsaFen.Adapters.ITrackedObject
    {
        /// <summary>
        /// Returns the same object as the typed Target of ComHandle&lt;T&gt;, for code that holds
        /// only the base type.
        /// </summary>
        public object Target
        {
            get { return this.GetTarget(); }
        }

        public abstract void Release();

        protected abstract object GetTarget();
    }

    /// <summary>
    /// Wraps a COM object of the host; when the tracker traces, the handle stays in its list until released.
    /// </summary>
    internal class ComHandle<T> : ComObjectHandle
    {
        private readonly T target;
        private readonly ComObjectTracker tracker;
        private readonly IList list;

        internal ComHandle(T target, ComObjectTracker tracker, IList list)
        {
            this.target = target;
            this.tracker = tracker;
            this.list = list;

            // The handle joins the list only if tracking is on at construction. Release looks it
            // up in that same list.
            if (tracker.IsTracking)
            {
                list.Add(this);
            }
        }

        /// <summary>
        /// Hides the base Target so callers get the typed object.
        /// </summary>
        internal new T Target
        {
            get { return this.target; }
        }

        public override void Release()
        {
            this.tracker.ReleaseTracked(this.list, this);
        }

        protected override object GetTarget()
        {
            return this.target;
        }
    }
}
