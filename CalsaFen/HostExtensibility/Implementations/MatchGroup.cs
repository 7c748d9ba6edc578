using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// One group of a regular-expression match in a code module: its name and the text it matched.
    /// </summary>
    internal class MatchGroup : IMatchGroup
    {
        /// <summary>
        /// ShortName receives the group name and FullName the matched text, as assigned here.
        /// </summary>
        internal MatchGroup(string name, string value)
        {
            this.ShortName = name;
            this.FullName = value;
        }

        public string ShortName { get; }

        public string FullName { get; }
    }
}
