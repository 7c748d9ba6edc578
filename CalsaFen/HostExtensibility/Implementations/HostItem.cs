/*
 * Wraps a name and a parent as an immutable IHostItem; the title is copied from the name in the
 * constructor, and the description is always empty.
 */
using System.Diagnostics;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
	internal class HostItem : CalsaFen.HostExtensibility.Abstractions.IHostItem
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string title;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IHostParent parent;

		public HostItem(string itemName, IHostParent itemParent)
		{
			name = itemName;
			title = itemName;
			parent = itemParent;
		}

		/// <summary>
		/// Returning the name makes string formatting and debugger views show the item by its name.
		/// </summary>
		public override string ToString() => Name;

		public string Name => name;

		public string Title => title;

		public IHostParent Parent => parent;

		public string Description => "";
	}
}
