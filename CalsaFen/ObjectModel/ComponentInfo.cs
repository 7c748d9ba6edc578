/*
 * Bundles the descriptive values of one component, set once through the constructor and read back
 * through read-only properties. The constructor does no validation, so any argument, including
 * null, is kept exactly as passed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.ObjectModel
{
    public class ComponentInfo
    {
        /// <summary>
        /// Each backing field is hidden from the debugger, so watch windows show only the matching
        /// property instead of both.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _caption;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _location;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ExtensionContext _context;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<ConstantItem> _items;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ExportFormat _options;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _tag;

        /// <summary>
        /// Arguments are stored without null checks or copying, so the caller and this object share
        /// the same list instance.
        /// </summary>
        public ComponentInfo(string name, string caption, string location, ExtensionContext context, List<ConstantItem> items, ExportFormat options, string tag)
        {
            _name = name;
            _caption = caption;
            _location = location;
            _context = context;
            _items = items;
            _options = options;
            _tag = tag;
        }

        public string Name => _name;

        public string Caption => _caption;

        public string Location => _location;

        public ExtensionContext Context => _context;

        /// <summary>
        /// The field is readonly, but the list itself stays mutable, and adds or removes through
        /// this getter change the caller's list too.
        /// </summary>
        public List<ConstantItem> Items => _items;

        public ExportFormat Options => _options;

        public string Tag => _tag;

        /// <summary>
        /// Gives the component's name for debugger displays and string formatting, and returns null
        /// if the name was passed as null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
