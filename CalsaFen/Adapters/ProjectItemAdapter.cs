/*
 * Wraps an automation ProjectItem so the rest of the package can query and act on one project item
 * through IHierarchyNode and IItemBase: its name and paths, kind, language, generated and link
 * status, parent and children, and the text and line counts of its open document. Most derived
 * facts are computed on first access and kept in paired loaded-flag and value fields, so each
 * adapter keeps the answers it gave first. Most automation calls are wrapped so that non-fatal
 * exceptions become empty, null or false results, while exceptions that
 * FileUtilities.IsFatalException marks as fatal are rethrown. Kind rests on language, and language
 * rests on the file code model, then the extension, then the containing project. Parents and
 * children are built as new adapters that share the host and the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EnvDTE;
using CalsaFen.Adapters;
using CalsaFen.ObjectModel;
using VSLangProj80;
using VsWebSite;
using CountMode = CalsaFen.HostExtensibility.Abstractions.CountMode;

namespace CalsaFen.Adapters
{
    [System.Diagnostics.DebuggerDisplay("Name = {Name}")]
    partial class ProjectItemAdapter : HierarchyIconProvider, IHierarchyNode, IItemBase, IDisposable
    {
        /// <summary>
        /// Coarse classification used by the editability and access checks; Unknown is also what
        /// DetectKind returns for binary files, for items with no file name and for items outside a
        /// project.
        /// </summary>
        private enum ItemKind
        {
            Unknown = 0,
            Code = 1,
            Designer = 2,
            Text = 3,
            Folder = 4
        }

        /// <summary>
        /// Host services for resource strings, messages, file validation, exception logging and
        /// opening files; set once by Initialize.
        /// </summary>
        private PackageHost host;
        /// <summary>
        /// Owning project; either passed to a constructor or built lazily by DocumentModel, which
        /// tries again on every read while it stays null.
        /// </summary>
        private AssemblyFolder project;
        /// <summary>
        /// Cached text for CachedDescription; an empty value is treated as not yet built.
        /// </summary>
        private string description;
        /// <summary>
        /// The loaded flag is set after the first lookup, so a null parent object is cached too;
        /// Initialize sets it at once when a parent is supplied.
        /// </summary>
        private bool parentObjectLoaded;
        private object parentObject;
        /// <summary>
        /// Same pattern for the parent adapter; children made by GetChildren receive this adapter
        /// as their parent and never run CreateParentItem.
        /// </summary>
        private bool parentItemLoaded;
        private IHierarchyNode parentItem;
        /// <summary>
        /// kind only means something once kindLoaded is true; until then it holds Unknown.
        /// </summary>
        private bool kindLoaded;
        private ItemKind kind;
        /// <summary>
        /// Wrapped automation item; every query and action of this class goes through it.
        /// </summary>
        private ProjectItem projectItem;
        /// <summary>
        /// The link, language and generated caches use the same flag-then-value pattern. The
        /// constructors clear only the flags, which is enough because a value is never read while
        /// its flag is false.
        /// </summary>
        private bool isLinkLoaded;
        private bool isLink;
        private bool languageLoaded;
        private AssemblyOrigin language;
        private bool isGeneratedLoaded;
        private bool isGenerated;

        public IItemBase FindItem(string name)
        {
            return null;
        }

        /// <summary>
        /// Maps a fixed set of computed names to values and sends any other name to
        /// GetPropertyValue, which reads the item's own property or falls back to the host. Code
        /// and the count names depend on the open document: Code stays null when there is no
        /// document range.
        /// </summary>
        public object ReadProperty(string propertyName)
        {
            EditSpan startPoint;
            EditSpan endPoint;
            string path;
            object value = (object) null;
            int count;
            int total;
            switch (propertyName)
            {
                case "Name":
                    value = Name;
                    break;
                case "FileName":
                    // FileName and FolderName split the full path, not Name, so an item without a
                    // file works on the empty string that GetFilePath returns for FullPath.
                    path = GetFilePath(PathFormat.FullPath);
                    value = PathHelper.GetFileName(path);
                    break;
                case "FolderName":
                    path = GetFilePath(PathFormat.FullPath);
                    value = PathHelper.GetDirectoryName(path);
                    break;
                case "Code":
                    GetCodeRange(out startPoint, out endPoint);
                    if ((startPoint != null) && (endPoint != null))
                    {
                        value = startPoint.GetTextTo(endPoint);
                    }
                    break;
                case "LineCount":
                    value = CountLines(CountKind.All);
                    break;
                case "CodeLineCount":
                    value = CountLines(CountKind.LineOfCode);
                    break;
                case "CommentLineCount":
                    value = CountLines(CountKind.Comment);
                    break;
                case "BlankLineCount":
                    value = CountLines(CountKind.Blank);
                    break;
                // Each percentage counts twice, once for the part and once for all lines, and each
                // count fetches the document range again; PercentOf turns the pair into the value.
                case "CodeLinePercentage":
                    count = CountLines(CountKind.LineOfCode);
                    total = CountLines(CountKind.All);
                    value = FileUtilities.PercentOf(count, total);
                    break;
                case "CommentLinePercentage":
                    count = CountLines(CountKind.Comment);
                    total = CountLines(CountKind.All);
                    value = FileUtilities.PercentOf(count, total);
                    break;
                case "BlankLinePercentage":
                    count = CountLines(CountKind.Blank);
                    total = CountLines(CountKind.All);
                    value = FileUtilities.PercentOf(count, total);
                    break;
                default:
                    // The switch is case-sensitive, so names that differ from the cases above only
                    // in case also land here and go to the item's property set.
                    value = GetPropertyValue(propertyName);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Counts lines of one kind between the start and end of the open document and uses the
        /// item's language to tell code, comment and blank lines apart. Both range ends are null
        /// when no document is open, and CodeSnippets decides what that yields.
        /// </summary>
        private int CountLines(CountKind countKind)
        {
            int count;
            EditSpan startPoint;
            EditSpan endPoint;
            GetCodeRange(out startPoint, out endPoint);
            count = CodeSnippets.CountMatchingLines(startPoint, endPoint, this.Language, countKind);
            return count;
        }

        /// <summary>
        /// Both outputs are set to null first so callers can test either one; they become the
        /// document's start and end points only when CodeDocument returns a document, which
        /// requires the item to be open in an editor.
        /// </summary>
        private void GetCodeRange(out EditSpan startPoint, out EditSpan endPoint)
        {
            ICodeDocument document = (ICodeDocument) null;
            startPoint = (EditSpan) null;
            endPoint = (EditSpan) null;
            document = CodeDocument;
            if (document != (ICodeDocument) null)
            {
                startPoint = document.StartPoint;
                endPoint = document.EndPoint;
            }
        }

        /// <summary>
        /// Looks for an entry from CustomTools whose Namespace equals the given name. The
        /// comparison is ordinal, and it ignores case when the item's language is not case
        /// sensitive. Example: for such a language, an entry 'System.Linq' matches 'SYSTEM.LINQ'.
        /// When there is no code model the list is null and the result is false.
        /// </summary>
        public bool HasNamedAttribute(string attributeName)
        {
            bool found = false;
            List<AttributeInfo> attributes = (List<AttributeInfo>) null;
            StringComparison comparison;
            found = false;
            if (KnownMarkers.IsCaseSensitive(Language))
            {
                comparison = StringComparison.Ordinal;
            }
            else
            {
                comparison = StringComparison.OrdinalIgnoreCase;
            }
            attributes = CustomTools;
            if (attributes != (List<AttributeInfo>) null)
            {
                foreach (AttributeInfo attribute in attributes)
                {
                    if (string.Compare(attribute.Namespace, attributeName, comparison) == 0)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// An item with no full path, such as a folder without a file, returns false without
        /// calling the validator; otherwise ValidateWritableFile decides silently for the requested
        /// access mode.
        /// </summary>
        public bool CheckAccess(AccessMode accessMode)
        {
            bool result = false;
            string filePath = GetFilePath(PathFormat.FullPath);
            if (!string.IsNullOrEmpty(filePath))
            {
                result = FileValidation.ValidateWritableFile(host, filePath, LookupOptions2.Silent, accessMode);
            }
            return result;
        }

        /// <summary>
        /// Changes the read-only attribute of the file at the item's full path through the host's
        /// file system service.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            string filePath = GetFilePath(PathFormat.FullPath);
            host.OperatingSystem.FileSystem.SetFileReadOnly(filePath, readOnly);
        }

        /// <summary>
        /// Starts from the automation file name and, for the FileName format, keeps only its last
        /// segment. If there is no file name, the FileName format falls back to Name while other
        /// formats return the empty string. Example: a file at 'src\Form1.cs' gives 'src\Form1.cs'
        /// for FullPath and 'Form1.cs' for FileName; a folder 'Docs' without a file gives '' and
        /// 'Docs'.
        /// </summary>
        public string GetFilePath(PathFormat pathFormat)
        {
            string path = "";
            path = GetFileName();
            if (!string.IsNullOrEmpty(path))
            {
                if (pathFormat == PathFormat.FileName)
                {
                    path = PathHelper.GetFileName(path);
                }
            }
            if (string.IsNullOrEmpty(path))
            {
                if (pathFormat == PathFormat.FileName)
                {
                    path = Name;
                }
            }
            return path;
        }

        /// <summary>
        /// Asks the host whether the item's current language can be handled for the target
        /// language, passing the item name and the error mode. An item with an empty Name returns
        /// false without asking.
        /// </summary>
        public bool RegisterFile(AssemblyOrigin targetLanguage, ErrorMode errorMode)
        {
            AssemblyOrigin currentLanguage;
            bool result = false;
            string name = (string) null;
            result = false;
            currentLanguage = this.Language;
            name = this.Name;
            if (!string.IsNullOrEmpty(name))
            {
                result = host.CheckLanguageSupported(currentLanguage, targetLanguage, name, errorMode);
            }
            return result;
        }

        /// <summary>
        /// AlwaysGranted skips the file check; every other permission kind reduces to whether the
        /// item's file exists, with lookup messages governed by options.
        /// </summary>
        public bool HasPermission(PermissionKind permissionKind, LookupOptions2 options)
        {
            bool result = false;
            if (permissionKind == PermissionKind.AlwaysGranted)
            {
                result = true;
            }
            else
            {
                result = FileValidation.ValidateFileExists(host, GetFilePath(PathFormat.FullPath), options);
            }
            return result;
        }

        /// <summary>
        /// Folders pass regardless of flags, mode and permission; every other item goes through the
        /// permission, generated and flag checks of CanAccessWithFlags.
        /// </summary>
        public bool CanAccess(ItemFlags flags, CheckMode checkMode, LookupOptions2 options)
        {
            bool result = false;
            result = false;
            if (this.IsFolder)
            {
                result = true;
            }
            else if (this.CanAccessWithFlags(flags, checkMode, options))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Requires the host's default permission first. Then, unless generated files are excluded
        /// and this item is generated, it tests the flag groups in the order Designer, CodeFiles,
        /// TextFiles, AllItems and stops at the first group that accepts the item. Example: flags
        /// CodeFiles|TextFiles on a Text item: Designer is not set, CodeFiles gives
        /// IsCodeOrDesigner false, TextFiles gives IsEditable true, so the result is true.
        /// </summary>
        public bool CanAccessWithFlags(ItemFlags flags, CheckMode checkMode, LookupOptions2 options)
        {
            bool result = false;
            result = false;
            if (this.HasPermission(host.DefaultPermission, options))
            {
                // Short-circuiting means IsGenerated is evaluated only when ExcludeGenerated is
                // requested, so other modes never start the parent lookups in DetectGenerated.
                if (checkMode != CheckMode.ExcludeGenerated || !this.IsGenerated())
                {
                    // The !result guards make the first accepting group win; when no requested
                    // group accepts the item, the result stays false.
                    if (!result)
                    {
                        if ((flags & ItemFlags.Designer) > 0)
                        {
                            result = this.IsDesignerKind;
                        }
                    }
                    if (!result)
                    {
                        if ((flags & ItemFlags.CodeFiles) > 0)
                        {
                            result = this.IsCodeOrDesigner;
                        }
                    }
                    if (!result)
                    {
                        if ((flags & ItemFlags.TextFiles) > 0)
                        {
                            result = this.IsEditable;
                        }
                    }
                    if (!result)
                    {
                        // AllItems accepts any kind, including Unknown items such as binary files,
                        // once the permission and generated checks have passed.
                        if ((flags & ItemFlags.AllItems) > 0)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the extension of the FileName form of the path, or the empty string when that
        /// name is empty.
        /// </summary>
        public string GetBaseName()
        {
            string extension = "";
            string fileName = (string) null;
            fileName = GetFilePath(PathFormat.FileName);
            if (!string.IsNullOrEmpty(fileName))
            {
                extension = PathHelper.GetExtension(fileName);
            }
            return extension;
        }

        /// <summary>
        /// Returns the kind of the item.
        /// </summary>
        private ItemKind Kind
        {
            // Computed once: folders are classified without looking at any file, and all other
            // items go through DetectKind, which needs the project, the language and the file
            // name.
            get
            {
                if (!this.kindLoaded)
                {
                    if (this.IsFolder)
                    {
                        this.kind = ItemKind.Folder;
                    }
                    else
                    {
                        this.kind = DetectKind();
                    }
                    this.kindLoaded = true;
                }
                return this.kind;
            }
        }

        /// <summary>
        /// Has the item the file extension of its language?
        /// </summary>
        public bool HasLanguageExtension
        {
            // Compares the extension of Name, not of the file path, with the extension
            // CodeSnippets gives for the item's language, ignoring case. Example: if the language
            // maps to '.vb', an item named 'Module1.VB' matches.
            get
            {
                bool result = false;
                string extension = (string) null;
                string languageExtension = (string) null;
                extension = PathHelper.GetExtension(this.Name);
                languageExtension = CodeSnippets.GetFileExtension(Language);
                if (string.Compare(extension, languageExtension, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Walks the children, including web related files, depth first and returns true at the
        /// first descendant that is not saved. The item's own saved state is not part of the check,
        /// so an item without children returns false.
        /// </summary>
        public bool HasUnsavedChanges()
        {
            bool result = false;
            List<IHierarchyNode> children = (List<IHierarchyNode>) null;
            result = false;
            children = GetChildren(ChildKind.IncludeRelatedFiles);
            if (children != (List<IHierarchyNode>) null)
            {
                // The cast in the foreach holds because GetChildren and AddRelatedFiles only add
                // ProjectItemAdapter instances.
                foreach (ProjectItemAdapter child in children)
                {
                    if (!child.IsSaved)
                    {
                        result = true;
                    }
                    else
                    {
                        // A saved child is searched recursively, so result becomes true only
                        // through an unsaved descendant.
                        result = child.HasUnsavedChanges();
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the description of the item type.
        /// </summary>
        public string TypeDescription
        {
            // Folders use the host's folder text and other items the kind-based text; a missing
            // resource string becomes empty, not null.
            get
            {
                string text = "";
                if (this.IsFolder)
                {
                    text = StringHelper.NullToEmpty(host.GetString("TextFolder"));
                }
                else
                {
                    text = GetKindDescription();
                }
                return text;
            }
        }

        /// <summary>
        /// Returns the project of the ProjectItem.
        /// </summary>
        public AssemblyFolder DocumentModel
        {
            // Builds the project adapter on first use when none was passed in. A null from
            // CreateProject is not remembered, so an item outside any project repeats the lookup
            // on every read.
            get
            {
                if (this.project == (AssemblyFolder) null)
                {
                    this.project = CreateProject();
                }
                return this.project;
            }
        }

        /// <summary>
        /// Returns the parent object of the ProjectItem.
        /// </summary>
        public object ParentObject
        {
            // The loaded flag caches the lookup even when FindParentObject returns null.
            get
            {
                if (!this.parentObjectLoaded)
                {
                    this.parentObject = FindParentObject();
                    this.parentObjectLoaded = true;
                }
                return this.parentObject;
            }
        }

        /// <summary>
        /// Returns the parent item.
        /// </summary>
        public IHierarchyNode ParentItem
        {
            // Creates the parent adapter once. CreateParentItem gives null when the parent object
            // is not a ProjectItem, for example a Project, and that null is cached as well.
            get
            {
                if (!this.parentItemLoaded)
                {
                    this.parentItem = (IHierarchyNode) CreateParentItem();
                    this.parentItemLoaded = true;
                }
                return this.parentItem;
            }
        }

        /// <summary>
        /// Hands the exception to the host with a message naming the missing type and this item, so
        /// the failure is logged and not rethrown.
        /// </summary>
        private void LogEntryPointNotFound(System.EntryPointNotFoundException exception)
        {
            string message = "TypeName: " + exception.TypeName + ". Project Item: " + this.Name;
            this.host.HandleException(exception, message);
        }

        /// <summary>
        /// GetParentSafe and IsFolderSafe are kept out of inlining so each property access runs in
        /// its own method frame under its own try. An EntryPointNotFoundException there is logged,
        /// and the method returns null or false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IHierarchyNode GetParentSafe()
        {
            IHierarchyNode parent = (IHierarchyNode) null;
            try
            {
                parent = ParentItem;
            }
            catch (System.EntryPointNotFoundException exception)
            {
                this.LogEntryPointNotFound(exception);
            }
            return parent;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsFolderSafe(IHierarchyNode node)
        {
            bool result = false;
            try
            {
                result = node.IsFolder;
            }
            catch (System.EntryPointNotFoundException exception)
            {
                this.LogEntryPointNotFound(exception);
            }
            return result;
        }

        /// <summary>
        /// Counts ancestors by adding this item's share for its parent to the parent's own count.
        /// With CountMode.First only folder parents add 1; with other modes every parent adds 1.
        /// Example with First: a file in folder B, inside folder A, gives 1 for B, plus 1 for A
        /// from B's call, plus 0 from A when A has no parent adapter, for 2.
        /// </summary>
        public int CountItems(CountMode countMode)
        {
            int count = 0;
            IHierarchyNode parent = null;
            bool parentIsFolder = false;
            try
            {
                parent = GetParentSafe();
                if (parent != (IHierarchyNode) null)
                {
                    if (countMode == CountMode.First)
                    {
                        parentIsFolder = IsFolderSafe(parent);
                        if (parentIsFolder)
                        {
                            count = 1;
                        }
                    }
                    else
                    {
                        count = 1;
                    }
                    // The recursion ends at the first item whose parent adapter is null.
                    count += parent.CountItems(countMode);
                }
            }
            catch (System.EntryPointNotFoundException exception)
            {
                this.LogEntryPointNotFound(exception);
            }
            return count;
        }

        /// <summary>
        /// Reads through CachedDescription, so the text is built at most once per adapter unless it
        /// comes out empty.
        /// </summary>
        public string Description
        {
            get
            {
                string text = "";
                text = CachedDescription;
                return text;
            }
        }

        public string CachedDescription
        {
            get
            {
                // BuildDescription returns an empty string when there is no project, and that is
                // treated as not yet built, so such items rebuild on every read.
                if (string.IsNullOrEmpty(this.description))
                {
                    this.description = BuildDescription();
                }
                return this.description;
            }
        }

        /// <summary>
        /// Puts the project's display name and the item's full path, or Name when there is no path,
        /// on two lines. Example: project 'App' and file 'src\Form1.cs' give 'App', a CRLF, then
        /// 'File: src\Form1.cs'. The display-name cast needs the project to be a ProjectAdapter,
        /// which is what CreateProject builds.
        /// </summary>
        private string BuildDescription()
        {
            string projectDescription = (string) null;
            string result = "";
            string fileName = (string) null;
            AssemblyFolder itemProject = (AssemblyFolder) null;
            itemProject = DocumentModel;
            if (itemProject != (AssemblyFolder) null)
            {
                projectDescription = ((ProjectAdapter) itemProject).DisplayName;
                fileName = GetFilePath(PathFormat.FullPath);
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Name;
                }
                result = projectDescription + "\r\nFile: " + fileName;
            }
            return result;
        }

        /// <summary>
        /// Has the item a parent that is not a folder?
        /// </summary>
        public bool HasNonFolderParent()
        {
            // True only when a parent adapter exists and reports that it is not a folder; items
            // with no parent adapter return false.
            bool result = false;
            IHierarchyNode parent = null;
            parent = ParentItem;
            if (parent != (IHierarchyNode) null)
            {
                if (!parent.IsFolder)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Code, Designer and Text count as editable; Folder and Unknown do not.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                bool result = false;
                switch (this.Kind)
                {
                    case ItemKind.Code:
                    case ItemKind.Designer:
                    case ItemKind.Text:
                        result = true;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Narrower than IsEditable: plain text items are left out.
        /// </summary>
        public bool IsCodeOrDesigner
        {
            get
            {
                bool result = false;
                switch (this.Kind)
                {
                    case ItemKind.Code:
                    case ItemKind.Designer:
                        result = true;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// CanAccessWithFlags uses this for the Designer flag; it is true only for items that
        /// GetCodeKind classed as Designer through a form or usercontrol SubType.
        /// </summary>
        public bool IsDesignerKind
        {
            get
            {
                bool result = false;
                if (this.Kind == ItemKind.Designer)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectItemAdapter(PackageHost context, ProjectItem item) : base(context)
        {
            // Wraps an item and looks up its project and parent lazily; FromHierarchyItem uses
            // this form.
            this.parentObjectLoaded = false;
            this.parentItemLoaded = false;
            this.kindLoaded = false;
            this.kind = ItemKind.Unknown;
            this.isLinkLoaded = false;
            this.isLink = false;
            this.languageLoaded = false;
            this.isGeneratedLoaded = false;
            Initialize(context, item, null, null, null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectItemAdapter(PackageHost context, ProjectItem item, AssemblyFolder ownerProject) : base(context)
        {
            // Supplies the owning project so DocumentModel needs no lookup; CreateParentItem uses
            // this form and leaves the grandparent to be found lazily.
            this.parentObjectLoaded = false;
            this.parentItemLoaded = false;
            this.kindLoaded = false;
            this.kind = ItemKind.Unknown;
            this.isLinkLoaded = false;
            this.isLink = false;
            this.languageLoaded = false;
            this.isGeneratedLoaded = false;
            Initialize(context, item, ownerProject, null, null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectItemAdapter(PackageHost context, ProjectItem item, AssemblyFolder ownerProject, Object parent, IHierarchyNode parentNode)
            : base(context)
        {
            // Form used for children: the project, the raw parent object and the parent adapter
            // are all given, so none is looked up later unless it was passed as null.
            this.parentObjectLoaded = false;
            this.parentItemLoaded = false;
            this.kindLoaded = false;
            this.kind = ItemKind.Unknown;
            this.isLinkLoaded = false;
            this.isLink = false;
            this.languageLoaded = false;
            this.isGeneratedLoaded = false;
            Initialize(context, item, ownerProject, parent, parentNode);
        }

        /// <summary>
        /// Stores the references and marks each parent cache as loaded only when a non-null value
        /// was supplied. A null parent leaves its flag false, so the getter looks it up later
        /// instead of caching the null.
        /// </summary>
        private void Initialize(PackageHost context, ProjectItem item, AssemblyFolder ownerProject, Object parent, IHierarchyNode parentNode)
        {
            this.host = context;
            this.projectItem = item;
            this.project = ownerProject;
            this.parentObject = parent;
            if (this.parentObject != (object) null)
            {
                this.parentObjectLoaded = true;
            }
            this.parentItem = parentNode;
            if (this.parentItem != (IHierarchyNode) null)
            {
                this.parentItemLoaded = true;
            }
        }

        public int IconIndex
        {
            get
            {
                int imageIndex = this.GetDefaultIcon();
                return imageIndex;
            }
        }

        public int GetIconIndex(ChildKind2 childKind)
        {
            int imageIndex = this.GetIcon(childKind);
            return imageIndex;
        }

        /// <summary>
        /// Extension of Name, not of the file path, with null turned into the empty string so
        /// callers can lowercase it and switch on it.
        /// </summary>
        private string GetExtension()
        {
            string result = "";
            string name = null;
            string extension = null;
            name = this.Name;
            extension = PathHelper.GetExtension(name);
            if (!string.IsNullOrEmpty(extension))
            {
                result = extension;
            }
            return result;
        }

        /// <summary>
        /// Only names ending in .vb, .cs or .cpp, in any case, may request a FileCodeModel; every
        /// other item gets no code model, no CodeLanguage and no code elements.
        /// </summary>
        private bool HasCodeModelExtension()
        {
            bool result = false;
            string extension = null;
            extension = GetExtension();
            extension = StringHelper.ToLowerInvariant(extension);
            switch (extension)
            {
                case ".vb":
                case ".cs":
                case ".cpp":
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the project associated to the ProjectItem.
        /// </summary>
        private AssemblyFolder CreateProject()
        {
            // Wraps the containing project with no parent project, or returns null when the item
            // has no containing project or reading it fails non-fatally.
            ProjectAdapter result = null;
            Project containingProject = null;
            containingProject = GetContainingProject(this.projectItem);
            if (containingProject != (Project) null)
            {
                result = new ProjectAdapter(this.host, containingProject, null);
            }
            return result;
        }

        /// <summary>
        /// Exposes the automation item as a plain object, for example for the host fallback in
        /// GetPropertyValue.
        /// </summary>
        internal object RawProjectItem
        {
            get
            {
                return this.projectItem;
            }
        }

        /// <summary>
        /// Uses the hierarchy of the owning project; null when the project is missing or is not a
        /// ProjectAdapter.
        /// </summary>
        internal override Microsoft.VisualStudio.Shell.Interop.IVsHierarchy GetHierarchy()
        {
            Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy = null;
            ProjectAdapter projectAdapter = (object) this.DocumentModel as ProjectAdapter;
            if (projectAdapter != null)
            {
                hierarchy = projectAdapter.GetHierarchy();
            }
            return hierarchy;
        }

        /// <summary>
        /// Finds the item's id in the given hierarchy from its canonical name: the file path, or
        /// Name when there is no path. An HRESULT other than 0 (S_OK), or an empty name, gives 0.
        /// </summary>
        internal override uint GetItemId(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy)
        {
            uint itemId = 0;
            uint parsedId = 0;
            int hr;
            string name = GetFileName();
            if (string.IsNullOrEmpty(name))
            {
                name = Name;
            }
            if (!string.IsNullOrEmpty(name))
            {
                hr = hierarchy.ParseCanonicalName(name, out parsedId);
                if (hr == 0)
                {
                    itemId = parsedId;
                }
            }
            return itemId;
        }

        /// <summary>
        /// Returns the name of the ProjectItem
        /// </summary>
        public string Name
        {
            // A non-fatal failure of the automation call gives the empty string; RegisterFile then
            // returns false, and GetFilePath's FileName fallback yields empty.
            get
            {
                string name = "";
                try
                {
                    name = this.projectItem.Name;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// Delete the ProjectItem
        /// </summary>
        public void Delete()
        {
            // Removes the item through automation; exceptions reach the caller.
            this.projectItem.Delete();
        }

        /// <summary>
        /// Opens the ProjectItem in a window or opens the associated file.
        /// </summary>
        public ActionRequest Open(ItemFlags flags, ErrorMode errorMode)
        {
            // Opens the item in the view chosen by GetViewKind and returns a window wrapper, or
            // uses the host's file opener when the item's Open throws NotImplementedException. If
            // opening moves activation to another window, the window that was active before is
            // activated again. Non-fatal errors are swallowed, and null returned, only when the
            // host's error mode is None.
            ActionRequest result = (ActionRequest) null;
            Window window = (Window) null;
            string viewKind = (string) null;
            bool wasWritable = false;
            bool isWritable = false;
            string message = (string) null;
            if (this.projectItem != (ProjectItem) null)
            {
                try
                {
                    viewKind = GetViewKind(flags);
                    // With exactly the Designer flag, access is checked before and after opening
                    // so a change can be reported; combined flags skip both checks.
                    if (flags == ItemFlags.Designer)
                    {
                        wasWritable = this.CheckAccess(AccessMode.ReadOnly);
                    }
                    try
                    {
                        ActionRequest previousWindow = this.host.ActiveWindow;
                        window = this.projectItem.Open(viewKind);
                        ActionRequest currentWindow = this.host.ActiveWindow;
                        if (previousWindow != (ActionRequest) null)
                        {
                            // Reactivates the earlier window only when the active window after the
                            // call is a different one.
                            if (!((ActionHandler) previousWindow).IsSameWindow((ActionHandler) currentWindow))
                            {
                                ((ActionHandler) previousWindow).Activate();
                            }
                        }
                        if (window != (Window) null)
                        {
                            result = new DteWindow(host, window);
                        }
                    }
                    catch (NotImplementedException)
                    {
                        // The fallback opens file index 1 through the host in the same view; any
                        // failure here leaves result null.
                        try
                        {
                            result = host.OpenFileInView(this.projectItem.get_FileNames((short) 1), viewKind);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (flags == ItemFlags.Designer)
                    {
                        // The message appears only when the check passed before opening and fails
                        // afterwards, and it names the full path.
                        if (wasWritable)
                        {
                            isWritable = this.CheckAccess(AccessMode.ReadOnly);
                            if (!isWritable)
                            {
                                message = host.GetFormattedString("MsgReadOnlyStateChanged", new string[] { this.GetFilePath(PathFormat.FullPath) });
                                host.ShowMessage(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    // Fatal exceptions always propagate; other exceptions propagate too unless the
                    // host's error mode is None.
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                    else if (host.ErrorMode != ErrorMode2.None)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a list with all items of a ProjectItem
        /// </summary>
        public List<IHierarchyNode> GetChildren(ChildKind childKind)
        {
            // Wraps each sub-item as a new adapter that shares the project and records this item
            // as raw parent and parent adapter. Web related files are added only when the item has
            // no ProjectItems collection at all and they were requested; an empty collection adds
            // nothing. A non-fatal error returns whatever was collected so far.
            List<IHierarchyNode> children;
            ProjectItemAdapter child;
            ProjectItems items = (ProjectItems) null;
            children = new List<IHierarchyNode>();
            try
            {
                items = this.projectItem.ProjectItems;
                if (items != (ProjectItems) null)
                {
                    if (items.Count > 0)
                    {
                        foreach (ProjectItem item in items)
                        {
                            child = new ProjectItemAdapter(this.host, item, this.DocumentModel, (Object) this.projectItem, (IHierarchyNode) this);
                            children.Add((IHierarchyNode) child);
                        }
                    }
                }
                else
                {
                    if (childKind == ChildKind.IncludeRelatedFiles)
                    {
                        // A missing-file error from the web item lookup is ignored so the list is
                        // still returned.
                        try
                        {
                            AddRelatedFiles(children);
                        }
                        catch (System.IO.FileNotFoundException)
                        {
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                if (FileUtilities.IsFatalException(exception))
                {
                    throw;
                }
            }
            return children;
        }

        /// <summary>
        /// Add related files to the given list.
        /// </summary>
        private void AddRelatedFiles(List<IHierarchyNode> children)
        {
            // Only web site items expose RelatedFiles; any other item object adds nothing. Each
            // related file becomes a child adapter in the same way as an ordinary sub-item.
            object itemObject = (object) null;
            VSWebProjectItem webItem = (VSWebProjectItem) null;
            RelatedFiles relatedFiles = (RelatedFiles) null;
            itemObject = GetItemObject(this.projectItem);
            webItem = itemObject as VSWebProjectItem;
            if (webItem != (VSWebProjectItem) null)
            {
                relatedFiles = webItem.RelatedFiles;
                if (relatedFiles != (RelatedFiles) null)
                {
                    if (relatedFiles.Count > 0)
                    {
                        ProjectItemAdapter child;
                        foreach (ProjectItem relatedItem in relatedFiles)
                        {
                            child = new ProjectItemAdapter(this.host, relatedItem, this.DocumentModel, (Object) this.projectItem, (IHierarchyNode) this);
                            children.Add((IHierarchyNode) child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the file under this item from the template, then finds it again through the
        /// project by file name, showing a message when the lookup fails.
        /// </summary>
        public IHierarchyNode AddFromTemplate(string templatePath, string fileName)
        {
            this.projectItem.ProjectItems.AddFromTemplate(templatePath, fileName);
            IHierarchyNode item = this.DocumentModel.FindProjectItem(fileName, AddMode.ByFileName, LookupOptions2.ShowMessage);
            return item;
        }

        /// <summary>
        /// Returns the one upper ProjectItem.
        /// </summary>
        private ProjectItemAdapter CreateParentItem()
        {
            // Wraps the parent object only when it is itself a ProjectItem. The new adapter
            // receives the project but no parent, so its own parent is found lazily.
            ProjectItemAdapter result = (ProjectItemAdapter) null;
            ProjectItem parentProjectItem = (ProjectItem) null;
            object parent = (object) null;
            parent = this.ParentObject;
            if (parent != (object) null)
            {
                parentProjectItem = parent as ProjectItem;
                if (parentProjectItem != (ProjectItem) null)
                {
                    result = new ProjectItemAdapter(this.host, parentProjectItem, this.DocumentModel);
                }
            }
            return result;
        }

        /// <summary>
        /// Is the item a generated file?
        /// </summary>
        private bool DetectGenerated()
        {
            // Needs a language extension and a file name that ends with it. A name ending in
            // 'designer' plus that extension is generated. Otherwise the parent decides: a parent
            // file ending in .rpt, .xsd or .map, or one of the two settings pairs, marks it
            // generated. Example: with extension '.vb', 'MySettings.vb' under
            // 'MySettings.settings' is generated, and 'Form1.vb' under 'Form1.resx' is not. All
            // comparisons ignore case.
            string fileName = (string) null;
            string parentFileName = (string) null;
            string extension = (string) null;
            IHierarchyNode parent = (IHierarchyNode) null;
            bool result = false;
            extension = CodeSnippets.GetFileExtension(this.Language);
            if (!string.IsNullOrEmpty(extension))
            {
                fileName = GetFilePath(PathFormat.FileName);
                if (!string.IsNullOrEmpty(fileName))
                {
                    if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                    {
                        if (fileName.EndsWith("designer" + extension, StringComparison.OrdinalIgnoreCase))
                        {
                            result = true;
                        }
                        else
                        {
                            parent = ParentItem;
                            if (parent != (IHierarchyNode) null)
                            {
                                parentFileName = parent.GetFilePath(PathFormat.FileName);
                                if (!string.IsNullOrEmpty(parentFileName))
                                {
                                    if (parentFileName.EndsWith(".rpt", StringComparison.OrdinalIgnoreCase))
                                    {
                                        result = true;
                                    }
                                    else if (parentFileName.EndsWith(".xsd", StringComparison.OrdinalIgnoreCase))
                                    {
                                        result = true;
                                    }
                                    else if (parentFileName.EndsWith(".map", StringComparison.OrdinalIgnoreCase))
                                    {
                                        result = true;
                                    }
                                    else if (string.Compare(fileName, "mysettings.vb", StringComparison.OrdinalIgnoreCase) == 0
                                        && string.Compare(parentFileName, "mysettings.settings", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        result = true;
                                    }
                                    else if (string.Compare(fileName, "settings.cs", StringComparison.OrdinalIgnoreCase) == 0
                                        && string.Compare(parentFileName, "settings.settings", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        result = true;
                                    }
                                }
                                // The mywebextension check runs only when the parent checks found
                                // nothing, and it compares the parent's Name, not its file name.
                                if (!result)
                                {
                                    if (string.Compare(fileName, "mywebextension.vb", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        if (string.Compare(((IItemBase) parent).Name, "MyExtensions", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            result = true;
                                        }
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
        /// Is the item a generated file?
        /// </summary>
        public bool IsGenerated()
        {
            // DetectGenerated runs once; later changes to the item or its parent are not picked
            // up.
            if (!this.isGeneratedLoaded)
            {
                this.isGenerated = DetectGenerated();
                this.isGeneratedLoaded = true;
            }
            return this.isGenerated;
        }

        public bool IsNested
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the ProjectItem Property
        /// </summary>
        private Property GetProperty(string propertyName)
        {
            // Looks the name up in the item's automation properties. A missing name or any
            // non-fatal failure gives null, which GetPropertyValue takes as the cue to ask the
            // host.
            Property property = (Property) null;
            if (this.projectItem != (ProjectItem) null)
            {
                try
                {
                    property = this.projectItem.Properties.Item(propertyName);
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return property;
        }

        /// <summary>
        /// Updates the ProjectItem Property
        /// </summary>
        public void SetDteProperty(string propertyName, Object value)
        {
            // Writes only to properties the item already has; an unknown name, or a value that is
            // refused non-fatally, leaves the item unchanged without any error.
            Property property = (Property) null;
            property = GetProperty(propertyName);
            if (property != (Property) null)
            {
                try
                {
                    property.Value = value;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the language of the item.
        /// </summary>
        public AssemblyOrigin Language
        {
            // Detected once; Kind, HasLanguageExtension, DetectGenerated and line counting all
            // read this cached value.
            get
            {
                if (!this.languageLoaded)
                {
                    this.language = DetectLanguage();
                    this.languageLoaded = true;
                }
                return this.language;
            }
        }

        /// <summary>
        /// Tries three sources in order and stops at the first known result: the code model's
        /// language identifier mapped by CodeSnippets, then a fixed extension table, then the
        /// project's language. Example: a '.ts' file has no code model, so the table gives
        /// TypeScript, while a '.resx' file takes the project's language or stays Unknown without a
        /// project.
        /// </summary>
        private AssemblyOrigin DetectLanguage()
        {
            AssemblyOrigin result;
            string codeLanguage = (string) null;
            string extension = (string) null;
            AssemblyFolder itemProject = (AssemblyFolder) null;
            result = AssemblyOrigin.Unknown;
            codeLanguage = this.CodeLanguage;
            if (!string.IsNullOrEmpty(codeLanguage))
            {
                result = CodeSnippets.GetKindFromGuid(codeLanguage);
            }
            if (result == AssemblyOrigin.Unknown)
            {
                extension = this.GetExtension();
                extension = StringHelper.ToLowerInvariant(extension);
                // Both .asp and .vbs map to VBScript, which DetectKind treats as Code without
                // consulting SubType.
                switch (extension)
                {
                    case ".vb":
                        result = AssemblyOrigin.VisualBasic;
                        break;
                    case ".cs":
                        result = AssemblyOrigin.CSharp;
                        break;
                    case ".cpp":
                        result = AssemblyOrigin.CPlusPlus;
                        break;
                    case ".sql":
                        result = AssemblyOrigin.Sql;
                        break;
                    case ".htm":
                    case ".html":
                        result = AssemblyOrigin.Html;
                        break;
                    case ".css":
                        result = AssemblyOrigin.Css;
                        break;
                    case ".xml":
                        result = AssemblyOrigin.Xml;
                        break;
                    case ".xaml":
                        result = AssemblyOrigin.Xaml;
                        break;
                    case ".xoml":
                        result = AssemblyOrigin.Xoml;
                        break;
                    case ".js":
                        result = AssemblyOrigin.JavaScript;
                        break;
                    case ".asp":
                        result = AssemblyOrigin.VBScript;
                        break;
                    case ".vbs":
                        result = AssemblyOrigin.VBScript;
                        break;
                    case ".txt":
                        result = AssemblyOrigin.PlainText;
                        break;
                    case ".ts":
                        result = AssemblyOrigin.TypeScript;
                        break;
                    case ".py":
                        result = AssemblyOrigin.Python;
                        break;
                    case ".fs":
                        result = AssemblyOrigin.FSharp;
                        break;
                }
            }
            if (result == AssemblyOrigin.Unknown)
            {
                itemProject = this.DocumentModel;
                if (itemProject != (AssemblyFolder) null)
                {
                    result = itemProject.Language;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a ProjectItem Object
        /// </summary>
        public static object GetItemObject(ProjectItem item)
        {
            // Null input and non-fatal failures of the Object property both give null, so callers
            // only need a type test.
            object itemObject = (object) null;
            try
            {
                if (item != (ProjectItem) null)
                {
                    itemObject = item.Object;
                }
            }
            catch (System.Exception exception)
            {
                if (FileUtilities.IsFatalException(exception))
                {
                    throw;
                }
            }
            return itemObject;
        }

        /// <summary>
        /// Returns a list of the ProjectItem's Properties
        /// </summary>
        public List<string> PropertyNames
        {
            // Lists the names of all automation properties in collection order and skips empty
            // names; exceptions during enumeration reach the caller.
            get
            {
                List<string> names = new List<string>();
                string name;
                foreach (Property property in this.projectItem.Properties)
                {
                    name = property.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        names.Add(name);
                    }
                }
                return names;
            }
        }

        /// <summary>
        /// Text access for the open document, or null when the item has no open document;
        /// GetCodeRange and line counting depend on this null.
        /// </summary>
        public ICodeDocument CodeDocument
        {
            get
            {
                DocumentTextAccessor textDocument = (DocumentTextAccessor) null;
                DocumentAdapter adapter = null;
                adapter = Document;
                if (adapter != (DocumentAdapter) null)
                {
                    textDocument = adapter.TextDocumentAdapter;
                }
                return textDocument;
            }
        }

        /// <summary>
        /// Returns the document associated to the item.
        /// </summary>
        internal DocumentAdapter Document
        {
            // Makes a new DocumentAdapter on every read; any exception from the automation
            // Document property is treated as if there were no document.
            get
            {
                DocumentAdapter adapter;
                EnvDTE.Document document = (EnvDTE.Document) null;
                try
                {
                    document = this.projectItem.Document;
                }
                catch
                {
                }
                if (document == (EnvDTE.Document) null)
                {
                    adapter = null;
                }
                else
                {
                    adapter = new DocumentAdapter(this.host, document);
                }
                return adapter;
            }
        }

        /// <summary>
        /// Upper-cased so the fixed comparisons in IsFolder and GetFileName match whatever casing
        /// automation returns; a non-fatal failure leaves it empty, and no folder case matches
        /// empty.
        /// </summary>
        private string KindGuid
        {
            get
            {
                string kindGuid = "";
                try
                {
                    kindGuid = this.projectItem.Kind.ToUpperInvariant();
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return kindGuid;
            }
        }

        /// <summary>
        /// Is the item the references node?
        /// </summary>
        public bool IsReferencesNode
        {
            // Recognizes the references node by comparing the string form of the item's automation
            // object with one fixed type name; an item without an object is not the references
            // node.
            get
            {
                bool result = false;
                object itemObject = null;
                string typeName = null;
                itemObject = GetItemObject(this.projectItem);
                if (itemObject != (object) null)
                {
                    typeName = itemObject.ToString();
                    if (typeName == "Microsoft.VisualStudio.Data.Tools.Package.Internal.OAReferences")
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Is the item a folder?
        /// </summary>
        public bool IsFolder
        {
            // Three kind identifiers count as folders; any other kind, or an empty one after a
            // failure, does not.
            get
            {
                bool result = false;
                string kindGuid = null;
                kindGuid = KindGuid;
                switch (kindGuid)
                {
                    case "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}":
                        result = true;
                        break;
                    case "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}":
                        result = true;
                        break;
                    case "{1F8188E9-F77B-4676-B2DF-6BBD4B368959}":
                        result = true;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Non-folder items, and folders of the first folder kind only, read a file name; the other
        /// folder kinds return empty. With zero files the result is empty. Otherwise index 1 is
        /// read, and if that fails non-fatally index 0 is tried; a failure there too leaves the
        /// empty string.
        /// </summary>
        private string GetFileName()
        {
            string fileName = "";
            bool hasFile = false;
            if (this.IsFolder)
            {
                if (this.KindGuid == "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}")
                {
                    hasFile = true;
                }
            }
            else
            {
                hasFile = true;
            }
            if (hasFile)
            {
                if (this.GetFileCount() == 0)
                {
                    fileName = "";
                }
                else
                {
                    try
                    {
                        fileName = this.projectItem.get_FileNames((short) 1);
                    }
                    catch (System.Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                        else
                        {
                            try
                            {
                                fileName = this.projectItem.get_FileNames((short) 0);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return fileName;
        }

        /// <summary>
        /// Returns zero on a non-fatal failure, and GetFileName treats zero as having no file.
        /// </summary>
        private int GetFileCount()
        {
            int count = 0;
            try
            {
                count = this.projectItem.FileCount;
            }
            catch (System.Exception exception)
            {
                if (FileUtilities.IsFatalException(exception))
                {
                    throw;
                }
            }
            return count;
        }

        /// <summary>
        /// Names ending in .asax, .ascx, .aspx, .master or .asmx followed by the language extension
        /// are Code. Otherwise the extension must equal the language extension, and the lowercased
        /// SubType property decides: code, component and aspxcodebehind are Code, and form and
        /// usercontrol are Designer. Example: with '.cs', 'Default.aspx.cs' is Code and 'Form1.cs'
        /// with SubType 'Form' is Designer. Anything else stays Unknown.
        /// </summary>
        private ItemKind GetCodeKind(string fileName, string extension, AssemblyOrigin itemLanguage)
        {
            ItemKind result = ItemKind.Unknown;
            string languageExtension = null;
            string subType = null;
            languageExtension = CodeSnippets.GetFileExtension(itemLanguage);
            if (fileName.EndsWith(".asax" + languageExtension, StringComparison.OrdinalIgnoreCase))
            {
                result = ItemKind.Code;
            }
            else if (fileName.EndsWith(".ascx" + languageExtension, StringComparison.OrdinalIgnoreCase))
            {
                result = ItemKind.Code;
            }
            else if (fileName.EndsWith(".aspx" + languageExtension, StringComparison.OrdinalIgnoreCase))
            {
                result = ItemKind.Code;
            }
            else if (fileName.EndsWith(".master" + languageExtension, StringComparison.OrdinalIgnoreCase))
            {
                result = ItemKind.Code;
            }
            else if (fileName.EndsWith(".asmx" + languageExtension, StringComparison.OrdinalIgnoreCase))
            {
                result = ItemKind.Code;
            }
            else
            {
                if (string.Compare(extension, languageExtension, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    subType = StringHelper.ToText(this.ReadPropertyValue("SubType"));
                    subType = StringHelper.ToLowerInvariant(subType);
                    if (string.IsNullOrEmpty(subType))
                    {
                        // With no SubType, Name must also carry the language extension; an item
                        // whose file and Name disagree stays Unknown.
                        if (this.HasLanguageExtension)
                        {
                            result = ItemKind.Code;
                        }
                    }
                    else
                    {
                        switch (subType)
                        {
                            case "code":
                                result = ItemKind.Code;
                                break;
                            case "form":
                                result = ItemKind.Designer;
                                break;
                            case "usercontrol":
                                result = ItemKind.Designer;
                                break;
                            case "component":
                                result = ItemKind.Code;
                                break;
                            case "aspxcodebehind":
                                result = ItemKind.Code;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Case-insensitive test against a fixed list of image, library, document and media
        /// extensions; DetectKind leaves such items Unknown.
        /// </summary>
        private static bool IsBinaryExtension(string extension)
        {
            bool result = false;
            extension = extension.ToUpperInvariant();
            switch (extension)
            {
                case ".BMP":
                case ".CUR":
                case ".ICO":
                case ".GIF":
                case ".JPEG":
                case ".JPG":
                case ".PNG":
                case ".DLL":
                case ".TLB":
                case ".OLB":
                case ".TIF":
                case ".TIFF":
                case ".PDF":
                case ".MP3":
                case ".MP4":
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Without a project or a file name the kind stays Unknown, and so it does for binary
        /// extensions. VBScript items are Code; Visual Basic and C# items go through GetCodeKind,
        /// with Text as the fallback; every other language, including Unknown, gives Text. Example:
        /// a '.sql' file is Text and a '.png' file is Unknown.
        /// </summary>
        private ItemKind DetectKind()
        {
            ItemKind result;
            string extension = null;
            string fileName = null;
            AssemblyOrigin itemLanguage;
            AssemblyFolder itemProject = (AssemblyFolder) null;
            result = ItemKind.Unknown;
            itemProject = this.DocumentModel;
            if (itemProject != (AssemblyFolder) null)
            {
                itemLanguage = this.Language;
                fileName = GetFilePath(PathFormat.FileName);
                if (!string.IsNullOrEmpty(fileName))
                {
                    extension = PathHelper.GetExtension(fileName);
                    if (!IsBinaryExtension(extension))
                    {
                        switch (itemLanguage)
                        {
                            case AssemblyOrigin.VBScript:
                                result = ItemKind.Code;
                                break;
                            case AssemblyOrigin.VisualBasic:
                            case AssemblyOrigin.CSharp:
                                result = GetCodeKind(fileName, extension, itemLanguage);
                                if (result == ItemKind.Unknown)
                                {
                                    result = ItemKind.Text;
                                }
                                break;
                            default:
                                result = ItemKind.Text;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the object that owns a ProjectItems collection; null for a null collection or a
        /// non-fatal failure.
        /// </summary>
        private static object GetCollectionParent(ProjectItems items)
        {
            object parent = (object) null;
            if (items != (ProjectItems) null)
            {
                try
                {
                    parent = items.Parent;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return parent;
        }

        /// <summary>
        /// Returns the automation object of the parent node of a folder item.
        /// </summary>
        public static object GetAutomationObject(ProjectItem item)
        {
            // Uses reflection to read a non-public Node property from the item's base type, then
            // that node's Parent, then calls the parent's GetAutomationObject method. A missing
            // member or a null at any step throws inside the try and is swallowed, so the result
            // is null and FindParentObject moves on to its next source.
            object automationObject = (object) null;
            object itemObject = (object) null;
            Type baseType = null;
            System.Reflection.PropertyInfo property = null;
            object node = null;
            Type nodeType = null;
            object parentNode = null;
            Type parentNodeType = null;
            System.Reflection.MethodInfo method = null;
            try
            {
                itemObject = item;
                baseType = itemObject.GetType().BaseType;
                property = baseType.GetProperty("Node", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                node = property.GetValue(itemObject, null);
                nodeType = node.GetType();
                property = nodeType.GetProperty("Parent");
                parentNode = property.GetValue(node, null);
                parentNodeType = parentNode.GetType();
                method = parentNodeType.GetMethod("GetAutomationObject");
                automationObject = method.Invoke(parentNode, null);
            }
            catch (Exception)
            {
            }
            return automationObject;
        }

        /// <summary>
        /// Returns the Project Object of the ProjectItem or null
        /// </summary>
        public static Project GetContainingProject(ProjectItem item)
        {
            // Null input or a non-fatal failure gives null, and CreateProject then returns null
            // too.
            Project containingProject = (Project) null;
            if (item != (ProjectItem) null)
            {
                try
                {
                    containingProject = item.ContainingProject;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return containingProject;
        }

        /// <summary>
        /// Returns the description of the item kind.
        /// </summary>
        private string GetKindDescription()
        {
            // Picks a host resource string for each kind; Unknown and Folder share the 'other'
            // text, and TypeDescription handles folders before it calls here.
            string text = "";
            switch (this.Kind)
            {
                case ItemKind.Designer:
                    text = StringHelper.NullToEmpty(host.GetString("TextFileDesigner"));
                    break;
                case ItemKind.Code:
                    text = StringHelper.NullToEmpty(host.GetString("TextFileCode"));
                    break;
                case ItemKind.Text:
                    text = StringHelper.NullToEmpty(host.GetString("TextFileText"));
                    break;
                default:
                    text = StringHelper.NullToEmpty(host.GetString("TextFileOther"));
                    break;
            }
            return text;
        }

        /// <summary>
        /// Returns the parent object of the ProjectItem.
        /// </summary>
        private object FindParentObject()
        {
            // Tries sources in order until one gives a non-null parent: the reflective automation
            // parent for items whose runtime type name ends in OAFolderItem, then the owner of the
            // item's Collection, and finally the containing project. A null item gives null.
            object parent = (object) null;
            ProjectItems collection = (ProjectItems) null;
            if (this.projectItem != (ProjectItem) null)
            {
                if (this.projectItem.GetType().Name.EndsWith("OAFolderItem", StringComparison.Ordinal))
                {
                    parent = GetAutomationObject(this.projectItem);
                }
                if (parent == (object) null)
                {
                    try
                    {
                        collection = this.projectItem.Collection;
                    }
                    catch
                    {
                    }
                }
                if (parent == (object) null)
                {
                    if (collection != (ProjectItems) null)
                    {
                        parent = GetCollectionParent(collection);
                    }
                }
                if (parent == (object) null)
                {
                    parent = this.projectItem.ContainingProject;
                }
            }
            return parent;
        }

        /// <summary>
        /// Built anew on every read from CodeElements through CodeElementAdapter.CreateImportInfos;
        /// with no code model, the element list passed in is null.
        /// </summary>
        public List<AttributeInfo> CustomTools
        {
            get
            {
                List<AttributeInfo> attributes = null;
                attributes = CodeElementAdapter.CreateImportInfos(this.CodeElements);
                return attributes;
            }
        }

        /// <summary>
        /// Save the file to the specified location.
        /// </summary>
        public void SaveAs(string fileName)
        {
            // Saves through automation under the given name; exceptions reach the caller.
            this.projectItem.SaveAs(fileName);
        }

        /// <summary>
        /// A non-fatal failure reads as not saved, so HasUnsavedChanges reports true for that
        /// child.
        /// </summary>
        public bool IsSaved
        {
            get
            {
                bool saved = false;
                try
                {
                    saved = this.projectItem.Saved;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return saved;
            }
        }

        /// <summary>
        /// Picks one view by fixed precedence: CodeFiles before TextFiles before Designer, and the
        /// primary view when none of these bits is set. Example: Designer|CodeFiles opens the code
        /// view.
        /// </summary>
        private static string GetViewKind(ItemFlags flags)
        {
            string viewKind = "";
            if ((flags & ItemFlags.CodeFiles) > 0)
            {
                viewKind = Constants.vsViewKindCode;
            }
            else if ((flags & ItemFlags.TextFiles) > 0)
            {
                viewKind = Constants.vsViewKindTextView;
            }
            else if ((flags & ItemFlags.Designer) > 0)
            {
                viewKind = Constants.vsViewKindDesigner;
            }
            else
            {
                viewKind = Constants.vsViewKindPrimary;
            }
            return viewKind;
        }

        /// <summary>
        /// Is the project item a shortcut to another file ?
        /// </summary>
        private bool DetectLink()
        {
            // Web site items are never links. For other items the IsLink property is unboxed to
            // bool; a missing property, a null value or a value of another type, which fails the
            // cast non-fatally, leaves false.
            bool result = false;
            object value = (object) null;
            bool isWebItem = false;
            // Accessing to the OA Object of a ProjectItem which is a virtual item under a Web site doesn't work.
            try
            {
                isWebItem = this.IsWebProjectItem();
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            if (isWebItem)
            {
            }
            else
            {
                value = this.ReadPropertyValue("IsLink");
                if (value != (object) null)
                {
                    try
                    {
                        result = (bool) value;
                    }
                    catch (System.Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when the item's automation object is a web site item; DetectLink calls it inside a
        /// try that ignores a missing-file error.
        /// </summary>
        private bool IsWebProjectItem()
        {
            bool result = false;
            object itemObject = GetItemObject(this.projectItem);
            if (itemObject is VSWebProjectItem)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Is the project item a shortcut to another file ?
        /// </summary>
        public bool IsLink
        {
            // Cached after the first read in the same way as Kind and Language.
            get
            {
                if (!this.isLinkLoaded)
                {
                    this.isLink = this.DetectLink();
                    this.isLinkLoaded = true;
                }
                return this.isLink;
            }
        }

        /// <summary>
        /// Is a ProjectItem opened in a code window or open in an editor ?
        /// </summary>
        public bool IsOpen(ItemFlags flags)
        {
            // Asks automation whether the item is open in the view chosen by GetViewKind. A
            // NullReferenceException reads as not open without logging; other non-fatal errors are
            // logged through the host and also read as not open.
            bool result = false;
            string viewKind = null;
            result = false;
            if (this.projectItem != (ProjectItem) null)
            {
                try
                {
                    viewKind = GetViewKind(flags);
                    result = this.projectItem.get_IsOpen(viewKind);
                }
                catch (System.NullReferenceException)
                {
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                    this.host.HandleException(exception, "");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the project of a ProjectItem.SubProject.
        /// </summary>
        public static Project GetSubProject(ProjectItem item)
        {
            // Takes SubProject first and, when that is null, accepts the item's automation object
            // if it is itself a Project; non-fatal failures give null.
            Project subProject = (Project) null;
            object itemObject = (object) null;
            if (item != (ProjectItem) null)
            {
                try
                {
                    subProject = item.SubProject;
                    if (subProject == (Project) null)
                    {
                        itemObject = GetItemObject(item);
                        subProject = itemObject as Project;
                    }
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return subProject;
        }

        /// <summary>
        /// Returns the ProjectItem Property
        /// </summary>
        private Property FindProperty(string propertyName)
        {
            // Unlike GetProperty, it tolerates a null Properties collection and treats an
            // ArgumentException as not found; ReadPropertyValue reads SubType and IsLink through
            // it.
            Property property = (Property) null;
            Properties properties = (Properties) null;
            try
            {
                properties = this.projectItem.Properties;
                if (properties != (Properties) null)
                {
                    property = properties.Item(propertyName);
                }
            }
            catch (System.ArgumentException)
            {
                // Exception thrown when trying get a property while a designer is active
            }
            catch (System.Exception exception)
            {
                if (FileUtilities.IsFatalException(exception))
                {
                    throw;
                }
            }
            return property;
        }

        /// <summary>
        /// Returns the language of code behind
        /// </summary>
        private string CodeLanguage
        {
            // Empty when there is no code model or reading its Language fails for any reason;
            // DetectLanguage then falls back to the extension table.
            get
            {
                string codeLanguage = "";
                FileCodeModel codeModel = null;
                codeModel = CodeModel;
                if (codeModel != (FileCodeModel) null)
                {
                    try
                    {
                        codeLanguage = codeModel.Language;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                return codeLanguage;
            }
        }

        /// <summary>
        /// Returns a ProjectItemAdapter object based on a ProjectItem Object (COM object)
        /// </summary>
        public static ProjectItemAdapter FromHierarchyItem(PackageHost context, UIHierarchyItem hierarchyItem)
        {
            // Wraps a hierarchy node only when its object is a ProjectItem; other objects and
            // non-fatal read failures give null.
            ProjectItemAdapter result = null;
            ProjectItem item = null;
            if (hierarchyItem != (UIHierarchyItem) null)
            {
                try
                {
                    item = hierarchyItem.Object as ProjectItem;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                if (item != (ProjectItem) null)
                {
                    result = new ProjectItemAdapter(context, item);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns all code elements of the ProjectItem.
        /// </summary>
        public List<CodeElement2> CodeElements
        {
            // Null when there is no code model, no element collection or a non-fatal failure;
            // otherwise the host wraps the code model's elements, with this adapter passed along.
            get
            {
                List<CodeElement2> elements = null;
                EnvDTE.CodeElements codeElements = null;
                FileCodeModel codeModel = null;
                try
                {
                    codeModel = CodeModel;
                    if (codeModel != (FileCodeModel) null)
                    {
                        codeElements = codeModel.CodeElements;
                        if (codeElements != (EnvDTE.CodeElements) null)
                        {
                            elements = this.host.WrapCodeElements(codeElements, this, null);
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return elements;
            }
        }

        /// <summary>
        /// Returns the FileCodeModel object of the ProjectItem.
        /// </summary>
        private FileCodeModel CodeModel
        {
            // Requests FileCodeModel only for .vb, .cs and .cpp names; other items and non-fatal
            // failures give null.
            get
            {
                FileCodeModel codeModel = (FileCodeModel) null;
                try
                {
                    if (this.HasCodeModelExtension())
                    {
                        codeModel = this.projectItem.FileCodeModel;
                    }
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return codeModel;
            }
        }

        /// <summary>
        /// Returns the value of a ProjectItem Property
        /// </summary>
        private object ReadPropertyValue(string propertyName)
        {
            // Reads a value through FindProperty. A missing property, or a getter that fails
            // non-fatally, gives null, with no host fallback, unlike GetPropertyValue.
            Property property = (Property) null;
            Object value = (Object) null;
            property = FindProperty(propertyName);
            if (property != (Property) null)
            {
                try
                {
                    value = property.Value;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the project of the item if the item is a project ?
        /// </summary>
        internal ProjectAdapter SubProjectModel
        {
            // Wraps the sub-project with this item's project as its parent project; null when
            // there is no sub-project, no owning project or a non-fatal failure.
            get
            {
                ProjectAdapter result = null;
                Project subProject = null;
                AssemblyFolder parentProject = null;
                try
                {
                    subProject = GetSubProject(this.projectItem);
                    if (subProject != (Project) null)
                    {
                        parentProject = this.DocumentModel;
                        if (parentProject != (AssemblyFolder) null)
                        {
                            result = new ProjectAdapter(this.host, subProject, parentProject);
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the value of a ProjectItem Property
        /// </summary>
        private object GetPropertyValue(string propertyName)
        {
            // Serves the names ReadProperty does not compute. If the item has the property, its
            // value is returned, or null when reading it fails non-fatally. Only when the property
            // itself is missing does the host's ReadProperty receive the raw item and the name.
            Object value = (Object) null;
            Property property = (Property) null;
            property = GetProperty(propertyName);
            if (property != (Property) null)
            {
                try
                {
                    value = property.Value;
                }
                catch (System.Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            else
            {
                value = this.host.ReadProperty(this.RawProjectItem, propertyName);
            }
            return value;
        }

        public void Dispose()
        {
        }
    }
}
