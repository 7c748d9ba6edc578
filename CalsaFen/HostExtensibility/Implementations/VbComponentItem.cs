/*
 * Wraps one VBComponent of a VBA project, or a folder that stands for all components of one kind,
 * as a tree item that reports names and paths, lists children, reads module-level code elements
 * and removes the component. A folder holds no COM handle and builds its children on demand: it
 * walks the project's components and keeps those whose mapped kind equals its own, and each child
 * then owns the handle it was given and releases it in Dispose. Code elements are read by
 * splitting the module text into statements and classifying each one by its first keyword after
 * any access keyword and Static. Sub, Function, Property, Enum and Type blocks are scanned forward
 * to their End line, while Const, Dim and variable statements become one element per declarator
 * through AddDeclarators. The module editor is created on first access and disposed together with
 * the component handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// One VBComponent of a project and the code elements of its code module, or a folder that groups the components of
    /// one kind.
    /// </summary>
    internal class VbComponentItem : ElementContainer
    {
        /// <summary>
        /// The operating system and host context are not used directly here; they are handed on to
        /// the editor, the child items and every code element object this item creates.
        /// </summary>
        private readonly IOperatingSystem operatingSystem;
        private readonly HostContext hostContext;
        /// <summary>
        /// Null for a folder, and that null is what IsGroup tests; a component item releases this
        /// handle in Dispose, so the handle must not be released elsewhere while the item is alive.
        /// </summary>
        private readonly ComHandle<VBComponent> componentHandle;
        /// <summary>
        /// May be null when the first constructor is used; then Identity has no project prefix, a
        /// FullPath name is only the file name, and a folder would have no children.
        /// </summary>
        private readonly VbProjectNode project;
        /// <summary>
        /// Set only by the folder constructor; folderKind is compared with
        /// VbProjectNode.MapComponentType to pick the folder's children.
        /// </summary>
        private readonly string folderName;
        private readonly ComponentKind folderKind;
        /// <summary>
        /// Created lazily by CodeModule and disposed and cleared by Dispose.
        /// </summary>
        private ModuleEditor editor;

        /// <summary>
        /// Chains to the next constructor with a null project, so the item has no project prefix or
        /// project path.
        /// </summary>
        public VbComponentItem(IOperatingSystem operatingSystem, HostContext hostContext, ComHandle<VBComponent> componentHandle)
            : this(operatingSystem, hostContext, componentHandle, null)
        {
        }

        public VbComponentItem(IOperatingSystem operatingSystem, HostContext hostContext, ComHandle<VBComponent> componentHandle,
            VbProjectNode project)
        {
            this.operatingSystem = operatingSystem;
            this.hostContext = hostContext;
            this.componentHandle = componentHandle;
            this.project = project;
        }

        /// <summary>
        /// A folder of the project that groups the components of one kind.
        /// </summary>
        public VbComponentItem(IOperatingSystem operatingSystem, HostContext hostContext, string folderName, ComponentKind folderKind,
            VbProjectNode project)
        {
            this.operatingSystem = operatingSystem;
            this.hostContext = hostContext;
            this.folderName = folderName;
            this.folderKind = folderKind;
            this.project = project;
        }

        /// <summary>
        /// The VBComponent; null for a folder.
        /// </summary>
        public object ComObject
        {
            get { return this.componentHandle != null ? (object)this.componentHandle.Target : null; }
        }

        /// <summary>
        /// The project nested in this item; a VBA component holds none.
        /// </summary>
        public object Component => null;

        public bool IsGroup => this.componentHandle == null;

        public bool IsHidden => false;

        public string Name
        {
            get
            {
                // A folder keeps its folder name, and a component replaces it with the live
                // VBComponent name, so a renamed component is reported under its new name.
                string name = this.folderName;
                VBComponent component = this.ComObject as VBComponent;
                if (component != null)
                {
                    name = component.Name;
                }
                return name;
            }
        }

        public string DisplayName => this.Name;

        /// <summary>
        /// The name of the component qualified by the name of its project.
        /// </summary>
        public string Identity
        {
            get
            {
                // For example, component "Module1" in project "VBAProject" gives
                // "VBAProject.Module1"; with no project or an empty project name only "Module1" is
                // returned.
                string identity = this.Name;
                if (this.project != null && !String.IsNullOrEmpty(this.project.Name))
                {
                    identity = this.project.Name + "." + identity;
                }
                return identity;
            }
        }

        public HostFeature Kind => HostFeature.Vba;

        /// <summary>
        /// The project that holds the component.
        /// </summary>
        public IProjectComponent Item => this.project;

        /// <summary>
        /// The vbext_ComponentType of the component; null for a folder.
        /// </summary>
        public object Type
        {
            get
            {
                // The component type is returned boxed, so callers receive null for a folder
                // rather than a default enum value.
                object type = null;
                VBComponent component = this.ComObject as VBComponent;
                if (component != null)
                {
                    type = component.Type;
                }
                return type;
            }
        }

        public DocumentModel CodeModule
        {
            get
            {
                // Folders never get an editor and yield null; a component gets one editor that
                // later calls reuse until Dispose clears it.
                if (this.editor == null && this.componentHandle != null)
                {
                    this.editor = new ModuleEditor(this.operatingSystem, this.hostContext, this);
                }
                return this.editor;
            }
        }

        /// <summary>
        /// The code elements of the module, read from its text.
        /// </summary>
        public List<CodeElementInfo> CodeElements
        {
            get
            {
                List<CodeElementInfo> elements = null;
                VBComponent component = this.ComObject as VBComponent;
                if (component != null)
                {
                    // The code module handle is released in the finally block, so it is freed even
                    // when reading the elements throws.
                    ComHandle<CodeModule> module = this.hostContext.ComHelper.GetCodeModule(component);
                    if (module != null)
                    {
                        try
                        {
                            elements = ReadCodeElements(module.Target);
                        }
                        finally
                        {
                            module.Release();
                        }
                    }
                }
                // Null, not an empty list, when this is a folder or no code module was obtained; a
                // module without elements gives an empty list.
                return elements;
            }
        }

        public string GetName(NameKind nameKind)
        {
            string result = this.Name;
            VBComponent component = this.ComObject as VBComponent;
            if (component != null)
            {
                // Only FileName and FullPath are built here; every other kind, and every kind for
                // a folder, returns Name unchanged.
                switch (nameKind)
                {
                    case NameKind.FileName:
                        // For example, a standard module "Module1" gives "Module1.bas" and a class
                        // module "Class1" gives "Class1.cls".
                        result = component.Name + GetExtension(component.Type);
                        break;
                    case NameKind.FullPath:
                        result = component.Name + GetExtension(component.Type);
                        // The file is placed in the folder of the project's own full path: a
                        // project at "Books\Sales.xlsm" gives "Books\Module1.bas"; the
                        // null-coalescing guards the case where Path.GetDirectoryName yields null.
                        string projectPath = this.project != null ? this.project.GetName(NameKind.FullPath) : null;
                        if (!String.IsNullOrEmpty(projectPath))
                        {
                            result = Path.Combine(Path.GetDirectoryName(projectPath) ?? String.Empty, result);
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The components of a folder; a component has no children.
        /// </summary>
        public List<ElementContainer> GetChildren(ChildrenMode mode)
        {
            List<ElementContainer> children = new List<ElementContainer>();
            // A component item has no children, so this returns an empty list rather than null.
            if (this.IsGroup && this.project != null)
            {
                VBProject vbProject = this.project.VbProjectObject as VBProject;
                if (vbProject != null)
                {
                    ComHandle<VBComponents> componentsHandle = VbProjectNode.GetComponents(this.hostContext, vbProject);
                    if (componentsHandle != null)
                    {
                        VBComponents components = componentsHandle.Target;
                        try
                        {
                            // VBComponents is indexed from 1, so the loop runs from 1 up to and
                            // including Count.
                            int count = components.Count;
                            for (int index = 1; index <= count; index++)
                            {
                                ComHandle<VBComponent> handle = this.hostContext.ComHelper.GetComponentByIndex(components, index);
                                if (handle != null)
                                {
                                    // A matching handle passes to the new child item, which
                                    // releases it in its own Dispose; a non-matching handle is
                                    // released at once, so no handle is left unowned.
                                    if (VbProjectNode.MapComponentType(handle.Target.Type) == this.folderKind)
                                    {
                                        children.Add(new VbComponentItem(this.operatingSystem, this.hostContext, handle, this.project));
                                    }
                                    else
                                    {
                                        handle.Release();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The collection handle is released in finally, so it is freed even if
                            // reading a component throws.
                            componentsHandle.Release();
                        }
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// Indicates whether the item is collected: a component, and with CollectMode.Modules one that has code.
        /// </summary>
        public bool MatchesFilter(CollectMode collectMode, ItemFilter itemFilter)
        {
            // Folders never match; without the Modules flag every component matches, and with it
            // only a component whose CodeModule is not null.
            bool matches = !this.IsGroup;
            if (matches && (collectMode & CollectMode.Modules) != 0)
            {
                VBComponent component = this.ComObject as VBComponent;
                matches = component != null && component.CodeModule != null;
            }
            return matches;
        }

        public object GetExtenderProperty(string name)
        {
            object value = null;
            VBComponent component = this.ComObject as VBComponent;
            if (component != null)
            {
                try
                {
                    // A missing property or a failing read surfaces as an exception; only those
                    // that ExceptionFilter.IsFatal marks as fatal are rethrown, and the rest leave
                    // the value null.
                    Properties properties = component.Properties;
                    if (properties != null)
                    {
                        value = properties.Item(name).Value;
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Removes the component from its project.
        /// </summary>
        public void RemoveItem()
        {
            VBComponent component = this.ComObject as VBComponent;
            if (component != null)
            {
                // The component is removed through its own parent collection; for a folder nothing
                // happens, and the handle stays held until Dispose.
                component.Collection.Remove(component);
            }
        }

        /// <summary>
        /// Indicates whether the component is no longer in its project.
        /// </summary>
        public bool IsRemoved()
        {
            bool removed = false;
            VBComponent component = this.ComObject as VBComponent;
            if (component != null)
            {
                try
                {
                    // A component that has left its project shows up as a null Collection or an
                    // empty Name.
                    removed = component.Collection == null || String.IsNullOrEmpty(component.Name);
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                    // A non-fatal failure while reading the component is taken as removal too; a
                    // folder is never reported as removed.
                    removed = true;
                }
            }
            return removed;
        }

        /// <summary>
        /// Throws an ArgumentException when the component cannot be removed (a document module of the host).
        /// </summary>
        public void CheckRemovable()
        {
            VBComponent component = this.ComObject as VBComponent;
            // A folder (no component) also throws, as does a document module.
            if (component == null || component.Type == vbext_ComponentType.vbext_ct_Document)
            {
                throw new ArgumentException("The component cannot be removed: " + this.Name);
            }
        }

        public object GetPropertyValue(PropertyKind kind, PropertyLookupOptions options)
        {
            return null;
        }

        public HostSession FindChildProject(string projectFilePath)
        {
            return null;
        }

        public void Dispose()
        {
            // The editor is disposed before the component handle is released, and it is cleared so
            // a second Dispose does not dispose it again.
            if (this.editor != null)
            {
                this.editor.Dispose();
                this.editor = null;
            }
            if (this.componentHandle != null)
            {
                this.componentHandle.Release();
            }
        }

        /// <summary>
        /// Gets the kind of a Sub or Function: the Class_Initialize and Class_Terminate subs of a class module are its
        /// constructor and destructor.
        /// </summary>
        private FunctionKind GetProcedureKind(string declaration, string name)
        {
            // Only a plain Sub in a class module is reclassified; the name test ignores case, so
            // "class_initialize" also becomes the constructor.
            FunctionKind kind = VbCodeModuleItem.ParseFunctionKind(declaration);
            VBComponent component = this.ComObject as VBComponent;
            if (kind == FunctionKind.Sub && component != null && component.Type == vbext_ComponentType.vbext_ct_ClassModule)
            {
                if (String.Equals(name, "Class_Initialize", StringComparison.OrdinalIgnoreCase))
                {
                    kind = FunctionKind.Constructor;
                }
                else if (String.Equals(name, "Class_Terminate", StringComparison.OrdinalIgnoreCase))
                {
                    kind = FunctionKind.Destructor;
                }
            }
            return kind;
        }

        private static string GetExtension(vbext_ComponentType type)
        {
            // Only standard modules, forms and ActiveX designers have their own extension; class
            // modules, document modules and every other type fall back to ".cls".
            string extension;
            switch (type)
            {
                case vbext_ComponentType.vbext_ct_StdModule:
                    extension = ".bas";
                    break;
                case vbext_ComponentType.vbext_ct_MSForm:
                    extension = ".frm";
                    break;
                case vbext_ComponentType.vbext_ct_ActiveXDesigner:
                    extension = ".dsr";
                    break;
                default:
                    extension = ".cls";
                    break;
            }
            return extension;
        }

        /// <summary>
        /// Reads the module-level elements: procedures, properties, Declare statements, Events, Enums, Types, constants and
        /// variables.
        /// </summary>
        private List<CodeElementInfo> ReadCodeElements(CodeModule codeModule)
        {
            List<CodeElementInfo> elements = new List<CodeElementInfo>();
            int lineCount = ((_CodeModule)codeModule).CountOfLines;
            List<VbCodeModuleItem.Statement> statements = VbCodeModuleItem.ReadStatements(codeModule, 1, lineCount);

            for (int index = 0; index < statements.Count; index++)
            {
                VbCodeModuleItem.Statement statement = statements[index];
                // Blank statements and those whose first line is a comment are skipped before any
                // parsing.
                string code = statement.Code.Trim();
                if (code.Length == 0 || TextQueries.IsCommentLine(HostFeature.Vba, statement.FirstLine, true))
                {
                    continue;
                }

                string name, lowerName;
                MemberFlags privacy;
                // Name, lower-case name and privacy come from the whole statement, access keyword
                // included, before the keyword is worked out below.
                VbCodeModuleItem.ParseDeclaration(code, out name, out lowerName, out privacy);

                // The access keyword and then Static are stripped so the declaring keyword can be
                // found; "Private Static Function F() As Long" gives keyword "Function", Static
                // scope and block end "End Function".
                string rest = code;
                string keyword = VbCodeModuleItem.FirstWord(rest);
                if (TextQueries.IsAccessKeyword(keyword))
                {
                    rest = rest.Substring(keyword.Length).TrimStart();
                    keyword = VbCodeModuleItem.FirstWord(rest);
                }
                MemberFlags scope = MemberFlags.None;
                if (String.Equals(keyword, "Static", StringComparison.OrdinalIgnoreCase))
                {
                    scope = MemberFlags.Static;
                    rest = rest.Substring(keyword.Length).TrimStart();
                    keyword = VbCodeModuleItem.FirstWord(rest);
                }

                // Block keywords set blockEnd and go on to build an element; Const, Dim and
                // WithEvents lines are split into declarators and continue, so they never reach
                // the block code below.
                string blockEnd = null;
                switch (keyword.ToLowerInvariant())
                {
                    case "sub":
                    case "function":
                    case "property":
                    case "enum":
                    case "type":
                        // The keyword keeps the case it had in the source, for example "End
                        // Function"; the match below ignores case.
                        blockEnd = "End " + keyword;
                        break;
                    case "const":
                        AddDeclarators(elements, statement, rest.Substring(keyword.Length), true);
                        continue;
                    case "dim":
                        AddDeclarators(elements, statement, rest.Substring(keyword.Length), false);
                        continue;
                    case "declare":
                    case "event":
                        break;
                    // Rest is passed with its WithEvents keyword, which AddDeclarators strips
                    // itself.
                    case "withevents":
                        AddDeclarators(elements, statement, rest, false);
                        continue;
                    default:
                        // A statement led only by an access keyword, such as "Private m_count As
                        // Long", is a variable declaration; its keyword is the variable name, so
                        // rest is passed whole. Other unhandled statements are dropped.
                        if (privacy != MemberFlags.None && keyword.Length > 0)
                        {
                            AddDeclarators(elements, statement, rest, false);
                        }
                        continue;
                }

                // A block, Declare or Event statement whose name could not be parsed yields no
                // element.
                if (String.IsNullOrEmpty(name))
                {
                    continue;
                }

                // Columns are 1-based with an exclusive end: a name "Total" found at column 17
                // ends at 22, and indentation 4 gives start column 5.
                int nameLine, nameColumn;
                statement.Locate(name, out nameLine, out nameColumn);
                int nameEndColumn = nameColumn + name.Length;
                int startLine = statement.StartLine;
                int startColumn = statement.Indentation + 1;
                VbCodeModuleItem.Statement last = statement;
                if (blockEnd != null)
                {
                    // Only procedures stop early at the next procedure; Enum and Type blocks end
                    // only at their End line.
                    bool procedure = blockEnd.EndsWith("Sub", StringComparison.OrdinalIgnoreCase) ||
                                     blockEnd.EndsWith("Function", StringComparison.OrdinalIgnoreCase) ||
                                     blockEnd.EndsWith("Property", StringComparison.OrdinalIgnoreCase);
                    for (int endIndex = index + 1; endIndex < statements.Count; endIndex++)
                    {
                        // Runs of spaces and tabs are collapsed to one space, so "End   Sub" still
                        // matches "End Sub".
                        string endCode = String.Join(" ", statements[endIndex].Code.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                        // Setting index to the statement before the next procedure lets the outer
                        // loop's increment land on that procedure, so it is still read.
                        if (procedure && StartsProcedure(endCode))
                        {
                            // an unterminated block ends before the next procedure
                            index = endIndex - 1;
                            break;
                        }
                        last = statements[endIndex];
                        if (endCode.StartsWith(blockEnd, StringComparison.OrdinalIgnoreCase))
                        {
                            // Moving index to the End statement makes the outer loop resume after
                            // the block, so local Dim and Const statements inside a procedure are
                            // not reported as module members.
                            index = endIndex;
                            break;
                        }
                    }
                }
                // With no End line and no following procedure, the element runs to the last
                // statement and index is left unchanged, so the outer loop still examines the
                // statements inside the block.
                int endLine = last.EndLine;
                // The end column is one past the last non-blank character of the block's last
                // line: "End Sub" without indentation gives 8.
                int endColumn = last.LastLine.TrimEnd().Length + 1;

                CodeElementInfo element = null;
                // Subs and Functions take their kind from GetProcedureKind, so class module
                // Class_Initialize and Class_Terminate become constructor and destructor;
                // Properties take theirs from ParseFunctionKind directly.
                switch (keyword.ToLowerInvariant())
                {
                    case "sub":
                    case "function":
                        element = new StubCodeItem(this.operatingSystem, this.hostContext, this, name, code, null, nameLine, nameColumn,
                            nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, lowerName, privacy,
                            statement.Indentation, false, GetProcedureKind(code, name));
                        break;
                    case "property":
                        element = new EmptyCollectorItem(this.operatingSystem, this.hostContext, this, name, code, null, nameLine,
                            nameColumn, nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, lowerName, privacy,
                            VbCodeModuleItem.ParseFunctionKind(code));
                        break;
                    case "declare":
                        element = new ModuleVariableCollector(this.operatingSystem, this.hostContext, this, name, code, null, nameLine,
                            nameColumn, nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope);
                        break;
                    case "event":
                        element = new ScopedHostItem(this.operatingSystem, this.hostContext, this, name, null, code, nameLine, nameColumn,
                            nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, lowerName);
                        break;
                    case "enum":
                        element = new RangeLineScanner(this.operatingSystem, this.hostContext, this, name, code, null, nameLine, nameColumn,
                            nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope);
                        break;
                    case "type":
                        element = new ProcedureCollector(this.operatingSystem, this.hostContext, this, name, code, null, nameLine,
                            nameColumn, nameLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope);
                        break;
                }
                if (element != null)
                {
                    elements.Add(element);
                }
            }
            return elements;
        }

        /// <summary>
        /// Indicates whether a statement declares a Sub, Function or Property procedure.
        /// </summary>
        private static bool StartsProcedure(string code)
        {
            // Event and Declare statements are excluded, so a Declare or Event line inside an
            // unterminated procedure does not end it.
            FunctionKind kind = VbCodeModuleItem.ParseFunctionKind(code);
            return kind != FunctionKind.None && kind != FunctionKind.Event && kind != FunctionKind.DeclareSub &&
                   kind != FunctionKind.DeclareFunction;
        }

        /// <summary>
        /// Adds one element per declarator of a module-level Dim, Const or variable statement ("a As Long, b As String"),
        /// and those of the declarations that follow it after a colon.
        /// </summary>
        private void AddDeclarators(List<CodeElementInfo> elements, VbCodeModuleItem.Statement statement, string declarators, bool constant)
        {
            // Parts after the first are the statements that follow a colon on the same line,
            // handled at the end of this method.
            List<string> parts = TextQueries.SplitStatements(declarators);
            string list = parts[0].Trim();
            string word = VbCodeModuleItem.FirstWord(list);
            if (String.Equals(word, "WithEvents", StringComparison.OrdinalIgnoreCase))
            {
                list = list.Substring(word.Length).TrimStart();
            }

            string code = statement.Code.Trim();
            string declaredName, declaredLowerName;
            MemberFlags privacy;
            // Privacy is parsed once from the whole statement and applied to every declarator, so
            // "Private a As Long, b As String" gives two variables that are both private.
            VbCodeModuleItem.ParseDeclaration(code, out declaredName, out declaredLowerName, out privacy);

            foreach (string declarator in TextQueries.SplitParameters(list))
            {
                string text = declarator.Trim();
                string name, lowerName;
                MemberFlags ignored;
                // Each declarator is parsed on its own for its name; one that yields no name is
                // skipped.
                VbCodeModuleItem.ParseDeclaration(text, out name, out lowerName, out ignored);
                if (String.IsNullOrEmpty(name))
                {
                    continue;
                }

                int line, column;
                // The declarator text is located within the statement, and its end column stays on
                // the line where it starts.
                statement.Locate(text, out line, out column);
                int endColumn = column + text.Length;
                if (constant)
                {
                    // The value is the text after the first "=": "Rate = 0.5" gives "0.5", and a
                    // declarator with no "=" gives an empty value.
                    int equals = text.IndexOf('=');
                    string value = equals >= 0 ? text.Substring(equals + 1).Trim() : String.Empty;
                    elements.Add(new NamedHostItem(this.operatingSystem, this.hostContext, this, name, code, null, line, column, line,
                        column + name.Length, statement.StartLine, statement.Indentation + 1, line, endColumn, MemberFlags.None, value));
                }
                else
                {
                    elements.Add(new CodeLineItem(this.operatingSystem, this.hostContext, this, name, code, null, line, column, line,
                        column + name.Length, statement.StartLine, statement.Indentation + 1, line, endColumn, MemberFlags.None,
                        lowerName, privacy, statement.Indentation, false));
                }
            }

            // the declarations that follow a colon on the same line
            for (int index = 1; index < parts.Count; index++)
            {
                // Each part after a colon is handled by its first keyword; a part that is not a
                // declaration is ignored.
                string part = parts[index].Trim();
                string keyword = VbCodeModuleItem.FirstWord(part);
                if (TextQueries.IsAccessKeyword(keyword))
                {
                    part = part.Substring(keyword.Length).TrimStart();
                    keyword = VbCodeModuleItem.FirstWord(part);
                    // After an access keyword, anything other than Const is a variable list, so it
                    // recurses with the part that follows the access keyword; "Private Const"
                    // falls through to the Const case below.
                    if (!String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase))
                    {
                        AddDeclarators(elements, statement, part, false);
                        continue;
                    }
                }
                if (String.Equals(keyword, "Dim", StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase))
                {
                    // The Dim or Const keyword is stripped and the constant flag follows it, so ":
                    // Const B = 2" adds a constant whose value is "2".
                    AddDeclarators(elements, statement, part.Substring(keyword.Length),
                        String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase));
                }
            }
        }
    }
}
