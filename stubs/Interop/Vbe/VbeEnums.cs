// Stand-in for the VBA editor's object model (VBE6EXT.OLB / VBIDE, namespace VBClassicExtensibility):
// no registry serves it. Only the types and members that the add-in's code names are declared.
namespace VBClassicExtensibility
{
    public enum vbext_RefKind
    {
        vbext_rk_TypeLib = 0,
        vbext_rk_Project = 1
    }

    public enum vbext_ComponentType
    {
        vbext_ct_StdModule = 1,
        vbext_ct_ClassModule = 2,
        vbext_ct_MSForm = 3,
        vbext_ct_ActiveXDesigner = 11,
        vbext_ct_Document = 100
    }

    public enum vbext_WindowType
    {
        vbext_wt_CodeWindow = 0,
        vbext_wt_Designer = 1,
        vbext_wt_Browser = 2,
        vbext_wt_Watch = 3,
        vbext_wt_Locals = 4,
        vbext_wt_Immediate = 5,
        vbext_wt_ProjectWindow = 6,
        vbext_wt_PropertyWindow = 7,
        vbext_wt_Find = 8,
        vbext_wt_FindReplace = 9,
        vbext_wt_Toolbox = 10,
        vbext_wt_LinkedWindowFrame = 11,
        vbext_wt_MainWindow = 12,
        vbext_wt_ToolWindow = 15
    }

    public enum vbext_ProjectProtection
    {
        vbext_pp_none = 0,
        vbext_pp_locked = 1
    }
}
