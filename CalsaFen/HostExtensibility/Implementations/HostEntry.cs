/*
 * Holds one host entry's label, kind and position, set once by the constructor and exposed through
 * read-only properties that implement IDefaultMember.
 */
using System.Diagnostics;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
	internal class HostEntry : CalsaFen.HostExtensibility.Abstractions.IDefaultMember
	{
		/// <summary>
		/// The backing fields are hidden from the debugger, so only the matching properties appear
		/// when inspecting an entry.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string label;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly HostEntryKind kind;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int position;

		public HostEntry(string entryLabel, HostEntryKind entryKind, int entryPosition)
		{
			label = entryLabel;
			kind = entryKind;
			position = entryPosition;
		}

		public string Label => label;

		public HostEntryKind Kind => kind;

		public int Position => position;
	}
}
