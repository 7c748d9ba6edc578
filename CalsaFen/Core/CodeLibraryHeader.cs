/*
 * Defines editor commands for two jobs: inserting a stored header above a code element, and
 * sending the current selection to a code library form. For a header, the cursor is first resolved
 * to a target code element and checked to lie between that element's declaration and the start of
 * its body. The element's kind is then mapped to a CodeElementFlags value, and that value picks
 * both the headers a HeaderLocator offers and the text used in dialog titles and messages. One
 * matching header is used directly, several go through a picker dialog, and the insertion point is
 * the declaration start or the top of the file. The two library commands differ only in command
 * name, form type, shortcut option and title; their shared base copies the active document's
 * selection into TemplateOptions and opens the given form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using OperatingSystemDependencies.Interfaces;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using IApplicationHost = CalsaFen.HostExtensibility.Abstractions.HostExtension;
using IAddInServices = CalsaFen.ObjectModel.AddinHost;
using IHostWindow = CalsaFen.HostExtensibility.Abstractions.DocumentModel;
using IFilterSet = CalsaFen.HostExtensibility.Abstractions.CodeCursor;
using IElement = CalsaFen.HostExtensibility.Abstractions.CodeElementInfo;
using ProjectKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using OptionFlags = CalsaFen.HostExtensibility.Abstractions.HostFeature;
using CommandId = CalsaFen.HostExtensibility.Abstractions.FunctionKind;
using INameResolver = CalsaFen.ObjectModel.ElementTextBase;
using IStringFormatter = CalsaFen.ObjectModel.IStringResourceProvider;
using MessageDisplay = CalsaFen.HostExtensibility.Abstractions.MessageLevel;
using NodeFilterFlags = CalsaFen.HostExtensibility.Abstractions.EntryKind;
using VisibilityState = CalsaFen.HostExtensibility.Abstractions.TextScope;
using StatementRef = CalsaFen.HostExtensibility.Abstractions.CursorAction;
using PathKind = CalsaFen.HostExtensibility.Abstractions.PointKind;
using AccessKind = CalsaFen.HostExtensibility.Abstractions.PointFlags;

namespace CalsaFen.Core
{
    /// <summary>
    /// Command to insert a code element header into a code element.
    /// </summary>
    internal class InsertCodeElementHeaderCommand : CodeLibraryHeaderCommandBase
    {
        #region Constructor

        /// <summary>
        /// Initialize a new instance of the <see cref="InsertCodeElementHeaderCommand" />
        /// </summary>
        internal InsertCodeElementHeaderCommand(IOperatingSystem operatingSystem, IApplicationHost application, IAddInServices addInServices, ProviderContext providerContext)
            : base(operatingSystem, application, addInServices, providerContext, "InsertCodeElementHeader",
                   103, CommandFlags.ActiveCodeWindow | CommandFlags.ActiveProject | CommandFlags.ActiveDocument, CommandFlags.None)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Return the text to show in the Tools menu
        /// </summary>
        protected override string GetTitle()
        {
            // The menu title is a resource string looked up by key through the services' string
            // formatter.
            return Services.Strings.Format("TextCommandInsertCodeElementHeader");
        }
        #endregion

        #region Target

        /// <summary>
        /// Create the target for the given window and cursor position
        /// </summary>
        internal CodeElementTarget CreateTarget(IHostWindow window, IFilterSet cursorPosition)
        {
            // Targets are built with no node filter and PlacementMode.Before, so the resolved
            // element is the one the header would go in front of.
            return new CodeElementTarget(Services, window, cursorPosition, NodeFilterFlags.None, PlacementMode.Before);
        }

        /// <summary>
        /// Get the target. The returned target belongs to a code element into which the header can be inserted.
        /// </summary>
        protected override CodeElementTarget ResolveTarget(IHostWindow window, IFilterSet cursorPosition)
        {
            IElement element;
            // The target from the cursor is the default result; it is replaced only by the
            // stricter lookahead below.
            CodeElementTarget result = CreateTarget(window, cursorPosition);
            if (result != null)
            {
                if (result.Range != null)
                {
                    if (result.Range.Line != 1)
                    {
                        string firstLineText = result.Range.ReadText(1);
                        // If the first line is empty, try to find the code element on the next line
                        if (string.IsNullOrEmpty(firstLineText))
                        {
                            // The lookahead works on a duplicate of the cursor, so the caller's
                            // cursor position is not moved.
                            IFilterSet nextLinePosition = cursorPosition.Duplicate();
                            // Moving to the line start and then to the next line puts the probe at
                            // column 1 of the following line, where a declaration would begin.
                            nextLinePosition.Perform(StatementRef.LineStart);
                            nextLinePosition.Perform(StatementRef.NextLine);
                            CodeElementTarget result2 = CreateTarget(window, nextLinePosition);
                            if (result2 != null)
                            {
                                element = result2.Element;
                                if (element != null)
                                {
                                    IFilterSet declaration = element.GetPoint(PathKind.Declaration, AccessKind.Outer);
                                    if (declaration != null)
                                    {
                                        // The next-line target is accepted only if its element's
                                        // outer declaration starts exactly at the probe. A blank
                                        // line just above a declaration therefore resolves to that
                                        // declaration; otherwise the original target is returned.
                                        if (declaration.IsSamePosition(nextLinePosition))
                                        {
                                            result = result2;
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
        /// Check that the cursor position is valid for header insertion.
        /// Display an error message if this is not the case
        /// </summary>
        protected override bool ValidateCursor(CodeElementTarget target, CommandOptions options = null)
        {
            bool valid = false;
            IElement element = null;
            ProjectKind kind;
            IFilterSet declaration = null;
            IFilterSet body = null;
            IFilterSet cursor = null;
            string position = null;

            element = target.Element;
            if (element == null)
            {
                if (target.Range.Line == 1)
                {
                    valid = true;
                }
            }
            else
            {
                kind = element.Kind;
                switch (kind)
                {
                    // Only these type and member kinds get the declaration-to-body position check.
                    // Any other kind falls to the default branch and is accepted.
                    case ProjectKind.Class:
                    case ProjectKind.Structure:
                    case ProjectKind.Method:
                    case ProjectKind.Interface:
                    case ProjectKind.Delegate:
                    case ProjectKind.Enum:
                    case ProjectKind.Property:
                    case ProjectKind.Procedure:
                        declaration = GetDeclarationRange(element);
                        body = GetRangeForKind(element, kind);
                        // If either the declaration point or the body point cannot be obtained,
                        // the position is not restricted.
                        if (declaration == null || body == null)
                        {
                            valid = true;
                        }
                        else
                        {
                            if (body.CharOffset == 1)
                            {
                                body.Perform(StatementRef.PreviousLineEnd);
                            }
                            cursor = target.Range;
                            // The cursor is valid when the declaration does not start after it and
                            // it is not after the body start, that is, when it sits on the
                            // declaration itself.
                            if (declaration.IsAfter(cursor))
                            {
                                valid = false;
                            }
                            else if (cursor.IsAfter(body))
                            {
                                valid = false;
                            }
                            else
                            {
                                valid = true;
                            }
                        }
                        break;
                    default:
                        valid = true;
                        break;
                }
            }
            if (!valid)
            {
                if (target.Range == null)
                {
                    position = "<null>";
                }
                else
                {
                    // The message reports the position as "(line, offset)", for example "(12, 4)",
                    // formatted with the invariant culture so digits do not depend on the user's
                    // locale.
                    position = "(" + target.Range.Line.ToString(CultureInfo.InvariantCulture) + ", " + target.Range.CharOffset.ToString(CultureInfo.InvariantCulture) + ")";
                }
                string message = Services.Strings.FormatWithArgs("MsgCursorPositionDoesNotBelongToCodeElementDeclaration", new string[] { position });
                // A failed check tells the user in an exclamation box and returns false, which
                // lets the caller stop the insertion.
                Services.ShowMessage(message, MessageBoxIcon.Exclamation);
            }
            return valid;
        }

        /// <summary>
        /// Return the declaration range of a code element
        /// </summary>
        internal static IFilterSet GetDeclarationRange(IElement element)
        {
            IFilterSet result = null;
            // The outer declaration point is the same one ResolveTarget uses to match a
            // declaration on the next line.
            result = element.GetPoint(PathKind.Declaration, AccessKind.Outer);
            return result;
        }

        /// <summary>
        /// Return the body range of a code element of the given kind
        /// </summary>
        internal static IFilterSet GetRangeForKind(IElement element, ProjectKind kind)
        {
            IFilterSet result = null;
            AccessKind access;
            // Methods, interfaces, properties and procedures use the inner body point, and every
            // other kind uses the outer one. The position check in ValidateCursor therefore
            // measures against different edges depending on kind.
            switch (kind)
            {
                case ProjectKind.Method:
                case ProjectKind.Interface:
                case ProjectKind.Property:
                case ProjectKind.Procedure:
                    access = AccessKind.Inner;
                    break;
                default:
                    access = AccessKind.Outer;
                    break;
            }
            result = element.GetPoint(PathKind.Body, access);
            return result;
        }
        #endregion

        #region Headers

        /// <summary>
        /// Let the user choose the header to insert
        /// </summary>
        protected override CommandOptions ChooseHeader(CodeElementTarget target)
        {
            HeaderLocatorFactory factory;
            HeaderLocator locator;
            CodeElementHeader header = null;
            List<CodeElementHeader> headers = null;
            // A null target yields a null result, meaning no header was chosen.
            if (target != null)
            {
                // Header insertion is limited to C#, Visual Basic, classic Visual Basic and VBA
                // components. With MessageDisplay.Show, a component outside that set is reported
                // to the user here.
                if (Services.ValidateSelection(target.Options, OptionFlags.CSharp | OptionFlags.VisualBasic | OptionFlags.VisualBasicClassic | OptionFlags.Vba, target.Window.HostComponent.Name, MessageDisplay.Show))
                {
                    // Each pass looks up the locator again and re-reads its headers. Edits made in
                    // the locator's dialog during the previous pass are therefore picked up before
                    // the next check.
                    while (true)
                    {
                        factory = Context.ServiceProvider.GetService<HeaderLocatorFactory>();
                        locator = factory.GetLocator(target.Options);
                        if (locator == null)
                        {
                            // With no locator the loop ends and headers may still be null, which
                            // the code after the loop treats as no choice.
                            break;
                        }
                        // Rich text mode is used for the headers offered to the user.
                        // MessageNoHeadersActive makes a second query in plain mode to explain why
                        // this list came back empty.
                        headers = GetItemsForMenu(locator, target, TextMode.Rich);
                        if (headers.Count > 0)
                        {
                            break;
                        }
                        string message = MessageNoHeadersActive(locator, target);
                        Services.ShowMessage(message, MessageBoxIcon.Exclamation);
                        // After the guidance message, the locator's own dialog is opened so the
                        // user can create or enable headers. Cancel ends the loop; any other
                        // result retries the query.
                        if (Context.ShowDialog(((DocumentCommand)this).Host, locator.GetType(), null) == DialogResult.Cancel)
                        {
                            break;
                        }
                    }
                    if (headers != null)
                    {
                        // A single matching header is used without asking.
                        if (headers.Count == 1)
                        {
                            header = headers[0];
                        }
                        else if (headers.Count > 1)
                        {
                            // With several headers the user picks one. The host window is
                            // activated again afterwards so focus returns to the editor.
                            header = SelectHeader(locator, headers, target);
                            ((DocumentCommand)this).Host.Activate();
                        }
                    }
                }
            }
            return header;
        }

        /// <summary>
        /// Return the range where the header is inserted
        /// </summary>
        protected override IFilterSet GetInsertionRange(CodeElementTarget target, CommandOptions options)
        {
            IFilterSet result = null;
            CodeElementFlags kind;
            IElement element = null;
            IFilterSet declaration = null;
            bool includeAttributes = false;
            HeaderLocatorFactory factory = null;

            // The insertion point follows the same kind mapping that selected the headers, so a
            // header chosen for a file kind goes at the top of the file.
            kind = GetKindOf(target);
            switch (kind)
            {
                // A kind of None, such as an import, an attribute or a property accessor, gets no
                // insertion range, and null is returned.
                case CodeElementFlags.None:
                    break;
                case CodeElementFlags.Module:
                    // A file-level header goes at the window's first range rather than at any
                    // element.
                    result = target.Window.GetFirstRange();
                    break;
                default:
                    element = target.Element;
                    if (element != null)
                    {
                        factory = Context.ServiceProvider.GetService<HeaderLocatorFactory>();
                        HeaderLocator locator = factory.GetLocator(target.Options);
                        includeAttributes = locator.IncludeAttributes;
                        // Attributes are placed inside the header's range only when the locator
                        // asks for it and the element actually has attributes. Otherwise the
                        // header goes directly above the declaration keyword line, below the
                        // attributes.
                        if (includeAttributes && element.HasAttributes())
                        {
                            declaration = element.GetPoint(PathKind.Declaration, AccessKind.OuterWithAttributes);
                        }
                        else
                        {
                            declaration = element.GetPoint(PathKind.Declaration, AccessKind.Outer);
                        }
                        if (declaration != null)
                        {
                            // The line-start move acts on the result of Duplicate, not on the
                            // declaration point taken from the element.
                            result = declaration.Duplicate();
                            if (((DocumentCommand)this).Host.InsertAtLineStart)
                            {
                                // When the host is set to insert at line start, the range moves to
                                // column 1 so indentation before the declaration does not end up
                                // in front of the header.
                                result.Perform(StatementRef.LineStart);
                            }
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Return the text that describes a kind of code element
        /// </summary>
        internal static string GetKindDescription(INameResolver nameResolver, IStringFormatter formatter, CodeElementFlags kind, OptionFlags options)
        {
            // Kinds with no case here, including None, return an empty string. SelectHeader then
            // leaves the dialog title without a kind suffix.
            string result = "";

            switch (kind)
            {
                case CodeElementFlags.Module:
                    // The file description comes from a menu-style resource, and its mnemonic
                    // marker is removed before the text is shown in plain sentences.
                    result = ResourceTextHelper.StripMnemonic(formatter.Format("TextFile"));
                    break;
                case CodeElementFlags.Class:
                    result = nameResolver.GetKindName(ProjectKind.Class);
                    break;
                case CodeElementFlags.Structure:
                    result = nameResolver.GetKindName(ProjectKind.Structure);
                    break;
                case CodeElementFlags.Interface:
                    // Only the interface kind name is asked for with the language options and
                    // CommandId.None; the other element kinds use the single-argument lookup.
                    result = nameResolver.GetKindName(ProjectKind.Interface, options, CommandId.None);
                    break;
                case CodeElementFlags.Enum:
                    result = nameResolver.GetKindName(ProjectKind.Enum);
                    break;
                case CodeElementFlags.Delegate:
                    result = nameResolver.GetKindName(ProjectKind.Delegate);
                    break;
                // This description and the one for Event pair with GetDelegateElementType:
                // Property is set for a declare returning a value, Event for one that does not.
                case CodeElementFlags.Property:
                    result = GetDelegateKindText(formatter, DelegateKind.WithReturnValue);
                    break;
                case CodeElementFlags.Event:
                    result = GetDelegateKindText(formatter, DelegateKind.WithoutReturnValue);
                    break;
                case CodeElementFlags.Method:
                    result = nameResolver.GetKindName(ProjectKind.Method);
                    break;
                case CodeElementFlags.Other:
                    result = nameResolver.GetKindName(ProjectKind.Module);
                    break;
                // These cases mirror GetElementKind. The Field value holds event elements, Comment
                // holds constants and enum members, and Parameter holds variables and fields.
                case CodeElementFlags.Field:
                    result = nameResolver.GetKindName(ProjectKind.Event);
                    break;
                case CodeElementFlags.Comment:
                    result = formatter.Format("TextCodeElementKindConstant");
                    break;
                case CodeElementFlags.Parameter:
                    result = formatter.Format("TextCodeElementKindField");
                    break;
                case CodeElementFlags.Constant:
                    // The Constant, Constructor and Destructor values hold non-indexer properties
                    // that are read-write, read-only and write-only, as set by
                    // GetMemberElementType, and the suffix names which.
                    result = nameResolver.GetKindName(ProjectKind.Property) + " (Read-Write)";
                    break;
                case CodeElementFlags.Constructor:
                    // Classic Visual Basic names accessors by keyword, so read-only shows as
                    // "(Get)" and write-only as "(Let/Set)" instead of the generic wording.
                    if (options == OptionFlags.VisualBasicClassic)
                    {
                        result = nameResolver.GetKindName(ProjectKind.Property) + " (Get)";
                    }
                    else
                    {
                        result = nameResolver.GetKindName(ProjectKind.Property) + " (Read-Only)";
                    }
                    break;
                case CodeElementFlags.Destructor:
                    if (options == OptionFlags.VisualBasicClassic)
                    {
                        result = nameResolver.GetKindName(ProjectKind.Property) + " (Let/Set)";
                    }
                    else
                    {
                        result = nameResolver.GetKindName(ProjectKind.Property) + " (Write-Only)";
                    }
                    break;
                case CodeElementFlags.Operator:
                    // Operator, Region and Using are the indexer counterparts, read-write,
                    // read-only and write-only. They share the indexer resource text and add the
                    // same suffixes as properties.
                    result = formatter.Format("TextCodeElementKindIndexer") + " (Read-Write)";
                    break;
                case CodeElementFlags.Region:
                    result = formatter.Format("TextCodeElementKindIndexer") + " (Read-Only)";
                    break;
                case CodeElementFlags.Using:
                    result = formatter.Format("TextCodeElementKindIndexer") + " (Write-Only)";
                    break;
                case CodeElementFlags.Attribute:
                    // The four procedure groups from GetMethodElementType take their names from
                    // language-dependent keywords resolved with the options: Attribute for
                    // functions, Namespace for other procedures, Local for constructors, Label for
                    // operators.
                    result = nameResolver.ResolveName(CommandId.Function, options);
                    break;
                case CodeElementFlags.Namespace:
                    result = nameResolver.ResolveName(CommandId.Sub, options);
                    break;
                case CodeElementFlags.Local:
                    result = nameResolver.ResolveName(CommandId.Constructor, options);
                    break;
                case CodeElementFlags.Label:
                    result = nameResolver.ResolveName(CommandId.Operator, options);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Return the kind of a code element
        /// </summary>
        internal static CodeElementFlags GetElementKind(IElement element)
        {
            // Module is the starting value, so a null element, meaning no element at the cursor,
            // counts as the whole file. Any element kind with no case below also keeps Module.
            CodeElementFlags result = CodeElementFlags.Module;
            if (element != null)
            {
                ProjectKind kind = element.Kind;
                switch (kind)
                {
                    case ProjectKind.Import:
                    case ProjectKind.Attribute:
                    case ProjectKind.Comment:
                        // Imports, attributes and comments map to None, which means no header
                        // applies to them.
                        result = CodeElementFlags.None;
                        break;
                    case ProjectKind.CodeFile:
                        result = GetFileElementType(element);
                        break;
                    case ProjectKind.Class:
                        result = CodeElementFlags.Class;
                        break;
                    case ProjectKind.Structure:
                    // Struct and Type elements share the structure mapping, so a single set of
                    // structure headers covers them.
                    case ProjectKind.Struct:
                    case ProjectKind.Type:
                        result = CodeElementFlags.Structure;
                        break;
                    case ProjectKind.Enum:
                        result = CodeElementFlags.Enum;
                        break;
                    case ProjectKind.Interface:
                        result = CodeElementFlags.Interface;
                        break;
                    case ProjectKind.Delegate:
                        result = CodeElementFlags.Delegate;
                        break;
                    case ProjectKind.Method:
                        result = CodeElementFlags.Method;
                        break;
                    case ProjectKind.Module:
                        result = CodeElementFlags.Other;
                        break;
                    case ProjectKind.Event:
                        result = CodeElementFlags.Field;
                        break;
                    case ProjectKind.Declare:
                        // Declare statements are split by whether they are functions; see
                        // GetDelegateElementType.
                        result = GetDelegateElementType(element);
                        break;
                    case ProjectKind.Constant:
                    case ProjectKind.ModuleConstant:
                    case ProjectKind.ClassConstant:
                    case ProjectKind.StructConstant:
                    case ProjectKind.LocalConstant:
                    case ProjectKind.EnumMember:
                        // All constant forms and enum members collapse into one flag value, so
                        // they share the same headers and the same kind text.
                        result = CodeElementFlags.Comment;
                        break;
                    case ProjectKind.Variable:
                    case ProjectKind.ModuleVariable:
                    case ProjectKind.ClassField:
                    case ProjectKind.ModuleField:
                    case ProjectKind.StructField:
                    case ProjectKind.TypeMember:
                    case ProjectKind.LocalVariable:
                        result = CodeElementFlags.Parameter;
                        break;
                    case ProjectKind.Property:
                        // Properties and procedures need further inspection of the element to pick
                        // among several flag values.
                        result = GetMemberElementType(element);
                        break;
                    case ProjectKind.Procedure:
                        result = GetMethodElementType(element);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Return the kind of a procedure element
        /// </summary>
        private static CodeElementFlags GetMethodElementType(IElement element)
        {
            CodeElementFlags result;
            CommandId methodKind = element.GetMethodKind();
            switch (methodKind)
            {
                // Property accessors and event accessors map to None, so the cursor inside one
                // does not yield a header target of its own.
                case CommandId.PropertyGet:
                case CommandId.PropertyLet:
                case CommandId.PropertySet:
                    result = CodeElementFlags.None;
                    break;
                case CommandId.AddHandler:
                case CommandId.RemoveHandler:
                case CommandId.RaiseEvent:
                    result = CodeElementFlags.None;
                    break;
                case CommandId.Constructor:
                    result = CodeElementFlags.Local;
                    break;
                case CommandId.Operator:
                    result = CodeElementFlags.Label;
                    break;
                // Every function form (ordinary, declared, lambda and iterator) maps to the same
                // value. Any method kind not named here falls to the default.
                case CommandId.Function:
                case CommandId.DeclareFunction:
                case CommandId.LambdaFunction:
                case CommandId.IteratorFunction:
                    result = CodeElementFlags.Attribute;
                    break;
                default:
                    result = CodeElementFlags.Namespace;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Return the kind of a property element
        /// </summary>
        private static CodeElementFlags GetMemberElementType(IElement element)
        {
            CodeElementFlags result;
            // Indexers are checked first. Within each branch, write-only is tested before
            // read-only, and an element with neither flag counts as read-write.
            if (element.IsIndexer)
            {
                if (element.IsWriteOnly)
                {
                    result = CodeElementFlags.Using;
                }
                else if (element.IsReadOnly)
                {
                    result = CodeElementFlags.Region;
                }
                else
                {
                    result = CodeElementFlags.Operator;
                }
            }
            else
            {
                if (element.IsWriteOnly)
                {
                    result = CodeElementFlags.Destructor;
                }
                else if (element.IsReadOnly)
                {
                    result = CodeElementFlags.Constructor;
                }
                else
                {
                    result = CodeElementFlags.Constant;
                }
            }
            return result;
        }

        /// <summary>
        /// Return the kind of a delegate-like element, depending on whether it returns a value
        /// </summary>
        private static CodeElementFlags GetDelegateElementType(IElement element)
        {
            CodeElementFlags result;
            CommandId methodKind = element.GetMethodKind();
            // Only CommandId.Function counts as having a return value; every other method kind is
            // treated as having none.
            if (methodKind == CommandId.Function)
            {
                result = CodeElementFlags.Property;
            }
            else
            {
                result = CodeElementFlags.Event;
            }
            return result;
        }

        /// <summary>
        /// Return the kind of a file element: a file only when its declaration starts at the first line
        /// </summary>
        private static CodeElementFlags GetFileElementType(IElement element)
        {
            CodeElementFlags result = CodeElementFlags.None;
            IFilterSet declaration = element.GetPoint(PathKind.Declaration, AccessKind.Outer);
            if (declaration != null)
            {
                if (declaration.Line == 1)
                {
                    result = CodeElementFlags.Module;
                }
            }
            return result;
        }

        /// <summary>
        /// Return the kind of code element of the target
        /// </summary>
        internal static CodeElementFlags GetKindOf(CodeElementTarget target)
        {
            IElement element = null;
            CodeElementFlags result = CodeElementFlags.None;
            // A null target gives None. A target with a null element gives Module, through
            // GetElementKind.
            if (target != null)
            {
                element = target.Element;
                result = GetElementKind(element);
            }
            return result;
        }

        /// <summary>
        /// Get the headers that apply to the code element of the target
        /// </summary>
        private static List<CodeElementHeader> GetItemsForMenu(HeaderLocator locator, CodeElementTarget target, TextMode mode)
        {
            List<CodeElementHeader> result = null;
            CodeElementFlags kind = CodeElementFlags.None;
            // A null locator yields an empty list rather than null, so callers can read Count
            // without a null check.
            if (locator == null)
            {
                result = new List<CodeElementHeader>();
            }
            else
            {
                kind = GetKindOf(target);
                // The locator filters its headers by the element's flag value, in the text mode
                // the caller asks for.
                result = locator.GetHeaders(kind, mode);
            }
            return result;
        }

        /// <summary>
        /// Return the text of a delegate kind
        /// </summary>
        private static string GetDelegateKindText(IStringFormatter formatter, DelegateKind delegateKind)
        {
            string result = null;
            switch (delegateKind)
            {
                case DelegateKind.WithReturnValue:
                    result = formatter.Format("TextDelegateWithReturnValueKind");
                    break;
                case DelegateKind.WithoutReturnValue:
                    result = formatter.Format("TextDelegateWithoutReturnValueKind");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Let the user select one of several headers
        /// </summary>
        private CodeElementHeader SelectHeader(HeaderLocator locator, List<CodeElementHeader> headers, CodeElementTarget target)
        {
            HeaderPickerDialog dialog = null;
            CodeElementHeader selectedHeader = null;
            string title = Services.Strings.Format("TextCodeElementHeaderSelection");
            CodeElementFlags kind = GetKindOf(target);
            IElement element;
            string kindDescription = GetKindDescription(Services.KindTexts, Services.Strings, kind, target.Options);
            // The kind and the element name are appended only when a kind description exists. For
            // example, a class named Order gives "title: class (Order)" using the resolved texts.
            if (!string.IsNullOrEmpty(kindDescription))
            {
                title = string.Concat(title, ": ", kindDescription);
                element = target.Element;
                if (element != null)
                {
                    title = string.Concat(title, " (", element.Name, ")");
                }
            }
            dialog = new HeaderPickerDialog(((DocumentCommand)this).Host, Services, Context);
            // The using block disposes the dialog after selection. selectedHeader stays null
            // unless SelectItem assigns a choice through the ref parameter.
            using (dialog)
            {
                dialog.SelectItem<CodeElementHeader>(locator.GetType(), target.Options, headers, title, ImageKind.CodeElementHeader, "Insert_Code_Element_Header", ref selectedHeader);
            }
            return selectedHeader;
        }

        /// <summary>
        /// Return the message to show for the user as a guidance
        /// </summary>
        private string MessageNoHeadersActive(HeaderLocator locator, CodeElementTarget target)
        {
            List<CodeElementHeader> inactiveHeaders, allHeaders;
            string result;
            CodeElementFlags kind;
            string kindDescription;
            IElement element;
            string itemName = "";

            kind = GetKindOf(target);
            kindDescription = GetKindDescription(Services.KindTexts, Services.Strings, kind, target.Options);
            element = target.Element;
            if (element != null)
            {
                itemName = element.Name;
            }
            // This plain-mode query for the same kind decides which of two guidance texts follows.
            // Returned headers are taken as existing but not active; an empty result means none
            // apply.
            inactiveHeaders = GetItemsForMenu(locator, target, TextMode.Plain);
            result = Services.Strings.FormatWithArgs("MsgTryingToAddHeader", new string[] { itemName, kindDescription });
            // Paragraphs of the message are separated by a blank line, written as two CRLF pairs.
            result += "\r\n" + "\r\n";
            if (inactiveHeaders.Count > 0)
            {
                CodeElementHeader firstHeader = inactiveHeaders[0];
                // Only the first header found is named, followed by a hint to mark a header as
                // active.
                result += Services.Strings.FormatWithArgs("MsgNoHeadersActive", new string[] { firstHeader.Name });
                result += "\r\n" + "\r\n";
                result += Services.Strings.Format("MsgMarkHeaderAsActive");
            }
            else
            {
                // Querying with CodeElementFlags.All tells "no headers exist at all" apart from
                // "none apply to this kind".
                allHeaders = locator.GetHeaders(CodeElementFlags.All, TextMode.Plain);
                if (allHeaders.Count == 0)
                {
                    result += Services.Strings.Format("MsgNoHeadersCreated");
                }
                else
                {
                    result += Services.Strings.FormatWithArgs("MsgNoHeadersApplicable", new string[] { kindDescription });
                }
                result += "\r\n" + "\r\n";
                // The "New" label has its mnemonic stripped so it reads as plain text inside the
                // instruction to create a header.
                string itemNew = ResourceTextHelper.StripMnemonic(Services.Strings.Format("TextNew"));
                result += Services.Strings.FormatWithArgs("MsgCreateHeader", new string[] { itemNew });
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Kinds of delegates
        /// </summary>
        private enum DelegateKind : int
        {
            None = 0,
            WithoutReturnValue = 1,
            WithReturnValue = 2,
        }
    }

    /// <summary>
    /// Command to add code element to the team code library
    /// </summary>
    internal class AddSelectionToTeamLibraryCommand : AddSelectionToCodeLibraryCommand
    {
        #region Constructors
        /// <summary>
        /// Initialize a new instance of the <see cref="AddSelectionToTeamLibraryCommand" />
        /// </summary>
        internal AddSelectionToTeamLibraryCommand(IOperatingSystem operatingSystem, IApplicationHost application, IAddInServices addInServices, ProviderContext providerContext)
            : base(operatingSystem, application, addInServices, providerContext, "AddSelectionToTeamCodeLibrary", typeof(AddSelectionToTeamCodeLibraryForm),
                CommandFlags.ActiveDocument, CommandFlags.None)
        {
        }
        #endregion

        /// <summary>
        /// Return the text to show in the Tools menu
        /// </summary>
        protected override string GetTitle()
        {
            // The title is the shared library text followed by "(Team)" from resources. The
            // personal command builds its title the same way with its own suffix.
            string result = Services.Strings.Format("TextAddSelectionToCodeLibrary") +
                            " (" + Services.Strings.Format("TextTeam") + ")";
            return result;
        }
    }

    /// <summary>
    /// Command to add code element to the personal code library
    /// </summary>
    internal class AddSelectionToPersonalLibraryCommand : AddSelectionToCodeLibraryCommand
    {
        #region Constructors
        /// <summary>
        /// Initialize a new instance of the <see cref="AddSelectionToPersonalLibraryCommand" />
        /// </summary>
        internal AddSelectionToPersonalLibraryCommand(IOperatingSystem operatingSystem, IApplicationHost application, IAddInServices addInServices, ProviderContext providerContext)
            : base(operatingSystem, application, addInServices, providerContext, "AddSelectionToPersonalCodeLibrary", typeof(AddSelectionToPersonalCodeLibraryForm),
                CommandFlags.ActiveDocument, CommandFlags.NoShortcut)
        {
        }

        #endregion

        /// <summary>
        /// Return the text to show in the Tools menu
        /// </summary>
        protected override string GetTitle()
        {
            string result = Services.Strings.Format("TextAddSelectionToCodeLibrary") +
                            " (" + Services.Strings.Format("TextPersonal") + ")";
            return result;
        }
    }

    /// <summary>
    /// Base class for commands to add code element to the team or personal code library
    /// </summary>
    internal abstract class AddSelectionToCodeLibraryCommand : DocumentCommand
    {
        /// <summary>
        /// The form type is supplied by each subclass and opened with the template options in
        /// Execute. It is the only thing, besides name and options, that separates the team and
        /// personal commands.
        /// </summary>
        private readonly Type formClass;

        #region Constructors
        /// <summary>
        /// Create a new instance of the <see cref="AddSelectionToCodeLibraryCommand" /> class
        /// </summary>
        protected AddSelectionToCodeLibraryCommand(IOperatingSystem operatingSystem, IApplicationHost application, IAddInServices addInServices, ProviderContext providerContext,
            string codeBaseString, Type formClass, CommandFlags flags, CommandFlags options)
            : base(operatingSystem, application, addInServices, providerContext, codeBaseString, 104,
                   flags, options, ExportFlags.Headers, SaveMode.None)
        {
            // The form type is kept for later, because the form is only created when the command
            // runs.
            this.formClass = formClass;
        }
        #endregion

        /// <summary>
        /// Execute the command
        /// </summary>
        protected override void Execute(AlignmentMode alignment, object[] customParameters)
        {
            // The active document is looked up for any language. With MessageDisplay.Show, a
            // missing document is reported to the user, and nothing runs when the window is null.
            IHostWindow window = Services.CommandTargets.GetWindow(HostExtensibility.Abstractions.ScopeKind.ActiveDocument, OptionFlags.All, MessageDisplay.Show);
            if (window != null)
            {
                // The selection becomes the template text as it is; nothing here checks for an
                // empty selection.
                string selectedText = window.GetSelectedText(VisibilityState.Default);
                TemplateOptions templateOptions = new TemplateOptions(Context);
                // The window's component kind is passed to the template options through their
                // Events property.
                templateOptions.Events = window.ComponentKind;
                // A nonzero host ErrorMode sets a fixed description for automated testing. The
                // user would otherwise enter it in the form.
                if (Host.ErrorMode != 0)
                {
                    templateOptions.Description = "Code template for automated testing";
                }
                templateOptions.Text = selectedText;
                // The form opens with the host as owner and the prepared options. Its dialog
                // result is not used here.
                Context.ShowDialog(Host, formClass, templateOptions);
            }
        }
    }
}
