/*
 * Wraps a COM ITypeInfo, or a bare type name, as an IHostParent that describes a host type: its
 * name, kind, primitive code, members and enum constants. Construction reads the TYPEATTR once and
 * caches the kind, flags, GUID, implemented-type count and variable count. GetMembers builds the
 * member tables lazily from function descriptors, variable descriptors and hard-coded per-control
 * extras, and caches one table per LookupScope. BuildMemberList, FindMember, IsVisualControl and
 * the dispatch helpers all read from that cache, so the first member query drives the walk of the
 * type library. Exclusion tables keyed by control type and member name remove properties from the
 * listing, and GetDispatchValue/SetDispatchValue resolve a property by name on a live IDispatch
 * before invoking it by DISPID.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using Microsoft.Win32;
using Marshal = System.Runtime.InteropServices.Marshal;
using VarEnum = System.Runtime.InteropServices.VarEnum;
using COMException = System.Runtime.InteropServices.COMException;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal partial class TypeInfoWrapper : IHostParent
    {
        /// <summary>
        /// Registry access for the control MiscStatus value and the CLSID Control subkey check.
        /// Only the ITypeInfo constructors assign it, through Initialize, so the name-only
        /// constructor leaves it unassigned.
        /// </summary>
        private IRegistry moRegistry;

        /// <summary>
        /// Host context that supplies primitive type wrappers through NewDataType. Its ProductType
        /// decides which synthesized members apply, its ComHelper finds the containing type
        /// library, and it formats enum constants.
        /// </summary>
        private HostContext moVBInstance;

        /// <summary>
        /// Qualified name: the library, a '.', then the short name, when a library is known. It is
        /// the key for the exclusion tables, the synthesized-member switches and the special-case
        /// name checks, and all of them compare it case-sensitively.
        /// </summary>
        private string msName;

        /// <summary>
        /// Short type name. GetEnumValues can strip it from the front of constant names.
        /// </summary>
        private string msShortName;

        /// <summary>
        /// Library part of the name. When it is empty, msName is just the short name.
        /// </summary>
        private string msModuleName;

        /// <summary>
        /// Host kind, resolved in Initialize or passed in by the name-only constructor.
        /// GetEnumValues and IsVisualControl check it before doing any work.
        /// </summary>
        private HostTypeKind mmnType;

        /// <summary>
        /// Primitive code. Initialize sets it to TypeCode.Empty, so only a name-only wrapper can
        /// pass IsStandardType through its PrimitiveCode alone.
        /// </summary>
        private TypeCode mmeTypeCode;

        private const bool msbHandleAlias = true;

        /// <summary>
        /// The underlying COM type description. It is null for name-only wrappers, and also when
        /// the single-ITypeInfo constructor finds no type name or no library name; GetTypeKind then
        /// reports TKIND_MAX and GetMembers yields an empty table.
        /// </summary>
        private ITypeInfo moTypeInfo;

        /// <summary>
        /// Wrapper for the target of a TKIND_ALIAS typedef, set when MapTypeDesc resolves the
        /// target to another TypeInfoWrapper. When it is set, the kind and all member lookups come
        /// from it instead of from moTypeInfo.
        /// </summary>
        private TypeInfoWrapper? moControlAlias;

        /// <summary>
        /// TYPEFLAGS copied from the TYPEATTR. TYPEFLAG_FCONTROL triggers the registry read of
        /// meControlType and also makes IsVisualControl report true.
        /// </summary>
        private TYPEFLAGS meTypeFlags;

        /// <summary>
        /// Type GUID in upper case, in the default Guid.ToString format without braces. The
        /// registry paths add the braces around it.
        /// </summary>
        private string msGuid;

        /// <summary>
        /// Number of variable descriptors (cVars). GetEnumValues uses it as the number of enum
        /// constants to read.
        /// </summary>
        private short mnMemberCount;

        /// <summary>
        /// Number of implemented interfaces (cImplTypes), which BuildImplementingTypeCache walks
        /// for coclasses.
        /// </summary>
        private short mnImplTypeCount;

        /// <summary>
        /// Implemented interfaces that are not event sources. It stays null until ImplementingTypes
        /// is first read.
        /// </summary>
        private List<ITypeInfo>? moImplementingTypes;

        /// <summary>
        /// Scratch reference to the table GetMembers last looked up. Each GetMembers call
        /// overwrites it through TryGetValue, so it does not stay tied to one scope.
        /// </summary>
        private Dictionary<string, TypeMember>? moMembers;

        /// <summary>
        /// Per-scope member cache. GetMembers stores the empty table here before it fills it. The
        /// FindMember call that IsVisualControl makes during the fill then gets the partial table
        /// instead of starting the same build again.
        /// </summary>
        private readonly Dictionary<LookupScope, Dictionary<string, TypeMember>> moMembersByScope = new();

        /// <summary>
        /// Bit set read from the registry MiscStatus value of control types and cast straight to
        /// TypeOptions. It decides which tab and alignment members AddActiveXControlMembers adds
        /// and whether IsNonVisual reports true.
        /// </summary>
        private TypeOptions meControlType;

        /// <summary>
        /// Set by AddFunctionMembers as soon as any function carries FUNCFLAG_FDISPLAYBIND, and
        /// never cleared. AddActiveXControlMembers reads it later in the same build, so functions
        /// must be scanned before the synthesized members are added.
        /// </summary>
        private bool msbHasDataMembers;

        /// <summary>
        /// TYPEFLAG_FHIDDEN state, read once in Initialize and returned by IsHiddenType.
        /// </summary>
        private bool msbIsHidden;

        /// <summary>
        /// Replaces every '+' with '.', so a stored name such as 'Lib.Outer+Inner' reads as
        /// 'Lib.Outer.Inner'. msName itself keeps the '+', and the name comparisons elsewhere use
        /// msName.
        /// </summary>
        public string FullName
        {
            get
            {
                string functionReturnValue = null;
                functionReturnValue = msName.Replace("+", ".");
                return functionReturnValue;
            }
        }

        public string ShortName
        {
            get
            {
                return msShortName;
            }
        }

        public string LibraryName
        {
            get
            {
                return msModuleName;
            }
        }

        public HostTypeKind Kind
        {
            get
            {
                return mmnType;
            }
        }

        public TypeCode PrimitiveCode
        {
            get
            {
                return mmeTypeCode;
            }
        }

        /// <summary>
        /// Counts a type as standard when it is an enum, when its PrimitiveCode is one of the
        /// listed value codes or String, or otherwise when IsSpecialCasedType accepts its FullName.
        /// A null type is not standard. BuildMemberList uses this to separate members with plain
        /// values from members whose type has its own type library.
        /// </summary>
        private static bool IsStandardType(IHostParent oType)
        {
            bool functionReturnValue = false;
            if (oType is not null)
            {
                if (oType.Kind == HostTypeKind.Enum)
                {
                    functionReturnValue = true;
                }
                else
                {
                    TypeCode eTypeCode = oType.PrimitiveCode;
                    switch (eTypeCode)
                    {
                        case TypeCode.Boolean:
                        case TypeCode.Char:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                        case TypeCode.Int64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                        case TypeCode.String:
                            {
                                functionReturnValue = true;
                                break;
                            }

                        default:
                            {
                                functionReturnValue = IsSpecialCasedType(oType);
                                break;
                            }
                    }
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Adds the item under its Title only if that key is absent. The first member to produce a
        /// title keeps it, and later duplicates are dropped instead of making SortedList.Add throw.
        /// </summary>
        private static void AddToTyp(SortedList<string, IHostItem> oTyp, IHostItem oItem)
        {
            if (oTyp.ContainsKey(oItem.Title))
            {
            }
            else
            {
                oTyp.Add(oItem.Title, oItem);
            }
        }

        /// <summary>
        /// Builds a wrapper from a name alone, with no ITypeInfo and no registry. CaptionFormatter
        /// and PathHelper split the library name and short name out of sName, and the caller
        /// supplies the kind and primitive code. Such a wrapper has no members, because GetMembers
        /// finds no type kind to walk.
        /// </summary>
        public TypeInfoWrapper(HostContext oVbe, string sName, TypeCode eTypeCode, HostTypeKind eType)
        {
            msName = "";
            msShortName = "";
            msModuleName = "";
            moImplementingTypes = null;
            moMembers = null;
            meControlType = TypeOptions.None;
            msbHasDataMembers = false;
            msbIsHidden = false;
            moVBInstance = oVbe;
            msName = sName;
            msModuleName = CaptionFormatter.GetQualifier(sName, ".", JoinMode.None, NameCasing.None);
            msShortName = PathHelper.GetClassSimpleName(sName);
            mmnType = eType;
            mmeTypeCode = eTypeCode;
        }

        /// <summary>
        /// Reads the type's own name and the name of its containing library, and calls Initialize
        /// only when both are non-empty. Otherwise the wrapper keeps the empty names set above and
        /// a null moTypeInfo.
        /// </summary>
        public TypeInfoWrapper(IRegistry oRegistry, HostContext oVbe, ITypeInfo oTypeInfo)
        {
            msName = "";
            msShortName = "";
            msModuleName = "";
            moImplementingTypes = null;
            moMembers = null;
            meControlType = TypeOptions.None;
            msbHasDataMembers = false;
            msbIsHidden = false;
            string sFileName = null;
            string sTypeName = "";
            if (oTypeInfo is not null)
            {
                sTypeName = GetDocName(oTypeInfo);
                if ((string.IsNullOrEmpty(sTypeName) == false))
                {
                    sFileName = GetBaseName(oVbe, oTypeInfo);
                    if ((string.IsNullOrEmpty(sFileName) == false))
                    {
                        Initialize(oRegistry, oVbe, sFileName, sTypeName, oTypeInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the library name and short name from the caller, so it skips the two name lookups
        /// the other constructor does. oTypeInfo must not be null, because Initialize calls
        /// GetTypeAttr on it directly.
        /// </summary>
        public TypeInfoWrapper(IRegistry oRegistry, HostContext oVbe, string sModuleName, string sShortName, ITypeInfo oTypeInfo)
        {
            msName = "";
            msShortName = "";
            msModuleName = "";
            moImplementingTypes = null;
            moMembers = null;
            meControlType = TypeOptions.None;
            msbHasDataMembers = false;
            msbIsHidden = false;
            Initialize(oRegistry, oVbe, sModuleName, sShortName, oTypeInfo);
        }

        private void Initialize(IRegistry oRegistry, HostContext oVbe, string sModuleName, string sShortName, ITypeInfo oTypeInfo)
        {
            IntPtr lpTypeAttr;
            // The context fields are set first because MapTypeDesc, called below for aliases,
            // reads moRegistry and moVBInstance when it builds the target wrapper.
            moRegistry = oRegistry;
            moVBInstance = oVbe;
            moTypeInfo = oTypeInfo;
            msModuleName = sModuleName;

            // Example: module 'Lib' and short name 'Thing' give msName 'Lib.Thing'; an empty
            // module gives just 'Thing'.
            if (string.IsNullOrEmpty(sModuleName))
            {
                msName = sShortName;
            }
            else
            {
                msName = sModuleName + "." + sShortName;
            }

            msShortName = sShortName;
            // GetTypeAttr returns a pointer to memory owned by the type info. The struct is copied
            // out with PtrToStructure, and the finally passes the pointer back through
            // ReleaseTypeAttr even if the alias mapping throws.
            moTypeInfo.GetTypeAttr(out lpTypeAttr);
            if (lpTypeAttr != IntPtr.Zero)
            {
                try
                {
                    var typeAttr = (TYPEATTR)Marshal.PtrToStructure(lpTypeAttr, typeof(TYPEATTR));
                    // For a typedef alias, tdescAlias describes the target type. The 'as' cast
                    // leaves moControlAlias null when MapTypeDesc cannot map the target or returns
                    // something other than a TypeInfoWrapper.
                    if (typeAttr.typekind == TYPEKIND.TKIND_ALIAS)
                    {
                        moControlAlias = MapTypeDesc(oTypeInfo, typeAttr.tdescAlias) as TypeInfoWrapper;
                    }

                    // The kind is chosen in priority order: names that IsLibraryCollection accepts
                    // become Interface, an alias takes its target's kind, and anything else maps
                    // from its TYPEKIND.
                    if (CaptionFormatter.IsLibraryCollection(sShortName))
                    {
                        mmnType = HostTypeKind.Interface;
                    }
                    else if (moControlAlias is not null)
                    {
                        mmnType = moControlAlias.Kind;
                    }
                    else
                    {
                        mmnType = GetTypeKindEnum(msName, typeAttr.typekind);
                    }

                    meTypeFlags = typeAttr.wTypeFlags;
                    mnImplTypeCount = typeAttr.cImplTypes;
                    msGuid = typeAttr.guid.ToString().ToUpperInvariant();
                    // cVars is kept as the member count because its only reader, GetEnumValues,
                    // walks variable descriptors.
                    mnMemberCount = typeAttr.cVars;
                }
                finally
                {
                    moTypeInfo.ReleaseTypeAttr(lpTypeAttr);
                    lpTypeAttr = IntPtr.Zero;
                }
            }

            // Set here for every initialized wrapper, so wrappers built from an ITypeInfo report
            // TypeCode.Empty.
            mmeTypeCode = TypeCode.Empty;
            // Only types flagged as controls read the registry. The value under the class's
            // MiscStatus\1 key is requested with 0 as the default, and 0 casts to
            // TypeOptions.None.
            if ((meTypeFlags & TYPEFLAGS.TYPEFLAG_FCONTROL) != 0)
            {
                meControlType = (TypeOptions)oRegistry.GetValue<int>(RegistryHive.ClassesRoot, @"CLSID\{" + msGuid + "}\\MiscStatus\\1", @"", 0);
            }

            msbIsHidden = IsHiddenTypeInfo(oTypeInfo);
        }

        public Type? ClrType
        {
            get => null;
        }

        /// <summary>
        /// Reads typekind from a fresh TYPEATTR copy and releases the copy in the finally. A null
        /// ITypeInfo, or a null attribute pointer, yields TKIND_MAX, which matches no case in
        /// GetMembers.
        /// </summary>
        private static TYPEKIND GetTypeKind(ITypeInfo? oTypeInfo)
        {
            TYPEATTR typeAttr;
            IntPtr lpTypeAttr = IntPtr.Zero;
            TYPEKIND functionReturnValue = TYPEKIND.TKIND_MAX;
            if (oTypeInfo is not null)
            {
                oTypeInfo.GetTypeAttr(out lpTypeAttr);
                if (lpTypeAttr != IntPtr.Zero)
                {
                    try
                    {
                        typeAttr = (TYPEATTR)Marshal.PtrToStructure(lpTypeAttr, typeof(TYPEATTR));
                        functionReturnValue = typeAttr.typekind;
                    }
                    finally
                    {
                        oTypeInfo.ReleaseTypeAttr(lpTypeAttr);
                        lpTypeAttr = IntPtr.Zero;
                    }
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns the cached member table for the scope, building it on first use. An alias
        /// wrapper shares its target's table. Modules, interfaces and dispinterfaces are walked
        /// directly. A coclass merges the members of each non-source implemented interface into one
        /// table, and the first interface to define a name keeps it. Other kinds, such as enums and
        /// records, get an empty table.
        /// </summary>
        internal Dictionary<string, TypeMember> GetMembers(LookupScope eMemberType)
        {
            Dictionary<string, TypeMember> functionReturnValue;
            // The reason we're caching the members is that they are constructed from
            // several typelib structures, which is a relatively costly operation

            moMembersByScope.TryGetValue(eMemberType, out moMembers);
            // moMembers is null here exactly when the scope has no cached table yet, because
            // TryGetValue writes the out field either way.
            if (moMembers is null)
            {
                if (moControlAlias is not null)
                {
                    moMembers = moControlAlias.GetMembers(eMemberType);
                    moMembersByScope[eMemberType] = moMembers;
                }
                else
                {
                    var oMembers = new Dictionary<string, TypeMember>();
                    // The table is cached before it is filled. During the fill, IsVisualControl
                    // may call FindMember, which calls GetMembers(Local). In a Local build that
                    // call returns this partial table instead of recursing; in a WithInherited
                    // build it first builds and caches the Local table, and that inner build stops
                    // the same way.
                    moMembersByScope[eMemberType] = moMembers = oMembers;
                    switch (GetTypeKind(moTypeInfo))
                    {
                        case TYPEKIND.TKIND_MODULE:
                        case TYPEKIND.TKIND_INTERFACE:
                        case TYPEKIND.TKIND_DISPATCH:
                            AddMembersToList(moTypeInfo, msName, oMembers, eMemberType);
                            break;
                        case TYPEKIND.TKIND_COCLASS:
                            // The interface list is built once per wrapper and reused for both
                            // scopes.
                            var aImplementingTypes = ImplementingTypes;
                            if (aImplementingTypes is not null)
                            {
                                foreach (var oImplementingType in aImplementingTypes)
                                {
                                    AddMembersToList(oImplementingType, msName, oMembers, eMemberType);
                                }
                            }

                            break;
                    }
                }
            }

            functionReturnValue = moMembersByScope[eMemberType];
            return functionReturnValue;
        }

        /// <summary>
        /// Exact, case-sensitive match on the two OLE_COLOR names, so 'stdole.ole_color' does not
        /// match.
        /// </summary>
        public bool IsOleColor
        {
            get
            {
                bool functionReturnValue = false;
                if (string.Equals(msName, "stdole.OLE_COLOR", StringComparison.Ordinal))
                {
                    functionReturnValue = true;
                }
                else if (string.Equals(msName, "MSForms.OLE_COLOR", StringComparison.Ordinal))
                {
                    functionReturnValue = true;
                }

                return functionReturnValue;
            }
        }

        /// <summary>
        /// Maps a TYPEKIND to the host kind. Dispinterfaces count as classes, the same as
        /// coclasses. Kinds with no case, such as TKIND_ALIAS or TKIND_UNION, stay Undefined.
        /// </summary>
        private static HostTypeKind GetTypeKindEnum(string sName, TYPEKIND eKind)
        {
            HostTypeKind functionReturnValue = HostTypeKind.Undefined;
            if (functionReturnValue == HostTypeKind.Undefined)
            {
                switch (eKind)
                {
                    case TYPEKIND.TKIND_COCLASS:
                        {
                            functionReturnValue = HostTypeKind.Class;
                            break;
                        }

                    case TYPEKIND.TKIND_DISPATCH:
                        {
                            functionReturnValue = HostTypeKind.Class;
                            break;
                        }

                    case TYPEKIND.TKIND_INTERFACE:
                        {
                            functionReturnValue = HostTypeKind.Interface;
                            break;
                        }

                    case TYPEKIND.TKIND_ENUM:
                        {
                            functionReturnValue = HostTypeKind.Enum;
                            break;
                        }

                    case TYPEKIND.TKIND_RECORD:
                        {
                            functionReturnValue = HostTypeKind.UserDefined;
                            break;
                        }

                    case TYPEKIND.TKIND_MODULE:
                        {
                            functionReturnValue = HostTypeKind.Module;
                            break;
                        }
                }
            }

            return functionReturnValue;
        }

        public bool IsComplete
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Index -1 asks GetDocumentation about the type itself rather than one of its members. Any
        /// exception is swallowed and gives an empty string, which makes the single-ITypeInfo
        /// constructor skip initialization.
        /// </summary>
        internal static string GetDocName(ITypeInfo oTypeInfo)
        {
            string functionReturnValue = "";
            if (oTypeInfo is not null)
            {
                try
                {
                    oTypeInfo.GetDocumentation(-1, out var pBstrName, out var _, out var _, out var _);
                    functionReturnValue = pBstrName;
                }
                catch
                {
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Gets the containing type library through the host's COM helper and reads its name with
        /// index -1. The finally releases the handle even when GetDocumentation throws, and the
        /// exception still propagates. When no handle is returned, the name is empty.
        /// </summary>
        private static string GetBaseName(HostContext oVbe, ITypeInfo oTypeInfo)
        {
            string Result = "";
            ITypeLib ptlb;
            ComHandle<ITypeLib>? oHandle = oVbe.ComHelper.GetContainingTypeLib(oTypeInfo);
            if (oHandle is not null)
            {
                ptlb = oHandle.Target;
                try
                {
                    ptlb.GetDocumentation(-1, out var pBstrName, out var _, out var _, out var _);
                    Result = pBstrName;
                }
                finally
                {
                    oHandle.Release();
                    oHandle = null;
                    ptlb = null;
                }
            }

            return Result;
        }

        /// <summary>
        /// Tests TYPEFLAG_FHIDDEN on a fresh read of the type flags. Convert.ToBoolean on the
        /// masked value is true for any non-zero result.
        /// </summary>
        private static bool IsHiddenTypeInfo(ITypeInfo? oTypeInfo)
        {
            bool Result = false;
            if (oTypeInfo is not null)
            {
                TYPEFLAGS eFlags = GetTypeFlags(oTypeInfo);

                if (Convert.ToBoolean((eFlags & TYPEFLAGS.TYPEFLAG_FHIDDEN)))
                {
                    Result = true;
                }
            }

            return Result;
        }

        /// <summary>
        /// Uses the same copy-and-release pattern as GetTypeKind. A null type info, or a null
        /// attribute pointer, gives no flags.
        /// </summary>
        internal static TYPEFLAGS GetTypeFlags(ITypeInfo oTypeInfo)
        {
            TYPEFLAGS Result = 0;
            IntPtr lpTypeAttr = IntPtr.Zero;
            if (oTypeInfo is not null)
            {
                oTypeInfo.GetTypeAttr(out lpTypeAttr);
                if (lpTypeAttr != IntPtr.Zero)
                {
                    try
                    {
                        var typeAttr = (TYPEATTR)Marshal.PtrToStructure(lpTypeAttr, typeof(TYPEATTR));
                        Result = typeAttr.wTypeFlags;
                    }
                    finally
                    {
                        oTypeInfo.ReleaseTypeAttr(lpTypeAttr);
                        lpTypeAttr = IntPtr.Zero;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Looks up a name by member id. Callers pass memids from a FUNCDESC or VARDESC, or 0 in
        /// DefaultMemberInfo. A failing call is swallowed and returns an empty string, which the
        /// descriptor walkers treat as a reason to skip the member.
        /// </summary>
        internal static string GetMemberName(ITypeInfo? oTypeInfo, int nFunctionDesc)
        {
            string Result = "";
            if (oTypeInfo is not null)
            {
                try
                {
                    oTypeInfo.GetDocumentation(nFunctionDesc, out var pBstrName, out var _, out var _, out var _);
                    Result = pBstrName;
                }
                catch
                {
                }
            }

            return Result;
        }

        public override string ToString()
        {
            return msName;
        }

        public string Guid
        {
            get
            {
                return msGuid;
            }
        }

        public bool IsHiddenType
        {
            get
            {
                return msbIsHidden;
            }
        }

        /// <summary>
        /// Asks a live IDispatch for its type infos; an HRESULT of 0 means success. Each type info
        /// is wrapped and searched for the property by name, stopping at the first hit. A hit with
        /// DISPID -1 is discarded and the search goes on, because -1 is the id AddToMembers gives
        /// synthesized members rather than one taken from the type library.
        /// </summary>
        private static TypeMember? GetMemberDataType(IRegistry oRegistry, HostContext oVbe, IDispatch oCtrl, string sPropertyName)
        {
            TypeInfoWrapper? oTypeInfo;
            TypeMember? oFuncDesc = null;
            int nResult;
            int objInfoCount;

            nResult = oCtrl.GetTypeInfoCount(out objInfoCount);
            if (nResult == 0)
            {
                if (objInfoCount >= 1)
                {
                    for (int i = 0, loopTo = objInfoCount - 1; i <= loopTo; i++)
                    {
                        nResult = oCtrl.GetTypeInfo(i, 0, out var objTypeInfo);
                        if (nResult == 0)
                        {
                            if (objTypeInfo is not null)
                            {
                                // Each wrapper builds its own member tables, so every call reads
                                // the object's type library again.
                                oTypeInfo = new TypeInfoWrapper(oRegistry, oVbe, objTypeInfo);
                                oFuncDesc = oTypeInfo.FindMember(sPropertyName);
                                if (oFuncDesc is not null)
                                {
                                    if (oFuncDesc.DispId == -1)
                                    {
                                        oFuncDesc = null;
                                    }
                                }
                            }
                        }

                        if (oFuncDesc is not null)
                        {
                            break;
                        } // Got it
                    }
                }
            }

            return oFuncDesc;
        }

        /// <summary>
        /// Resolves the named property to a DISPID through GetMemberDataType and reads it with
        /// NativeMethods.CtrlProperty. Returns null when oCtrl is null, does not implement
        /// IDispatch, or has no matching type-library member.
        /// </summary>
        internal static object? GetDispatchValue(IRegistry oRegistry, HostContext oVbe, object oCtrl, string sName)
        {
            IDispatch oDisp;
            TypeMember? oMember;
            object? vReturn = null;
            if (oCtrl is not null)
            {
                oDisp = oCtrl as IDispatch;
                if (oDisp is not null)
                {
                    oMember = GetMemberDataType(oRegistry, oVbe, oDisp, sName);
                    if (oMember is not null)
                    {
                        // The getter passes both the DISPID and the member name; the setter below
                        // passes only the DISPID.
                        vReturn = NativeMethods.CtrlProperty(oDisp, oMember.DispId, oMember.Name);
                    }
                }
            }

            return vReturn;
        }

        /// <summary>
        /// Resolves the property the same way as GetDispatchValue and writes it by DISPID. It does
        /// nothing when the object is null, is not an IDispatch, or has no matching member.
        /// </summary>
        internal static void SetDispatchValue(IRegistry oRegistry, HostContext oVbe, object oCtrl, string sName, object value)
        {
            IDispatch oDisp;
            TypeMember? oMember;
            if (oCtrl is not null)
            {
                oDisp = oCtrl as IDispatch;
                if (oDisp is not null)
                {
                    oMember = GetMemberDataType(oRegistry, oVbe, oDisp, sName);
                    if (oMember is not null)
                    {
                        NativeMethods.CtrlSetProperty(oDisp, oMember.DispId, value);
                    }
                }
            }
        }

        /// <summary>
        /// Lists displayable properties from the WithInherited table, each paired with its return
        /// type and keyed by the HostItem's title. Members whose return type could not be mapped
        /// are skipped. StandardFirst keeps only standard types. UdtFirst keeps standard types plus
        /// the listed font, picture and data-binding types. Any other BuildMode adds nothing.
        /// </summary>
        public SortedList<string, IHostItem> BuildMemberList(MemberSet eMemberType, ControlScope eObjType, TabScope eFilter, BuildMode eTypeSort)
        {
            SortedList<string, IHostItem> Result = [];
            Dictionary<string, TypeMember>? typMembers;
            typMembers = GetMembers(LookupScope.WithInherited);
            if (typMembers is not null)
            {
                foreach (var oMember in typMembers.Values)
                {
                    if (CanDisplayProperty(oMember, eObjType, eFilter))
                    {
                        string sName = oMember.Name;

                        // Separate the members that are standard VB types, from those
                        // that actually have a type library they can jump to.
                        var oType = oMember.ReturnType;
                        if (oType is null)
                            continue;
                        // Example: a String property passes as standard. A property typed as a
                        // library interface fails here and, under UdtFirst, is kept only if its
                        // FullName is one of the names below.
                        var bIsStandard = IsStandardType(oType);
                        switch (eTypeSort)
                        {
                            case BuildMode.StandardFirst:
                                {
                                    if (bIsStandard)
                                    {
                                        AddToTyp(Result, sName, oType);
                                    }

                                    break;
                                }

                            case BuildMode.UdtFirst:
                                {
                                    if (bIsStandard)
                                    {
                                        AddToTyp(Result, sName, oType);
                                    }
                                    else
                                    {
                                        // Font, picture and data types are kept as well
                                        switch (oType.FullName)
                                        {
                                            case "StdFormat.IStdDataFormatDisp":
                                            case "VBRUN.DataBindings":
                                            case "stdole.IFontDisp":
                                            case "stdole.Font":
                                            case "stdole.StdFont":
                                            case "stdole.IPictureDisp":
                                            case "stdole.Picture":
                                            case "stdole.StdPicture":
                                            case "MSForms.Font":
                                            case "MSForms.NewFont":
                                                {
                                                    AddToTyp(Result, sName, oType);
                                                    break;
                                                }
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Names of types that count as standard even though their PrimitiveCode is not in
        /// IsStandardType's switch. The comparison is on FullName and is case-sensitive.
        /// </summary>
        private static bool IsSpecialCasedType(IHostParent oType)
        {
            bool functionReturnValue = false;
            switch (oType.FullName)
            {
                case "Variant":
                case "Date":
                case "MSDATASRC.DataSource":
                case "MSFlexGridLib.IRowCursor":
                case "MSDATASRC.DataMember":
                case "stdole.OLE_COLOR":
                case "MSForms.OLE_COLOR":
                    {
                        functionReturnValue = true;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// A member is displayable only if it is direct, meaning IsNamedMember accepted it or it
        /// came from a variable or a synthesized entry. It must then either carry the Hidden flag
        /// or be a getter with no arguments that also has a setter or ref setter. Example: a
        /// property with get and let and no index parameter passes; a get-only property, or a
        /// getter with ArgCount 1, does not.
        /// </summary>
        private bool CanDisplayProperty(TypeMember oMember, ControlScope eObjType, TabScope eFilter)
        {
            bool Result = false;
            if (oMember.IsDirect)
            {
                MemberFlags eTypes = oMember.Flags;

                if ((eTypes & MemberFlags.Hidden) != 0)
                {
                    Result = true;
                }
                else if ((eTypes & MemberFlags.Getter) != 0)
                {
                    if (oMember.ArgCount == 0)
                    {
                        if (((eTypes & MemberFlags.Setter) != 0) || ((eTypes & MemberFlags.SetterRef) != 0))
                        {
                            Result = true;
                        }
                    }
                }

                // The Name and TabIndex checks depend on the caller's scope and filter.
                // ExcludeProperty below depends only on this type and the member name.
                if (Result)
                {
                    switch (oMember.Name)
                    {
                        case "Name":
                            {
                                if (eObjType == ControlScope.UserClass)
                                {
                                    Result = false;
                                }

                                break;
                            }

                        case "TabIndex":
                            {
                                if (eFilter == TabScope.NoTabIndex)
                                {
                                    Result = false;
                                }

                                break;
                            }
                    }
                }

                // This check runs even when Result is already false, but it can only turn a true
                // into false.
                if (ExcludeProperty(msName, oMember.Name))
                {
                    Result = false;
                }
            }

            return Result;
        }

        /// <summary>
        /// Collects the implemented interfaces in implementation order. It skips interfaces flagged
        /// IMPLTYPEFLAG_FSOURCE and any reference that GetRefTypeInfo could not load. With
        /// cImplTypes 0 it returns an empty list.
        /// </summary>
        private List<ITypeInfo> BuildImplementingTypeCache()
        {
            IMPLTYPEFLAGS ImplFlags;
            var aTypeInfos = new List<ITypeInfo>();
            if (mnImplTypeCount > 0)
            {
                ITypeInfo? oTypeInfo;
                int hRefID;
                int i = 0;
                for (; (i < mnImplTypeCount); i++)
                {
                    hRefID = 0;
                    moTypeInfo.GetRefTypeOfImplType(i, out hRefID);
                    // GetRefTypeInfo returns null when the referenced library cannot be loaded,
                    // and throws for other failures.
                    oTypeInfo = GetRefTypeInfo(moTypeInfo, hRefID);
                    if (oTypeInfo is not null)
                    {
                        ImplFlags = 0;
                        moTypeInfo.GetImplTypeFlags(i, out ImplFlags);
                        if ((ImplFlags & IMPLTYPEFLAGS.IMPLTYPEFLAG_FSOURCE) != 0)
                        {
                        }
                        else
                        {
                            aTypeInfos.Add(oTypeInfo);
                        }
                    }
                }
            }

            return aTypeInfos;
        }

        /// <summary>
        /// Adds per-instance and dispatch variables as read-write, direct members. It runs after
        /// the function members are added, so a variable never replaces a function entry of the
        /// same name. Constants, statics, nonbrowsable variables, unnamed variables and variables
        /// whose type MapTypeDesc cannot map are skipped. The finally releases each VARDESC
        /// pointer.
        /// </summary>
        private void ParseDataMembers(ITypeInfo oTypeInfo, string sOwner, Dictionary<string, TypeMember> oMembers)
        {
            IntPtr lpVarDesc;
            int nVariableCount = GetVariableCount(oTypeInfo);
            for (int i = 0; i < nVariableCount; i++)
            {
                oTypeInfo.GetVarDesc(i, out lpVarDesc);
                if (lpVarDesc != IntPtr.Zero)
                {
                    try
                    {
                        var oVarDesc = (VARDESC)Marshal.PtrToStructure(lpVarDesc, typeof(VARDESC));
                        string sName = GetMemberName(oTypeInfo, oVarDesc.memid);
                        if ((string.IsNullOrEmpty(sName) == false))
                        {
                            if (IsVariableAProperty(oVarDesc))
                            {
                                if (CanIncludeVariable(oVarDesc))
                                {
                                    IHostParent? oVarType = MapTypeDesc(oTypeInfo, oVarDesc.elemdescVar.tdesc);

                                    if (oVarType is not null)
                                    {
                                        oVarType = RedirectDataMemberType(sOwner, sName, oVarType);
                                    }

                                    if (oVarType is not null && !oMembers.ContainsKey(sName))
                                    {
                                        var oMemberEntry = new TypeMember(sName, oVarDesc.memid, oVarType, true);
                                        // Variables get get, let and set access together because a
                                        // variable descriptor has no separate accessors.
                                        oMemberEntry.Flags = MemberFlags.Getter | MemberFlags.Setter | MemberFlags.SetterRef;
                                        oMembers.Add(sName, oMemberEntry);
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        oTypeInfo.ReleaseVarDesc(lpVarDesc);
                    }
                }
            }
        }

        /// <summary>
        /// Adds members that some VB-prefixed control types expose but their type library does not
        /// list. AddToMembers leaves any member the type library already supplied untouched. The
        /// DataSource extra applies only when ProductType is VisualBasic5.
        /// </summary>
        private void AddVBControlMembers(string sType, Dictionary<string, TypeMember> oMembers)
        {
            switch (sType)
            {
                case "VB.UserControl":
                case "VB.Line":
                    {
                        // These have no members of interest
                        break;
                    }

                case "VB.Timer":
                    {
                        // These implement Left/Top, but hide it from the type library
                        AddToMembers(oMembers, "Left", moVBInstance.NewDataType("Single"));
                        AddToMembers(oMembers, "Top", moVBInstance.NewDataType("Single"));
                        break;
                    }

                case "VB.CheckBox":
                case "VB.ComboBox":
                case "VB.Image":
                case "VB.Label":
                case "VB.ListBox":
                case "VB.PictureBox":
                case "VB.TextBox":
                    {
                        // These can have a DataSource property
                        if (moVBInstance.ProductType == HostKind.VisualBasic5)
                        {
                            AddToMembers(oMembers, "DataSource", moVBInstance.NewDataType("MSDATASRC.DataSource"));
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Synthesizes the members a hosted control gets from its container. Name, Index, Left, Top
        /// and Tag are added for every control. Size, drag, tooltip, help and visibility members
        /// are added only when IsNonVisual reports false, data-binding members only after a
        /// display-bound function was seen, and the tab members according to meControlType.
        /// </summary>
        private void AddActiveXControlMembers(string sType, Dictionary<string, TypeMember> oMembers)
        {
            AddToMembers(oMembers, "Name", moVBInstance.NewDataType("String"));
            AddToMembers(oMembers, "Index", moVBInstance.NewDataType("Integer"));

            // All user controls implement these members
            AddToMembers(oMembers, "Left", moVBInstance.NewDataType("Single"));
            AddToMembers(oMembers, "Top", moVBInstance.NewDataType("Single"));
            AddToMembers(oMembers, "Tag", moVBInstance.NewDataType("String"));
            // IsNonVisual calls IsVisualControl again, which may need the member table being
            // built. Because GetMembers caches the table before filling it, this does not recurse.
            if (IsNonVisual(ControlContext.Default) == false)
            {
                AddToMembers(oMembers, "Width", moVBInstance.NewDataType("Single"));
                AddToMembers(oMembers, "Height", moVBInstance.NewDataType("Single"));

                if (msbHasDataMembers)
                {
                    // VBs UserControls are ADO coupled when they have Data members
                    // The interfaces don't mention them - hard coded here
                    AddToMembers(oMembers, "DataBindings", moVBInstance.NewDataType("VBRUN.DataBindings"));
                    AddToMembers(oMembers, "DataSource", moVBInstance.NewDataType("MSDATASRC.DataSource"));
                    AddToMembers(oMembers, "DataField", moVBInstance.NewDataType("String"));
                    if (moVBInstance.ProductType == HostKind.VisualBasic6)
                    {
                        AddToMembers(oMembers, "DataMember", moVBInstance.NewDataType("MSDATASRC.DataMember"));
                        AddToMembers(oMembers, "DataFormat", moVBInstance.NewDataType("StdFormat.IStdDataFormatDisp"));
                    }
                }

                AddToMembers(oMembers, "DragIcon", moVBInstance.NewDataType("stdole.StdPicture"));
                AddToMembers(oMembers, "DragMode", moVBInstance.NewDataType("VBRUN.DragModeConstants"));
                AddToMembers(oMembers, "ToolTipText", moVBInstance.NewDataType("String"));
                AddToMembers(oMembers, "WhatsThisHelpID", moVBInstance.NewDataType("Long"));
                AddToMembers(oMembers, "Visible", moVBInstance.NewDataType("Boolean"));

                // Example: a meControlType with the Alignable bit (32768) set gains Align. With
                // HasTabIndex (8192) set, the tab group adds only TabIndex; with NoTabStop (16384)
                // set and HasTabIndex clear, it adds nothing.
                if ((meControlType & TypeOptions.Alignable) != 0)
                {
                    AddToMembers(oMembers, "Align", moVBInstance.NewDataType("VBRUN.AlignConstants"));
                }

                if ((meControlType & TypeOptions.HasTabIndex) != 0)
                {
                    AddToMembers(oMembers, "TabIndex", moVBInstance.NewDataType("Integer"));
                }
                else
                {
                    if ((meControlType & TypeOptions.NoTabStop) != 0)
                    {
                    }
                    else
                    {
                        // Depending on the type of control these property are
                        // implemented to varrying degrees; since these parameters
                        // are not predefined we can only count on their definition
                        // from the control's type library (which we do above)
                        // so here we just fill in the rest
                        AddToMembers(oMembers, "TabStop", moVBInstance.NewDataType("Boolean"));
                        if (moVBInstance.ProductType == HostKind.VisualBasic6)
                        {
                            AddToMembers(oMembers, "CausesValidation", moVBInstance.NewDataType("Boolean"));
                        }

                        AddToMembers(oMembers, "TabIndex", moVBInstance.NewDataType("Integer"));
                        AddToMembers(oMembers, "HelpContextID", moVBInstance.NewDataType("Long"));
                    }
                }
            }
        }

        /// <summary>
        /// Synthesizes container members for form-package controls: size, position, Name and Tag
        /// for every type, then a series of per-type include or exclude switches. Example:
        /// 'MSForms.CommandButton' matches no exclusion, so it also gets HelpContextID,
        /// ControlTipText, Visible, TabIndex, TabStop, Font, Cancel and Default. 'MSForms.Image'
        /// gets ControlTipText and Visible but none of HelpContextID, TabIndex, TabStop or Font.
        /// </summary>
        private void AddMSFormsControlMembers(string sType, Dictionary<string, TypeMember> oMembers)
        {
            AddToMembers(oMembers, "Height", moVBInstance.NewDataType("Single"));
            AddToMembers(oMembers, "Left", moVBInstance.NewDataType("Single"));
            AddToMembers(oMembers, "Name", moVBInstance.NewDataType("String"));
            AddToMembers(oMembers, "Tag", moVBInstance.NewDataType("String"));
            AddToMembers(oMembers, "Top", moVBInstance.NewDataType("Single"));
            AddToMembers(oMembers, "Width", moVBInstance.NewDataType("Single"));

            switch (sType)
            {
                case "MSForms.Image":
                case "MSComDlg.CommonDialog":
                case "ComctlLib.ImageList":
                case "MSComctlLib.ImageList":
                case "ComCtl3.CoolBar":
                case "MSAdodcLib.Adodc":
                    break;
                // These elements don't support HelpContextID
                default:
                    AddToMembers(oMembers, "HelpContextID", moVBInstance.NewDataType("Long"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.UserForm":
                    {
                        // These elements apply to UserForms only
                        AddToMembers(oMembers, "StartUpPosition", new TypeInfoWrapper(moVBInstance, "Custom.StartUpPositionConstants", TypeCode.Empty, HostTypeKind.Enum));
                        AddToMembers(oMembers, "RightToLeft", moVBInstance.NewDataType("Boolean"));
                        AddToMembers(oMembers, "ShowModal", moVBInstance.NewDataType("Boolean"));
                        AddToMembers(oMembers, "WhatsThisHelp", moVBInstance.NewDataType("Boolean"));
                        AddToMembers(oMembers, "WhatsThisButton", moVBInstance.NewDataType("Boolean"));
                        break;
                    }
            }

            switch (sType)
            {
                case "MSForms.UserForm":
                case "ComctlLib.ImageList":
                case "MSComctlLib.ImageList":
                    break;
                // Exclude UserForm, ImageList, and MsComctlLib.ImageList
                default:
                    AddToMembers(oMembers, "ControlTipText", moVBInstance.NewDataType("String"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.UserForm":
                case "ComctlLib.ImageList":
                case "MSComctlLib.ImageList":
                case "MSComDlg.CommonDialog":
                    // Exclude UserForm, ImageList, MsComctlLib.ImageList, and MSComDlg.CommonDialog
                    break;
                default:
                    AddToMembers(oMembers, "Visible", moVBInstance.NewDataType("Boolean"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.UserForm":
                case "MSForms.Image":
                case "ComCtl3.CoolBar":
                case "ComctlLib.ImageList":
                case "MSComctlLib.ImageList":
                case "MSAdodcLib.Adodc":
                case "MSComDlg.CommonDialog":
                    // Exclude UserForm, Image, CoolBar, ImageList, MsComctlLib.ImageList, Adodc and MSComDlg.CommonDialog
                    break;
                default:
                    AddToMembers(oMembers, "TabIndex", moVBInstance.NewDataType("Integer"));
                    AddToMembers(oMembers, "TabStop", moVBInstance.NewDataType("Boolean"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.SpinButton":
                case "MSForms.ScrollBar":
                case "MSForms.Image":
                    break;
                // Exclude SpinButton, ScrollBar and Image
                default:
                    AddToMembers(oMembers, "Font", moVBInstance.NewDataType("MSForms.Font"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.CommandButton":
                    AddToMembers(oMembers, "Cancel", moVBInstance.NewDataType("Boolean"));
                    AddToMembers(oMembers, "Default", moVBInstance.NewDataType("Boolean"));
                    break;
            }

            switch (sType)
            {
                case "MSForms.ListBox":
                case "MSForms.ComboBox":
                case "MSForms.CheckBox":
                case "MSForms.OptionButton":
                case "MSForms.ScrollBar":
                case "MSForms.SpinButton":
                case "MSForms.TextBox":
                case "MSForms.ToggleButton":
                {
                    // These controls benefit by ADO coupling
                    AddToMembers(oMembers, "ControlSource", moVBInstance.NewDataType("String"));
                    break;
                }
            }

            // ListBox and ComboBox already got ControlSource in the switch above, so AddToMembers
            // skips that add and only RowSource is new here.
            switch (sType)
            {
                case "MSForms.ListBox":
                case "MSForms.ComboBox":
                {
                    AddToMembers(oMembers, "ControlSource", moVBInstance.NewDataType("String"));
                    AddToMembers(oMembers, "RowSource", moVBInstance.NewDataType("String"));
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the form-package set for the Vba host kind and the container set for every other
        /// host kind.
        /// </summary>
        private void AddMembersInfo(string sType, Dictionary<string, TypeMember> oMembers)
        {
            if (moVBInstance.ProductType == HostKind.Vba)
            {
                AddMSFormsControlMembers(sType, oMembers);
            }
            else
            {
                AddActiveXControlMembers(sType, oMembers);
            }
        }

        /// <summary>
        /// Synthesized members get DISPID -1, IsDirect true and full get, let and set flags. An
        /// existing key is left alone, so the call order in AddMembersToList means type-library
        /// functions win over variables, and both win over these extras.
        /// </summary>
        private static void AddToMembers(Dictionary<string, TypeMember> oMembers, string sName, IHostParent oType)
        {
            if (oMembers.ContainsKey(sName))
            {
                // These are synthesized members - don't
                // override type library members
            }
            else
            {
                TypeMember? oVarEntry;
                bool bNamedMember = true;
                oVarEntry = new TypeMember(sName, -1, oType, bNamedMember);
                oVarEntry.Flags = MemberFlags.Getter | MemberFlags.Setter | MemberFlags.SetterRef;
                oMembers.Add(sName, oVarEntry);
            }
        }

        /// <summary>
        /// Font and the separate Font* properties are excluded for every type. The switch is
        /// case-sensitive, which is why both capitalizations of FontStrikethru and FontUnderline
        /// are listed. Other names go to the control-type table that IsVbHost selects.
        /// </summary>
        private bool ExcludeProperty(string sControlType, string sMemberName)
        {
            bool Result = false;
            switch (sMemberName)
            {
                case "Font":
                case "FontBold":
                case "FontItalic":
                case "FontName":
                case "FontSize":
                case "FontStrikethru":
                case "FontStrikeThru":
                case "FontTransparent":
                case "FontUnderline":
                case "FontUnderLine":
                case "FontWidth":
                    {
                        Result = true;
                        break;
                    }
            }

            if (!Result)
            {
                if (IsVbHost(ControlContext.Default))
                {
                    if (ExcludeVbControlProperty(sControlType, sMemberName))
                    {
                        Result = true;
                    }
                }
                else
                {
                    if (ExcludeControlProperty(sControlType, sMemberName))
                    {
                        Result = true;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// VB-prefixed property table used only by AddMemberType. Name and Index are excluded for
        /// any type, the four appearance names only under the VisualBasic5 host kind, and the rest
        /// only for the listed control types. All comparisons are case-sensitive.
        /// </summary>
        private bool ExcludeVbProperty(string sControlType, string sMemberName)
        {
            bool Result = false;
            switch (sMemberName)
            {
                case "Name":
                case "Index":
                    {
                        // Its not useful to modify these
                        Result = true;
                        break;
                    }

                case "Alignment":
                case "Appearance":
                case "BorderStyle":
                case "ClipControls":
                    {
                        // These are redundant to Get/Let property's
                        if (moVBInstance.ProductType == HostKind.VisualBasic5)
                        {
                            Result = true;
                        }

                        break;
                    }

                case "HideSelection":
                case "MultiLine":
                case "ScrollBars":
                {
                    var cases = sControlType;
                    if (cases is "VB.TextBox")
                    {
                        // Redundant get/let property's
                        Result = true;
                    }

                    break;
                }

                case "HasDC":
                {
                    var cases1 = sControlType;
                    switch (cases1)
                    {
                        case "VB.Form":
                        case "VB.UserControl":
                        case "VB.PictureBox":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Style":
                {
                    var cases2 = sControlType;
                    switch (cases2)
                    {
                        case "VB.Form":
                        case "VB.CheckBox":
                        case "VB.CommandButton":
                        case "VB.ComboBox":
                        case "VB.ListBox":
                        case "VB.OptionButton":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "MultiSelect":
                {
                    var cases3 = sControlType;
                    switch (cases3)
                    {
                        case "VB.ListBox":
                        case "VB.FileListBox":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "IntegralHeight":
                {
                    var cases4 = sControlType;
                    switch (cases4)
                    {
                        case "VB.ComboBox":
                        case "VB.ListBox":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Sorted":
                {
                    var cases5 = sControlType;
                    switch (cases5)
                    {
                        case "VB.ComboBox":
                        case "VB.ListBox":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "ControlBox":
                case "MaxButton":
                case "MDIChild":
                case "MinButton":
                case "Moveable":
                case "ShowInTaskbar":
                case "StartUpPosition":
                case "WhatsThisButton":
                case "WhatsThisHelp":
                {
                    var cases6 = sControlType;
                    switch (cases6)
                    {
                        case "VB.Form":
                        {
                            // These properties apply only to forms and are in the VB TypeLib
                            // ... in among those for controls
                            Result = true;
                            break;
                        }
                    }

                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Table for non-VB hosts, organized by member name first and control type second. Each
        /// entry is an exact, case-sensitive pair. Example: ('MSComctlLib.ProgressBar', 'Value') is
        /// excluded, while 'Value' on any other type is not.
        /// </summary>
        private static bool ExcludeControlProperty(string sControlType, string sMemberName)
        {
            bool Result = false;
            switch (sMemberName)
            {
                case "Value":
                {
                    var cases = sControlType;
                    switch (cases)
                    {
                        case "ComctlLib.ProgressBar":
                        case "MSComctlLib.ProgressBar":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Cancel":
                case "ControlSource":
                case "Default":
                case "RowSource":
                case "RowSourceType":
                {
                    var cases1 = sControlType;
                    switch (cases1)
                    {
                        case "RefEdit.RefEdit":
                        case "MSForms.Control":
                        {
                            // Undocumented
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "CurLine":
                case "CurX":
                {
                    switch (sControlType)
                    {
                        case "RefEdit.RefEdit":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }
                case "Alignment":
                case "GroupName":
                case "SpecialEffect":
                {
                    var cases4 = sControlType;
                    switch (cases4)
                    {
                        case "MSForms.ToggleButton":
                        {
                            // These come from Button, but don't apply
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "CellPicture":
                {
                    var cases5 = sControlType;
                    switch (cases5)
                    {
                        case "MSFlexGridLib.MSFlexGrid":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Action":
                {
                    var cases6 = sControlType;
                    switch (cases6)
                    {
                        case "MSComDlg.CommonDialog":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "ClientHeight":
                case "ClientLeft":
                case "ClientTop":
                case "ClientWidth":
                {
                    var cases7 = sControlType;
                    switch (cases7)
                    {
                        case "ComctlLib.TabStrip":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Height":
                case "Left":
                case "Top":
                case "Width":
                {
                    var cases8 = sControlType;
                    switch (cases8)
                    {
                        case "MSForms.Page":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "Text":
                {
                    switch (sControlType)
                    {
                        case "MSDataListLib.DataList":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "BoundText":
                {
                    var cases10 = sControlType;
                    switch (cases10)
                    {
                        case "MSDataListLib.DataList":
                        case "MSDataListLib.DataCombo":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "TabIndex":
                {
                    var cases12 = sControlType;
                    switch (cases12)
                    {
                        case "MSForms.Image":
                        case "MSForms.Page":
                        {
                            Result = true;
                            break;
                        }
                        case "MSComctlLib.ImageList":
                        {
                            // No tab index, hide it
                            Result = true;
                            break;
                        }
                    }

                    break;
                }
                case "TabStop":
                {
                    var cases14 = sControlType;
                    switch (cases14)
                    {
                        case "MSForms.Page":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }

                case "HelpContextID":
                {
                    var cases16 = sControlType;
                    switch (cases16)
                    {
                        case "MSForms.Page":
                        {
                            Result = true;
                            break;
                        }
                    }

                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Table for VB-prefixed control types, organized by type first; unlisted types exclude
        /// nothing. Matching is case-sensitive, which is why the file list box lists both
        /// 'filename' and 'FileName'.
        /// </summary>
        private static bool ExcludeVbControlProperty(string sControlType, string sMemberName)
        {
            bool Result = false;
            switch (sControlType)
            {
                case "VB.CheckBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.ComboBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                            case "ListIndex":
                            case "SelLength":
                            case "SelStart":
                            case "SelText":
                            case "TopIndex":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.CommandButton":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "Value":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Data":
                    {
                        switch (sMemberName)
                        {
                            case "Recordset":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.DirListBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "ListIndex":
                            case "Path":
                            case "TopIndex":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.DriveListBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "Drive":
                            case "ListIndex":
                            case "TopIndex":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.FileListBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "filename":
                            case "FileName":
                            case "ListIndex":
                            case "Path":
                            case "Selected":
                            case "TopIndex":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Form":
                    {
                        switch (sMemberName)
                        {
                            case "CurrentX":
                            case "CurrentY":
                            case "Index":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Frame":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.HScrollBar":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Image":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Label":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Line":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.ListBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                            case "ListIndex":
                            case "Selected":
                            case "Text":
                            case "TopIndex":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.OLE":
                    {
                        switch (sMemberName)
                        {
                            case "Action":
                            case "AppIsRunning":
                            case "Container":
                            case "Data":
                            case "DataChanged":
                            case "DataText":
                            case "FileNumber":
                            case "Format":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.OptionButton":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.PictureBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "CurrentX":
                            case "CurrentY":
                            case "DataChanged":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.Shape":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.TextBox":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                            case "DataChanged":
                            case "SelLength":
                            case "SelStart":
                            case "SelText":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.UserControl":
                    {
                        switch (sMemberName)
                        {
                            case "CurrentX":
                            case "CurrentY":
                            case "Index":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.VScrollBar":
                    {
                        switch (sMemberName)
                        {
                            case "Container":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }

                case "VB.VBControlExtender":
                    {
                        switch (sMemberName)
                        {
                            case "Align":
                            case "Cancel":
                            case "DataChanged":
                            case "DataField":
                            case "DataMember":
                            case "Default":
                                {
                                    Result = true;
                                    break;
                                }
                        }

                        break;
                    }
            }

            return Result;
        }

        private IHostParent? RedirectDataMemberType(string sOwner, string sMemberName, IHostParent oType)
        {
            IHostParent? functionReturnValue = oType;
            return functionReturnValue;
        }

        /// <summary>
        /// Wraps the name and type in a HostItem and passes it to the title-keyed add, so
        /// duplicates are dropped the same way.
        /// </summary>
        private static void AddToTyp(SortedList<string, IHostItem> oTyp, string sName, IHostParent oType)
        {
            var oItem = new HostItem(sName, oType);
            AddToTyp(oTyp, oItem);
        }

        /// <summary>
        /// A function is hidden if it is flagged FUNCFLAG_FHIDDEN or FUNCFLAG_FRESTRICTED, or if
        /// its name starts with an underscore; for example, '_Enum' is hidden whatever its flags.
        /// AddFunctionMembers applies this filter only for the WithInherited scope.
        /// </summary>
        private static bool IsHiddenFunction(string sName, FUNCDESC oFuncDesc)
        {
            bool Result = false;
            FUNCFLAGS eFlags = (FUNCFLAGS)oFuncDesc.wFuncFlags;
            if ((eFlags & FUNCFLAGS.FUNCFLAG_FHIDDEN) != 0)
            {
                Result = true;
            }
            else if ((eFlags & FUNCFLAGS.FUNCFLAG_FRESTRICTED) != 0)
            {
                Result = true;
            }
            else if (sName.StartsWith("_", StringComparison.Ordinal))
            {
                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Sets the IsDirect value of a new function entry. Nonbrowsable functions and names that
        /// ExcludeProperty rejects are marked not direct, which keeps them out of
        /// CanDisplayProperty while FindMember can still find them.
        /// </summary>
        private bool IsNamedMember(string sName, FUNCDESC oFuncDesc)
        {
            bool Result = true;
            FUNCFLAGS eFlags = (FUNCFLAGS)oFuncDesc.wFuncFlags;
            if ((eFlags & FUNCFLAGS.FUNCFLAG_FNONBROWSABLE) != 0)
            {
                Result = false;
            }
            else if (ExcludeProperty(msName, sName))
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Tests FUNCFLAG_FDISPLAYBIND. One such function makes AddFunctionMembers set
        /// msbHasDataMembers.
        /// </summary>
        private static bool IsDisplayBound(FUNCDESC oFuncDesc)
        {
            bool Result = false;
            FUNCFLAGS eFlags = (FUNCFLAGS)oFuncDesc.wFuncFlags;
            if ((eFlags & FUNCFLAGS.FUNCFLAG_FDISPLAYBIND) != 0)
            {
                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Per-instance fields and dispinterface properties count as properties. Constants, statics
        /// and any other VARKIND give false.
        /// </summary>
        private static bool IsVariableAProperty(VARDESC oVarDesc)
        {
            bool Result = false;
            switch (oVarDesc.varkind)
            {
                case VARKIND.VAR_CONST:
                    break;
                case VARKIND.VAR_STATIC:
                    break;
                case VARKIND.VAR_PERINSTANCE:
                case VARKIND.VAR_DISPATCH:
                    Result = true;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// wVarFlags is reinterpreted as FUNCFLAGS. The nonbrowsable bit has the same value, 0x400,
        /// in both flag sets, so this test reads VARFLAG_FNONBROWSABLE.
        /// </summary>
        private static bool CanIncludeVariable(VARDESC oVarDesc)
        {
            bool Result = true;
            FUNCFLAGS eFlags = (FUNCFLAGS)oVarDesc.wVarFlags;
            if ((eFlags & FUNCFLAGS.FUNCFLAG_FNONBROWSABLE) != 0)
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Returns the mapped type of the last parameter, which is used when the real result
        /// travels in a trailing out parameter. The ELEMDESC array is addressed by hand: with
        /// cParams 3, the element read starts at lprgelemdescParam plus 2 times the size of
        /// ELEMDESC. With no parameters the result is null.
        /// </summary>
        private IHostParent? GetLastParameterType(ITypeInfo oTypeInfo, FUNCDESC oFuncDesc)
        {
            IHostParent? Result = null;
            if (oFuncDesc.cParams > 0)
            {
                ELEMDESC oElemDesc;
                IntPtr lpElemDesc;
                int nIndex = oFuncDesc.cParams - 1;
                int nSize = Marshal.SizeOf(typeof(ELEMDESC));
                lpElemDesc = new IntPtr(oFuncDesc.lprgelemdescParam.ToInt64() + nSize * nIndex);
                oElemDesc = (ELEMDESC)Marshal.PtrToStructure(lpElemDesc, typeof(ELEMDESC));
                Result = MapTypeDesc(oTypeInfo, oElemDesc.tdesc);
            }

            return Result;
        }

        /// <summary>
        /// For VT_USERDEFINED, the lpValue field holds an HREFTYPE rather than a pointer. Only its
        /// low 31 bits are kept, so 0x80000005 becomes href 5.
        /// </summary>
        private static ITypeInfo? GetUserDefinedTypeInfo(ITypeInfo oTypeInfo, TYPEDESC oTypeDesc)
        {
            int hRef = (int)(oTypeDesc.lpValue.ToInt64() & 0x7FFFFFFFL);
            ITypeInfo? Result = GetRefTypeInfo(oTypeInfo, hRef);
            return Result;
        }

        /// <summary>
        /// Resolves an HREFTYPE against oTypeInfo. A missing-library failure returns null, so
        /// callers can skip that reference. Any other COMException, and any other exception, is
        /// thrown again as an InvalidOperationException that carries the href and the type's name,
        /// plus the hex HRESULT for COM failures. An exception thrown inside the COMException
        /// handler leaves the try statement and is not caught by the general handler after it.
        /// </summary>
        internal static ITypeInfo? GetRefTypeInfo(ITypeInfo oTypeInfo, int hRef)
        {
            ITypeInfo? Result = null;
            string sTypeName = "";
            if (oTypeInfo is not null)
            {
                uint nErrorCode;
                try
                {
                    oTypeInfo.GetRefTypeInfo(hRef, out Result);
                }
                catch (COMException ex)
                {
                    // ErrorCode is a signed int; the cast to uint lets it compare with the
                    // unsigned HRESULT literal.
                    nErrorCode = (uint)ex.ErrorCode;
                    // TYPE_E_CANTLOADLIBRARY
                    if (nErrorCode == 0x80029C4Au)
                    {
                    }
                    else
                    {
                        try
                        {
                            sTypeName = GetDocName(oTypeInfo);
                        }
                        catch
                        {
                        }

                        // Example: an ErrorCode of -2147319765, cast to uint, prints as
                        // '8002802B'.
                        string sErrorCode = nErrorCode.ToString("X", CultureInfo.InvariantCulture);
                        throw new InvalidOperationException(string.Format("{0} with error code {1} calling GetRefTypeInfoFromTypeInfo with href {2} for type info '{3}' due to cause: {4}", new object[] { ex.GetType().FullName, sErrorCode, hRef, sTypeName, ex.Message }));
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        sTypeName = GetDocName(oTypeInfo);
                    }
                    catch
                    {
                    }

                    throw new InvalidOperationException(string.Format("{0} calling GetRefTypeInfoFromTypeInfo with href {1} for type info '{2}' due to cause: {3}", new object[] { ex.GetType().FullName, hRef, sTypeName, ex.Message }));
                }
            }

            return Result;
        }

        /// <summary>
        /// Maps a TYPEDESC to a host type. Arrays and vectors return null. VT_PTR recurses on the
        /// pointed-to TYPEDESC, so a pointer to BSTR maps to String. VT_USERDEFINED resolves the
        /// referenced ITypeInfo and wraps it in a new TypeInfoWrapper, which reads its own
        /// attributes and may resolve a further alias. Scalar VARTYPEs map to host type names
        /// through NewDataType. Unlisted VARTYPEs return null, and callers then skip the member.
        /// </summary>
        private IHostParent? MapTypeDesc(ITypeInfo oTypeInfo, TYPEDESC oTypeDesc)
        {
            IHostParent? Result = null;
            VarEnum eVarType;
            ITypeInfo? oRefTypeInfo = null;
            eVarType = (VarEnum)oTypeDesc.vt;
            // VT_ARRAY and VT_VECTOR are flag bits combined with an element type, so they are
            // tested by mask before the switch on exact values.
            if ((eVarType & VarEnum.VT_ARRAY) != 0 || (eVarType & VarEnum.VT_VECTOR) != 0)
            {
                // Arrays and vectors are not mapped
            }
            else
            {
                switch (eVarType)
                {
                    case VarEnum.VT_DISPATCH:
                    case VarEnum.VT_UNKNOWN:
                        Result = moVBInstance.NewDataType("Object");
                        break;
                    case VarEnum.VT_PTR:
                        var oPointedTypeDesc = (TYPEDESC)Marshal.PtrToStructure(oTypeDesc.lpValue, typeof(TYPEDESC));
                        Result = MapTypeDesc(oTypeInfo, oPointedTypeDesc);
                        break;
                    case VarEnum.VT_USERDEFINED:
                        oRefTypeInfo = GetUserDefinedTypeInfo(oTypeInfo, oTypeDesc);
                        if (oRefTypeInfo is not null)
                        {
                            // Each resolution builds a new wrapper. Wrappers are not cached per
                            // ITypeInfo, so repeated references create separate instances, each
                            // with its own member cache.
                            Result = new TypeInfoWrapper(moRegistry, moVBInstance, oRefTypeInfo);
                        }

                        break;
                    case VarEnum.VT_BOOL:
                        Result = moVBInstance.NewDataType("Boolean");
                        break;
                    case VarEnum.VT_BSTR:
                        Result = moVBInstance.NewDataType("String");
                        break;
                    case VarEnum.VT_R4:
                        Result = moVBInstance.NewDataType("Single");
                        break;
                    case VarEnum.VT_R8:
                        Result = moVBInstance.NewDataType("Double");
                        break;
                    case VarEnum.VT_I1:
                    case VarEnum.VT_UI1:
                        Result = moVBInstance.NewDataType("Byte");
                        break;
                    case VarEnum.VT_I2:
                    case VarEnum.VT_UI2:
                        Result = moVBInstance.NewDataType("Integer");
                        break;
                    case VarEnum.VT_I4:
                        Result = moVBInstance.NewDataType("Long");
                        break;
                    case VarEnum.VT_UI4:
                    case VarEnum.VT_INT:
                    case VarEnum.VT_UINT:
                        Result = moVBInstance.NewDataType("Long");
                        break;
                    case VarEnum.VT_I8:
                    case VarEnum.VT_UI8:
                        Result = moVBInstance.NewDataType("Long");
                        break;
                    case VarEnum.VT_DATE:
                        Result = moVBInstance.NewDataType("Date");
                        break;
                    case VarEnum.VT_DECIMAL:
                        Result = moVBInstance.NewDataType("Currency");
                        break;
                    case VarEnum.VT_CY:
                        Result = moVBInstance.NewDataType("Double");
                        break;
                    case VarEnum.VT_VARIANT:
                        Result = moVBInstance.NewDataType("Variant");
                        break;
                    default:
                        Result = null;
                        break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Reads cFuncs from a fresh attribute copy of the type info passed in, not from the cached
        /// fields, because AddFunctionMembers also passes implemented interfaces here.
        /// </summary>
        private static int GetFunctionCount(ITypeInfo oTypeInfo)
        {
            int Result = 0;
            TYPEATTR typeAttr;
            IntPtr lpTypeAttr = IntPtr.Zero;
            oTypeInfo.GetTypeAttr(out lpTypeAttr);
            if (lpTypeAttr != IntPtr.Zero)
            {
                try
                {
                    typeAttr = (TYPEATTR)Marshal.PtrToStructure(lpTypeAttr, typeof(TYPEATTR));
                    Result = typeAttr.cFuncs;
                }
                finally
                {
                    oTypeInfo.ReleaseTypeAttr(lpTypeAttr);
                    lpTypeAttr = IntPtr.Zero;
                }
            }

            return Result;
        }

        /// <summary>
        /// Reads cVars from the type info passed in, for the same reason as GetFunctionCount.
        /// </summary>
        private static int GetVariableCount(ITypeInfo oTypeInfo)
        {
            int Result = 0;
            TYPEATTR typeAttr;
            IntPtr lpTypeAttr = IntPtr.Zero;
            oTypeInfo.GetTypeAttr(out lpTypeAttr);
            if (lpTypeAttr != IntPtr.Zero)
            {
                try
                {
                    typeAttr = (TYPEATTR)Marshal.PtrToStructure(lpTypeAttr, typeof(TYPEATTR));
                    Result = typeAttr.cVars;
                }
                finally
                {
                    oTypeInfo.ReleaseTypeAttr(lpTypeAttr);
                    lpTypeAttr = IntPtr.Zero;
                }
            }

            return Result;
        }

        /// <summary>
        /// Only class kinds can be visual. Outside the VB host check, a type is visual if it is
        /// flagged as a control, if the registry has a Control subkey under its CLSID, if it is one
        /// of two named form-package types, or, as a last test, if it has an 'hWnd' member, found
        /// case-insensitively. That last test builds the Local member table, so calling this during
        /// a member build depends on GetMembers caching the table before filling it.
        /// </summary>
        public bool IsVisualControl(ControlContext eContext)
        {
            bool Result = false;
            if (mmnType == HostTypeKind.Class)
            {
                if (IsVbHost(ControlContext.Default))
                {
                    Result = IsVbHost(eContext);
                }
                else
                {
                    if ((meTypeFlags & TYPEFLAGS.TYPEFLAG_FCONTROL) != 0)
                    {
                        Result = true;
                    }
                    else if (moRegistry.ExistsSubkey(RegistryHive.ClassesRoot, "CLSID\\{" + msGuid + "}\\Control"))
                    {
                        Result = true;
                    }
                    else if (FullName == "MSForms.Page")
                    {
                        Result = true;
                    }
                    else if (FullName == "MSForms.Control")
                    {
                        Result = true;
                    }
                    else
                    {
                        TypeMember? oMember = FindMember("hWnd");
                        if (oMember is not null)
                        {
                            Result = true;
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Reports non-visual only for a visual control that the host rules mark as such:
        /// 'VB.Timer' under a VB host, and otherwise any type whose meControlType has the Dataful
        /// bit (1024) set. Anything IsVisualControl rejects returns false, not true.
        /// </summary>
        public bool IsNonVisual(ControlContext eContext)
        {
            bool Result = false;
            if (IsVisualControl(eContext))
            {
                Result = false;
                if (IsVbHost(ControlContext.Default))
                {
                    switch (msName)
                    {
                        case "VB.Timer":
                            Result = true;
                            break;
                    }
                }
                else
                {
                    if ((meControlType & TypeOptions.Dataful) != 0)
                    {
                        Result = true;
                    }
                }
            }

            return Result;
        }

        private bool IsVbHost(ControlContext eContext)
        {
            bool Result = false;
            return Result;
        }

        /// <summary>
        /// Passes the raw value through the host's FormatConstantAsBasic before storing it, so the
        /// mocked string values and the type-library variants go through the same formatter.
        /// </summary>
        private void AddConstantValue(List<ConstantItem> aValues, string sName, object sBasicValue)
        {
            object oValue = moVBInstance.FormatConstantAsBasic(sBasicValue);
            var oConstant = new ConstantItem(sName, oValue, true);
            aValues.Add(oConstant);
        }

        /// <summary>
        /// Supplies fixed value lists for the 'Custom.' enum names that this class creates as
        /// name-only wrappers, which have no type library to read. Unknown names add nothing.
        /// Values are given as strings in ascending order from '0'.
        /// </summary>
        private void MockupConstantValues(string sName, List<ConstantItem> aValues)
        {
            switch (sName)
            {
                case "Custom.AlignmentConstants":
                {
                    AddConstantValue(aValues, "Left Justify", "0");
                    AddConstantValue(aValues, "Right Justify", "1");
                    break;
                }

                case "Custom.AppearanceConstants":
                {
                    AddConstantValue(aValues, "Flat", "0");
                    AddConstantValue(aValues, "3D", "1");
                    break;
                }

                case "Custom.BackStyleConstants":
                {
                    AddConstantValue(aValues, "Transparent", "0");
                    AddConstantValue(aValues, "Opaque", "1");
                    break;
                }

                case "Custom.BorderStyleConstants":
                {
                    AddConstantValue(aValues, "None", "0");
                    AddConstantValue(aValues, "Fixed Single", "1");
                    break;
                }

                case "Custom.ClipBehaviorConstants":
                {
                    AddConstantValue(aValues, "None", "0");
                    AddConstantValue(aValues, "Use Region", "1");
                    break;
                }

                case "Custom.HitBehaviorConstants":
                {
                    AddConstantValue(aValues, "None", "0");
                    AddConstantValue(aValues, "Use Region", "1");
                    AddConstantValue(aValues, "Use Paint", "2");
                    break;
                }

                case "Custom.AutoActivateConstants":
                {
                    AddConstantValue(aValues, "Manual", "0");
                    AddConstantValue(aValues, "GetFocus", "1");
                    AddConstantValue(aValues, "DoubleClick", "2");
                    AddConstantValue(aValues, "Automatic", "3");
                    break;
                }

                case "Custom.DisplayTypeConstants":
                {
                    AddConstantValue(aValues, "Content", "0");
                    AddConstantValue(aValues, "Icon", "1");
                    break;
                }

                case "Custom.OleTypeAllowedConstants":
                {
                    AddConstantValue(aValues, "Linked", "0");
                    AddConstantValue(aValues, "Embedded", "1");
                    AddConstantValue(aValues, "Either", "2");
                    break;
                }

                case "Custom.OleDropModeConstants":
                {
                    AddConstantValue(aValues, "None", "0");
                    AddConstantValue(aValues, "Manual", "1");
                    break;
                }

                case "Custom.PaletteModeConstants":
                {
                    AddConstantValue(aValues, "Halftone", "0");
                    AddConstantValue(aValues, "UseZOrder", "1");
                    AddConstantValue(aValues, "Custom", "2");
                    break;
                }

                case "Custom.ScaleModeConstants":
                {
                    AddConstantValue(aValues, "User", "0");
                    AddConstantValue(aValues, "Twip", "1");
                    AddConstantValue(aValues, "Point", "2");
                    AddConstantValue(aValues, "Pixel", "3");
                    AddConstantValue(aValues, "Character", "4");
                    AddConstantValue(aValues, "Inch", "5");
                    AddConstantValue(aValues, "Millimeter", "6");
                    AddConstantValue(aValues, "Centimeter", "7");
                    break;
                }

                case "Custom.SizeModeConstants":
                {
                    AddConstantValue(aValues, "Clip", "0");
                    AddConstantValue(aValues, "Stretch", "1");
                    AddConstantValue(aValues, "AutoSize", "2");
                    AddConstantValue(aValues, "Zoom", "3");
                    break;
                }

                case "Custom.UpdateOptionsConstants":
                {
                    AddConstantValue(aValues, "Automatic", "0");
                    AddConstantValue(aValues, "Frozen", "1");
                    AddConstantValue(aValues, "Manual", "2");
                    break;
                }

                case "Custom.StartUpPositionConstants":
                {
                    AddConstantValue(aValues, "Manual", "0");
                    AddConstantValue(aValues, "CenterOwner", "1");
                    AddConstantValue(aValues, "CenterScreen", "2");
                    AddConstantValue(aValues, "Windows Default", "3");
                    break;
                }
            }
        }

        /// <summary>
        /// Returns an empty list for kinds other than Enum. 'Custom.' enums come from the mocked
        /// table. Other enums read mnMemberCount VARDESCs from the type library, take each
        /// constant's value from the VARIANT that lpvarValue points to, and release each descriptor
        /// in the finally.
        /// </summary>
        public List<ConstantItem> GetEnumValues(ConstantMode sRemoveEnumPrefixes)
        {
            List<ConstantItem> aValues = [];
            if (mmnType == HostTypeKind.Enum)
            {
                if (msName.StartsWith("Custom.", StringComparison.Ordinal))
                {
                    MockupConstantValues(msName, aValues);
                }
                else
                {
                    for (short i = 0, loopTo = mnMemberCount; i < loopTo; i++)
                    {
                        moTypeInfo.GetVarDesc(i, out var pVarDesc);
                        if (pVarDesc != IntPtr.Zero)
                        {
                            try
                            {
                                var oVarDesc = (VARDESC)Marshal.PtrToStructure(pVarDesc, typeof(VARDESC));
                                string sName = GetMemberName(moTypeInfo, oVarDesc.memid);
                                // Prefix removal matches the enum's short name case-insensitively.
                                // With short name 'Shade', a member 'SHADEDark' becomes 'Dark',
                                // and a member 'Dark' stays as it is.
                                if (sRemoveEnumPrefixes == ConstantMode.RemovePrefix)
                                {
                                    if (sName.StartsWith(msShortName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        sName = sName.Substring(msShortName.Length);
                                    }
                                }

                                object sValue = Marshal.GetObjectForNativeVariant(oVarDesc.desc.lpvarValue);
                                AddConstantValue(aValues, sName, sValue);
                            }
                            finally
                            {
                                if (pVarDesc != IntPtr.Zero)
                                {
                                    moTypeInfo.ReleaseVarDesc(pVarDesc);
                                }
                            }
                        }
                    }
                }
            }

            return aValues;
        }

        public bool IsIndexed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new name-only 'Object' class wrapper for any type not named exactly 'Object';
        /// that one type gets null.
        /// </summary>
        public IHostParent? ObjectType
        {
            get
            {
                IHostParent? functionReturnValue = null;
                if ((string.Equals(msName, "Object", StringComparison.Ordinal) == false))
                {
                    functionReturnValue = new TypeInfoWrapper(moVBInstance, "Object", TypeCode.Object, HostTypeKind.Class);
                }

                return functionReturnValue;
            }
        }

        /// <summary>
        /// Looks the member up case-insensitively in the Local table and returns its ReturnType. A
        /// missing member, or one whose type was not mapped, gives null.
        /// </summary>
        public IHostParent? GetMemberType(string sMemberName, string sParameterName)
        {
            IHostParent? functionReturnValue = null;
            TypeMember? oFuncDesc;
            oFuncDesc = FindMember(sMemberName);
            if (oFuncDesc is not null)
            {
                functionReturnValue = oFuncDesc.ReturnType;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Builds the implemented-interface list on first read and returns the same list
        /// afterwards.
        /// </summary>
        private List<ITypeInfo> ImplementingTypes
        {
            get
            {
                if (moImplementingTypes is null)
                {
                    moImplementingTypes = BuildImplementingTypeCache();
                }

                return moImplementingTypes;
            }
        }

        /// <summary>
        /// Function requires Flags to equal Method exactly, so a name that is both a method and a
        /// property accessor does not count. Property requires any of the getter, setter or
        /// ref-setter bits. Other CodeElementKind values return false.
        /// </summary>
        public bool HasMemberKind(string sMemberName, CodeElementKind eMemberType)
        {
            bool functionReturnValue = false;
            TypeMember? oFuncDesc;
            oFuncDesc = FindMember(sMemberName);
            if (oFuncDesc is not null)
            {
                switch (eMemberType)
                {
                    case CodeElementKind.Function:
                        {
                            if (oFuncDesc.Flags == MemberFlags.Method)
                            {
                                functionReturnValue = true;
                            }
                            break;
                        }

                    case CodeElementKind.Property:
                        {
                            switch (oFuncDesc.Flags & (MemberFlags.Getter | MemberFlags.Setter | MemberFlags.SetterRef))
                            {
                                case not MemberFlags.None:
                                    {
                                        functionReturnValue = true;
                                        break;
                                    }
                            }

                            break;
                        }
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Scans the Local table linearly with an ordinal, case-insensitive compare, because the
        /// dictionary keys compare case-sensitively. The Local table keeps hidden and restricted
        /// functions, so FindMember can find members that BuildMemberList leaves out.
        /// </summary>
        internal TypeMember? FindMember(string sMemberName)
        {
            Dictionary<string, TypeMember>? typMembers;
            TypeMember? Result = null;
            typMembers = GetMembers(LookupScope.Local);
            if (typMembers is not null)
            {
                foreach (var oEntry in typMembers.Values)
                {
                    if (string.Compare(oEntry.Name, sMemberName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Result = oEntry;
                        break;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Fills oMembers in a fixed order: functions, then variables, then the synthesized
        /// container members for visual controls. Each source skips names already present, so this
        /// order decides precedence. IsVisualControl runs after the first two steps, so its hWnd
        /// test can see their members.
        /// </summary>
        private void AddMembersToList(ITypeInfo oTypeInfo, string sOwner, Dictionary<string, TypeMember> oMembers, LookupScope eMemberType)
        {
            // Add Functions to the Functions Collection
            AddFunctionMembers(oTypeInfo, sOwner, oMembers, eMemberType);

            ParseDataMembers(oTypeInfo, sOwner, oMembers);
            if (IsVisualControl(ControlContext.Default))
            {
                if (IsVbHost(ControlContext.Default))
                {
                    AddVBControlMembers(sOwner, oMembers);
                }
                else
                {
                    AddMembersInfo(sOwner, oMembers);
                }
            }
        }

        /// <summary>
        /// Only methods and property getters have a result type; setters return null. A VT_VOID
        /// getter, or any member returning VT_HRESULT, takes its type from the last parameter,
        /// which is where COM passes the out value. Other return types map directly. Example: a
        /// getter returning HRESULT whose last parameter is BSTR* gives String through the VT_PTR
        /// step of MapTypeDesc.
        /// </summary>
        private IHostParent? GetFunctionType(ITypeInfo oTypeInfo, FUNCDESC oFuncDesc)
        {
            IHostParent? Result = null;
            VarEnum eVarType;
            INVOKEKIND eKind = oFuncDesc.invkind;
            if (eKind == INVOKEKIND.INVOKE_FUNC || eKind == INVOKEKIND.INVOKE_PROPERTYGET)
            {
                eVarType = (VarEnum)oFuncDesc.elemdescFunc.tdesc.vt;
                switch (eVarType)
                {
                    case VarEnum.VT_VOID:
                        if (oFuncDesc.invkind == INVOKEKIND.INVOKE_PROPERTYGET)
                        {
                            Result = GetLastParameterType(oTypeInfo, oFuncDesc);
                        }

                        break;
                    case VarEnum.VT_HRESULT:
                        // For methods too, an HRESULT return means the result is in the trailing
                        // parameter; with no parameters the type is null.
                        Result = GetLastParameterType(oTypeInfo, oFuncDesc);
                        break;
                    default:
                        Result = MapTypeDesc(oTypeInfo, oFuncDesc.elemdescFunc.tdesc);
                        break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Walks every FUNCDESC and merges accessors that share a name into one TypeMember. The
        /// first descriptor seen creates the entry and fixes its DISPID and IsDirect value; every
        /// descriptor ORs in its access flags; getters set the return type and argument count.
        /// Example: a property with separate get and let descriptors ends with Getter and Setter
        /// set and the getter's type, whichever descriptor came first.
        /// </summary>
        private void AddFunctionMembers(ITypeInfo oTypeInfo, string sOwner, Dictionary<string, TypeMember> oMembers, LookupScope eMemberType)
        {
            TypeMember? oEntry = null;
            IHostParent? oVarType = null;
            FUNCDESC oFuncDesc;
            string sName;
            int nTypeAttrFuncCount = 0;
            IntPtr lpFuncDesc = IntPtr.Zero;
            bool bNamedMember;
            int nCountParameters = 0;
            nTypeAttrFuncCount = GetFunctionCount(oTypeInfo);
            var loopTo = nTypeAttrFuncCount - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                lpFuncDesc = IntPtr.Zero;
                oTypeInfo.GetFuncDesc(i, out lpFuncDesc);
                if (lpFuncDesc != IntPtr.Zero)
                {
                    try
                    {
                        oFuncDesc = (FUNCDESC)Marshal.PtrToStructure(lpFuncDesc, typeof(FUNCDESC));
                        sName = GetMemberName(oTypeInfo, oFuncDesc.memid);
                        if ((string.IsNullOrEmpty(sName) == false))
                        {
                            // The Local scope keeps hidden, restricted and underscore-named
                            // functions; only WithInherited filters them out.
                            if (eMemberType == LookupScope.Local || (IsHiddenFunction(sName, oFuncDesc) == false))
                            {
                                nCountParameters = oFuncDesc.cParams;
                                oVarType = GetFunctionType(oTypeInfo, oFuncDesc);

                                // Test "redirect" methods
                                if (oVarType is not null)
                                {
                                    oVarType = RedirectDataMemberType(sOwner, sName, oVarType);
                                }
                                // Look for a previous version of this
                                oEntry = oMembers.ContainsKey(sName) ? oMembers[sName] : null;
                                if (oEntry is null)
                                {
                                    // To save time we're keeping a hashtable of all the previously
                                    // referenced Functions, Sub's Properties and their return value
                                    bNamedMember = IsNamedMember(sName, oFuncDesc);
                                    oEntry = new TypeMember(sName, oFuncDesc.memid, oVarType, bNamedMember);

                                    oMembers.Add(sName, oEntry);
                                    // Only the descriptor that creates the entry is checked for
                                    // display binding.
                                    if (IsDisplayBound(oFuncDesc))
                                    {
                                        msbHasDataMembers = true;
                                    }
                                }

                                AddMemberType(oEntry, oFuncDesc.invkind);
                                switch (oFuncDesc.invkind)
                                {
                                    case INVOKEKIND.INVOKE_PROPERTYGET:
                                    {
                                        oEntry.ReturnType = oVarType;

                                        // dispinterface / dual interfaces implement the default
                                        // name by not providing a parameter count
                                        if (oFuncDesc.funckind != FUNCKIND.FUNC_DISPATCH)
                                        {
                                            // Remove one to account for the default parameter
                                            nCountParameters -= 1;
                                        }

                                        // Example: a vtable getter with one [out, retval]
                                        // parameter has cParams 1 and ends with ArgCount 0; a
                                        // dispatch getter reports 0 parameters and keeps ArgCount
                                        // 0.
                                        oEntry.ArgCount = nCountParameters;
                                        break;
                                    }

                                    case INVOKEKIND.INVOKE_FUNC:
                                    {
                                        oEntry.ArgCount = nCountParameters;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        oTypeInfo.ReleaseFuncDesc(lpFuncDesc);
                        lpFuncDesc = IntPtr.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the INVOKEKIND into MemberFlags and ORs them into the entry, so flags build up
        /// across descriptors. Under the VB host check, a getter whose property ExcludeVbProperty
        /// names gets all three access bits.
        /// </summary>
        private void AddMemberType(TypeMember oData, INVOKEKIND eKind)
        {
            MemberFlags eTypeFlags = MemberFlags.None;
            switch (eKind)
            {
                case INVOKEKIND.INVOKE_FUNC:
                    {
                        eTypeFlags = MemberFlags.Method;
                        break;
                    }

                case INVOKEKIND.INVOKE_PROPERTYGET:
                    {
                        eTypeFlags = MemberFlags.Getter;
                        if (IsVbHost(ControlContext.Default))
                        {
                            if (ExcludeVbProperty(msName, oData.Name))
                            {
                                eTypeFlags = MemberFlags.Getter | MemberFlags.Setter | MemberFlags.SetterRef;
                            }
                        }

                        break;
                    }

                case INVOKEKIND.INVOKE_PROPERTYPUT:
                    {
                        eTypeFlags = MemberFlags.Setter;
                        break;
                    }

                case INVOKEKIND.INVOKE_PROPERTYPUTREF:
                    {
                        eTypeFlags = MemberFlags.SetterRef;
                        break;
                    }

                case INVOKEKIND.INVOKE_FUNC | INVOKEKIND.INVOKE_PROPERTYGET:
                    {
                        break;
                    }
            }

            oData.Flags |= eTypeFlags;
        }

        /// <summary>
        /// Finds the name of member id 0, then looks that name up again through FindMember. Returns
        /// null if the type has no such member, if the name is not in the Local table, or if its
        /// return type was not mapped. The HostEntry carries the member's ArgCount.
        /// </summary>
        public IDefaultMember? DefaultMemberInfo
        {
            get
            {
                string sName;
                HostEntry? functionReturnValue = null;
                // Member id 0 is the default member
                sName = GetMemberName(moTypeInfo, 0);
                if ((string.IsNullOrEmpty(sName) == false))
                {
                    IHostParent? oVarType;
                    HostEntryKind oMember;
                    TypeMember? oData = FindMember(sName);
                    if (oData is not null)
                    {
                        oVarType = oData.ReturnType;
                        if (oVarType is not null)
                        {
                            oMember = new HostEntryKind(oVarType);
                            functionReturnValue = new HostEntry(sName, oMember, oData.ArgCount);
                        }
                    }
                }

                return functionReturnValue;
            }
        }

        /// <summary>
        /// One named member merged from one or more descriptors. It holds the name, the DISPID (-1
        /// for synthesized entries), the return type, the access flags, the argument count, and
        /// whether it is direct, which CanDisplayProperty requires.
        /// </summary>
        [DebuggerDisplay("Name = {Name}")]
        internal class TypeMember
        {
            private readonly string msMemberName;

            private readonly int mnDispId;

            private IHostParent? moReturnType;

            private MemberFlags meFlags;

            private readonly bool mbIsDirect;

            private int mnArgCount = 0;

            internal TypeMember(string sName, int nDispId, IHostParent? oReturnType, bool bIsDirect)
            {
                msMemberName = sName;
                mnDispId = nDispId;
                moReturnType = oReturnType;
                mbIsDirect = bIsDirect;
                meFlags = MemberFlags.None;
            }

            internal string Name
            {
                get
                {
                    return msMemberName;
                }
            }

            internal int DispId
            {
                get
                {
                    return mnDispId;
                }
            }

            internal IHostParent? ReturnType
            {
                get
                {
                    return moReturnType;
                }
                set
                {
                    moReturnType = value;
                }
            }

            internal int ArgCount
            {
                get
                {
                    return mnArgCount;
                }
                set
                {
                    mnArgCount = value;
                }
            }

            internal bool IsDirect
            {
                get
                {
                    return mbIsDirect;
                }
            }

            internal MemberFlags Flags
            {
                get
                {
                    return meFlags;
                }
                set
                {
                    meFlags = value;
                }
            }
        }

        /// <summary>
        /// AddMemberType ORs these bit values together, so Getter plus Setter is 12, and the full
        /// read-write set given to variables and synthesized members is 28.
        /// </summary>
        [Flags]
        internal enum MemberFlags : int
        {
            None = 0,
            Hidden = 1,
            Method = 2,
            Getter = 4,
            Setter = 8,
            SetterRef = 16,
        }

        /// <summary>
        /// Flags read from the registry as an int and cast to this type. AddActiveXControlMembers
        /// tests Alignable, HasTabIndex and NoTabStop, and IsNonVisual tests Dataful.
        /// </summary>
        [Flags]
        private enum TypeOptions : int
        {
            None = 0,
            Resizable = 1,
            Windowed = 2,
            Scrollable = 4,
            Sized = 8,
            Bordered = 16,
            Enabled = 32,
            Focusable = 64,
            Clipped = 128,
            Sheet = 256,
            Themed = 512,
            Dataful = 1024,
            Printable = 2048,
            Layered = 4096,
            HasTabIndex = 8192,
            NoTabStop = 16384,
            Alignable = 32768,
            Anchored = 65536,
            Docked = 131072,
            Transparent = 262144,
            Lockable = 524288,
            Persistent = 1048576,
            Serializable = 2097152,
        }

        /// <summary>
        /// Local keeps hidden and restricted functions and is the table FindMember searches;
        /// WithInherited drops them and feeds BuildMemberList. Both are built from the same sources
        /// and cached separately.
        /// </summary>
        internal enum LookupScope : int
        {
            Local = 0,
            WithInherited = 1,
        }
    }
}
