/*
 * Wraps a .NET assembly as an AssemblyReference2 that can list its types and turn type names into
 * ComponentTypeInfo elements for the PackageHost. The wrapped assembly is either already loaded or
 * known only by its AssemblyName. In the second case InnerObjectAssembly loads it the first time
 * types or a location are needed, so adapters built during directory discovery stay cheap until
 * used. Type lookup first asks the host whether reflection may be used. It then tries a plain or
 * generic reflection lookup, and finally a nested-type search that resolves the parent and walks
 * its base classes. Static helpers collect candidate folders from the runtime directory and
 * registry keys, filter folders and file names, and build name-only adapters for each remaining
 * .dll or .exe. Failures the host does not classify as fatal are reported or swallowed, so one
 * unreadable file or assembly does not stop a scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Identity is by display text: two adapters with the same short name and version compare
    /// equal, whether built from a loaded Assembly or from an AssemblyName.
    /// </summary>
    internal class AssemblyAdapter : AssemblyReference2
    {
        #region Fields

        /// <summary>
        /// Host supplying error reporting, the framework version and the reflection policy; it is
        /// also handed to every ComponentTypeInfo this adapter creates.
        /// </summary>
        private readonly PackageHost _context;

        // Can be null
        private System.Reflection.Assembly _innerObjectAssembly;

        // Non null
        private readonly AssemblyName _innerObjectAssemblyName;

        #endregion

        #region Constructor

        /// <summary>
        /// Wraps an already loaded assembly, so InnerObjectAssembly never has to load it; the name
        /// is taken from the assembly at once, so a null assembly throws a NullReferenceException
        /// here.
        /// </summary>
        public AssemblyAdapter(PackageHost context, System.Reflection.Assembly assembly)
        {
            _context = context;
            _innerObjectAssembly = assembly;
            _innerObjectAssemblyName = assembly.GetName();
        }

        /// <summary>
        /// Name-only form used by DiscoverAssemblies; the assembly field stays null until
        /// InnerObjectAssembly first loads it from the full name.
        /// </summary>
        public AssemblyAdapter(PackageHost context, AssemblyName assemblyName)
        {
            _context = context;
            _innerObjectAssemblyName = assemblyName;
        }

        #endregion

        #region Methods

        #region Base class methods (override)

        public override string ToString()
        {
            string s;

            s = _innerObjectAssemblyName.Name + " (" + _innerObjectAssemblyName.Version + ")";
            return s;
        }

        /// <summary>
        /// Accepts any AssemblyReference2, not only AssemblyAdapter; null and objects of other
        /// types give false through the failed as-cast.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssemblyReference2 assemblyBase;
            bool b = false;

            assemblyBase = obj as AssemblyReference2;
            if (assemblyBase != null)
            {
                // Only the display text is compared, so culture and public key token take no part:
                // two assemblies with the same short name and version but different signing count
                // as equal.
                if (assemblyBase.ToString() == ToString())
                {
                    b = true;
                }
            }

            return b;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Returns null when the assembly cannot be loaded, when the host declines reflection for
        /// this name, or when no plain, generic or nested match exists; otherwise the found Type is
        /// wrapped for the host.
        /// </summary>
        public ElementBase GetTypeReference(string className)
        {
            ElementBase result = null;
            Type type = null;

            type = FindType(className);
            if (type != null)
            {
                result = new ComponentTypeInfo(_context, type);
            }

            return result;
        }

        /// <summary>
        /// Reads the assembly's types in the requested scope. It returns null for a null assembly,
        /// for a scope value outside the two handled cases, or when reading fails with an exception
        /// the host does not treat as fatal.
        /// </summary>
        private Type[] GetTypes(System.Reflection.Assembly assembly, TypeScope memberListType, ErrorMode errorReportingType)
        {
            Type[] result = null;

            if (assembly != null)
            {
                try
                {
                    switch (memberListType)
                    {
                        case TypeScope.Exported:
                            // GetExportedTypes returns only the types visible outside the
                            // assembly: public top-level types and public types nested in public
                            // types.
                            result = assembly.GetExportedTypes();
                            break;
                        case TypeScope.All:
                            // GetTypes also returns internal and private types. If any single type
                            // fails to load it throws ReflectionTypeLoadException, which lands in
                            // the catch below and leaves the whole result null rather than
                            // partial.
                            result = assembly.GetTypes();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions the host classes as fatal are rethrown with their original stack;
                    // all others end here and the method returns null.
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    else
                    {
                        // ReportErrors passes the exception to the host; IgnoreErrors, and any
                        // other mode value, drops it silently.
                        switch (errorReportingType)
                        {
                            case ErrorMode.ReportErrors:
                                _context.HandleException(ex, "");
                                break;
                            case ErrorMode.IgnoreErrors:
                                // Do nothing
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a new list that is never null. It is empty when the assembly cannot be loaded or
        /// its types cannot be read; with ReportErrors the read failure is also passed to the host.
        /// </summary>
        public List<ElementBase> GetAllTypeReferences(TypeScope memberListType, ErrorMode errorReportingType)
        {
            List<ElementBase> classes = new List<ElementBase>();
            Type[] types = null;

            ComponentTypeInfo mzReflectionClass;

            // Going through the property rather than the field makes a name-only adapter load its
            // assembly at this point.
            System.Reflection.Assembly assembly = InnerObjectAssembly;
            if (assembly != null)
            {
                types = GetTypes(assembly, memberListType, errorReportingType);
                if (types != null)
                {
                    // A new ComponentTypeInfo is created for each Type on every call; nothing is
                    // cached between calls.
                    foreach (Type type in types)
                    {
                        mzReflectionClass = new ComponentTypeInfo(_context, type);
                        classes.Add(mzReflectionClass);
                    }
                }
            }

            return classes;
        }

        public string AssemblyFullName
        {
            // Comes from the stored AssemblyName, so it is available without loading the assembly.
            get { return _innerObjectAssemblyName.FullName; }
        }

        public string ShortName
        {
            get { return _innerObjectAssemblyName.Name; }
        }

        public string VersionText
        {
            // Requires the stored name to carry a version; a null Version would throw a
            // NullReferenceException here.
            get { return _innerObjectAssemblyName.Version.ToString(); }
        }

        /// <summary>
        /// Loads the assembly if needed and returns an empty string when it cannot be loaded.
        /// Assembly.Location is itself empty for assemblies loaded from a byte array.
        /// </summary>
        public string Location
        {
            get
            {
                System.Reflection.Assembly assembly;
                string s = "";

                assembly = InnerObjectAssembly;
                if (assembly != null)
                {
                    s = assembly.Location;
                }

                return s;
            }
        }

        /// <summary>
        /// Loads lazily and caches the result. A missing file or other non-fatal failure leaves the
        /// field null, so every later read tries the load again instead of remembering the failure.
        /// </summary>
        private System.Reflection.Assembly InnerObjectAssembly
        {
            get
            {
                if (_innerObjectAssembly == null)
                {
                    try
                    {
                        // Loading by full display name goes through normal assembly binding, not
                        // through the path the name was discovered at.
                        _innerObjectAssembly = System.Reflection.Assembly.Load(_innerObjectAssemblyName.FullName);
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Fatal exceptions rethrow; any other failure falls through and null is
                        // returned, the same as for a missing file.
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return _innerObjectAssembly;
            }
        }

        #region Get Type

        // Returns null when not found
        internal Type FindType(string typeName)
        {
            // Searches only the loaded assembly, and only when the host allows reflection for the
            // assembly's short name and this type name.
            Type result = null;
            System.Reflection.Assembly assembly;

            assembly = InnerObjectAssembly;
            // A name-only adapter whose assembly cannot be loaded yields null here without
            // consulting the host.
            if (assembly != null)
            {
                string assemblyName = assembly.GetName().Name;    // Can be different from _innerObjectAssemblyName.Name

                // When the host refuses reflection for this pair, null is returned even if the
                // type exists in the assembly.
                if (_context.MustUseReflectionToFindType(assemblyName, typeName))
                {
                    // Find by reflection
                    result = GetType(assembly, typeName);
                    // FindType and UnderlyingGetType call each other: the nested search resolves
                    // its parent name through FindType, so the same split is applied again at each
                    // level of nesting.
                    if (result == null)
                    {
                        // Not found by reflection: try as a nested type
                        result = UnderlyingGetType(typeName);
                    }
                }
            }

            return result;
        }

        // Also searches the nested type in the base classes
        private Type UnderlyingGetType(string typeName)
        {
            Type result = null;
            string parentTypeName = null;
            string nestedTypeName = null;
            Type parentType;

            // The parent name is the result of StringHelper.Left with a dot separator; when that
            // is null or empty, no nested search is attempted.
            parentTypeName = StringHelper.Left(typeName, ".", SplitMode.Default, TrimMode.None);
            if (!string.IsNullOrEmpty(parentTypeName))
            {
                // Resolving the parent through FindType rather than assembly.GetType lets the
                // parent itself be generic or nested, and applies the host's reflection check to
                // it again.
                parentType = FindType(parentTypeName);
                if (parentType != null)
                {
                    // The nested name is the text StringHelper.GetTextAfter gives for the same
                    // separator; it is passed to GetNestedType unchanged.
                    nestedTypeName = StringHelper.GetTextAfter(typeName, ".", SplitMode.Default, TrimMode.None);
                    while (true)
                    {
                        // Public and NonPublic together make internal, private and protected
                        // nested types visible as well as public ones.
                        result = parentType.GetNestedType(nestedTypeName, BindingFlags.Public | BindingFlags.NonPublic);

                        if (result != null)
                        {
                            break;
                        }
                        else
                        {
                            // GetNestedType only looks at nested types declared by the type it is
                            // called on, so inherited nested types are reached by moving to
                            // BaseType explicitly.
                            parentType = parentType.BaseType;

                            if (parentType == null)
                            {
                                // The chain ends after System.Object, or at once for interfaces,
                                // whose BaseType is null; result is then still null.
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses between a plain lookup and a generic search. If the name contains both C#
        /// name-part markers, or failing that both Visual Basic markers, it is treated as generic.
        /// The text between the markers is removed by StringHelper.ReplaceBetween, and the stripped
        /// name is matched against exported generic types.
        /// </summary>
        private Type GetType(System.Reflection.Assembly assembly, string partialTypeName)
        {
            Type result = null;
            TypeNameKind memberTypeName = TypeNameKind.TypeName;
            string nameWithoutGenericity = null;

            // Generic type ?
            memberTypeName = TypeNameKind.TypeName;
            // The C# marker pair is checked first; the Visual Basic pair is only tried when the C#
            // pair is not both present.
            string startPart1 = KnownMarkers.ReflectionNamePartStart(AssemblyOrigin.CSharp);
            string endPart2 = KnownMarkers.ReflectionNamePartEnd(AssemblyOrigin.CSharp);
            // Both markers must occur; a name containing only one of them is looked up as a plain
            // name.
            if (partialTypeName.Contains(startPart1) && partialTypeName.Contains(endPart2))
            {
                memberTypeName = TypeNameKind.GenericTypeName;
                nameWithoutGenericity = StringHelper.ReplaceBetween(partialTypeName, startPart1, endPart2, "");
            }
            else
            {
                startPart1 = KnownMarkers.ReflectionNamePartStart(AssemblyOrigin.VisualBasic);
                endPart2 = KnownMarkers.ReflectionNamePartEnd(AssemblyOrigin.VisualBasic);
                if (partialTypeName.Contains(startPart1) && partialTypeName.Contains(endPart2))
                {
                    memberTypeName = TypeNameKind.GenericTypeName;
                    nameWithoutGenericity = StringHelper.ReplaceBetween(partialTypeName, startPart1, endPart2, "");
                }
            }

            // Exactly one path runs, chosen by the flag set above; the generic path never falls
            // back to the plain lookup.
            switch (memberTypeName)
            {
                case TypeNameKind.TypeName:
                    // throwOnError is false and ignoreCase is true, so a miss yields null instead
                    // of an exception, and a name differing only in letter case still matches.
                    result = assembly.GetType(partialTypeName, false, true);
                    break;
                case TypeNameKind.GenericTypeName:
                    // Errors while reading exported types are ignored on this path, so an
                    // unreadable assembly simply gives null.
                    result = GetGenericTypeInNonGenericAssembly(assembly, nameWithoutGenericity, ErrorMode.IgnoreErrors);
                    break;
            }

            return result;
        }

        // Returns a type
        private Type GetGenericTypeInNonGenericAssembly(System.Reflection.Assembly assembly, string nameWithoutGenericity, ErrorMode errorReportingType)
        {
            string typeName = null;
            Type[] types = null;
            Type result = null;

            if (!string.IsNullOrEmpty(nameWithoutGenericity))
            {
                // Only exported types are searched, so internal generic types are never found by
                // this path.
                types = GetTypes(assembly, TypeScope.Exported, errorReportingType);
                if (types != null)
                {
                    foreach (Type type in types)
                    {
                        // Non-generic types are skipped even when their name starts with the same
                        // text.
                        if (type.IsGenericType)
                        {
                            typeName = type.FullName;
                            // Appending the backtick stops a prefix from matching a longer name:
                            // MyLib.Pair does not match MyLib.PairList`1, but does match
                            // MyLib.Pair`2.
                            if (typeName.StartsWith(nameWithoutGenericity + "`", StringComparison.OrdinalIgnoreCase))
                            {
                                result = type;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Reports whether the assembly carries an attribute whose ToString text equals
        /// attributeName exactly. For attribute classes that do not override ToString, that text is
        /// the attribute's full type name, such as "System.CLSCompliantAttribute". A null assembly,
        /// no attributes, or any exception while reading them all give false.
        /// </summary>
        public static bool HasAttribute(System.Reflection.Assembly assembly, string attributeName)
        {
            bool result = false;
            object[] attributes = null;

            if (assembly != null)
            {
                try
                {
                    // The inherit argument is ignored for assemblies, so false makes no difference
                    // to what is returned.
                    attributes = assembly.GetCustomAttributes(false);
                    if (attributes != null)
                    {
                        if (attributes.Length != 0)
                        {
                            foreach (Attribute attribute in attributes)
                            {
                                // The comparison is ordinal and case-sensitive, and it stops at
                                // the first match.
                                if (attribute.ToString() == attributeName)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // To avoid stop
                }
            }

            return result;
        }

        /// <summary>
        /// Scans each directory from GetOptimizedDirectories and returns a name-only adapter for
        /// every .dll or .exe that survives the directory check and the first exclusion list. Under
        /// ScanFilter.Filtered a file must also survive the second list. Only metadata is read, so
        /// no assembly is loaded. Directories listed more than once are scanned more than once, so
        /// the result can hold equal entries. Per-file failures are reported or skipped without
        /// ending the scan.
        /// </summary>
        internal static List<AssemblyReference2> DiscoverAssemblies(PackageHost context, ScanFilter aversionFilter)
        {
            List<AssemblyReference2> result = new List<AssemblyReference2>();
            List<string> directoryNames = null;
            string lowerCasePath = null;
            AssemblyName assemblyName = null;
            bool mustAdd = false;
            AssemblyReference2 localAssemblyBase = null;

            // The returned list is never null in the shown code; the null check only guards the
            // loop.
            directoryNames = GetOptimizedDirectories(context);
            if (directoryNames != null)
            {
                // Read once, so each directory is judged against the same framework version.
                FrameworkVersion frameworkVersion = context.FrameworkVersion;

                string[] assemblyPaths;
                foreach (string directoryName in directoryNames)
                {
                    // Directories failing HasValidContent are skipped before their path is checked
                    // or their files are listed.
                    if (DirectoryScanner.HasValidContent(directoryName))
                    {
                        // Path-fragment exclusions and version checks apply to the directory as a
                        // whole, so every file in it is skipped together.
                        if (IsSupportedAssemblyPath(frameworkVersion, directoryName))
                        {
                            // Every file is listed, and the extension test below keeps .dll and
                            // .exe regardless of letter case.
                            assemblyPaths = DirectoryScanner.GetFiles(directoryName, "*.*");

                            foreach (string assemblyPath in assemblyPaths)
                            {
                                if ((assemblyPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                                || (assemblyPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
                                {
                                    try
                                    {
                                        // Both name lists are lower case and matched exactly, so
                                        // the path is lowered first. Without this, "CLR.DLL" would
                                        // pass the exclusion test.
                                        lowerCasePath = StringHelper.ToLowerInvariant(assemblyPath);
                                        mustAdd = false;
                                        // The first list applies under every filter; a file named
                                        // there is never added.
                                        if (IsValidCandidateNameForAll(lowerCasePath))
                                        {
                                            // Filtered also requires the second list to let the
                                            // file through, All needs only the first, and any
                                            // other filter value leaves mustAdd false, so nothing
                                            // is added.
                                            switch (aversionFilter)
                                            {
                                                case ScanFilter.Filtered:
                                                    if (IsValidCandidateNameForFilter(lowerCasePath))
                                                    {
                                                        mustAdd = true;
                                                    }
                                                    break;
                                                case ScanFilter.All:
                                                    mustAdd = true;
                                                    break;
                                            }

                                            if (mustAdd)
                                            {
                                                // Reads name, version, culture and public key token
                                                // from the file's manifest; native DLLs throw
                                                // BadImageFormatException and are skipped in the
                                                // catch below.
                                                assemblyName = AssemblyName.GetAssemblyName(assemblyPath);
                                                if (assemblyName != null)
                                                {
                                                    // Built from the name only; the assembly is loaded
                                                    // later, by full name, the first time types are
                                                    // requested.
                                                    localAssemblyBase = new AssemblyAdapter(context, assemblyName);
                                                    result.Add(localAssemblyBase);
                                                }
                                            }
                                        }
                                    }
                                    catch (BadImageFormatException)
                                    {
                                        // Not a .Net assembly
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any other failure, such as a file that cannot be read,
                                        // is passed to the host, and the loop continues with the
                                        // next file.
                                        context.HandleException(ex, "");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false for directories whose path contains, ignoring case, one of several fixed
        /// fragments, and for versioned framework folders newer than the target. v3.0 and v3.5
        /// folders are rejected for Net20, and v4.0 folders for Net20 and Net35. Conditions are
        /// tested in order and only the first matching fragment decides. For example, a
        /// Framework\v3.5 path with Net35 falls through the switch and stays true.
        /// </summary>
        internal static bool IsSupportedAssemblyPath(FrameworkVersion frameworkVersion, string assemblyPath)
        {
            bool result = true;

            if (assemblyPath.IndexOf(@"MICROSOFT.NET\ADOMD.NET", StringComparison.OrdinalIgnoreCase) != -1)
            {
                result = false;
            }
            else if (assemblyPath.IndexOf("SQL SERVER", StringComparison.OrdinalIgnoreCase) != -1)
            {
                result = false;
            }
            else if (assemblyPath.IndexOf(@"Framework\v3.0", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Only Net20 is rejected here; every other version value keeps the default true.
                switch (frameworkVersion)
                {
                    case FrameworkVersion.Net20:
                        result = false;
                        break;
                }
            }
            else if (assemblyPath.IndexOf(@"Framework\v3.5", StringComparison.OrdinalIgnoreCase) != -1)
            {
                switch (frameworkVersion)
                {
                    case FrameworkVersion.Net20:
                        result = false;
                        break;
                }
            }
            else if (assemblyPath.IndexOf(@"Framework\v4.0", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Net20 and Net35 share one case, so both reject v4.0 folders; Net40 and later
                // accept them.
                switch (frameworkVersion)
                {
                    case FrameworkVersion.Net20:
                    case FrameworkVersion.Net35:
                        result = false;
                        break;
                }
            }
            else if (assemblyPath.IndexOf(@"Microsoft Visual Studio 11.0\Blend", StringComparison.OrdinalIgnoreCase) != -1)
            {
                result = false;
            }
            else if (assemblyPath.IndexOf(@"Microsoft SDKs\Microsoft Sync Framework\v1.0\Runtime\x86", StringComparison.OrdinalIgnoreCase) != -1)
            {
                result = false;
            }
            else if (assemblyPath.IndexOf(@"Microsoft Shared\VSTO", StringComparison.OrdinalIgnoreCase) != -1)
            {
                result = false;
            }

            return result;
        }

        // assemblyPath must be lower case
        private static bool IsValidCandidateNameForAll(string assemblyPath)
        {
            bool result = true;

            // Only the file name takes part in the match; the directory is dropped first, so
            // folder names cannot trigger a rejection.
            assemblyPath = PathHelper.GetFileName(assemblyPath);
            switch (assemblyPath)
            {
                case "_sfsweeper.dll":
                case "alink.dll":
                case "adonetdiag.dll":
                case "aspnet_filter.dll":
                case "aspnet_isapi.dll":
                case "aspnet_perf.dll":
                case "aspnet_rc.dll":
                case "c_g18030.dll":
                case "clr.dll":
                case "clrcompression.dll":
                case "clretwrc.dll":
                case "clrjit.dll":
                case "corperfmonext.dll":
                case "cscomp.dll":
                case "culture.dll":
                case "dfdll.dll":
                case "diasymreader.dll":
                case "eventlogmessages.dll":
                case "filetracker.dll":
                case "fusion.dll":
                case "installutillib.dll":
                case "microsoft.witdatastore.dll":
                case "mmcaspext.dll":
                case "msbldver.dll":
                case "mscordacwks.dll":
                case "mscordbc.dll":
                case "mscordbi.dll":
                case "mscoreei.dll":
                case "mscoreeis.dll":
                case "mscorie.dll":
                case "mscorjit.dll":
                case "mscorld.dll":
                case "mscormmc.dll":
                case "mscorpe.dll":
                case "mscorpehost.dll":
                case "mscorrc.dll":
                case "mscorsec.dll":
                case "mscorsecimpl.dll":
                case "mscorsn.dll":
                case "mscorsvc.dll":
                case "mscorsvr.dll":
                case "mscortim.dll":
                case "mscorwks.dll":
                case "msvcp70.dll":
                case "msvcr70.dll":
                case "msvcr70d.dll":
                case "msvcr71.dll":
                case "msvcr71d.dll":
                case "mtxoci8.dll":
                case "netfxcfg.dll":
                case "netfxcfgprov.dll":
                case "nlssorting.dll":
                case "normalization.dll":
                case "perfcounter.dll":
                case "peverify.dll":
                case "sbscmp20_mscorlib.dll":
                case "sbsnclperf.dll":
                case "servicemodelevents.dll":
                case "servicemodelinstallrc.dll":
                case "servicemodelperformancecounters.dll":
                case "servicemodelregui.dll":
                case "servicemonikersupport.dll":
                case "shfusion.dll":
                case "shfusres.dll":
                case "sos.dll":
                case "system.enterpriseservices.thunk.dll":
                case "system.enterpriseservices.wrapper.dll":
                case "tlbref.dll":
                case "vjsc.dll":        // Visual J# compiler
                case "vjsnativ.dll":    // Visual J# native library
                case "vsavb7rt.dll":
                case "webengine.dll":   // ASP.NET ISAPI
                case "webengine4.dll":
                case "wminet_utils.dll":
                case "workflowservicehostperformancecounters.dll":
                    result = false;
                    break;
            }

            return result;
        }

        // assemblyPath must be lower case
        private static bool IsValidCandidateNameForFilter(string assemblyPath)
        {
            bool result = true;

            // The directory part is removed first, so only the file name is compared.
            assemblyPath = PathHelper.GetFileName(assemblyPath);
            switch (assemblyPath)
            {
                case "crystaldecisions.data.adodotnetinterop.dll":
                case "crystaldecisions.vsdesigner.dll":
                case "dao.dll":
                case "envdte100.dll":
                case "envdte80.dll":
                case "envdte90.dll":
                case "envdte90a.dll":
                case "fsharp.core.dll":
                case "fsharp.data.typeproviders.dll":
                case "interop.uiautomationclient.dll":
                case "ipdmctrl.dll":
                case "microsoft.build.cpptasks.common.v110.dll":
                case "microsoft.build.cpptasks.itanium.dll":
                case "microsoft.build.cpptasks.win32.dll":
                case "microsoft.build.cpptasks.x64.dll":
                case "microsoft.data.edm.dll":
                case "microsoft.data.entity.design.extensibility.dll":
                case "microsoft.data.odata.dll":
                case "microsoft.data.schema.dll":
                case "microsoft.data.schema.scriptdom.dll":
                case "microsoft.data.schema.scriptdom.sql.dll":
                case "microsoft.data.schema.sql.dll":
                case "microsoft.data.schema.tasks.dll":
                case "microsoft.data.schema.tasks.sql.dll":
                case "microsoft.data.schema.tools.dll":
                case "microsoft.data.schema.tools.sql.dll":
                case "microsoft.data.schema.utilities.dll":
                case "microsoft.data.services.dll":
                case "microsoft.data.services.client.dll":
                case "microsoft.data.services.design.dll":
                case "microsoft.internal.tasks.dataflow.dll":
                case "microsoft.msxml.dll": // Microsoft Core XML Services
                case "microsoft.office.infopath.permission.dll":
                case "microsoft.office.interop.access.dll":
                case "microsoft.office.interop.access.dao.dll":
                case "microsoft.office.interop.excel.dll":
                case "microsoft.office.interop.frontpage.dll":
                case "microsoft.office.interop.frontpageeditor.dll":
                case "microsoft.office.interop.graph.dll":
                case "microsoft.office.interop.infopath.dll":
                case "microsoft.office.interop.infopath.semitrust.dll":
                case "microsoft.office.interop.infopath.xml.dll":
                case "microsoft.office.interop.msproject.dll":
                case "microsoft.office.interop.onenote.dll":
                case "microsoft.office.interop.outlook.dll":
                case "microsoft.office.interop.outlookviewctl.dll":
                case "microsoft.office.interop.owc11.dll":
                case "microsoft.office.interop.powerpoint.dll":
                case "microsoft.office.interop.publisher.dll":
                case "microsoft.office.interop.sharepointdesigner.dll":
                case "microsoft.office.interop.sharepointdesignerpage.dll":
                case "microsoft.office.interop.smarttag.dll":
                case "microsoft.office.interop.visio.dll":
                case "microsoft.office.interop.visio.saveasweb.dll":
                case "microsoft.office.interop.visocx.dll":
                case "microsoft.office.interop.word.dll":
                case "microsoft.office.tools.dll":
                case "microsoft.office.tools.common.v4.0.utilities.dll":
                case "microsoft.office.tools.common2007.dll":
                case "microsoft.office.tools.excel.v4.0.utilities.dll":
                case "microsoft.office.tools.outlook.v4.0.utilities.dll":
                case "microsoft.office.tools.v4.0.framework.dll":
                case "microsoft.office.tools.v9.0.dll":
                case "microsoft.office.tools.word.v4.0.utilities.dll":
                case "microsoft.qualitytools.testing.fakes.dll":
                case "microsoft.servicemodel.domainservices.tools.dll":
                case "microsoft.teamfoundation.build.client.dll":
                case "microsoft.teamfoundation.build.common.dll":
                case "microsoft.teamfoundation.build.workflow.dll":
                case "microsoft.teamfoundation.common.dll":
                case "microsoft.teamfoundation.deleteteamproject.dll":
                case "microsoft.teamfoundation.deployment.workflow.dll":
                case "microsoft.teamfoundation.diff.dll":
                case "microsoft.teamfoundation.discussion.client.dll":
                case "microsoft.teamfoundation.projectmanagement.dll":
                case "microsoft.teamfoundation.testmanagement.client.dll":
                case "microsoft.teamfoundation.testmanagement.common.dll":
                case "microsoft.teamfoundation.versioncontrol.client.dll":
                case "microsoft.teamfoundation.versioncontrol.common.dll":
                case "microsoft.teamfoundation.versioncontrol.common.integration.dll":
                case "microsoft.teamfoundation.workitemtracking.client.dll":
                case "microsoft.teamfoundation.workitemtracking.client.cache.dll":
                case "microsoft.teamfoundation.workitemtracking.client.datastore.dll":
                case "microsoft.teamfoundation.workitemtracking.client.datastoreloader.dll":
                case "microsoft.teamfoundation.workitemtracking.client.provision.dll":
                case "microsoft.teamfoundation.workitemtracking.client.querylanguage.dll":
                case "microsoft.teamfoundation.workitemtracking.client.ruleengine.dll":
                case "microsoft.teamfoundation.workitemtracking.common.dll":
                case "microsoft.vbe.interop.dll":
                case "microsoft.vbe.interop.forms.dll":
                case "microsoft.visualc.applicationverifier.dll":
                case "microsoft.visualstudio.architecturetools.extensibility.dll":
                case "microsoft.visualstudio.commandbars.dll":
                case "microsoft.visualstudio.componentmodelhost.dll":
                case "microsoft.visualstudio.data.schema.package.dll":
                case "microsoft.visualstudio.data.schema.package.sql.dll":
                case "microsoft.visualstudio.debugger.parallel.multivaluevisualizers.dll":
                case "microsoft.visualstudio.debuggervisualizers.dll":
                case "microsoft.visualstudio.graphmodel.dll":
                case "microsoft.visualstudio.intellitrace.dll":
                case "microsoft.visualstudio.language.navigateto.interfaces.dll":
                case "microsoft.visualstudio.modeling.sdk.integration.10.0.dll":
                case "microsoft.visualstudio.modeling.sdk.integration.11.0.dll":
                case "microsoft.visualstudio.performancetools.automation.dll":
                case "microsoft.visualstudio.qualitytools.codeduitestframework.dll":
                case "microsoft.visualstudio.qualitytools.common.dll":
                case "microsoft.visualstudio.qualitytools.executioncommon.dll":
                case "microsoft.visualstudio.qualitytools.loadtestframework.dll":
                case "microsoft.visualstudio.qualitytools.IntegrationTestframework.dll":
                case "microsoft.visualstudio.qualitytools.webtestframework.dll":
                case "microsoft.visualstudio.sharepoint.dll":
                case "microsoft.visualstudio.sharepoint.commands.dll":
                case "microsoft.visualstudio.sharepoint.explorer.extensions.dll":
                case "microsoft.visualstudio.smartdevice.IntegrationTestframework.dll":
                case "microsoft.visualstudio.templatewizardinterface.dll":
                case "microsoft.visualstudio.testtools.uitest.common.dll":
                case "microsoft.visualstudio.testtools.uitest.extension.dll":
                case "microsoft.visualstudio.testtools.uitesting.dll":
                case "microsoft.visualstudio.texttemplating.modeling.10.0.dll":
                case "microsoft.visualstudio.texttemplating.modeling.11.0.dll":
                case "microsoft.visualstudio.tools.applications.adapter.dll":
                case "microsoft.visualstudio.tools.applications.adapter.v9.0.dll":
                case "microsoft.visualstudio.tools.applications.addinmanager.dll":
                case "microsoft.visualstudio.tools.applications.comrpcchannel.dll":
                case "microsoft.visualstudio.tools.applications.contract.dll":
                case "microsoft.visualstudio.tools.applications.contract.v10.0.dll":
                case "microsoft.visualstudio.tools.applications.contract.v9.0.dll":
                case "microsoft.visualstudio.tools.applications.designtime.dll":
                case "microsoft.visualstudio.tools.applications.designtime.v9.0.dll":
                case "microsoft.visualstudio.tools.applications.hosting.dll":
                case "microsoft.visualstudio.tools.applications.hosting.v10.0.dll":
                case "microsoft.visualstudio.tools.applications.hosting.v9.0.dll":
                case "microsoft.visualstudio.tools.applications.runtime.dll":
                case "microsoft.visualstudio.tools.applications.runtime.v10.0.dll":
                case "microsoft.visualstudio.tools.applications.runtime.v9.0.dll":
                case "microsoft.visualstudio.tools.applications.serverdocument.dll":
                case "microsoft.visualstudio.tools.applications.serverdocument.v10.0.dll":
                case "microsoft.visualstudio.tools.applications.serverdocument.v9.0.dll":
                case "microsoft.visualstudio.tools.office.contract.v10.0.dll":
                case "microsoft.visualstudio.tools.office.contract.v9.0.dll":
                case "microsoft.visualstudio.tools.office.runtime.v10.0.dll":
                case "microsoft.visualstudio.tools.office.runtime.v9.0.dll":
                case "microsoft.visualstudio.uml.interfaces.dll":
                case "microsoft.visualstudio.vscontentinstaller.dll":
                case "microsoft.visualstudio.vshelp.dll":
                case "microsoft.visualstudio.vshelp80.dll":
                case "microsoft.visualstudio.xmleditor.dll":
                case "microsoft.web.infrastructure.dll":
                case "microsoft.web.webpages.oauth.dll":
                case "microsoft.windows.design.dll":
                case "microsoft.windows.design.extensibility.dll":
                case "microsoft.windows.design.interaction.dll":
                case "microsoft.windows.design.markup.dll":
                case "mscomctl.dll":
                case "nuget.core.dll":
                case "policy.2.3.fsharp.core.dll":
                case "system.componentmodel.annotations.dll":
                case "system.data.sqlserverce.dll":
                case "system.net.http.formatting.dll":
                case "system.runtime.numerics.dll":
                case "system.servicemodel.domainservices.entityframework.dll":
                case "system.servicemodel.domainservices.hosting.dll":
                case "system.servicemodel.domainservices.hosting.odata.dll":
                case "system.servicemodel.domainservices.server.dll":
                case "system.spatial.dll":
                case "system.text.encoding.extensions.dll":
                case "system.web.helpers.dll":
                case "system.web.http.dll":
                case "system.web.http.selfhost.dll":
                case "system.web.http.webhost.dll":
                case "system.web.razor.dll":
                case "system.web.webpages.dll":
                case "system.web.webpages.administration.dll":
                case "system.web.webpages.deployment.dll":
                case "system.web.webpages.razor.dll":
                case "system.xml.xdocument.dll":
                case "system.xml.xmlserializer.dll":
                case "uiacomwrapper.dll":   // Interop assembly for UI Automation
                case "vslangproj100.dll":
                case "vslangproj110.dll":
                case "vslangproj80.dll":
                case "vslangproj90.dll":
                case "vswebsite.interop.dll":
                case "vswebsite.interop100.dll":
                case "vswebsite.interop90.dll":
                case "webmatrix.data.dll":
                case "webmatrix.webdata.dll":
                case "accessibility.dll":
                case "adodb.dll":
                case "aspnetmmcext.dll":
                case "crvspackagelib.dll":
                case "crystaldecisions.crystalreports.engine.dll":
                case "crystaldecisions.reportsource.dll":
                case "crystaldecisions.shared.dll":
                case "crystalenterpriselib.dll":
                case "crystalinfostorelib.dll":
                case "crystalkeycodelib.dll":
                case "crystalpluginmgrlib.dll":
                case "crystalreportpluginlib.dll":
                case "cscompmgd.dll":
                case "custommarshalers.dll":
                case "ieexecremote.dll":
                case "envdte.dll":
                case "extensibility.dll":
                case "iehost.dll":
                case "iiehost.dll":
                case "isymwrapper.dll":
                case "mcppcodedomparser.dll":
                case "mcppcodedomprovider.dll":
                case "microsoft.activities.build.dll":
                case "microsoft.build.dll":
                case "microsoft.build.conversion.dll":
                case "microsoft.build.conversion.v3.5.dll":
                case "microsoft.build.conversion.v4.0.dll":
                case "microsoft.build.engine.dll":
                case "microsoft.build.framework.dll":
                case "microsoft.build.tasks.dll":
                case "microsoft.build.tasks.v4.0.dll":
                case "microsoft.build.utilities.dll":
                case "microsoft.build.utilities.v3.5.dll":
                case "microsoft.build.utilities.v4.0.dll":
                case "microsoft.build.visualjsharp.dll":
                case "microsoft.compactframework.build.tasks.dll":
                case "microsoft.csharp.dll":
                case "microsoft.data.entity.build.tasks.dll":
                case "microsoft.deployment.compression.dll":
                case "microsoft.deployment.compression.cab.dll":
                case "microsoft.deployment.compression.zip.dll":
                case "microsoft.deployment.resources.dll":
                case "microsoft.deployment.windowsinstaller.dll":
                case "microsoft.deployment.windowsinstaller.linq.dll":
                case "microsoft.deployment.windowsinstaller.package.dll":
                case "microsoft.exceptionmessagebox.dll":
                case "microsoft.jscript.dll":
                case "microsoft.mshtml.dll":
                case "microsoft.servicemodel.channels.mail.dll":
                case "microsoft.servicemodel.channels.mail.exchangewebservice.dll":
                case "microsoft.sqlserver.connectioninfo.dll":
                case "microsoft.sqlserver.regsvrenum.dll":
                case "microsoft.sqlserver.replication.dll":
                case "microsoft.sqlserver.rmo.dll":
                case "microsoft.sqlserver.servicebrokerenum.dll":
                case "microsoft.sqlserver.smo.dll":
                case "microsoft.sqlserver.smoenum.dll":
                case "microsoft.sqlserver.sqlenum.dll":
                case "microsoft.sqlserver.sstring.dll":
                case "microsoft.sqlserver.wmienum.dll":
                case "microsoft.stdformat.dll":
                case "microsoft.synchronization.data.dll":
                case "microsoft.synchronization.data.server.dll":
                case "microsoft.synchronization.data.sqlserverce.dll":
                case "microsoft.transactions.bridge.dll":
                case "microsoft.transactions.bridge.dtc.dll":
                case "microsoft.visualbasic.dll":
                case "microsoft.visualbasic.activities.compiler.dll":
                case "microsoft.visualbasic.compatibility.dll":
                case "microsoft.visualbasic.compatibility.data.dll":
                case "microsoft.visualbasic.vsa.dll":
                case "microsoft.visualc.dll":
                case "microsoft.visualc.stlclr.dll":
                case "microsoft.visualstudio.vccodemodel.dll":
                case "microsoft.visualstudio.vcproject.dll":
                case "microsoft.visualstudio.vcprojectengine.dll":
                case "microsoft.visualstudio.teamsystem.data.dll":
                case "microsoft.visualstudio.teamsystem.data.tasks.dll":
                case "microsoft.visualstudio.teamsystem.data.IntegrationTesting.dll":
                case "microsoft.vsa.dll":
                case "microsoft.vsa.vb.codedomprocessor.dll":
                case "microsoft_vsavb.dll":
                case "microsoft.web.delegation.dll":
                case "microsoft.web.deployment.dll":
                case "microsoft.web.deployment.backup.dll":
                case "microsoft.windows.applicationserver.applications.dll":
                case "mscorcfg.dll":
                case "mscorlib.dll":
                case "msdatasrc.dll":
                case "msddslmp.dll":
                case "msddsp.dll":
                case "office.dll":     // Primary Interop Assembly (generated from Microsoft Office objects)
                case "presentationbuildtasks.dll":
                case "presentationcore.dll":
                case "presentationframework.dll":
                case "presentationframework.aero.dll":
                case "presentationframework.classic.dll":
                case "presentationframework.luna.dll":
                case "presentationframework.royale.dll":
                case "reachframework.dll":
                case "regcode.dll":
                case "smdiagnostics.dll":
                case "stdole.dll":
                case "sysglobl.dll":
                case "system.activities.dll":
                case "system.activities.core.presentation.dll":
                case "system.activities.durableinstancing.dll":
                case "system.activities.presentation.dll":
                case "system.addin.dll":
                case "system.addin.contract.dll":
                case "system.collections.dll":
                case "system.collections.concurrent.dll":
                case "system.componentmodel.dll":
                case "system.componentmodel.composition.dll":
                case "system.componentmodel.composition.attributedmodel.dll":
                case "system.componentmodel.composition.hosting.dll":
                case "system.componentmodel.composition.primitives.dll":
                case "system.componentmodel.composition.registration.dll":
                case "system.componentmodel.dataannotations.dll":
                case "system.componentmodel.eventbasedasync.dll":
                case "system.configuration.dll":
                case "system.core.dll":
                case "system.data.entity.design.dll":
                case "system.data.datasetextensions.dll":
                case "system.data.linq.dll":
                case "system.data.services.client.dll":
                case "system.data.services.design.dll":
                case "system.data.services.dll":
                case "system.data.sqlxml.dll":
                case "system.deployment.dll":
                case "system.device.dll":
                case "system.diagnostics.contracts.dll":
                case "system.diagnostics.debug.dll":
                case "system.diagnostics.tools.dll":
                case "system.diagnostics.tracing.dll":
                case "system.directoryservices.accountmanagement.dll":
                case "system.directoryservices.protocols.dll":
                case "system.drawing.design.dll":
                case "system.dynamic.dll":
                case "system.dynamic.runtime.dll":
                case "system.enterpriseservices.dll":
                case "system.globalization.dll":
                case "system.identitymodel.dll":
                case "system.identitymodel.selectors.dll":
                case "system.identitymodel.services.dll":
                case "system.io.dll":
                case "system.io.compression.dll":
                case "system.io.compression.filesystem.dll":
                case "system.io.log.dll":
                case "system.linq.dll":
                case "system.linq.expressions.dll":
                case "system.linq.parallel.dll":
                case "system.linq.queryable.dll":
                case "system.management.dll":
                case "system.management.instrumentation.dll":
                case "system.net.dll":
                case "system.net.http.dll":
                case "system.net.http.rtc.dll":
                case "system.net.http.webrequest.dll":
                case "system.net.networkinformation.dll":
                case "system.net.primitives.dll":
                case "system.net.requests.dll":
                case "system.numerics.dll":
                case "system.objectmodel.dll":
                case "system.printing.dll":
                case "system.reflection.dll":
                case "system.reflection.context.dll":
                case "system.reflection.emit.dll":
                case "system.reflection.emit.ilgeneration.dll":
                case "system.reflection.emit.lightweight.dll":
                case "system.reflection.extensions.dll":
                case "system.reflection.primitives.dll":
                case "system.resources.resourcemanager.dll":
                case "system.runtime.dll":
                case "system.runtime.caching.dll":
                case "system.runtime.durableinstancing.dll":
                case "system.runtime.extensions.dll":
                case "system.runtime.interopservices.dll":
                case "system.runtime.interopservices.windowsruntime.dll":
                case "system.runtime.remoting.dll":
                case "system.runtime.serialization.dll":
                case "system.runtime.serialization.formatters.soap.dll":
                case "system.runtime.serialization.json.dll":
                case "system.runtime.serialization.primitives.dll":
                case "system.runtime.serialization.xml.dll":
                case "system.security.dll":
                case "system.security.principal.dll":
                case "system.servicemodel.dll":
                case "system.servicemodel.activation.dll":
                case "system.servicemodel.activities.dll":
                case "system.servicemodel.channels.dll":
                case "system.servicemodel.discovery.dll":
                case "system.servicemodel.duplex.dll":
                case "system.servicemodel.http.dll":
                case "system.servicemodel.internals.dll":
                case "system.servicemodel.nettcp.dll":
                case "system.servicemodel.primitives.dll":
                case "system.servicemodel.security.dll":
                case "system.servicemodel.routing.dll":
                case "system.servicemodel.servicemoniker40.dll":
                case "system.servicemodel.washosting.dll":
                case "system.servicemodel.web.dll":
                case "system.speech.dll":
                case "system.text.encoding.dll":
                case "system.text.regularexpressions.dll":
                case "system.threading.dll":
                case "system.threading.tasks.dll":
                case "system.threading.tasks.dataflow.dll":
                case "system.threading.tasks.parallel.dll":
                case "system.transactions.dll":
                case "system.web.abstractions.dll":
                case "system.web.applicationservices.dll":
                case "system.web.extensions.design.dll":
                case "system.web.datavisualization.design.dll":
                case "system.web.dynamicdata.design.dll":
                case "system.web.entity.design.dll":
                case "system.web.regularexpressions.dll":
                case "system.web.routing.dll":
                case "system.windows.dll":
                case "system.windows.forms.datavisualization.design.dll":
                case "system.windows.presentation.dll":
                case "system.workflow.runtime.dll":
                case "system.xml.dll":
                case "system.xml.readerwriter.dll":
                case "system.xml.serialization.dll":
                case "system.xaml.dll":
                case "system.xaml.hosting.dll":
                case "system.xml.linq.dll":
                case "uiautomationclient.dll":  // UI Automation Client Assembly
                case "uiautomationclientsideproviders.dll": // UI Automation Client Side Providers Assembly
                case "uiautomationprovider.dll":    // UI Automation Provider Assembly
                case "uiautomationtypes.dll":   // UI Automation Core Assembly
                case "vjscor.dll":
                case "vjsharpcodeprovider.dll":
                case "vjsjbc.dll":
                case "vjslib.dll":
                case "vjslibcw.dll":
                case "vjssupuilib.dll":
                case "vjsvwaux.dll":
                case "vjswfc.dll":
                case "vjswfcbrowserstublib.dll":
                case "vjswfccw.dll":
                case "vjswfchtml.dll":
                case "vslangproj.dll":
                case "vslangproj2.dll":
                case "vsmacrohierarchylib.dll":
                case "windowsbase.dll":
                case "windowsformsintegration.dll":
                case "xamlbuildtask.dll":
                case "xsdbuildtask.dll":
                    result = false;
                    break;
            }

            return result;
        }

        // Can return ""
        private static string GetNet2AssemblyPath(PackageHost context)
        {
            string result = "";
            object rawValue = null;

            rawValue = context.OperatingSystem.Registry.GetValue<string>(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\.NETFramework", @"InstallRoot", "");
            // The value is requested as a string, so the cast only restores that type; a null or
            // empty value skips the path entirely.
            if (!string.IsNullOrEmpty((string)rawValue))
            {
                result = PathHelper.Combine(((string)rawValue), "v2.0.50727");
                result = PathHelper.GetLongPath(result);
                // The existence check runs on the expanded path, and a failed check discards the
                // value rather than returning a path that does not exist.
                if (!FileValidation.ValidateFolderExists(context, result, LookupOptions2.None))
                {
                    result = "";
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the ordered directory list for DiscoverAssemblies. The runtime directory comes
        /// first, then AssemblyFolders entries, then AssemblyFoldersEx entries for each framework
        /// version up to the host's, then the host's own assembly folder entries. Nothing removes
        /// duplicates. A non-fatal exception stops the gathering but still returns what was
        /// collected so far.
        /// </summary>
        private static List<string> GetOptimizedDirectories(PackageHost context)
        {
            List<string> result = new List<string>();
            List<AssemblyFolderEntry> registryValues = null;
            string runtimeDirectory = null;
            string net2Directory = null;

            try
            {
                runtimeDirectory = context.OperatingSystem.NetRuntimeDirectory;
                // Added without an existence or empty check; DiscoverAssemblies filters each
                // directory with HasValidContent before using it.
                result.Add(runtimeDirectory);
                // This version-independent key is read for every framework version, before any
                // version-specific key.
                GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders", result);

                // Each version reads the AssemblyFoldersEx keys of its own and all earlier
                // versions, oldest first. For example, Net35 reads the v2.0.50727 key and then the
                // v3.5 key.
                switch (context.FrameworkVersion)
                {
                    // Net20 does not add the v2.0.50727 install folder from GetNet2AssemblyPath;
                    // only Net40 and the default case do.
                    case FrameworkVersion.Net20:
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx", result);
                        break;
                    case FrameworkVersion.Net35:
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v3.5\AssemblyFoldersEx", result);
                        break;
                    case FrameworkVersion.Net40:
                        // From Net40 on, the v2.0.50727 install folder is scanned too, but only
                        // when GetNet2AssemblyPath found an existing folder.
                        net2Directory = GetNet2AssemblyPath(context);
                        if (!string.IsNullOrEmpty(net2Directory))
                        {
                            result.Add(net2Directory);
                        }

                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v3.5\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx", result);
                        break;
                    // Any version not named above reads every key Net40 reads, plus the v4.5.50709
                    // key.
                    default:
                        net2Directory = GetNet2AssemblyPath(context);
                        if (!string.IsNullOrEmpty(net2Directory))
                        {
                            result.Add(net2Directory);
                        }

                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v3.5\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v4.0.30319\AssemblyFoldersEx", result);
                        GetAssemblyFoldersDirectories(context, @"SOFTWARE\Microsoft\.NETFramework\v4.5.50709\AssemblyFoldersEx", result);
                        break;
                }

                // Host-provided folders come last and are added without an existence check;
                // entries with an empty DirectoryPath are skipped.
                registryValues = context.AssemblyFolderRegistry.GetAssemblyFolders(AssemblyOrigin.Default);
                if (registryValues != null)
                {
                    string directoryName;

                    foreach (AssemblyFolderEntry item in registryValues)
                    {
                        directoryName = item.DirectoryPath;
                        if (!string.IsNullOrEmpty(directoryName))
                        {
                            result.Add(directoryName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Fatal exceptions rethrow; any other failure is swallowed and the partial list is
                // returned.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Appends directories to the caller's list in place. For the local-machine hive and then
        /// the current-user hive, it reads each subkey under relativeKey and takes a string value
        /// from it as a directory path. A path is added only when it is non-empty and the folder
        /// exists.
        /// </summary>
        private static void GetAssemblyFoldersDirectories(PackageHost context, string relativeKey, List<string> result)
        {
            string[] subkeys = null;
            string directoryName = null;
            IRegistry registry = context.OperatingSystem.Registry;

            // Local machine is read before current user, so machine-wide folders precede per-user
            // ones in the list.
            RegistryHive[] hives = new RegistryHive[]{RegistryHive.LocalMachine, RegistryHive.CurrentUser};
            foreach (RegistryHive hive in hives)
            {
                // A null subkey array skips that hive without affecting the other.
                subkeys = registry.GetSubkeys(hive, relativeKey);
                if (subkeys != null)
                {
                    foreach (string subkeyName in subkeys)
                    {
                        directoryName = registry.GetValue<string>(hive, relativeKey + @"\" + subkeyName, "", "");
                        // Empty values and folders that fail the existence check are skipped
                        // without being reported.
                        if (string.IsNullOrEmpty(directoryName))
                        {
                            continue;
                        }
                        else if (!FileValidation.ValidateFolderExists(context, directoryName, LookupOptions2.None))
                        {
                            continue;
                        }

                        result.Add(directoryName);
                    }
                }
            }
        }

        /// <summary>
        /// Always contains the core library adapter, for the assembly that defines System.Type,
        /// since GetMsCorLibAssembly never returns null. For the VisualBasic origin the assembly
        /// that defines Microsoft.VisualBasic.Collection is added after it. Both adapters wrap
        /// loaded assemblies, so neither needs a lazy load.
        /// </summary>
        internal static List<AssemblyReference2> GetSystemAssemblies(PackageHost context, AssemblyOrigin assemblyOrigin)
        {
            List<AssemblyReference2> result = new List<AssemblyReference2>();
            AssemblyReference2 assemblyBase;

            assemblyBase = GetMsCorLibAssembly(context);
            if (assemblyBase != null)
            {
                result.Add(assemblyBase);
            }

            // Only VisualBasic adds an entry; every other origin returns just the core library.
            switch (assemblyOrigin)
            {
                case AssemblyOrigin.VisualBasic:
                    assemblyBase = GetMsVisualBasicAssembly(context);
                    if (assemblyBase != null)
                    {
                        result.Add(assemblyBase);
                    }
                    break;
            }

            return result;
        }

        private static AssemblyReference2 GetMsVisualBasicAssembly(PackageHost context)
        {
            AssemblyReference2 result = null;

            // typeof binds this type at compile time, so its assembly is already loaded and the
            // Assembly is never null.
            result = new AssemblyAdapter(context, typeof(Microsoft.VisualBasic.Collection).Assembly);

            return result;
        }

        private static AssemblyReference2 GetMsCorLibAssembly(PackageHost context)
        {
            AssemblyReference2 result = null;

            // typeof(Type).Assembly is the core library the process runs on, for example mscorlib
            // on the .NET Framework.
            result = new AssemblyAdapter(context, typeof(Type).Assembly);

            return result;
        }

        #endregion
    }
}
