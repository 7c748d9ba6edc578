using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CalsaFen.Adapters;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;

namespace CalsaFen.ObjectModel
{
    /// <summary>A resolved type: either a type declared in source code (d) or a compiled .NET type (c).</summary>
    internal class SymbolRef
    {
        /// <summary>
        /// Each constructor sets only one of these two fields and leaves the other null; every
        /// property checks the source declaration first.
        /// </summary>
        private readonly CodeElement2 element;
        private readonly ElementBase type;

        /// <summary>Initializes a new instance of the <see cref="SymbolRef"/> class for a type declared in source code.</summary>
        public SymbolRef(CodeElement2 element)
        {
            this.element = element;
        }

        /// <summary>Initializes a new instance of the <see cref="SymbolRef"/> class for a compiled type.</summary>
        public SymbolRef(ElementBase type)
        {
            this.type = type;
        }

        /// <summary>Gets the compiled type; null when the type is declared in source code.</summary>
        public ElementBase CompiledType
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>Gets the source code declaration of the type; null when the type is compiled.</summary>
        public CodeElement2 SourceElement
        {
            get
            {
                return this.element;
            }
        }

        /// <summary>Gets the full name of the type (CLR form, with the `n generic arity, for a compiled type).</summary>
        public string FullName
        {
            get
            {
                string result = "";

                if (this.element != null)
                {
                    result = this.element.QualifiedName;
                }
                else if (this.type != null)
                {
                    result = this.type.ToString();
                }

                // QualifiedName or ToString may return null, so callers get an empty string rather
                // than null, including when neither field is set.
                return result ?? "";
            }
        }

        /// <summary>Gets the image of the type kind (class, struct, interface, enum, delegate, or the oemt* kinds of compiled types).</summary>
        public ImageKind Image
        {
            get
            {
                ImageKind result = ImageKind.Unknown;
                // Only the adapter types carry a kind; any other CodeElement2 or ElementBase
                // yields Unknown, not Nothing.
                CodeElementAdapter adapter = this.element as CodeElementAdapter;
                ComponentTypeInfo typeInfo = this.type as ComponentTypeInfo;

                if (adapter != null)
                {
                    result = adapter.ImageKindCode;
                }
                else if (typeInfo != null)
                {
                    result = typeInfo.Kind;
                }

                return result;
            }
        }

        /// <summary>Gets the type name to show in a declaration: the qualified name of a source type, the host-resolved name of a compiled type.</summary>
        public string TypeName
        {
            get
            {
                string result = "";

                if (this.element != null)
                {
                    result = this.element.QualifiedName;
                }
                else if (this.type != null)
                {
                    result = this.type.ResolvedName;
                    // Falls back to the CLR form, such as "List`1", when the host resolves no
                    // display name.
                    if (string.IsNullOrEmpty(result))
                    {
                        result = this.type.ToString();
                    }
                }

                return result ?? "";
            }
        }
    }

    /// <summary>An interface member that a member implements: the interface symbol and the implemented member's name.</summary>
    internal class RelationEntry
    {
        private readonly SymbolRef symbol;
        private readonly string memberName;

        /// <summary>Initializes a new instance of the <see cref="RelationEntry"/> class.</summary>
        public RelationEntry(SymbolRef symbol, string memberName)
        {
            this.symbol = symbol;
            this.memberName = memberName;
        }

        /// <summary>Gets the implemented interface.</summary>
        public SymbolRef Symbol
        {
            get
            {
                return this.symbol;
            }
        }

        /// <summary>Gets the name of the implemented member.</summary>
        public string MemberName
        {
            get
            {
                return this.memberName;
            }
        }
    }

    /// <summary>An import (Imports / using) of a code file or namespace: the imported namespace (c) and its alias.</summary>
    internal class AttributeInfo
    {
        private readonly string importNamespace;
        private readonly string alias;

        /// <summary>Initializes a new instance of the <see cref="AttributeInfo"/> class.</summary>
        public AttributeInfo(string importNamespace, string alias)
        {
            this.importNamespace = importNamespace;
            this.alias = alias;
        }

        /// <summary>Gets the imported namespace (or type).</summary>
        public string Namespace
        {
            get
            {
                return this.importNamespace;
            }
        }

        /// <summary>Gets the alias of the import; empty when the import has none.</summary>
        public string Alias
        {
            get
            {
                return this.alias;
            }
        }
    }

    /// <summary>Resolves type names against a project: its own code, its referenced projects and assemblies, and its imports; results are cached.</summary>
    internal class SymbolScope
    {
        private readonly PackageHost host;
        private readonly AssemblyFolder project;
        private readonly Dictionary<string, SymbolScope> scopes;
        private readonly Dictionary<string, SymbolRef> resolved;
        private readonly StringComparer nameComparer;
        private readonly AssemblyOrigin language;
        private Dictionary<string, CodeElement2> declaredTypes;
        private List<AssemblyAdapter> assemblies;
        private List<AssemblyFolder> referencedProjects;
        private List<string> projectImports;

        /// <summary>Initializes a new instance of the <see cref="SymbolScope"/> class for a project, sharing the given cache of scopes.</summary>
        public SymbolScope(PackageHost host, AssemblyFolder project, Dictionary<string, SymbolScope> scopes)
        {
            this.host = host;
            this.project = project;
            // Project keys compare ignoring case whatever the language. A null cache gets a fresh
            // dictionary that no other scope shares.
            this.scopes = scopes ?? new Dictionary<string, SymbolScope>(StringComparer.OrdinalIgnoreCase);
            this.language = AssemblyOrigin.Unknown;
            if (project != null)
            {
                this.language = project.Language;
            }

            // Declared-type lookups, alias matching and candidate deduplication all follow the
            // language. Visual Basic and VBA names match ignoring case; all others match exactly.
            this.nameComparer = IsCaseSensitive(this.language) ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            // Result keys are ordinal even for Visual Basic, so names that differ only in case get
            // separate cache entries.
            this.resolved = new Dictionary<string, SymbolRef>(StringComparer.Ordinal);
        }

        /// <summary>Gets the cache of scopes by project unique name that this scope shares (the cache passed to host.GetProjectSymbolScope).</summary>
        public Dictionary<string, SymbolScope> ScopeCache
        {
            get
            {
                return this.scopes;
            }
        }

        /// <summary>Gets the scope of a project from the cache, creating and adding it when missing.</summary>
        public static SymbolScope GetOrCreate(PackageHost host, Dictionary<string, SymbolScope> scopes, AssemblyFolder project)
        {
            SymbolScope result = null;
            string key;

            if (project != null)
            {
                if (scopes == null)
                {
                    scopes = new Dictionary<string, SymbolScope>(StringComparer.OrdinalIgnoreCase);
                }

                key = GetProjectKey(project);
                // A null entry is replaced as if the key were missing.
                if (!scopes.TryGetValue(key, out result) || result == null)
                {
                    // The new scope gets the same dictionary, so scopes it creates for referenced
                    // projects land in this cache too.
                    result = new SymbolScope(host, project, scopes);
                    scopes[key] = result;
                }
            }

            return result;
        }

        /// <summary>Finds the type a name denotes, seen from a document and a containing element; null when not found.</summary>
        public SymbolRef FindSymbol(string name, RelationKind relation, IHierarchyNode document, CodeElement2 container)
        {
            SymbolRef result = null;
            string typeName;
            string cacheKey;

            typeName = NormalizeName(name);
            if (!string.IsNullOrEmpty(typeName))
            {
                // The candidate list depends on the relation, the enclosing scopes and the file's
                // imports, so all of them are part of the key. Example: relation 1, name "List`1",
                // container "A.B", file "x.cs" give "1|List`1|A.B|x.cs".
                cacheKey = string.Concat(((int)relation).ToString(System.Globalization.CultureInfo.InvariantCulture), "|",
                                         typeName, "|", GetContainerKey(container), "|", GetDocumentKey(document));
                if (!this.resolved.TryGetValue(cacheKey, out result))
                {
                    // The first candidate that resolves wins, so the order built by GetCandidates
                    // is the precedence.
                    foreach (string candidate in this.GetCandidates(typeName, document, container))
                    {
                        result = this.FindCandidate(candidate, relation);
                        if (result != null)
                        {
                            break;
                        }
                    }

                    // Misses are cached as null too, so a failed name is not searched again for
                    // the life of this scope.
                    this.resolved[cacheKey] = result;
                }
            }

            return result;
        }

        /// <summary>Looks one full name up: source declarations first, compiled types first for a Reference relation.</summary>
        private SymbolRef FindCandidate(string fullName, RelationKind relation)
        {
            SymbolRef result = null;

            // For a Reference, a compiled type wins over a source type with the same full name;
            // every other relation prefers source.
            if (relation == RelationKind.Reference)
            {
                result = this.FindCompiled(fullName) ?? this.FindInSource(fullName);
            }
            else
            {
                result = this.FindInSource(fullName) ?? this.FindCompiled(fullName);
            }

            return result;
        }

        /// <summary>Looks a full name up in the types declared in this project and in the referenced projects.</summary>
        private SymbolRef FindInSource(string fullName)
        {
            SymbolRef result = null;
            CodeElement2 declaration;
            SymbolScope referencedScope;

            declaration = this.FindDeclared(fullName);
            if (declaration == null)
            {
                // Only each referenced project's own declarations are searched. FindDeclared does
                // not follow that project's references in turn.
                foreach (AssemblyFolder referencedProject in this.GetReferencedProjects())
                {
                    referencedScope = GetOrCreate(this.host, this.scopes, referencedProject);
                    // Skipping this scope avoids searching its own index a second time when the
                    // project is listed among its references.
                    if (referencedScope != null && referencedScope != this)
                    {
                        declaration = referencedScope.FindDeclared(fullName);
                        if (declaration != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (declaration != null)
            {
                result = new SymbolRef(declaration);
            }

            return result;
        }

        /// <summary>Looks a full name up in the referenced assemblies and mscorlib.</summary>
        private SymbolRef FindCompiled(string fullName)
        {
            SymbolRef result = null;
            ElementBase type;

            foreach (AssemblyAdapter assembly in this.GetAssemblies())
            {
                // A non-fatal failure in one assembly is swallowed, and the next assembly is
                // tried.
                try
                {
                    type = assembly.GetTypeReference(fullName);
                    if (type != null)
                    {
                        result = new SymbolRef(type);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the type declared in this project under the full name, or null.</summary>
        private CodeElement2 FindDeclared(string fullName)
        {
            CodeElement2 result = null;

            // The index is built once, on the first lookup. Types added later are not seen, and if
            // the walk fails partway, the partial index is kept.
            if (this.declaredTypes == null)
            {
                this.declaredTypes = new Dictionary<string, CodeElement2>(this.nameComparer);
                try
                {
                    if (this.project != null)
                    {
                        this.AddDeclaredTypes(this.project.CodeItems, 0);
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            this.declaredTypes.TryGetValue(fullName, out result);
            return result;
        }

        /// <summary>Adds the types found in the elements (namespaces and nested types walked) to the index of declared types.</summary>
        private void AddDeclaredTypes(List<CodeElement2> elements, int depth)
        {
            string key;

            // The depth cap bounds the recursion on deep or cyclic element trees; types nested 32
            // or more levels down are not indexed.
            if (elements != null && depth < 32)
            {
                foreach (CodeElement2 element in elements)
                {
                    if (element != null)
                    {
                        switch (element.ElementKind)
                        {
                            case CodeElementKind.Namespace:
                                this.AddDeclaredTypes(element.GetChildren(ChildFilter.None), depth + 1);
                                break;
                            case CodeElementKind.Class:
                            case CodeElementKind.Module:
                            case CodeElementKind.Struct:
                            case CodeElementKind.Interface:
                            case CodeElementKind.Enum:
                            case CodeElementKind.Delegate:
                                key = NormalizeName(element.QualifiedName);
                                // When a full name is declared more than once, as partial types
                                // are, the first declaration found is kept.
                                if (!string.IsNullOrEmpty(key) && !this.declaredTypes.ContainsKey(key))
                                {
                                    this.declaredTypes.Add(key, element);
                                }

                                // A delegate cannot contain types, so its children are not walked.
                                if (element.ElementKind != CodeElementKind.Delegate)
                                {
                                    this.AddDeclaredTypes(element.GetChildren(ChildFilter.None), depth + 1);
                                }

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>Gets the full names a name may stand for, most specific first: keyword types, aliases, enclosing scopes, the name itself, the root namespace and the imports.</summary>
        private List<string> GetCandidates(string typeName, IHierarchyNode document, CodeElement2 container)
        {
            List<string> result = new List<string>();
            List<AttributeInfo> documentImports = GetDocumentImports(document);
            string keywordType;
            string scopeName;
            string firstPart;
            string rest;
            int dot;

            // Keyword types come first, so a keyword maps to its .NET type before any declared
            // type of the same name.
            keywordType = this.GetKeywordType(typeName, document);
            if (keywordType != null)
            {
                this.AddCandidate(result, keywordType);
            }

            // Only the first dotted part can be an alias, and rest keeps its leading dot. Example:
            // "IO.File" with the alias IO for "System.IO" gives "System.IO.File".
            dot = typeName.IndexOf('.');
            firstPart = dot > 0 ? typeName.Substring(0, dot) : typeName;
            rest = dot > 0 ? typeName.Substring(dot) : "";
            foreach (AttributeInfo import in documentImports)
            {
                if (!string.IsNullOrEmpty(import.Alias) && this.nameComparer.Equals(import.Alias, firstPart))
                {
                    this.AddCandidate(result, NormalizeName(import.Namespace) + rest);
                }
            }

            if (container != null)
            {
                scopeName = NormalizeName(container.QualifiedName);
                // Walks outward from the container. Example: container "A.B.C" and name "T" give
                // "A.B.C.T", then "A.B.T", then "A.T".
                while (!string.IsNullOrEmpty(scopeName))
                {
                    this.AddCandidate(result, scopeName + "." + typeName);
                    dot = scopeName.LastIndexOf('.');
                    scopeName = dot > 0 ? scopeName.Substring(0, dot) : null;
                }
            }

            // The name as written comes after the enclosing scopes, so a nested or same-namespace
            // type hides a global type of that name.
            this.AddCandidate(result, typeName);

            // The root namespace is tried only for Visual Basic and VBA projects, which are the
            // languages IsCaseSensitive treats as case-insensitive.
            if (this.project != null && !IsCaseSensitive(this.language))
            {
                scopeName = this.project.RootNamespace;
                if (!string.IsNullOrEmpty(scopeName))
                {
                    this.AddCandidate(result, scopeName + "." + typeName);
                }
            }

            // Unaliased file imports come after the bare name, and project-level imports come
            // after them, last of all.
            foreach (AttributeInfo import in documentImports)
            {
                if (string.IsNullOrEmpty(import.Alias) && !string.IsNullOrEmpty(import.Namespace))
                {
                    this.AddCandidate(result, NormalizeName(import.Namespace) + "." + typeName);
                }
            }

            foreach (string import in this.GetProjectImports())
            {
                this.AddCandidate(result, NormalizeName(import) + "." + typeName);
            }

            return result;
        }

        /// <summary>Adds a candidate name unless already listed.</summary>
        private void AddCandidate(List<string> candidates, string candidate)
        {
            bool found = false;

            // A linear search under the language comparer, so insertion order, and with it the
            // precedence, is kept.
            if (!string.IsNullOrEmpty(candidate))
            {
                foreach (string existing in candidates)
                {
                    if (this.nameComparer.Equals(existing, candidate))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    candidates.Add(candidate);
                }
            }
        }

        /// <summary>Gets the .NET type a language keyword (int, Integer, ...) of Visual Basic or C# stands for, or null.</summary>
        private string GetKeywordType(string typeName, IHierarchyNode document)
        {
            string result = null;
            // The document's language overrides the project's, so a file in another language than
            // its project gets its own keywords.
            AssemblyOrigin documentLanguage = this.language;

            if (document != null)
            {
                documentLanguage = document.Language;
            }

            if (documentLanguage == AssemblyOrigin.VisualBasic || documentLanguage == AssemblyOrigin.CSharp)
            {
                Type keywordType = PackageHost.GetKeywordType(typeName, documentLanguage);
                if (keywordType != null)
                {
                    result = keywordType.FullName;
                }
            }

            return result;
        }

        /// <summary>Gets the imports of the code file (file-level Imports / using directives).</summary>
        private static List<AttributeInfo> GetDocumentImports(IHierarchyNode document)
        {
            List<AttributeInfo> result = null;

            if (document != null)
            {
                try
                {
                    result = CodeElementAdapter.CreateImportInfos(document.CodeElements);
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            // A null document or a failed read gives an empty list, never null.
            return result ?? new List<AttributeInfo>();
        }

        /// <summary>Gets the project-level imports (Visual Basic), read once.</summary>
        private List<string> GetProjectImports()
        {
            ProjectAdapter projectAdapter;

            if (this.projectImports == null)
            {
                // The list is assigned before the read, so a failed read leaves it empty and is
                // not retried.
                this.projectImports = new List<string>();
                projectAdapter = this.project as ProjectAdapter;
                if (projectAdapter != null)
                {
                    try
                    {
                        this.projectImports.AddRange(projectAdapter.Imports);
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }
            }

            return this.projectImports;
        }

        /// <summary>Gets the projects this project references, read once.</summary>
        private List<AssemblyFolder> GetReferencedProjects()
        {
            if (this.referencedProjects == null)
            {
                // One read fills both lists, so whichever getter runs first also serves the other.
                this.ReadReferences();
            }

            return this.referencedProjects;
        }

        /// <summary>Gets the referenced assemblies (and mscorlib), read once.</summary>
        private List<AssemblyAdapter> GetAssemblies()
        {
            if (this.assemblies == null)
            {
                this.ReadReferences();
            }

            return this.assemblies;
        }

        /// <summary>Reads the references of the project into referenced projects and assemblies.</summary>
        private void ReadReferences()
        {
            ProjectAdapter projectAdapter = this.project as ProjectAdapter;
            // Assembly paths are compared ignoring case, so a file listed twice is loaded only
            // once.
            Dictionary<string, bool> seen = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            AssemblyName assemblyName;
            string path;

            this.referencedProjects = new List<AssemblyFolder>();
            this.assemblies = new List<AssemblyAdapter>();
            if (projectAdapter != null)
            {
                try
                {
                    foreach (IReference reference in projectAdapter.References)
                    {
                        if (reference == null)
                        {
                            continue;
                        }

                        // A non-component reference with a resolved project counts as a project.
                        // Everything else, including a project reference whose project is null, is
                        // tried as a file.
                        if (!reference.IsComponent && reference.ReferencedProject != null)
                        {
                            this.referencedProjects.Add(reference.ReferencedProject);
                        }
                        else
                        {
                            try
                            {
                                path = reference.GetPath(PathFormat.FullPath);
                                // Empty or missing paths are skipped without error.
                                if (!string.IsNullOrEmpty(path) && !seen.ContainsKey(path) && System.IO.File.Exists(path))
                                {
                                    seen.Add(path, true);
                                    assemblyName = AssemblyName.GetAssemblyName(path);
                                    this.assemblies.Add(new AssemblyAdapter(this.host, assemblyName));
                                }
                            }
                            catch (Exception ex)
                            {
                                if (FileUtilities.IsFatalException(ex))
                                {
                                    throw;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            // mscorlib is always added last, even with no references or after a failed read, so
            // core types still resolve.
            this.assemblies.Add(new AssemblyAdapter(this.host, typeof(object).Assembly));
        }

        /// <summary>Gets the key of a project in the cache of scopes.</summary>
        private static string GetProjectKey(AssemblyFolder project)
        {
            string result = null;

            try
            {
                result = project.UniqueName;
                if (string.IsNullOrEmpty(result))
                {
                    result = project.ProjectName;
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result ?? "";
        }

        /// <summary>Gets the part of the cache key that stands for the containing element.</summary>
        private static string GetContainerKey(CodeElement2 container)
        {
            string result = "";

            if (container != null)
            {
                result = container.QualifiedName ?? "";
            }

            return result;
        }

        /// <summary>Gets the part of the cache key that stands for the document (its imports differ per file).</summary>
        private static string GetDocumentKey(IHierarchyNode document)
        {
            string result = "";

            if (document != null)
            {
                try
                {
                    result = document.GetFilePath(PathFormat.FullPath) ?? "";
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets whether names of the language are case sensitive (all but Visual Basic and VBA).</summary>
        private static bool IsCaseSensitive(AssemblyOrigin language)
        {
            return language != AssemblyOrigin.VisualBasic && language != AssemblyOrigin.VisualBasicForApplications;
        }

        /// <summary>Writes a type name as a lookup key: no global prefix, array suffix or spaces; generic arguments as `n; nested types with dots.</summary>
        internal static string NormalizeName(string name)
        {
            StringBuilder result = new StringBuilder();
            string text;
            int depth = 0;
            int arity = 0;
            bool isOf = false;
            char ch;

            if (string.IsNullOrEmpty(name))
            {
                return "";
            }

            text = name.Trim();
            if (text.StartsWith("global::", StringComparison.Ordinal))
            {
                // 8 and 7 are the lengths of "global::" and "Global.".
                text = text.Substring(8);
            }
            else if (text.StartsWith("Global.", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(7);
            }

            for (int i = 0; i < text.Length; i++)
            {
                ch = text[i];
                // Bracket contents are never appended; they are only counted. Examples:
                // "List<int>" gives "List`1", "Dictionary(Of String, Integer)" gives
                // "Dictionary`2", "int[]" gives "int", and "Outer+Inner" gives "Outer.Inner".
                if (ch == '<' || ch == '(' || ch == '[')
                {
                    if (depth == 0)
                    {
                        arity = 0;
                        // "(" counts as generic only when it starts an Of clause; otherwise it is
                        // an array bound or rank, as "[" always is, and arity stays 0.
                        isOf = ch == '(' && IsOfClause(text, i + 1);
                        if (ch == '<' || isOf)
                        {
                            arity = 1;
                        }
                    }

                    depth++;
                }
                else if (ch == '>' || ch == ')' || ch == ']')
                {
                    if (depth > 0)
                    {
                        depth--;
                        // The arity is written only when the outermost bracket closes.
                        if (depth == 0 && arity > 0)
                        {
                            result.Append('`').Append(arity);
                        }
                    }
                }
                else if (depth == 1 && ch == ',' && arity > 0)
                {
                    arity++;
                }
                else if (depth == 0 && !char.IsWhiteSpace(ch) && ch != '?' && ch != '*' && ch != '&' && ch != '^')
                {
                    result.Append(ch == '+' ? '.' : ch);
                }
            }

            return result.ToString();
        }

        /// <summary>Determines whether the text at the index starts a Visual Basic "Of" clause.</summary>
        private static bool IsOfClause(string text, int index)
        {
            string rest = text.Substring(index).TrimStart();

            // Whitespace must follow "Of", so "(Offset)" is not a generic clause. A bare "(Of" at
            // the end of the text is not one either.
            return rest.Length > 2 && rest.StartsWith("Of", StringComparison.OrdinalIgnoreCase) && char.IsWhiteSpace(rest[2]);
        }
    }
}
