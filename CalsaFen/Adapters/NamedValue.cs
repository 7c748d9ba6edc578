/*
 * Holds a name, a SymbolRef kind and an integer position as a default member for the object model;
 * all three are set once in the constructor and only read afterwards.
 */
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    internal class NamedValue : CalsaFen.ObjectModel.IDefaultMember
    {
        private readonly string name;
        private readonly CalsaFen.ObjectModel.SymbolRef kind;
        private readonly int position;

        public NamedValue(string valueName, CalsaFen.ObjectModel.SymbolRef valueKind, int valuePosition)
        {
            this.name = valueName;
            this.kind = valueKind;
            this.position = valuePosition;
        }

        public string Name => this.name;

        public CalsaFen.ObjectModel.SymbolRef Kind => this.kind;

        public int Position => this.position;
    }
}
