/*
 * Locates code elements in a host project, either by name or by a cursor position. Name lookups go
 * through FindElementByName, which first tries a full-name match and then descends into elements
 * whose full name starts the searched name, recursing through FindByNamePrefix. Position lookups
 * take the document's host component from a CodeCursor and walk its element tree: SearchElements
 * follows the first element spanning the cursor down to the deepest element of a requested kind,
 * while FindElementSpanningLine looks for a name on a line. Whether the host reports
 * NestedCodeElements changes how deep searches go and how names match, and warnings appear only
 * when the caller's report or message level asks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using LookupKind = CalsaFen.HostExtensibility.Abstractions.ScopeKind;

namespace CalsaFen.Adapters;

/// <summary>
///     Contains methods to find code elements.
/// </summary>
internal class CodeElementLocator(HostExtension hostExtension, AddinHost addinHost) : CodeLocatorBase
{
    /// <summary>
    ///     Gets the project item with the specified project name and item path.
    /// </summary>
    public ElementContainer ResolveProjectItem(IHostItem2 host, string projectName, LoadMode loadMode, string itemPath, ComponentLoadMode componentLoadMode, ReportMode reportMode)
    {
        // Stays null unless both names are given, the host is present, and both the project and
        // the item are found; every failure path falls through to the single return.
        ElementContainer result = null;
        // Holds the item text for the not-found message; it stays empty for any load mode not
        // handled by the switch below.
        var codePathOrItemNameOrPath = "";

        // An empty project name or item path returns null without any message, even in
        // ShowMessages mode.
        if (!string.IsNullOrEmpty(projectName) && !string.IsNullOrEmpty(itemPath))
        {
            if (host != null)
            {
                // The load mode is passed on to the host, so whether an unloaded project is loaded
                // depends on the caller.
                var project = host.FindProject(projectName, loadMode);
                if (project == null)
                {
                    // A missing project is only reported when messages are requested; either way
                    // the method returns null.
                    if (reportMode == ReportMode.ShowMessages)
                    {
                        var message = addinHost.Strings.FormatWithArgs("MsgProjectNotFound", projectName);
                        addinHost.ShowMessage(message, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // The item path is read according to componentLoadMode, so the same string can
                    // be a code path, a file name or a plain name.
                    result = project.FindProjectItem(itemPath, componentLoadMode);
                    if (result == null)
                    {
                        if (reportMode == ReportMode.ShowMessages)
                        {
                            // The text in the message is shaped to match what the user typed for
                            // that mode.
                            switch (componentLoadMode)
                            {
                                case ComponentLoadMode.CodePath:
                                case ComponentLoadMode.FullCodePath:
                                    // For code paths only the simple class name is shown, not the
                                    // full path that was searched.
                                    codePathOrItemNameOrPath = PathHelper.GetClassSimpleName(itemPath);
                                    break;
                                case ComponentLoadMode.FileName:
                                    codePathOrItemNameOrPath = itemPath;
                                    break;
                                case ComponentLoadMode.Name:
                                    codePathOrItemNameOrPath = itemPath;
                                    break;
                            }

                            // The message text comes from the add-in's string table by key, with
                            // the item text as its argument.
                            var message = addinHost.Strings.FormatWithArgs("MsgProjectItemNotFound", codePathOrItemNameOrPath);
                            addinHost.ShowMessage(message, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        // Null here means not found or not searched; callers cannot tell which from the return
        // value.
        return result;
    }

    /// <summary>
    ///     Finds the code element with the specified name in the specified project item.
    /// </summary>
    public CodeElementInfo FindTopLevelElement(ElementContainer container, string name, SearchOption searchOption)
    {
        // No parent filter is applied here: the empty parent name makes FindByFullName accept a
        // match under any parent.
        CodeElementInfo result = null;
        var methodsOrClasses = container.CodeElements;
        // An empty or null name is not rejected here, but FindElementByName returns null for it.
        if (methodsOrClasses != null) result = FindElementByName(methodsOrClasses, name, "", searchOption);

        return result;
    }

    /// <summary>
    ///     Finds the code element with the specified name in the specified project item.
    /// </summary>
    public CodeElementInfo FindNestedElement(ElementContainer container, string name, string parentName, SearchOption searchOption)
    {
        // Same as FindTopLevelElement except that a non-empty parentName restricts full-name
        // matches to elements whose ParentName equals it exactly.
        CodeElementInfo result = null;

        // A null or empty name skips the search and returns null.
        if (!string.IsNullOrEmpty(name))
        {
            var methodsOrClasses = container.CodeElements;
            if (methodsOrClasses != null) result = FindElementByName(methodsOrClasses, name, parentName, searchOption);
        }

        return result;
    }

    /// <summary>
    ///     Finds the code element with the specified name that spans the line of the specified cursor.
    /// </summary>
    public CodeElementInfo FindElementAtLine(CodeCursor cursor, string name)
    {
        // Unlike the cursor searches below, this lookup matches by name and line only and ignores
        // element kinds.
        CodeElementInfo result = null;

        if (cursor != null)
        {
            // The chain cursor, document, host component and element list is checked link by link;
            // any null link yields null.
            var project = cursor.Document;
            if (project != null)
            {
                var elementContainer = project.HostComponent;
                if (elementContainer != null)
                {
                    var methodsOrClasses = elementContainer.CodeElements;
                    // Only the cursor's line is used, not its column, so any element whose span
                    // contains that line is a candidate.
                    if (methodsOrClasses != null) result = FindElementSpanningLine(methodsOrClasses, cursor.Line, name);
                }
            }
        }

        return result;
    }

    /// <summary>
    ///     Finds the code element at the active line of the specified code pane.
    /// </summary>
    public CodeElementInfo FindElementAtCursor(CodeCursor cursor, EntryKind entryKind)
    {
        // Accepts nearly every element kind but not Any, so the result is the deepest spanning
        // element of a listed kind. Messages are always suppressed here, so a miss just returns
        // null.
        var result = FindCodeElementOfKinds(cursor, MessageLevel.Silent, entryKind, CodeElementKind.Module, CodeElementKind.Form, CodeElementKind.Class, CodeElementKind.Structure, CodeElementKind.Enum, CodeElementKind.Interface, CodeElementKind.Delegate, CodeElementKind.Event, CodeElementKind.UserDefinedType, CodeElementKind.TypeMember, CodeElementKind.Namespace, CodeElementKind.Variable, CodeElementKind.Constant, CodeElementKind.Struct, CodeElementKind.ClassField, CodeElementKind.ModuleField, CodeElementKind.StructField, CodeElementKind.ClassConstant, CodeElementKind.ModuleConstant, CodeElementKind.StructConstant, CodeElementKind.StructureField, CodeElementKind.StructureProperty, CodeElementKind.DeclareStatement, CodeElementKind.EnumMember, CodeElementKind.Property, CodeElementKind.Method);
        return result;
    }

    /// <summary>
    ///     Finds the code element at the active line of the specified code pane.
    /// </summary>
    public CodeElementInfo FindCodeElementOfKinds(CodeCursor cursor, MessageLevel messageLevel, EntryKind entryKind, params CodeElementKind[] kinds)
    {
        // The search result is checked against kinds again afterwards, and a miss may raise a
        // warning chosen by the first requested kind.
        CodeElementInfo result = null;
        List<CodeElementInfo> codeElements = null;

        // Get the code element in the project
        if (cursor != null)
        {
            var project = cursor.Document;
            if (project != null)
            {
                var elementContainer = project.HostComponent;
                if (elementContainer != null)
                {
                    codeElements = elementContainer.CodeElements;
                    // The start of an element's span counts as inside it while the end point uses
                    // no flags.
                    if (codeElements != null) result = SearchElements(cursor, codeElements, PointFlags.Inclusive, PointFlags.None, entryKind, kinds);
                }
            }
        }

        // A found element is kept only if its kind is in the list, unless the list contains Any.
        if (result != null)
        {
            // Return only element of the requested type
            if (Array.IndexOf(kinds, result.Kind) < 0)
                if (Array.IndexOf(kinds, CodeElementKind.Any) < 0)
                    result = null;
        }

        if (result == null)
        {
            // Warnings are shown only at ShowWarning level; Silent callers get null with no side
            // effects.
            if (messageLevel == MessageLevel.ShowWarning)
            {
                if (kinds != null)
                    if (kinds.Length > 0)
                    {
                        var message = "";
                        // Only the first requested kind picks the message; for example kinds
                        // starting with Method give the method-specific text, and Module gives the
                        // general one.
                        switch (kinds[0])
                        {
                            case CodeElementKind.Method:
                                message = addinHost.Strings.Format("MsgLineDoesNotBelongToMethod");
                                addinHost.ShowMessage(message, System.Windows.Forms.MessageBoxIcon.Warning);
                                break;
                            case CodeElementKind.Class:
                            case CodeElementKind.Enum:
                            case CodeElementKind.Structure:
                                message = addinHost.Strings.Format("MsgLineDoesNotBelongToClassOrModuleOrStruct");
                                addinHost.ShowMessage(message, System.Windows.Forms.MessageBoxIcon.Warning);
                                break;
                            default:
                                message = addinHost.Strings.Format("MsgLineDoesNotBelongToCodeElement");
                                addinHost.ShowMessage(message, System.Windows.Forms.MessageBoxIcon.Warning);
                                break;
                        }
                    }

                // At ShowWarning level this call runs after every miss, including when no message
                // was shown because kinds was empty.
                cursor.ApplyChange(ChangeType.None);
            }
        }

        return result;
    }

    /// <summary>
    ///     Finds the best candidate among the code elements that span the position of the specified cursor.
    /// </summary>
    public CodeElementInfo SearchElements(CodeCursor cursor, IEnumerable<CodeElementInfo> elements, PointFlags startFlags, PointFlags endFlags, EntryKind entryKind, params CodeElementKind[] kinds)
    {
        // The result is built in cachedResult; result only carries the return value of the
        // recursive call.
        CodeElementInfo result = null;
        CodeElementInfo cachedResult = null;
        IEnumerable<CodeElementInfo> childElements = null;

        // The loop stops at the first element that spans the cursor, so siblings after it are
        // never examined, even if that element yields nothing.
        if (elements != null)
            foreach (var e in elements)
                if (e.IsWithinSpan(cursor, startFlags, endFlags))
                {
                    var isResult = false;

                    // If any kind is requested, take it
                    if (kinds != null && kinds[0] == CodeElementKind.Any)
                    {
                        cachedResult = e;
                        isResult = true;
                    }
                    else if (Array.IndexOf(kinds, e.Kind) >= 0)
                    {
                        // A matching element becomes the current candidate, and a deeper match
                        // found below replaces it.
                        cachedResult = e;
                        // With nested elements, children are searched only when this kind can hold
                        // a requested kind. For example, with kinds {Class} a Class stops here,
                        // but with {Class, Method} it is searched for a method.
                        if (hostExtension.SupportedFlags.Contains(HostFeature.NestedCodeElements))
                            // Look into the children only if they can be of a requested kind
                            isResult = CanContainAnyKind(e.Kind, kinds);
                        else
                            isResult = true;
                    }
                    else
                    {
                        // An element of an unrequested kind is not a candidate, but its children
                        // are still searched, so for example a namespace spanning the cursor leads
                        // to the class inside it.
                        isResult = true;
                    }

                    // When isResult is false childElements stays null, because this is the first
                    // and only element handled by the loop.
                    if (isResult) childElements = e.GetDescendants(entryKind);

                    if (childElements != null)
                        // Call recursively, but not if no child element found
                        if (childElements.Any())
                        {
                            // A null result from the children keeps the parent as the answer; a
                            // non-null one replaces it, so the deepest match wins.
                            result = SearchElements(cursor, childElements, startFlags, endFlags, entryKind, kinds);
                            if (result != null) cachedResult = result;
                        }

                    break;
                }

        // Null when no spanning element or descendant has a requested kind.
        return cachedResult;
    }

    /// <summary>
    ///     Finds the code element with the specified name among the specified code elements.
    /// </summary>
    public CodeElementInfo FindByName(List<CodeElementInfo> elements, string name)
    {
        // Same two-step lookup as FindElementByName with no parent filter and the default search
        // option, which stops name-prefix descent at methods.
        CodeElementInfo result = null;

        // Null elements or an empty name give null without searching.
        if (elements != null)
            if (!string.IsNullOrEmpty(name))
            {
                // First, try full definition match
                result = FindByFullName(elements, name, "");

                // Next, try name match
                if (result == null) result = FindByNamePrefix(elements, name, "", SearchOption.Default);
            }

        return result;
    }

    /// <summary>
    ///     Finds the code element at the cursor of the active document.
    /// </summary>
    public CodeElementInfo FindElementInFile(HostFeature feature, MessageLevel messageLevel, EntryKind entryKind, params CodeElementKind[] kinds)
    {
        // The active window is looked up with the given feature and message level; a null window
        // or selection returns null.
        CodeElementInfo result = null;
        var codePane = addinHost.CommandTargets.GetWindow(LookupKind.Active, feature, messageLevel);
        if (codePane != null)
        {
            var project = codePane.Selection;
            // The window's selection serves as the cursor for a kind-filtered search, with
            // warnings governed by the same message level.
            if (project != null) result = FindCodeElementOfKinds(project, messageLevel, entryKind, kinds);
        }

        return result;
    }

    /// <summary>
    ///     Finds the member at the cursor of the active document.
    /// </summary>
    public CodeElementInfo FindMethodInFile(HostFeature feature, MessageLevel messageLevel, LookupMode lookupMode)
    {
        // Same window lookup as FindElementInFile, but the search is limited to members.
        CodeElementInfo result = null;
        var codePane = addinHost.CommandTargets.GetWindow(LookupKind.Active, feature, messageLevel);
        if (codePane != null)
        {
            var project = codePane.Selection;
            if (project != null) result = FindMethodAtCursor(project, messageLevel, lookupMode);
        }

        return result;
    }

    /// <summary>
    ///     Finds the member at the line of the specified cursor.
    /// </summary>
    public CodeElementInfo FindMethodAtCursor(CodeCursor cursor, MessageLevel messageLevel, LookupMode lookupMode)
    {
        // result holds the raw search hit; codeElement keeps it only if it is a member.
        CodeElementInfo result = null;
        CodeElementInfo codeElement = null;

        // AnyMember widens the search to properties (and events on hosts without nested elements);
        // any other mode looks only for methods.
        if (lookupMode == LookupMode.AnyMember)
        {
            if (hostExtension.SupportedFlags.Contains(HostFeature.NestedCodeElements))
            {
                EntryKind searchMode;

                var row = cursor.Document.GetDeclarationLineCount();
                if (cursor.Line > row)
                    searchMode = EntryKind.IncludeDeclaration;
                else
                    searchMode = EntryKind.Immediate;

                // A LookupException is swallowed, leaving result null, which then leads to the
                // usual not-a-method warning if requested.
                try
                {
                    // The inner search is always silent so that only the member-specific warning
                    // below can be shown.
                    result = FindCodeElementOfKinds(cursor, MessageLevel.Silent, searchMode, CodeElementKind.Property, CodeElementKind.Method);
                }
                catch (LookupException)
                {
                }
            }
            else
            {
                // Without nested element support events are also accepted, and all descendants are
                // searched.
                result = FindCodeElementOfKinds(cursor, MessageLevel.Silent, EntryKind.All, CodeElementKind.Property, CodeElementKind.Method, CodeElementKind.Event);
            }
        }
        else
        {
            result = FindCodeElementOfKinds(cursor, MessageLevel.Silent, EntryKind.All, CodeElementKind.Method);
        }

        // Search result must be a member
        if (result != null)
        {
            // Even though the searches request member kinds, only Event, Property and Method are
            // accepted as the final result.
            switch (result.Kind)
            {
                case CodeElementKind.Event:
                case CodeElementKind.Property:
                case CodeElementKind.Method:
                    codeElement = result;
                    break;
            }
        }

        // The cursor's document is read above without a null check, so callers must pass a cursor
        // with a document in AnyMember mode on nested hosts.
        if (codeElement == null)
            if (messageLevel == MessageLevel.ShowWarning)
            {
                var s = addinHost.Strings.Format("MsgLineDoesNotBelongToMethod");
                addinHost.ShowMessage(s, System.Windows.Forms.MessageBoxIcon.Warning);
                cursor.ApplyChange(ChangeType.None);
            }

        return codeElement;
    }

    /// <summary>
    ///     Finds the code element with the specified name among the specified code elements.
    /// </summary>
    public CodeElementInfo FindElementByName(IEnumerable<CodeElementInfo> elements, string name, string parentName, SearchOption searchOption)
    {
        // Shared entry point for name searches; FindByNamePrefix calls back into it, so the two
        // recurse through the tree one level at a time.
        CodeElementInfo result = null;

        // Null elements or an empty name return null without looking at the elements.
        if (elements != null)
            if (!string.IsNullOrEmpty(name))
            {
                // First, try full definition match
                result = FindByFullName(elements, name, parentName);

                // Next, try name match
                if (result == null) result = FindByNamePrefix(elements, name, parentName, searchOption);
            }

        return result;
    }

    /// <summary>
    ///     Finds the code element with the specified name and one of the specified kinds, searching recursively.
    /// </summary>
    public CodeElementInfo FindElementRecursive(IEnumerable<CodeElementInfo> elements, string name, params CodeElementKind[] kinds)
    {
        // Depth-first search: each element is checked before its children, and the first hit in
        // document order is returned.
        CodeElementInfo result = null;

        if (elements != null)
            foreach (var element in elements)
            {
                // The name comparison is exact and case-sensitive, unlike FindByFullName, which
                // uses the add-in host's Contains test.
                if (element.Name == name)
                {
                    // If any kind is requested, return it
                    if (kinds != null && kinds[0] == CodeElementKind.Any)
                        result = element;
                    else if (Array.IndexOf(kinds, element.Kind) >= 0)
                        result = element;
                }

                // If not found, check children
                if (result == null)
                {
                    // All descendants are searched, whatever the element's own kind.
                    var childElements = element.GetDescendants(EntryKind.All);
                    if (childElements != null) result = FindElementRecursive(childElements, name, kinds);
                }

                // Stops at the first hit so later siblings are not searched.
                if (result != null) break;
            }

        return result;
    }

    /// <summary>
    ///     Finds the code element with the specified name among the code elements that span the specified line.
    /// </summary>
    private static CodeElementInfo FindElementSpanningLine(IEnumerable<CodeElementInfo> elements, int line, string name)
    {
        // cachedResult is the answer; result is only used for a property's getter or setter.
        CodeElementInfo result = null;
        CodeElementInfo cachedResult = null;
        IEnumerable<CodeElementInfo> childElements = null;
        // Set when the element has immediate descendants, in which case those are searched instead
        // of accessors or nested members.
        var findLastProcedure = false;

        // Unlike SearchElements, every element containing the line is tried in turn until one
        // yields a match.
        if (elements != null)
            foreach (var ct in elements)
                if (ct.ContainsLine(line))
                {
                    // A name match on the spanning element itself wins over anything inside it.
                    if (ct.Name == name)
                    {
                        cachedResult = ct;
                    }
                    else
                    {
                        // Immediate descendants are searched first; accessors and nested members
                        // are used only when there are none.
                        childElements = ct.GetDescendants(EntryKind.Immediate);
                        findLastProcedure = false;

                        if (childElements != null)
                            if (childElements.Count() > 0)
                                findLastProcedure = true;

                        if (!findLastProcedure)
                        {
                            var methodType = ct.Kind;
                            switch (methodType)
                            {
                                case CodeElementKind.Property:
                                    // A property with no descendants is searched through its
                                    // getter, or its setter when it has no getter.
                                    result = ct.GetterElement;
                                    if (result == null) result = ct.SetterElement;
                                    if (result != null)
                                    {
                                        // The accessor itself can match by name; otherwise the
                                        // search continues into its nested members.
                                        if (result.Name == name)
                                            cachedResult = result;
                                        else
                                            childElements = result.NestedMembers;
                                    }

                                    break;
                                // An event with no immediate descendants is not searched further.
                                case CodeElementKind.Event:
                                    break;
                                default:
                                    // Any other kind falls back to its nested members.
                                    childElements = ct.NestedMembers;
                                    break;
                            }
                        }

                        // Recursion happens only if no name match was found, and only into
                        // whichever child list was chosen above.
                        if (cachedResult == null)
                            // Search recursively
                            if (childElements != null)
                                cachedResult = FindElementSpanningLine(childElements, line, name);
                    }

                    if (cachedResult != null) break;
                }

        // Null when no element containing the line, or any of its descendants on that line, has
        // the name.
        return cachedResult;
    }

    /// <summary>
    ///     Finds the code element whose full name matches the specified name.
    /// </summary>
    private CodeElementInfo FindByFullName(IEnumerable<CodeElementInfo> elements, string name, string parentName)
    {
        // Returns the first element at this level that passes the add-in host's Contains test on
        // its full name and, if given, has the exact parent name.
        CodeElementInfo result = null;

        foreach (var ct in elements)
        {
            var s1 = ct.FullName;
            // The test is delegated to the add-in host, so its matching rules apply rather than a
            // plain string comparison.
            if (addinHost.Contains(s1, name))
            {
                // An empty parentName accepts any parent; otherwise ParentName must equal it
                // exactly.
                if (string.IsNullOrEmpty(parentName))
                    result = ct;
                else if (ct.ParentName == parentName) result = ct;
            }

            if (result != null) break;
        }

        return result;
    }

    /// <summary>
    ///     Finds the code element by searching the children of the code elements whose names match the specified name.
    /// </summary>
    private CodeElementInfo FindByNamePrefix(IEnumerable<CodeElementInfo> elements, string name, string parentName, SearchOption searchOption)
    {
        // The first prefix-matching element whose subtree yields a name match ends the loop.
        CodeElementInfo result = null;
        IEnumerable<CodeElementInfo> childElements = null;

        foreach (var ct in elements)
        {
            // The element's full name is compared as a prefix of the searched name. For example,
            // searching "Module1.Foo" opens an element named "Module1".
            var s1 = ct.FullName;

            var b1 = MatchesName(name, s1);
            if (b1)
            {
                // Methods are opened only for non-default search options; other kinds are opened
                // with all their descendants.
                var oTemp = ct.Kind;
                switch (oTemp)
                {
                    case CodeElementKind.Method:
                        if (searchOption != SearchOption.Default)
                            childElements = ct.GetChildren();
                        break;
                    default:
                        childElements = ct.GetDescendants(EntryKind.All);
                        break;
                }

                // The children go back through FindElementByName, so full-name matching is retried
                // at each deeper level before descending again.
                if (childElements != null)
                    // Search recursively
                    result = FindElementByName(childElements, name, parentName, searchOption);
            }

            if (result != null) break;
        }

        return result;
    }

    /// <summary>
    ///     True if the code element kind can have children of any of the specified kinds.
    /// </summary>
    private static bool CanContainAnyKind(CodeElementKind parentKind, params CodeElementKind[] kinds)
    {
        // Tells SearchElements whether an element of a requested kind should still be searched for
        // a deeper match. Returns false for any kind not listed here, so such elements are always
        // final.
        var result = false;
        switch (parentKind)
        {
            // Modules and classes can hold fields, constants, events, methods, properties and
            // enums.
            case CodeElementKind.Module:
            case CodeElementKind.Class:
                if (Array.IndexOf(kinds, CodeElementKind.Variable) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Constant) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Event) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Method) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Property) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Enum) >= 0)
                    result = true;

                break;
            // Both structure kinds share one rule: fields, properties, methods and enums.
            case CodeElementKind.Struct:
            case CodeElementKind.Structure:
                if (Array.IndexOf(kinds, CodeElementKind.StructureField) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.StructureProperty) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Method) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Property) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Enum) >= 0)
                    result = true;
                break;
            // An enum only holds enum members.
            case CodeElementKind.Enum:
                if (Array.IndexOf(kinds, CodeElementKind.EnumMember) >= 0)
                    result = true;
                break;
            // A namespace holds types: classes, modules, structures, interfaces and enums.
            case CodeElementKind.Namespace:
                if (Array.IndexOf(kinds, CodeElementKind.Class) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Module) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Structure) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Interface) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Enum) >= 0)
                    result = true;
                break;
            // Interfaces only hold method and property signatures.
            case CodeElementKind.Interface:
                if (Array.IndexOf(kinds, CodeElementKind.Method) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Property) >= 0)
                    result = true;
                break;
            // A user-defined type only holds type members.
            case CodeElementKind.UserDefinedType:
                if (Array.IndexOf(kinds, CodeElementKind.TypeMember) >= 0)
                    result = true;
                break;
            // Members can only hold locals and parameters, so a method search stops at the method
            // unless such kinds are requested.
            case CodeElementKind.Property:
            case CodeElementKind.Method:
                if (Array.IndexOf(kinds, CodeElementKind.LocalVariable) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.Parameter) >= 0)
                    result = true;
                else if (Array.IndexOf(kinds, CodeElementKind.LocalConstant) >= 0)
                    result = true;
                break;
        }

        // For example, CanContainAnyKind(Class, [Class]) is false, so a class search stops at the
        // outermost class that spans the cursor.
        return result;
    }

    /// <summary>
    ///     True if the searched name starts with the specified element name, or if the host allows omitting it.
    /// </summary>
    private bool MatchesName(string searchedName, string elementName)
    {
        // Decides whether FindByNamePrefix should open an element while searching by name.
        var result = false;

        // The comparison is ordinal and case-sensitive: "Module1.Foo" starts with "Module1" but
        // not with "module1".
        if (searchedName.StartsWith(elementName, StringComparison.Ordinal)) result = true;

        else if (hostExtension.SupportedFlags.Contains(HostFeature.NestedCodeElements)) result = true;

        // On hosts with nested code elements this is always true, so every element at each level
        // is opened during a prefix search.
        return result;
    }
}
