// Stand-in for the VBA editor's object model (VBE6EXT.OLB / VBIDE, namespace VBClassicExtensibility):
// no registry serves it. Only the types and members that the add-in's code names are declared.
namespace VBClassicExtensibility
{
    public enum vbext_RefKind
    {
        vbext_rk_TypeLib = 0,
        vbext_rk_Project = 1
    }
}
