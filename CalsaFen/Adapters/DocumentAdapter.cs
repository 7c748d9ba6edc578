/*
 * Wraps a Visual Studio automation Document and resolves the project item behind it when
 * constructed. Almost every call into the automation object is wrapped in try/catch: exceptions
 * that FileUtilities.IsFatalException flags are rethrown, and the rest are dropped in favour of a
 * default value such as an empty string, false, null or an empty list. CloseDocuments gathers this
 * document, the documents of its child items and the chain of parent documents. It records the
 * kinds of visible windows per file name, closes designer windows and then the documents without
 * saving, and reopens windows of the recorded kinds through the host. TextDocumentAdapter lazily
 * builds a cached text accessor and rebuilds it once it is no longer attached.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using CalsaFen.ObjectModel;

#pragma warning disable 1591

namespace CalsaFen.Adapters
{
    ///<summary>
    ///Wraps a Visual Studio Document object
    ///</summary>
    internal class DocumentAdapter
    {
        ///<summary>
        ///Get the full path of the file associated with the document
        ///</summary>
        internal string FullName
        {
            get
            {
                // The empty default is returned when the automation call fails non-fatally, and
                // HasFullName treats it as a document without a file, so IsSaved and Close then do
                // nothing.
                string r = "";
                try
                {
                    r = m_document.FullName;
                }
                catch (Exception ex)
                {
                    // Non-fatal failures are swallowed silently here, while IsSaved reports them
                    // to the host.
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return r;
            }
        }

        ///<summary>
        ///Indicates if the document has no changes since the last save
        ///</summary>
        internal bool IsSaved
        {
            get
            {
                // False is returned both for a document with no full name and for a failed read of
                // Saved.
                bool r = false;
                // Saved is only read when FullName yields a non-empty path.
                if (this.HasFullName())
                {
                    try
                    {
                        r = m_document.Saved;
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                        // Non-fatal failures are passed to the host's HandleException with an
                        // empty message, and the property still returns false.
                        this.m_addIn.HandleException(ex, "");
                    }
                }
                return r;
            }
        }

        ///<summary>
        ///Close the document window
        ///</summary>
        internal void Close(CloseOption saveChangesWhenClosing)
        {
            // A document whose full name is empty or unreadable is left open without notice.
            if (this.HasFullName())
            {
                try
                {
                    // Any CloseOption other than Yes closes the document and discards its unsaved
                    // changes.
                    if (saveChangesWhenClosing == CloseOption.Yes)
                    {
                        m_document.Close(vsSaveChanges.vsSaveChangesYes);
                    }
                    else
                    {
                        m_document.Close(vsSaveChanges.vsSaveChangesNo);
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

        /// <summary>
        /// The project item is looked up once here. If it comes back null, CloseDocuments collects
        /// no files and closes nothing, not even this document.
        /// </summary>
        public DocumentAdapter(PackageHost addIn, Document document)
        {
            m_addIn = addIn;
            m_document = document;
            m_codeFile = GetProjectItem(addIn, document);
        }

        private readonly PackageHost m_addIn;
        private readonly ProjectItemAdapter m_codeFile;
        /// <summary>
        /// This field is not readonly because TextDocumentAdapter fills it on first use and
        /// replaces it when it becomes detached.
        /// </summary>
        private DocumentTextAccessor m_codeFileText;
        private readonly Document m_document;

        private bool HasFullName()
        {
            bool r = true;
            // FullName returns an empty string on a non-fatal error, so a failing document also
            // counts as having no full name.
            if (string.IsNullOrEmpty(FullName))
            {
                r = false;
            }
            return r;
        }

        ///<summary>
        ///Create a Codefile object for a Document object
        ///</summary>
        internal static ProjectItemAdapter GetProjectItem(PackageHost addIn, Document document)
        {
            // Stays null for a null document, or when neither the direct project item nor the
            // fallback lookup yields a result.
            ProjectItemAdapter r = null;
            Project project = null;
            ProjectItem projectItem = null;

            if (document != null)
            {
                try
                {
                    // A non-fatal failure reading ProjectItem is treated the same as a document
                    // that has no project item.
                    projectItem = document.ProjectItem;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                if (projectItem == null)
                {
                    //the document is not attached to a project. There may be more than one project in the solution explorer
                    //that contains the file, but we can't know for sure. Use the project attacted to the active window
                    try
                    {
                        // The fallback only runs when the file built from the document's Path and
                        // Name passes FileValidation.ValidateFileExists.
                        string fileName = PathHelper.Combine(document.Path, document.Name);
                        if (FileValidation.ValidateFileExists(addIn, fileName, LookupOptions2.None))
                        {
                            // The project comes from the document's active window, so the item
                            // found depends on which project that window belongs to.
                            project = document.ActiveWindow.Project;
                            if (project != null)
                            {
                                // The temporary ProjectAdapter is disposed right after the lookup,
                                // and the node it returns is cast to ProjectItemAdapter.
                                var codeProject = new ProjectAdapter(addIn, project, null);
                                using (codeProject)
                                {
                                    r = (ProjectItemAdapter)codeProject.FindProjectItem(fileName, AddMode.Existing, LookupOptions2.None);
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
                // This branch is only reached when the first branch was skipped, so a project item
                // taken straight from the document takes precedence over the fallback.
                if (projectItem != null)
                {
                    r = new ProjectItemAdapter(addIn, projectItem, null,null,null);
                }
            }

            return r;
        }

        ///<summary>
        ///Return all the windows associated with the document
        ///</summary>
        internal List<ActionRequest> Windows
        {
            get
            {
                // One DteWindow is added per automation window. If enumeration fails partway, the
                // windows already added are still returned.
                var r = new List<ActionRequest>();
                DteWindow window = null;
                EnvDTE.Windows windows = null;
                try
                {
                    windows = m_document.Windows;
                    foreach (Window w in windows)
                    {
                        window = new DteWindow(m_addIn, w);
                        r.Add(window);
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return r;
            }
        }

        ///<summary>
        ///Create a TextDocument object based on the current document
        ///</summary>
        private DocumentTextAccessor CreateTextDocumentAccessor()
        {
            DocumentTextAccessor r = null;
            System.Object textDoc = null;

            try
            {
                // Documents with no text-document object, or one of another type, produce a null
                // accessor.
                textDoc = m_document.Object("TextDocument");
                if (textDoc != null)
                {
                    TextDocument textDocument = textDoc as TextDocument;
                    if (textDocument != null)
                    {
                        r = new DocumentTextAccessor(m_addIn, textDocument);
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

            return r;
        }

        ///<summary>
        ///Close the document window, and the one of all the open children subcode files.
        ///Before closing, save situation of each document.
        ///</summary>
        internal bool CloseDocuments()
        {
            bool r = false;

            //get the list of codefiles to save & hide
            List<DocumentAdapter> subCodeFiles = new List<DocumentAdapter>();
            List<ActionKind> managedWindowConfigurationListForOneFile = null;
            Dictionary<string, List<ActionKind>> managedWindowConfigurationListForAllFiles = new Dictionary<string, List<ActionKind>>();
            List<ActionRequest> windows = null;

            // With no resolved project item the list stays empty, and the method still returns
            // true.
            if (m_codeFile != null)
            {
                // The collection order is this document first, then the documents of its children,
                // then its parents from the nearest upward.
                subCodeFiles.Add(this);

                FindAllSubCodeFiles(subCodeFiles);

                RetrieveParentCodeFiles(m_codeFile, subCodeFiles);
            }

            //prepare window state info before the closure
            foreach (DocumentAdapter codeFile in subCodeFiles)
            {
                // Window kinds must be captured before anything is closed, because closing removes
                // the windows they are read from.
                managedWindowConfigurationListForOneFile = codeFile.GetWindowStates();
                // Keys are full names, and Dictionary.Add throws an ArgumentException that is not
                // caught here if two collected documents report the same name.
                managedWindowConfigurationListForAllFiles.Add(codeFile.FullName, managedWindowConfigurationListForOneFile);
            }

            //! close all open designer windows
            foreach (DocumentAdapter codeFile in subCodeFiles)
            {
                // Designer windows are closed before their documents, discarding their changes.
                windows = codeFile.Windows;
                if (windows != null)
                {
                    foreach (DteWindow window in windows)
                    {
                        if (window.IsDesignerItem)
                        {
                            window.Close(CloseOption.No);
                        }
                    }
                }
            }

            //! close all the open codefiles
            foreach (DocumentAdapter codeFile in subCodeFiles)
            {
                // Every collected document is closed with CloseOption.No, so unsaved edits are
                // lost.
                codeFile.Close(CloseOption.No);
            }

            //! apply original settings where possible
            foreach (string codeFileName in managedWindowConfigurationListForAllFiles.Keys)
            {
                // Windows are reopened by file name through the host, because the closed adapters
                // can no longer be used.
                managedWindowConfigurationListForOneFile = managedWindowConfigurationListForAllFiles[codeFileName];
                this.RestoreWindowStates(codeFileName, managedWindowConfigurationListForOneFile);
            }

            // The result is true whenever the method runs to completion.
            r = true;

            return r;
        }

        ///<summary>
        ///Retrieve all the parent codefiles of a codefile
        ///method is called recursively
        ///</summary>
        private static void RetrieveParentCodeFiles(IHierarchyNode codeFile, List<DocumentAdapter> codeFiles)
        {
            // Recursion stops at a null node, at a node whose parent is a folder, or at a parent
            // without a document. Otherwise it adds the parent and then continues from that
            // parent.
            if (codeFile != null)
            {
                if (codeFile.HasNonFolderParent())
                {
                    DocumentAdapter pd = null;

                    IHierarchyNode parentCodeModule = codeFile.ParentItem;
                    if (parentCodeModule != null)
                    {
                        // The parent node is assumed to be a ProjectItemAdapter; any other node
                        // type makes this cast throw an InvalidCastException.
                        ProjectItemAdapter parentItem = (ProjectItemAdapter)parentCodeModule;
                        pd = parentItem.Document;
                        if (pd != null)
                        {
                            codeFiles.Add(pd);
                            RetrieveParentCodeFiles(parentCodeModule, codeFiles);
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Find all subcodefiles beyond parent codeFiles
        ///</summary>
        private void FindAllSubCodeFiles(List<DocumentAdapter> codeFiles)
        {
            List<IHierarchyNode> codeFileList = null;
            DocumentAdapter codeFile = null;

            if (m_codeFile != null)
            {
                // Only the nodes returned by GetChildren whose Document is non-null are added to
                // the list.
                codeFileList = m_codeFile.GetChildren(ChildKind.All);
                if (codeFileList != null)
                {
                    ProjectItemAdapter childItem;
                    foreach (IHierarchyNode cm in codeFileList)
                    {
                        childItem = (ProjectItemAdapter)cm;
                        codeFile = childItem.Document;
                        if (codeFile != null)
                        {
                            codeFiles.Add(codeFile);
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Get the kind of each visible window of the document
        ///</summary>
        internal List<ActionKind> GetWindowStates()
        {
            // At most one kind is recorded per visible window, checked in the order designer host,
            // designer item, editor. For example, a visible designer host plus a hidden editor
            // yields just DesignerHost, and visible windows matching none of the three add
            // nothing.
            var r = new List<ActionKind>();

            foreach (DteWindow window in Windows)
            {
                if (window.Visible)
                {
                    if (window.HasDesignerHost)
                    {
                        r.Add(ActionKind.DesignerHost);
                    }
                    else if (window.IsDesignerItem)
                    {
                        r.Add(ActionKind.DesignerItem);
                    }
                    else if (window.IsEditorWindow)
                    {
                        r.Add(ActionKind.EditorWindow);
                    }
                }
            }

            return r;
        }

        ///<summary>
        ///Reapply situation before the closure where possible
        ///</summary>
        private void RestoreWindowStates(string codeModuleName, List<ActionKind> managedWindowConfigurationListForOneFile)
        {
            ActionRequest window = null;

            if (managedWindowConfigurationListForOneFile != null)
            {
                foreach (ActionKind wc in managedWindowConfigurationListForOneFile)
                {
                    // A window is requested once per recorded kind, so two recorded EditorWindow
                    // entries lead to two OpenWindow calls for the same file.
                    window = this.m_addIn.OpenWindow(codeModuleName, wc);
                    if (window != null)
                    {
                        ((ActionHandler)window).Visible = true;
                    }
                }
            }
        }

        ///<summary>
        ///Get the document's TextDocument object
        ///</summary>
        internal DocumentTextAccessor TextDocumentAdapter
        {
            get
            {
                // The cached accessor is reused while it is still attached. Otherwise it is
                // disposed and rebuilt, and the rebuilt value can be null for a document that is
                // not a text document.
                if (m_codeFileText != null)
                {
                    if (!m_codeFileText.IsAttached())
                    {
                        m_codeFileText.Dispose();
                        m_codeFileText = this.CreateTextDocumentAccessor();
                    }
                }
                else
                {
                    m_codeFileText = this.CreateTextDocumentAccessor();
                }
                return m_codeFileText;
            }
        }
    }
}
