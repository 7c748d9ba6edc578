using System;
using System.Collections.Generic;
using System.Globalization;

using CalsaFen.ObjectModel;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;

namespace CalsaFen.Adapters
{
   /// <summary>
   /// Static helpers that read the declarations of Visual Basic, VBA and C# code elements line by
   /// line, and that shape declaration text, comments and names.
   /// </summary>
   internal static class CodeSnippets
   {
      #region Constants
      ///<summary>Visual Basic colon.</summary>
      internal const string ColonToken = ":";

      ///<summary>Comma.</summary>
      internal const string CommaToken = ",";

      ///<summary>Visual Basic open parentheses.</summary>
      internal const string OpenParenToken = "(";

      ///<summary>Visual Basic close parentheses.</summary>
      internal const string CloseParenToken = ")";

      ///<summary>Open parenthesis.</summary>
      internal const string VbOpenParen = "(";

      ///<summary>Close parenthesis.</summary>
      internal const string VbCloseParen = ")";

      ///<summary>Number sign.</summary>
      internal const string HashToken = "#";

      ///<summary>Visual Basic End.</summary>
      internal const string EndKeyword = "End";

      ///<summary>Comma.</summary>
      internal const string VbComma = ",";

      ///<summary>Visual Basic Optional declaration.</summary>
      internal const string OptionalKeyword = "Optional";

      ///<summary>Equal sign.</summary>
      internal const string EqualsToken = "=";

      ///<summary>Visual Basic New.</summary>
      internal const string NewKeyword = "New";

      ///<summary>Visual Basic Sub.</summary>
      internal const string SubKeyword = "Sub";

      ///<summary>Visual Basic Function.</summary>
      internal const string FunctionKeyword = "Function";

      ///<summary>Visual Basic line continuation sequence.</summary>
      internal const string LineContinuation = " _";

      ///<summary>Visual Basic As.</summary>
      internal const string AsKeyword = "As";

      ///<summary>Visual Basic Dim.</summary>
      internal const string DimKeyword = "Dim";

      ///<summary>Visual Basic Static.</summary>
      internal const string StaticKeyword = "Static";

      ///<summary>Visual Basic Const.</summary>
      internal const string ConstKeyword = "Const";

      ///<summary>Visual Basic Declare Function.</summary>
      internal const string DeclareFunctionKeyword = "Declare Function";

      ///<summary>Visual Basic Declare Sub.</summary>
      internal const string DeclareSubKeyword = "Declare Sub";

      ///<summary>Open curly brace.</summary>
      internal const string OpenBraceToken = "{";

      ///<summary>Close curly brace.</summary>
      internal const string CloseBraceToken = "}";

      ///<summary>Comma.</summary>
      internal const string CsComma = ",";

      ///<summary>Open bracket.</summary>
      internal const string OpenBracketToken = "[";

      ///<summary>Comment short.</summary>
      internal const string LineCommentToken = "//";

      ///<summary>Greater than sign.</summary>
      internal const string GreaterThanToken = ">";

      ///<summary>Block comment start.</summary>
      internal const string BlockCommentStart = "/*";

      ///<summary>C# catch keyword.</summary>
      internal const string CatchKeyword = "catch";

      ///<summary>C# foreach keyword.</summary>
      internal const string ForeachKeyword = "foreach";

      ///<summary>C# for keyword.</summary>
      internal const string ForKeyword = "for";

      ///<summary>C# #if keyword.</summary>
      internal const string IfDirective = "#if";

      ///<summary>C# & symbol.</summary>
      internal const string AmpersandToken = "&";

      ///<summary>C# | symbol.</summary>
      internal const string PipeToken = "|";

      ///<summary>C# base keyword.</summary>
      internal const string BaseKeyword = "base";

      ///<summary>C# using keyword.</summary>
      internal const string UsingKeyword = "using";

      ///<summary>C# equal symbol.</summary>
      internal const string CsEquals = "=";

      ///<summary>C# new keyword.</summary>
      internal const string CsNewKeyword = "new";

      ///<summary>C# var keyword.</summary>
      internal const string VarKeyword = "var";

      ///<summary>C# #region keyword.</summary>
      internal const string RegionDirective = "#region";

      ///<summary>C# #endregion keyword.</summary>
      internal const string EndRegionDirective = "#endregion";

      ///<summary>C# if keyword.</summary>
      internal const string IfKeyword = "if";

      ///<summary>C# else keyword.</summary>
      internal const string ElseKeyword = "else";

      ///<summary>C# case keyword.</summary>
      internal const string CaseKeyword = "case";

      ///<summary>C# switch keyword.</summary>
      internal const string SwitchKeyword = "switch";

      ///<summary>C# break keyword.</summary>
      internal const string BreakStatement = "break;";

      ///<summary>C# default keyword.</summary>
      internal const string DefaultLabel = "default:";

      ///<summary>C# open curly brace.</summary>
      internal const string CsOpenBrace = "{";

      ///<summary>C# close curly brace.</summary>
      internal const string CsCloseBrace = "}";

      ///<summary>C# const keyword.</summary>
      internal const string CsConstKeyword = "const";

      ///<summary>C# return keyword.</summary>
      internal const string ReturnKeyword = "return";

      ///<summary>C# get keyword.</summary>
      internal const string GetKeyword = "get";

      ///<summary>C# set keyword.</summary>
      internal const string SetKeyword = "set";

      ///<summary>C# this keyword.</summary>
      internal const string ThisKeyword = "this";

      ///<summary>C# ref keyword.</summary>
      internal const string RefKeyword = "ref";

      ///<summary>C# out keyword.</summary>
      internal const string OutKeyword = "out";

      ///<summary>C# throw keyword.</summary>
      internal const string ThrowKeyword = "throw";

      ///<summary>C# try keyword.</summary>
      internal const string TryKeyword = "try";

      ///<summary>C# finally keyword.</summary>
      internal const string FinallyKeyword = "finally";

      ///<summary>C# continue keyword.</summary>
      internal const string ContinueKeyword = "continue";

      ///<summary>C# do keyword.</summary>
      internal const string DoKeyword = "do";

      ///<summary>C# while keyword.</summary>
      internal const string WhileKeyword = "while";

      ///<summary>C# lock keyword.</summary>
      internal const string LockKeyword = "lock";

      ///<summary>C# unsafe keyword.</summary>
      internal const string UnsafeKeyword = "unsafe";

      ///<summary>C# goto keyword.</summary>
      internal const string GotoKeyword = "goto";

      ///<summary>C# checked keyword.</summary>
      internal const string CheckedKeyword = "checked";

      ///<summary>C# unchecked keyword.</summary>
      internal const string UncheckedKeyword = "unchecked";

      ///<summary>C# open curly brace.</summary>
      internal const string OpenBraceAlt = "{";

      ///<summary>C# close curly brace.</summary>
      internal const string CloseBraceAlt = "}";

      #endregion

      ///<summary>Collects the variable and constant declarations found in a class or Visual Basic module.</summary>
      ///<param name="oHost">Host context.</param>
      ///<param name="oCodeElement">Class or module to inspect.</param>
      ///<param name="oSourceLanguage">Source language used to resolve types.</param>
      ///<param name="sObjectName">Name of the variable to find, or empty to collect all of them.</param>
      ///<param name="oScope">Scope used to resolve the declared types.</param>
      ///<param name="oRelation">Relation of the resolved types.</param>
      ///<param name="oStartPoint">Line to inspect first, if any.</param>
      ///<returns>Code elements for the declarations found.</returns>
      internal static List<CodeElement2> CollectMatches(PackageHost oHost, CodeElement2 oCodeElement, SourceLanguage oSourceLanguage, string sObjectName, SymbolScope oScope, RelationKind oRelation, EditSpan oStartPoint)
      {
         // Never returns null. The list stays empty when the element cannot hold declarations, has
         // no enclosing type, or has no content span.
         List<CodeElement2> oResult = new List<CodeElement2>();
         AssemblyOrigin oLanguage;
         EditSpan oStart = null;
         EditSpan oEnd = null;
         bool bFound;
         CodeElement2 oContainer = null;

         if (oCodeElement != null)
         {
            // Classes qualify in every language; namespace elements qualify only for VBA.
            if (CanContainDeclarations(oCodeElement.ElementKind, oCodeElement.Language))
            {
               oContainer = oCodeElement.FindEnclosingType();
               if (oContainer != null)
               {
                  oStart = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.Contents);
                  oEnd = oCodeElement.GetSpan(RangeEnd.End, SearchMode.Contents);
                  if (oStart != null && oEnd != null)
                  {
                     oLanguage = oCodeElement.Language;

                     bFound = false;
                     // The hint line is only tried when a name is requested. Collecting all
                     // declarations needs the full scan anyway.
                     if (oStartPoint != null)
                     {
                        if (!string.IsNullOrEmpty(sObjectName))
                        {
                           CollectLineDeclarations(oHost, oContainer, oCodeElement, oStartPoint, oSourceLanguage, oLanguage, sObjectName, oScope, oRelation, oResult, out bFound);
                        }
                     }

                     // Without an exact match on the hint line, the whole contents are scanned
                     // from their first line. A match on the hint line skips the scan.
                     if (!bFound)
                     {
                        // oStart is moved in place line by line. The scan ends at the first exact
                        // match, at the content end, or when the cursor cannot move further.
                        while (oStart.IsBefore(oEnd) == true)
                        {
                           CollectLineDeclarations(oHost, oContainer, oCodeElement, oStart, oSourceLanguage, oLanguage, sObjectName, oScope, oRelation, oResult, out bFound);
                           if (bFound)
                           {
                              break;
                           }

                           if (oStart.Move(CursorMove.Line) == false)
                           {
                              break;
                           }
                        }
                     }
                  }
               }
            }
         }
         return oResult;
      }

      ///<summary>Finds the first declaration of a class or Visual Basic module that matches the specified name.</summary>
      ///<returns>The first declaration found, or null.</returns>
      internal static CodeElement2 FindFirstMatch(PackageHost oHost, CodeElement2 oCodeElement, SourceLanguage oSourceLanguage, string sObjectName, SymbolScope oScope, RelationKind oRelation, EditSpan oStartPoint)
      {
         List<CodeElement2> oMatches = null;
         CodeElement2 oResult = null;
         // With a name, the collection stops at the first match, so the list has at most one
         // element. With an empty name, the first element is the first variable collected, which
         // for a Visual Basic statement is its last declared variable.
         oMatches = CollectMatches(oHost, oCodeElement, oSourceLanguage, sObjectName, oScope, oRelation, oStartPoint);
         if (oMatches != null)
         {
            if (oMatches.Count > 0)
            {
               oResult = oMatches[0];
            }
         }
         return oResult;
      }

      ///<summary>Returns extension for the specified code model language value.</summary>
      ///<param name="oLanguage">Code model language for the file.</param>
      ///<returns>The extension string.</returns>
      internal static string GetFileExtension(AssemblyOrigin oLanguage)
      {
         // Languages without a mapping give an empty string.
         string sResult = "";
         switch (oLanguage)
         {
            case AssemblyOrigin.VisualBasic:
               sResult = ".vb";
               break;
            case AssemblyOrigin.CSharp:
               sResult = ".cs";
               break;
            case AssemblyOrigin.CPlusPlus:
            case AssemblyOrigin.CPlusPlusCLI:
               sResult = ".cpp";
               break;
         }
         return sResult;
      }

      ///<summary>Gets number of lines of the specified kind between two text points.</summary>
      ///<param name="oStartPoint">Start point.</param>
      ///<param name="oEndPoint">End point.</param>
      ///<param name="oLanguage">Code model language to use.</param>
      ///<param name="oKind">Kind of lines to count.</param>
      ///<returns>The line count.</returns>
      internal static int CountMatchingLines(EditSpan oStartPoint, EditSpan oEndPoint, AssemblyOrigin oLanguage, CountKind oKind)
      {
         // With a null point, the count stays 0, except for CountKind.All, which is raised to 1
         // below.
         int iCount = 0;
         if (oStartPoint != null && oEndPoint != null)
         {
            EditSpan oPoint;
            CountKind oLineKind;
            string sLine;
            switch (oKind)
            {
               case CountKind.All:
                  iCount = oEndPoint.Line - oStartPoint.Line + 1;
                  break;
               default:
                  // A copy is moved, so the caller's start point keeps its position. Each line
                  // from start to end is read once and classified.
                  oPoint = oStartPoint.Duplicate();
                  for (int iLine = oStartPoint.Line; iLine <= oEndPoint.Line; iLine++)
                  {
                     sLine = oPoint.ReadLines(1);
                     oLineKind = GetLineKind(sLine, oLanguage);
                     if (oLineKind == oKind)
                     {
                        iCount++;
                     }
                     oPoint.Move(CursorMove.Line);
                  }
                  break;
            }
         }
         if (iCount == 0 && oKind == CountKind.All)
         {
            // Some wrong values, just return 1
            iCount = 1;
         }
         return iCount;
      }

      ///<summary>Gets the name of a variable without any data type character.</summary>
      ///<param name="sVariableName">Name of the variable.</param>
      ///<returns>The name of the variable without a trailing data type character such as #.</returns>
      internal static string StripTypeSuffix(string sVariableName)
      {
         string sLastChar = null;
         string sResult = null;
         sResult = sVariableName;
         if (!string.IsNullOrEmpty(sVariableName))
         {
            // Only one trailing character is removed: "total#" becomes "total", and "a$#" becomes
            // "a$". Null and empty input come back unchanged.
            sLastChar = sVariableName.Substring(sVariableName.Length - 1, 1);
            switch (sLastChar)
            {
               case "&":
               case "%":
               case "$":
               case "@":
               case "#":
               case "!":
                  sResult = sVariableName.Substring(0, sVariableName.Length - 1);
                  break;
            }
         }

         return sResult;
      }

      ///<summary>Gets the start block character for a code model language.</summary>
      ///<param name="oProvider">Provider that tells whether the language uses block characters.</param>
      ///<param name="oLanguage">The code model language.</param>
      ///<returns>The start block character.</returns>
      internal static char GetOpenBrace(IAdapterHostProvider oProvider, AssemblyOrigin oLanguage)
      {
         // '\0' means no block character. It is returned when the provider reports no braces, and
         // for languages other than Visual Basic and C#.
         char cResult = '\0';
         if (oProvider.UsesBraces(oLanguage))
         {
            switch (oLanguage)
            {
               case AssemblyOrigin.VisualBasic:
                  cResult = "{"[0];
                  break;
               case AssemblyOrigin.CSharp:
                  cResult = "{"[0];
                  break;
            }
         }
         return cResult;
      }

      ///<summary>Gets the end block character for a code model language.</summary>
      ///<param name="oProvider">Provider that tells whether the language uses block characters.</param>
      ///<param name="oLanguage">The code model language.</param>
      ///<returns>The end block character.</returns>
      internal static char GetCloseBrace(IAdapterHostProvider oProvider, AssemblyOrigin oLanguage)
      {
         // '\0' under the same conditions as GetOpenBrace.
         char cResult = '\0';
         if (oProvider.UsesBraces(oLanguage))
         {
            switch (oLanguage)
            {
               case AssemblyOrigin.VisualBasic:
                  cResult = "}"[0];
                  break;
               case AssemblyOrigin.CSharp:
                  cResult = "}"[0];
                  break;
            }
         }
         return cResult;
      }

      ///<summary>Determines whether a class is a form or is created and wired up as one.</summary>
      ///<param name="oCodeElement">Code element to check.</param>
      ///<returns>A value that indicates whether the class is a form.</returns>
      internal static bool IsWiredControl(CodeElement2 oCodeElement)
      {
         bool bRes = false;
         if (oCodeElement != null)
         {
            // Only classes are checked. VBA classes use the text tests of IsVbForm, other
            // languages the inheritance and instantiation search, and header files are never
            // treated as forms.
            if (oCodeElement.ElementKind == CodeElementKind.CodeClass)
            {
               AssemblyOrigin oLanguage = oCodeElement.Language;
               if (oLanguage == AssemblyOrigin.VisualBasicForApplications)
               {
                  bRes = IsVbForm(oCodeElement);
               }
               else if (oCodeElement.GetImageKind() != ElementImage.HeaderFile)
               {
                  bRes = IsInstantiatedForm(oCodeElement, oLanguage);
               }
            }
         }
         return bRes;
      }

      ///<summary>Determines whether a name is a form type name.</summary>
      ///<param name="sClassName">Name to check.</param>
      ///<returns>A value indicating whether the name is a form type.</returns>
      private static bool IsVbFormTypeName(string sClassName)
      {
         bool bRes = false;
         // The comparison is case-insensitive through invariant upper-casing. A null name would
         // throw here, so callers pass a non-empty name.
         sClassName = sClassName.ToUpperInvariant();
         switch (sClassName)
         {
            case "FORM":
            case "MDIFORM":
            case "PROPERTYPAGE":
            case "USERCONTROL":
            case "USERDOCUMENT":
               bRes = true;
               break;
            case "USERFORM": // VBA
               bRes = true;
               break;
         }
         return bRes;
      }

      ///<summary>Determines whether the designer of an item holds the specified component.</summary>
      ///<param name="oItem">Item to check.</param>
      ///<param name="sName">Name of the component to check.</param>
      ///<returns>A value that indicates whether the component is in the designer.</returns>
      private static bool HasDesignerComponent(IHierarchyNode oItem, string sName)
      {
         bool bRes = false;
         if (oItem != null)
         {
            ActionRequest oWindow;
            ComponentHostBase oHost;
            ComponentItem oComponent;
            // The open state is recorded before opening, so that only a designer opened here is
            // closed again.
            bool bWasOpen = oItem.IsOpen(ItemFlags.Designer);
            oWindow = oItem.Open(ItemFlags.Designer, ErrorMode.Silent);
            if (oWindow != null)
            {
               oHost = oWindow.CreateDesigner(DesignMode.Default);
               if (oHost != null)
               {
                  // The designer host is disposed when the check ends, whether or not the
                  // component was found.
                  using (oHost)
                  {
                     oComponent = oHost.FindComponent(sName);
                     if (oComponent != null)
                     {
                        bRes = true;
                     }
                     else
                     {
                        bRes = oHost.CanRename(sName);
                     }
                  }
               }

               if (!bWasOpen)
               {
                  if (oWindow != null)
                  {
                     // The window is closed with NoSave, so nothing opened by this check is saved.
                     oWindow.CloseWithPolicy(oItem, bWasOpen, CloseMode.NoSave);
                  }
               }
            }
         }
         return bRes;
      }

      ///<summary>Returns a value indicting whether the class is a VBA form.</summary>
      ///<param name="oClass">Code element to check.</param>
      ///<returns>Value indicting whether the class is a VBA form.</returns>
      private static bool IsVbForm(CodeElement2 oClass)
      {
         // The tests run in order and stop at the first true: the handler name, then "New
         // ClassName" in the document, then a ribbon control as the first parameter.
         bool bRes = IsFormEventHandler(oClass);

         if (!bRes) // VBA style
         {
            bRes = IsCreatedWithNew(oClass);
         }

         if (!bRes) // ribbon control callback
         {
            bRes = HasRibbonControlParameter(oClass);
         }

         return bRes;
      }

      ///<summary>Returns a value indicting whether the document creates an instance of the class.</summary>
      ///<param name="oClass">Class instance to check.</param>
      ///<returns>Value indicting whether an instance of the class is created.</returns>
      private static bool IsCreatedWithNew(CodeElement2 oClass)
      {
         bool bRes = false;
         string sText;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;

         ICodeDocument oDocument = oClass.ContextRecord.CodeDocument;
         EditSpan oStart = oDocument.StartPoint;
         EditSpan oEnd = oDocument.EndPoint;
         if (oStart != null && oEnd != null)
         {
            // Plain text search over the whole document of the class, with no case or whole-word
            // options.
            sText = KnownMarkers.GetNewKeyword(AssemblyOrigin.VisualBasicForApplications) + " " + oClass.Name;
            if (oStart.FindPattern(oEnd, sText, FindOptions.None, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
            {
               if (bFound == true)
               {
                  bRes = true;
               }
            }
         }
         return bRes;
      }

      ///<summary>Returns a value indicting whether the first parameter of the element is a ribbon control.</summary>
      ///<param name="oElement">Element to check.</param>
      ///<returns>Value indicting whether the first parameter is a ribbon control.</returns>
      private static bool HasRibbonControlParameter(CodeElement2 oElement)
      {
         bool bRes = false;
         if (oElement != null)
         {
            List<CodeElement2> oParameters = oElement.Parameters;
            if (oParameters != null && oParameters.Count > 0)
            {
               CodeElement2 oParameter = oParameters[0];
               string sTypeName = oParameter.TypeDisplayName;
               if (!string.IsNullOrEmpty(sTypeName))
               {
                  // Only the first parameter is checked. The suffix test ignores case, so a
                  // qualified type name ending in IRibbonControl also matches.
                  if (sTypeName.EndsWith("IRibbonControl", StringComparison.OrdinalIgnoreCase))
                  {
                     bRes = true;
                  }
               }
            }
         }
         return bRes;
      }

      ///<summary>Determines whether the name of the element is an event handler of a form or of a control declared on a form.</summary>
      ///<param name="oElement">Element to check.</param>
      ///<returns>A value that indicates whether it belongs to a form.</returns>
      private static bool IsFormEventHandler(CodeElement2 oElement)
      {
         bool bRes = false;
         string sName;
         List<FindMatch> oMatches = new List<FindMatch>();
         IHierarchyNode oItem;
         string sObjectName, sEventName;
         EditSpan oStart = null;
         EditSpan oFound = null;

         sName = oElement.Name;
         // The name is split at its first underscore: "Command1_Click" gives the object "Command1"
         // and the event "Click".
         sObjectName = StringHelper.GetTextBefore(sName, "_", SplitMode.First, TrimMode.None);
         sEventName = StringHelper.SuffixAfter(sName, "_", SplitMode.First, TrimMode.None);
         if (!string.IsNullOrEmpty(sObjectName))
         {
            // A handler of the form itself, such as "UserForm_Initialize", is accepted from the
            // name alone.
            if (IsVbFormTypeName(sObjectName))
            {
               bRes = true;
            }
            else
            {
               oItem = oElement.ContextRecord;
               // Every handler in a nested item is accepted without further checks.
               if (oItem.IsNested == true)
               {
                  bRes = true;
               }
               else
               {
                  oStart = oItem.CodeDocument.StartPoint;
                  // A control declared WithEvents in the same document makes the name a handler;
                  // "WithEvents Command1" for the example above.
                  if (oStart.FindPatternText("WithEvents " + sObjectName, FindOptions.None, out oFound, out oMatches) == true)
                  {
                     bRes = true;
                  }
                  else if (oItem.IsDesignerKind)
                  {
                     if (IsFormSuffix(sEventName))
                     {
                        bRes = true;
                     }
                     else
                     {
                        // The designer lookup opens a designer window, so it runs only after the
                        // text searches have failed.
                        bRes = HasDesignerComponent(oItem, sObjectName);
                     }
                  }
               }
            }
         }
         return bRes;
      }

      ///<summary>Returns a value indicting whether the class inherits a form or is instantiated as one.</summary>
      ///<param name="oClass">Class instance to check.</param>
      ///<param name="oLanguage">Language of the class.</param>
      ///<returns>Value indicting whether the class is a form.</returns>
      private static bool IsInstantiatedForm(CodeElement2 oClass, AssemblyOrigin oLanguage)
      {
         bool bRes = false;
         string sDeclaration = null;
         string sPattern = null;
         CodeElement2 oParent = null;
         string sPrefix = null;
         string sClassName = null;
         FindOptions oOptions;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         List<CodeElement2> oParts = null;
         EditSpan oPartStart = null;
         EditSpan oPartEnd = null;

         sClassName = oClass.Name;
         switch (oLanguage)
         {
            case AssemblyOrigin.VisualBasic:
               sDeclaration = oClass.DeclaredNamespace;
               // A Visual Basic class whose declaration text contains the Inherits keyword between
               // spaces counts as a form without any text search.
               if (sDeclaration.IndexOf(" " + KnownMarkers.GetInheritsKeyword(AssemblyOrigin.VisualBasic) + " ", StringComparison.OrdinalIgnoreCase) >= 0)
               {
                  bRes = true;
               }
               else
               {
                  // The optional qualifier in the pattern is the parent name for shared members
                  // and the global prefix otherwise.
                  if (oClass.IsSharedMember)
                  {
                     oParent = oClass.ParentElement;
                     if (oParent != null)
                     {
                        sPrefix = oParent.Name;
                     }
                  }
                  else
                  {
                     sPrefix = KnownMarkers.GetGlobalPrefix(AssemblyOrigin.VisualBasic);
                  }
                  // The pattern is "New (P\.)*Name", with P the prefix. For a class Form2 it
                  // matches "New Form2", "New P.Form2" and "New P.P.Form2".
                  sPattern = KnownMarkers.GetNewKeyword(AssemblyOrigin.VisualBasic) + " (" + sPrefix + "\\.)*" + sClassName;
               }
               break;
            case AssemblyOrigin.CSharp:
               // The class name must stand inside the parentheses of a constructor call on the
               // right of "+=", optionally after repeated prefixes, as in "+= new
               // EventHandler(Form2)".
               sPattern = "\\+= new (.)*\\((" + KnownMarkers.GetGlobalPrefix(AssemblyOrigin.CSharp) + ".)*" + sClassName + "\\)";
               break;
         }

         if (bRes == false && !string.IsNullOrEmpty(sPattern))
         {
            // For Visual Basic shared members, the parent was already read above.
            if (oParent == null)
            {
               oParent = oClass.ParentElement;
            }

            if (oParent != null)
            {
               // Every partial part of the parent is searched. Without a parts list, the parent
               // alone is searched.
               oParts = oParent.GetPartsList();
               if (oParts == null)
               {
                  oParts = new List<CodeElement2>();
                  oParts.Add(oParent);
               }

               // Case-sensitive regular expression search from the start of each part. Whole-word
               // matching is added only where KnownMarkers reports it for the language.
               oOptions = FindOptions.MatchCase | FindOptions.UseRegularExpression | FindOptions.FromStart;
               if (KnownMarkers.UsesWholeWordMatch(oLanguage) == true)
               {
                  oOptions = oOptions | FindOptions.MatchWholeWord;
               }

               foreach (CodeElement2 oPart in oParts)
               {
                  bFound = false;
                  // Each part is searched from its start in the whole document to its end
                  // including attributes. The first hit ends the loop.
                  oPartStart = oPart.GetSpan(RangeEnd.Start, SearchMode.WholeDocument);
                  oPartEnd = oPart.GetSpan(RangeEnd.End, SearchMode.WithAttributes);
                  if (oPartStart != null && oPartEnd != null)
                  {
                     if (oPartStart.FindPattern(oPartEnd, sPattern, oOptions, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
                     {
                        if (bFound == true)
                        {
                           bRes = true;
                           break;
                        }
                     }
                  }
               }
            }
         }

         return bRes;
      }

      ///<summary>Adds a code element for each variable declared in a Visual Basic statement.</summary>
      ///<param name="oHost">Host context.</param>
      ///<param name="oContainer">Type that contains the declaration.</param>
      ///<param name="oCodeElement">Class or module being inspected.</param>
      ///<param name="oPoint">Text point of the declaration line.</param>
      ///<param name="oSourceLanguage">Source language used to resolve types.</param>
      ///<param name="sStatement">Declaration statement.</param>
      ///<param name="sObjectName">Name of the variable to find, or empty to add all of them.</param>
      ///<param name="oScope">Scope used to resolve the declared types.</param>
      ///<param name="oRelation">Relation of the resolved types.</param>
      ///<param name="iStartLine">Start line of the statement.</param>
      ///<param name="iEndLine">End line of the statement.</param>
      ///<param name="oResult">List where the declarations are added.</param>
      ///<param name="bExactMatch">[out] Whether the requested variable was found.</param>
      private static void AddVbDeclarations(PackageHost oHost, CodeElement2 oContainer, CodeElement2 oCodeElement, EditSpan oPoint, SourceLanguage oSourceLanguage, string sStatement, string sObjectName, SymbolScope oScope, RelationKind oRelation, int iStartLine, int iEndLine, List<CodeElement2> oResult, out bool bExactMatch)
      {
         List<string> oParts;
         string sPart, sVarName, sTypeName;
         ArrayFlag oArrayFlag;
         int iStartOffset, iEndOffset;
         bool bIsConst;
         CodeElement2 oVariable;
         bool bAdd;
         string sPrevTypeName = "";

         bExactMatch = false;
         if (!string.IsNullOrEmpty(sStatement))
         {
            sStatement = sStatement.Trim();
            bIsConst = IsConstDeclaration(sStatement);
            bool bIsStatic = IsStaticDeclaration(sStatement);

            oParts = SplitOutsideBrackets(sStatement, ",");
            if (oParts != null)
            {
               // Parts are visited from last to first because in Visual Basic the As clause of the
               // last variable also types the variables before it. Example: "Dim a, b As Integer"
               // gives the parts "Dim a" and "b As Integer". b is read first with the type
               // Integer; a has no As clause of its own and takes Integer. The result list
               // therefore holds the variables of one statement in reverse order.
               for (int iIndex = oParts.Count - 1; iIndex >= 0; iIndex--)
               {
                  sPart = oParts[iIndex].Trim();

                  // The keyword is removed from every part, but only the first part still starts
                  // with Dim, Const or Static.
                  SplitVbDeclaration(sPart, sPrevTypeName, out sVarName, out sTypeName, out oArrayFlag);
                  if (!string.IsNullOrEmpty(sVarName))
                  {
                     bAdd = false;
                     if (!string.IsNullOrEmpty(sObjectName))
                     {
                        if (sVarName == sObjectName)
                        {
                           bAdd = true;
                           bExactMatch = true; // break after inspecting the object name, we can not be any closer to finding it
                        }
                     }
                     else
                     {
                        bAdd = true;
                     }

                     if (bAdd)
                     {
                        // Offsets are looked up for each added variable, on the line where oPoint
                        // now stands.
                        FindStatementOffsets(oPoint, sStatement, out iStartOffset, out iEndOffset);
                        oVariable = CreateVbVariable(oHost, oContainer, oCodeElement, oSourceLanguage, sStatement, iStartLine, iStartOffset, iEndLine, iEndOffset, sVarName, oArrayFlag, sTypeName, bIsConst, bIsStatic, oScope, oRelation);
                        if (oVariable != null)
                        {
                           oResult.Add(oVariable);
                        }
                     }

                     // stop if we have found an exact match
                     if (bExactMatch)
                     {
                        break;
                     }

                     if (iIndex == oParts.Count - 1)
                     {
                        // Only the last part sets the shared type. An earlier part with its own As
                        // clause does not pass its type on to the parts before it.
                        sPrevTypeName = sTypeName; // the type of the last variable applies to the previous ones
                     }
                  }
               }
            }
         }
      }

      ///<summary>Adds a code element for each variable declared in a C# statement.</summary>
      ///<param name="oHost">Host context.</param>
      ///<param name="oContainer">Type that contains the declaration.</param>
      ///<param name="oCodeElement">Class being inspected.</param>
      ///<param name="oPoint">Text point of the declaration line.</param>
      ///<param name="oSourceLanguage">Source language used to resolve types.</param>
      ///<param name="sStatement">Declaration statement.</param>
      ///<param name="sObjectName">Name of the variable to find, or empty to add all of them.</param>
      ///<param name="oScope">Scope used to resolve the declared types.</param>
      ///<param name="oRelation">Relation of the resolved types.</param>
      ///<param name="iStartLine">Start line of the statement.</param>
      ///<param name="iEndLine">End line of the statement.</param>
      ///<param name="oResult">List where the declarations are added.</param>
      ///<param name="bExactMatch">[out] Whether the requested variable was found.</param>
      private static void AddCSharpDeclarations(PackageHost oHost, CodeElement2 oContainer, CodeElement2 oCodeElement, EditSpan oPoint, SourceLanguage oSourceLanguage, string sStatement, string sObjectName, SymbolScope oScope, RelationKind oRelation, int iStartLine, int iEndLine, List<CodeElement2> oResult, out bool bExactMatch)
      {
         List<string> oParts;
         string sPart, sVarName, sTypeName;
         ArrayFlag oArrayFlag;
         int iStartOffset, iEndOffset;
         bool bIsConst;
         CodeElement2 oVariable;
         bool bAdd;
         string sPrevTypeName = "";
         ArrayFlag oPrevArrayFlag = ArrayFlag.Character;

         bExactMatch = false;
         if (!string.IsNullOrEmpty(sStatement))
         {
            sStatement = sStatement.Trim();

            bIsConst = IsCSharpConst(sStatement);
            oParts = SplitOutsideBrackets(sStatement, ",");
            if (oParts != null)
            {
               // Parts are visited in order because in C# the type is written once, before the
               // first variable. Example: "int a = 1, b" gives "int a = 1" and "b". a sets the
               // type int, and b inherits both the type and the array flag.
               for (int iIndex = 0; iIndex < oParts.Count; iIndex++)
               {
                  sPart = oParts[iIndex].Trim();

                  SplitCSharpDeclaration(sPart, sPrevTypeName, oPrevArrayFlag, out sVarName, out sTypeName, out oArrayFlag);
                  // A part is only used when both a name and a type were found, so a part that is
                  // a plain assignment adds nothing.
                  if (!string.IsNullOrEmpty(sVarName) && !string.IsNullOrEmpty(sTypeName))
                  {
                     bAdd = false;
                     if (!string.IsNullOrEmpty(sObjectName))
                     {
                        if (sVarName == sObjectName)
                        {
                           bAdd = true;
                           bExactMatch = true; // break after inspecting the object name, we can not be any closer to finding it
                        }
                     }
                     else
                     {
                        bAdd = true;
                     }

                     if (bAdd)
                     {
                        FindStatementOffsets(oPoint, sStatement, out iStartOffset, out iEndOffset);
                        oVariable = CreateCSharpVariable(oHost, oContainer, oCodeElement, oSourceLanguage, sStatement, iStartLine, iStartOffset, iEndLine, iEndOffset, sVarName, oArrayFlag, sTypeName, bIsConst, oScope, oRelation);
                        if (oVariable != null)
                        {
                           oResult.Add(oVariable);
                        }
                     }

                     // stop if we have found an exact match
                     if (bExactMatch)
                     {
                        break;
                     }

                     // Only the first part records the type and array flag. If the first part
                     // yields no name, the later parts have nothing to inherit.
                     if (iIndex == 0)
                     {
                        sPrevTypeName = sTypeName;
                        oPrevArrayFlag = oArrayFlag;
                     }
                  }
               }
            }
         }
      }

      ///<summary>Creates the code element of a variable declared in C#.</summary>
      ///<returns>The new code element, or null.</returns>
      private static CodeElement2 CreateCSharpVariable(PackageHost oHost, CodeElement2 oContainer, CodeElement2 oCodeElement, SourceLanguage oSourceLanguage, string sStatement, int iStartLine, int iStartOffset, int iEndLine, int iEndOffset, string sVarName, ArrayFlag oArrayFlag, string sTypeName, bool bIsConst, SymbolScope oScope, RelationKind oRelation)
      {
         ImageKind oImageKind;
         CodeElement2 oResult = null;
         string sDataType = null;
         SymbolRef oSymbol = null;
         CodeElementKind oKind;
         SymbolRef oDeclarationSymbol = null;
         SymbolRef oClassSymbol = null;

         if (oContainer != null)
         {
            if (oCodeElement != null)
            {
               oImageKind = ImageKind.Nothing;
               if (!string.IsNullOrEmpty(sTypeName))
               {
                  // Type symbols are only resolved when the source language is Visual Basic;
                  // otherwise the data type is empty and no image is set. An empty type name
                  // leaves the data type null.
                  if (oSourceLanguage == SourceLanguage.VisualBasic)
                  {
                     oSymbol = oScope.FindSymbol(sTypeName, oRelation, oCodeElement.ContextRecord, oContainer);
                     if (oSymbol != null)
                     {
                        sDataType = oSymbol.TypeName;
                        oImageKind = oSymbol.Image;
                     }
                  }
                  else
                  {
                     sDataType = "";
                     oImageKind = ImageKind.Nothing;
                  }
               }

               if (!string.IsNullOrEmpty(sVarName))
               {
                  if (bIsConst)
                  {
                     oKind = CodeElementKind.CodeConstant;
                  }
                  else
                  {
                     oKind = CodeElementKind.CodeVariable;
                  }

                  // The symbol goes into the class slot or the declaration slot depending on the
                  // relation. For any other relation, both stay null.
                  switch (oRelation)
                  {
                     case RelationKind.Class:
                        oClassSymbol = oSymbol;
                        break;
                     case RelationKind.Declaration:
                        oDeclarationSymbol = oSymbol;
                        break;
                  }

                  oResult = CreateVariable(oHost, sVarName, oKind, AccessKind.Scope, oCodeElement, iStartLine, iStartOffset, iEndLine, iEndOffset, sStatement, iStartLine, iStartOffset, iEndLine, iEndOffset, oClassSymbol, oDeclarationSymbol, sDataType, sTypeName, oArrayFlag, 0, oImageKind, false, oCodeElement.ContextRecord);
               }
            }
         }

         return oResult;
      }

      ///<summary>Creates the code element of a variable declared in Visual Basic.</summary>
      ///<returns>The new code element, or null.</returns>
      private static CodeElement2 CreateVbVariable(PackageHost oHost, CodeElement2 oContainer, CodeElement2 oCodeElement, SourceLanguage oSourceLanguage, string sStatement, int iStartLine, int iStartOffset, int iEndLine, int iEndOffset, string sVarName, ArrayFlag oArrayFlag, string sTypeName, bool bIsConst, bool bIsStatic, SymbolScope oScope, RelationKind oRelation)
      {
         CodeElement2 oResult = null;
         string sDataType = null;
         SymbolRef oSymbol = null;
         CodeElementKind oKind;
         SymbolRef oDeclarationSymbol = null;
         SymbolRef oClassSymbol = null;

         if (oContainer != null)
         {
            if (oCodeElement != null)
            {
               // The type is resolved whenever the source language is Visual Basic, even for an
               // empty type name. The image is always ImageKind.Nothing, and the Static flag is
               // passed on.
               if (oSourceLanguage == SourceLanguage.VisualBasic)
               {
                  oSymbol = oScope.FindSymbol(sTypeName, oRelation, oCodeElement.ContextRecord, oContainer);
                  if (oSymbol != null)
                  {
                     sDataType = oSymbol.TypeName;
                  }
               }
               else
               {
                  sDataType = "";
               }

               if (!string.IsNullOrEmpty(sVarName))
               {
                  if (bIsConst)
                  {
                     oKind = CodeElementKind.CodeConstant;
                  }
                  else
                  {
                     oKind = CodeElementKind.CodeVariable;
                  }

                  switch (oRelation)
                  {
                     case RelationKind.Class:
                        oClassSymbol = oSymbol;
                        break;
                     case RelationKind.Declaration:
                        oDeclarationSymbol = oSymbol;
                        break;
                  }
                  oResult = CreateVariable(oHost, sVarName, oKind, AccessKind.Scope, oCodeElement, iStartLine, iStartOffset, iEndLine, iEndOffset, sStatement, iStartLine, iStartOffset, iEndLine, iEndOffset, oClassSymbol, oDeclarationSymbol, sDataType, sTypeName, oArrayFlag, 0, ImageKind.Nothing, bIsStatic, oCodeElement.ContextRecord);
               }
            }
         }

         return oResult;
      }

      ///<summary>Creates the code element of a variable.</summary>
      ///<returns>The new code element.</returns>
      private static CodeElement2 CreateVariable(PackageHost oHost, string sName, CodeElementKind oKind, AccessKind oAccess, CodeElement2 oParent, int iStartLine, int iStartOffset, int iEndLine, int iEndOffset, string sStatement, int iStatementStartLine, int iStatementStartOffset, int iStatementEndLine, int iStatementEndOffset, SymbolRef oClassSymbol, SymbolRef oDeclarationSymbol, string sDataType, string sTypeName, ArrayFlag oArrayFlag, int iFlags, ImageKind oImageKind, bool bIsStatic, IHierarchyNode oItem)
      {
         // The element span and the statement span receive the same positions, and both callers
         // pass 0 for the flags.
         CodeElement2 oResult = new CodeElementAdapter(oHost, sName, oKind, ElementImage.AllSourceTypes, oAccess, oParent, iStartLine, iStartOffset, iEndLine, iEndOffset, sStatement, iStatementStartLine, iStatementStartOffset, iStatementEndLine, iStatementEndOffset, oClassSymbol, oDeclarationSymbol, sDataType, sTypeName, oArrayFlag, iFlags, oImageKind, bIsStatic, oItem, null);
         return oResult;
      }

      ///<summary>Splits a Visual Basic declaration into variable name and type.</summary>
      ///<param name="sStatement">Declaration to split.</param>
      ///<param name="sPrevTypeName">Type of the previous declaration in the same statement.</param>
      ///<param name="sVarName">[out] Variable name found.</param>
      ///<param name="sTypeName">[out] Type name found.</param>
      ///<param name="oArrayFlag">[out] Array flag.</param>
      private static void SplitVbDeclaration(string sStatement, string sPrevTypeName, out string sVarName, out string sTypeName, out ArrayFlag oArrayFlag)
      {
         sVarName = "";
         sTypeName = "";
         oArrayFlag = ArrayFlag.Character;

         if (!string.IsNullOrEmpty(sStatement))
         {
            string sDeclaration = RemoveDeclarationKeyword(sStatement);
            sDeclaration = RemoveAssignment(sDeclaration);
            SplitVbVariable(sDeclaration, sPrevTypeName, out sVarName, out sTypeName, out oArrayFlag);
         }
      }

      ///<summary>Splits a C# declaration into variable name and type.</summary>
      ///<param name="sStatement">Declaration to split.</param>
      ///<param name="sPrevTypeName">Type of the previous declaration in the same statement.</param>
      ///<param name="oPrevArrayFlag">Array flag of the previous declaration in the same statement.</param>
      ///<param name="sVarName">[out] Variable name found.</param>
      ///<param name="sTypeName">[out] Type name found.</param>
      ///<param name="oArrayFlag">[out] Array flag.</param>
      private static void SplitCSharpDeclaration(string sStatement, string sPrevTypeName, ArrayFlag oPrevArrayFlag, out string sVarName, out string sTypeName, out ArrayFlag oArrayFlag)
      {
         sVarName = "";
         sTypeName = "";
         oArrayFlag = ArrayFlag.Character;

         if (!string.IsNullOrEmpty(sStatement))
         {
            string sDeclaration = RemoveConstKeyword(sStatement);

            // The initializer is the text after the first "=", and the declaration is the text
            // before the last one. "var x = new Foo()" gives " new Foo()" and "var x".
            string sInitializer = StringHelper.GetTextAfter(sDeclaration, "=", SplitMode.First, TrimMode.None);
            sDeclaration = StringHelper.GetTextBefore(sDeclaration, "=", SplitMode.Last, TrimMode.None);
            sDeclaration = sDeclaration.Trim();

            // A single word is only split when the statement already supplied a type. "b" after
            // "int a" becomes a variable, while "x = 5" on its own yields no name because "x"
            // contains no space.
            bool bSplit = false;
            if (ContainsWhitespace(sDeclaration))
            {
               bSplit = true;
            }
            else if (!string.IsNullOrEmpty(sPrevTypeName))
            {
               bSplit = true;
            }

            if (bSplit)
            {
               SplitCSharpVariable(sDeclaration, sInitializer, sPrevTypeName, oPrevArrayFlag, out sVarName, out sTypeName, out oArrayFlag);
            }
         }
      }

      ///<summary>Splits a Visual Basic variable declaration into name and type.</summary>
      ///<param name="sDeclaration">Declaration without keywords nor assigned value.</param>
      ///<param name="sPrevTypeName">Type of the previous declaration in the same statement.</param>
      ///<param name="sVarName">[out] Variable name found.</param>
      ///<param name="sTypeName">[out] Type name found.</param>
      ///<param name="oArrayFlag">[out] Array flag.</param>
      private static void SplitVbVariable(string sDeclaration, string sPrevTypeName, out string sVarName, out string sTypeName, out ArrayFlag oArrayFlag)
      {
         // The name is the text before the last " As ". "values(10) As Integer" gives
         // "values(10)", which sets the array flag, loses its parentheses and becomes "values". A
         // type character, as in "total#", is stripped after that.
         sVarName = GetVariableName(sDeclaration);
         oArrayFlag = GetArrayFlag(sVarName);
         sVarName = RemoveParentheses(sVarName);
         sVarName = StripTypeSuffix(sVarName);

         // The text New anywhere, case-sensitive, makes the constructor call be removed before the
         // type is read.
         if (sDeclaration.Contains("New"))
         {
            sDeclaration = KnownMarkers.RemoveConstructorCall(sDeclaration);
         }

         sTypeName = GetReturnType(sDeclaration, sPrevTypeName);

         // An empty or comma-only parenthesis pair in the type marks an array: "Integer()" and
         // "Integer(,)" both give the type "Integer".
         if (sTypeName.Contains("()") || sTypeName.Contains("(,"))
         {
            oArrayFlag = ArrayFlag.Composite;
            sTypeName = StringHelper.GetTextBefore(sTypeName, "(", SplitMode.Last, TrimMode.None);
            sTypeName = sTypeName.Trim();
            oArrayFlag = ArrayFlag.Composite;
         }
      }

      ///<summary>Splits a C# variable declaration into name and type.</summary>
      ///<param name="sDeclaration">Declaration without the assigned value.</param>
      ///<param name="sInitializer">Assigned value.</param>
      ///<param name="sPrevTypeName">Type of the previous declaration in the same statement.</param>
      ///<param name="oPrevArrayFlag">Array flag of the previous declaration in the same statement.</param>
      ///<param name="sVarName">[out] Variable name found.</param>
      ///<param name="sTypeName">[out] Type name found.</param>
      ///<param name="oArrayFlag">[out] Array flag.</param>
      private static void SplitCSharpVariable(string sDeclaration, string sInitializer, string sPrevTypeName, ArrayFlag oPrevArrayFlag, out string sVarName, out string sTypeName, out ArrayFlag oArrayFlag)
      {
         if (string.IsNullOrEmpty(sPrevTypeName))
         {
            // Generic types end at the last "> ". "List<int> items" gives the type "List<int>" and
            // the name " items", which is trimmed further down. Without it, the text is split at
            // the first space: "int count" gives int and count.
            int iPos = sDeclaration.LastIndexOf("> ", StringComparison.Ordinal);
            if (iPos != -1)
            {
               sVarName = sDeclaration.Substring(iPos + 1);
               sTypeName = sDeclaration.Substring(0, iPos + 1);
            }
            else
            {
               sVarName = StringHelper.GetTextAfter(sDeclaration, " ", SplitMode.First, TrimMode.None);
               sTypeName = StringHelper.GetTextBefore(sDeclaration, " ", SplitMode.First, TrimMode.None);
               sTypeName = sTypeName.Trim();

               // With var, the type comes from the constructor call in the initializer: " new
               // Foo()" gives "Foo".
               if (sTypeName == "var")
               {
                  // MyScope MyVariable = new MyScope();
                  sTypeName = StringHelper.GetTextBetween(sInitializer, "new", "(");
                  sTypeName = sTypeName.Trim();
               }
            }

            // Splits that come from expressions are rejected here. "x += 1" is cut at its last "="
            // to "x +", which splits into the type "x" and the name "+". That name starts with an
            // operator and fails the check. "out int x" splits into the type "out" and fails on
            // the type.
            if (IsValidVariableName(sVarName) && IsValidTypeName(sTypeName))
            {
               sVarName = sVarName.Trim();
               sTypeName = sTypeName.Trim();

               oArrayFlag = ArrayFlag.Character;

               // Any "[" in the declaration marks an array, and the type is cut before its last
               // "[": "int[] values" gives the type "int".
               if (sDeclaration.Contains("["))
               {
                  oArrayFlag = ArrayFlag.Composite;
                  sTypeName = StringHelper.GetTextBefore(sTypeName, "[", SplitMode.Last, TrimMode.None);
                  sTypeName = sTypeName.Trim();
               }
            }
            else
            {
               sVarName = "";
               sTypeName = "";
               oArrayFlag = ArrayFlag.Character;
            }
         }
         else
         {
            // the type was declared by the previous variable of the statement
            sVarName = sDeclaration.Trim();
            sTypeName = sPrevTypeName;
            // The array flag is inherited as well, so in "int[] a, b" both variables are arrays.
            oArrayFlag = oPrevArrayFlag;
         }
      }

      ///<summary>Removes declaration keywords from a line.</summary>
      ///<param name="sStatement">String of the form "Dim foo as integer"</param>
      ///<returns>Declaration that does not contain declaration keywords.</returns>
      private static string RemoveDeclarationKeyword(string sStatement)
      {
         string sResult;
         if (StringHelper.StartsWithWord(sStatement, "Dim"))
         {
            sResult = StringHelper.GetTextAfter(sStatement, "Dim", SplitMode.First, TrimMode.None);
         }
         else if (StringHelper.StartsWithWord(sStatement, "Const"))
         {
            sResult = StringHelper.GetTextAfter(sStatement, "Const", SplitMode.First, TrimMode.None);
         }
         else if (StringHelper.StartsWithWord(sStatement, "Static Dim"))
         {
            // "Static Dim" is tested before "Static" so that both words are removed; otherwise
            // "Static Dim x" would be left as "Dim x".
            sResult = StringHelper.GetTextAfter(sStatement, "Static Dim", SplitMode.First, TrimMode.None);
         }
         else if (StringHelper.StartsWithWord(sStatement, "Static"))
         {
            sResult = StringHelper.GetTextAfter(sStatement, "Static", SplitMode.First, TrimMode.None);
         }
         else
         {
            sResult = sStatement;
         }
         sResult = sResult.Trim();
         return sResult;
      }

      ///<summary>Removes the assigned value from declare statement</summary>
      ///<param name="sStatement">String of the form "Dim foo as integer = 5"</param>
      ///<returns>Variable declaration portion.</returns>
      private static string RemoveAssignment(string sStatement)
      {
         // Cut at the last "=": "x As Integer = 5" gives "x As Integer".
         string sResult = StringHelper.GetTextBefore(sStatement, "=", SplitMode.Last, TrimMode.None);
         sResult = sResult.Trim();
         return sResult;
      }

      ///<summary>Removes the type part from a variable declaration.</summary>
      ///<param name="sVarDeclaration">Variable declaration part.</param>
      ///<returns>Variable name part.</returns>
      private static string GetVariableName(string sVarDeclaration)
      {
         string sResult = StringHelper.GetTextBefore(sVarDeclaration, " As ", SplitMode.Last, TrimMode.IgnoreCase);
         sResult = sResult.Trim();
         return sResult;
      }

      ///<summary>Gets whether the variable name declares an array.</summary>
      ///<param name="sVarName">Variable name part.</param>
      ///<returns>Array flag.</returns>
      private static ArrayFlag GetArrayFlag(string sVarName)
      {
         ArrayFlag oResult;
         // Any "(" in the name marks an array, so "values(10)" and "values()" both do.
         if (sVarName.IndexOf("(", StringComparison.Ordinal) >= 0)
         {
            oResult = ArrayFlag.Composite;
         }
         else
         {
            oResult = ArrayFlag.Character;
         }

         return oResult;
      }

      ///<summary>Removes the text between parentheses.</summary>
      ///<param name="sText">Text to change.</param>
      ///<returns>Text without the parentheses part.</returns>
      private static string RemoveParentheses(string sText)
      {
         // "values(10)" becomes "values".
         string sResult = StringHelper.ReplaceBetween(sText, "(", ")", "");
         return sResult;
      }

      ///<summary>Removes the const keyword from a C# statement.</summary>
      ///<param name="sStatement">Statement to change.</param>
      ///<returns>Statement without the const keyword.</returns>
      private static string RemoveConstKeyword(string sStatement)
      {
         string sResult;
         if (StringHelper.StartsWithWord(sStatement, "const") == true)
         {
            sResult = StringHelper.GetTextAfter(sStatement, "const", SplitMode.First, TrimMode.None);
         }
         else
         {
            sResult = sStatement;
         }
         sResult = sResult.Trim();

         return sResult;
      }

      ///<summary>Checks if the variable declaration has space inside it.</summary>
      ///<param name="sVarDeclaration">Variable declaration part.</param>
      ///<returns>A value indicating whether the variable declaration contains whitespace.</returns>
      private static bool ContainsWhitespace(string sVarDeclaration)
      {
         bool bRes = false;
         if (!string.IsNullOrEmpty(sVarDeclaration))
         {
            // Only spaces and tabs count; null and empty text give false.
            if (sVarDeclaration.Contains(" ") || sVarDeclaration.Contains("\t"))
            {
               bRes = true;
            }
         }

         return bRes;
      }

      ///<summary>Checks if the declaration is a Visual Basic constant.</summary>
      ///<param name="sVarDeclaration">Variable declaration part.</param>
      ///<returns>A value indicating whether the declaration is a constant.</returns>
      private static bool IsConstDeclaration(string sVarDeclaration)
      {
         bool bRes = false;

         if (StringHelper.StartsWithWord(sVarDeclaration, "Const"))
         {
            bRes = true;
         }
         return bRes;
      }

      ///<summary>Returns a value indicting whether the c# line is a constant.</summary>
      ///<param name="sLine">c# line to check.</param>
      ///<returns>Value indicting whether the c# line is a constant.</returns>
      private static bool IsCSharpConst(string sLine)
      {
         bool bRes = false;

         // Ordinal and with a trailing space, so const must be lowercase and followed by a space.
         // Visual Basic uses the word test in IsConstDeclaration instead.
         if (sLine.StartsWith("const ", StringComparison.Ordinal))
         {
            bRes = true;
         }
         else
         {
            bRes = false;
         }

         return bRes;
      }

      ///<summary>Checks if the variable declaration is Static.</summary>
      ///<param name="sVarDeclaration">Variable declaration part.</param>
      ///<returns>A value indicating whether the variable declaration is Static.</returns>
      private static bool IsStaticDeclaration(string sVarDeclaration)
      {
         bool bRes = false;

         if (StringHelper.StartsWithWord(sVarDeclaration, "Static Dim"))
         {
            bRes = true;
         }
         else if (StringHelper.StartsWithWord(sVarDeclaration, "Static"))
         {
            bRes = true;
         }
         return bRes;
      }

      ///<summary>Checks if the specified string is a valid type name.</summary>
      ///<param name="sTypeName">Name to check.</param>
      ///<returns>A value indicating whether it is a valid type name.</returns>
      private static bool IsValidTypeName(string sTypeName)
      {
         // Rejects empty types, "out" and "ref", which come from splitting an argument such as
         // "out int x", and types ending with a comma.
         bool bRes = true;
         if (string.IsNullOrEmpty(sTypeName))
         {
            bRes = false;
         }
         else if (sTypeName == "out")
         {
            bRes = false;
         }
         else if (sTypeName == "ref")
         {
            bRes = false;
         }
         else if (sTypeName.EndsWith(",", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         return bRes;
      }

      ///<summary>Checks if the variable name is valid.</summary>
      ///<param name="sVar">Variable name part.</param>
      ///<returns>A value indicating whether the variable name is valid.</returns>
      private static bool IsValidVariableName(string sVar)
      {
         // A name starting with an operator, or containing a dot, is an expression or a member
         // access, not a new variable.
         bool bRes = true;

         if (string.IsNullOrEmpty(sVar))
         {
            bRes = false;
         }
         else if (sVar.StartsWith("+", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.StartsWith("-", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.StartsWith("*", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.StartsWith("=", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.StartsWith("&", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.StartsWith("|", StringComparison.Ordinal) == true)
         {
            bRes = false;
         }
         else if (sVar.Contains(".") == true)
         {
            bRes = false;
         }

         return bRes;
      }

      ///<summary>Gets the type of a Visual Basic declaration.</summary>
      ///<param name="sStatement">Statement to extract the type from.</param>
      ///<param name="sDefaultType">Type to use when the statement declares none.</param>
      ///<returns>The type name.</returns>
      private static string GetReturnType(string sStatement, string sDefaultType)
      {
         // The type is the text after the first " As ". With no As clause, the type passed in from
         // a later variable of the statement is used. "As New Foo" yields "Foo".
         string sResult = StringHelper.GetTextAfter(sStatement, " As ", SplitMode.First, TrimMode.None);
         if (string.IsNullOrEmpty(sResult))
         {
            sResult = sDefaultType;
         }
         else
         {
            sResult = sResult.Trim();
            if (sStatement.Contains("New"))
            {
               sResult = StringHelper.GetTextAfter(sResult, "New ", SplitMode.Last, TrimMode.None);
               sResult = sResult.Trim();
            }
         }

         return sResult;
      }

      ///<summary>Finds the offsets of a statement in the line of a text point.</summary>
      ///<param name="oStart">Start text point.</param>
      ///<param name="sStatement">Statement to find.</param>
      ///<param name="iStartOffset">[out] Offset where the statement starts.</param>
      ///<param name="iEndOffset">[out] Offset where the statement ends.</param>
      private static void FindStatementOffsets(EditSpan oStart, string sStatement, out int iStartOffset, out int iEndOffset)
      {
         EditSpan oLineStart = null;
         EditSpan oLineEnd = null;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;

         iStartOffset = 1;
         iEndOffset = 1;
         // Both offsets stay 1 when the statement is not found. Only the single line of oStart is
         // searched, whole word and case-sensitive. oStart may already stand on the last
         // continuation line, so a statement joined from several lines is not found there and
         // falls back to 1.
         oLineStart = oStart.Duplicate();
         oLineStart.Move(CursorMove.LineStart);
         oLineEnd = oStart.Duplicate();
         oLineEnd.Move(CursorMove.LineEnd);
         oLineStart.FindPattern(oLineEnd, sStatement, FindOptions.MatchWholeWord | FindOptions.MatchCase, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound);
         if (bFound)
         {
            iStartOffset = oFoundStart.CharOffset;
            iEndOffset = oFoundEnd.CharOffset;
         }
      }

      ///<summary>Checks if a line starts with a Visual Basic declaration keyword.</summary>
      ///<param name="sLine">Line to check.</param>
      ///<returns>A value indicating whether the line is a declaration.</returns>
      private static bool IsVbDeclarationLine(string sLine)
      {
         bool bRes = false;
         if (StringHelper.StartsWithWord(sLine, "Const"))
         {
            bRes = true;
         }
         else if (StringHelper.StartsWithWord(sLine, "Dim"))
         {
            bRes = true;
         }
         else if (StringHelper.StartsWithWord(sLine, "Static"))
         {
            bRes = true;
         }

         return bRes;
      }

      ///<summary>Returns a value indicting whether the c# line can contain a declaration.</summary>
      ///<param name="sLine">Line to check.</param>
      ///<returns>Value indicting whether the line does not start with a statement keyword, a directive or a comment.</returns>
      private static bool IsCSharpDeclarationLine(string sLine)
      {
         bool bRes = true;

         // const lines are accepted before any of the exclusions below are tested.
         if (sLine.StartsWith("const", StringComparison.Ordinal) == true)
         {
            bRes = true;
         }
         else
         {
            // All tests below are ordinal, case-sensitive prefix tests on the trimmed line.
            if (sLine.StartsWith("/*", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("#if", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("base.", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("#region", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("#endregion", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("if", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("else", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("//", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("case", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("switch", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("break;", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("default:", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("{", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("}", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("return", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("this", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("|", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("&", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("foreach", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("for", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("throw", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("try", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("catch", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("finally", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("using", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("continue", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine == "do" || sLine.StartsWith("do ", StringComparison.Ordinal) || sLine.StartsWith("do{", StringComparison.Ordinal))
            {
               bRes = false;
            }
            else if (sLine.StartsWith("while", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("lock", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("unsafe", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("goto", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("checked", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("unchecked", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("get", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else if (sLine.StartsWith("set", StringComparison.Ordinal) == true)
            {
               bRes = false;
            }
            else
            {
               bRes = true;
            }
         }

         return bRes;
      }

      ///<summary>Checks if the specified line can contain a variable declaration.</summary>
      ///<param name="sLine">Line to check.</param>
      ///<param name="oLanguage">Language used by the line.</param>
      ///<returns>A value indicating whether the line is a declaration.</returns>
      private static bool IsDeclarationLine(string sLine, AssemblyOrigin oLanguage)
      {
         bool bRes = false;
         string sPart = null;
         // Lines starting with a quote are never declarations. Lines without a space or tab are
         // not declarations either. Languages other than Visual Basic, VBA and C# always give
         // false.
         if (sLine.StartsWith("\"", StringComparison.Ordinal) == true)
         {
         }
         else if (ContainsWhitespace(sLine))
         {
            switch (oLanguage)
            {
               case AssemblyOrigin.VisualBasic:
               case AssemblyOrigin.VisualBasicForApplications:
                  bRes = IsVbDeclarationLine(sLine);
                  break;
               case AssemblyOrigin.CSharp:
                  bRes = IsCSharpDeclarationLine(sLine);
                  break;
            }

            if (bRes == true)
            {
               // Example: "x=a + b" has only "x" before the "=", so it is a plain assignment.
               sPart = StringHelper.GetTextBefore(sLine, "=", SplitMode.First, TrimMode.None);
               if (!string.IsNullOrEmpty(sPart))
               {
                  // a declaration needs a type and a name before the assignment
                  if (sPart.IndexOf(" ", StringComparison.Ordinal) == -1 && sPart.IndexOf("\t", StringComparison.Ordinal) == -1)
                  {
                     bRes = false;
                  }
               }

               if (bRes == true)
               {
                  // Example: "Foo(a, b)" has only "Foo" before the parenthesis, so method calls
                  // are not declarations.
                  sPart = StringHelper.GetTextBefore(sLine, "(", SplitMode.First, TrimMode.None);
                  if (!string.IsNullOrEmpty(sPart))
                  {
                     // a declaration needs a type and a name before the parenthesis
                     if (sPart.IndexOf(" ", StringComparison.Ordinal) == -1 && sPart.IndexOf("\t", StringComparison.Ordinal) == -1)
                     {
                        bRes = false;
                     }
                  }
               }
            }
         }

         return bRes;
      }

      ///<summary>Checks whether an element can hold variable declarations.</summary>
      ///<param name="oKind">Kind of the element.</param>
      ///<param name="oLanguage">Language of the element.</param>
      ///<returns>A value indicating whether the element can hold declarations.</returns>
      private static bool CanContainDeclarations(CodeElementKind oKind, AssemblyOrigin oLanguage)
      {
         bool bRes = false;
         if (oKind == CodeElementKind.CodeClass)
         {
            bRes = true;
         }
         else if (oLanguage == AssemblyOrigin.VisualBasicForApplications && oKind == CodeElementKind.CodeNamespace)
         {
            bRes = true;
         }

         return bRes;
      }

      ///<summary>Returns the type of the specified text line or part of code.</summary>
      ///<param name="sLine">Text to check</param>
      ///<param name="oLanguage">Language used by the text (e.g. VB or C#).</param>
      ///<returns>The type of the text line</returns>
      private static CountKind GetLineKind(string sLine, AssemblyOrigin oLanguage)
      {
         // Never returns CountKind.All. Null, empty and whitespace-only text is Blank; lines
         // KnownMarkers reports as comments are Comment; everything else is LineOfCode.
         CountKind oResult = CountKind.All;
         if (string.IsNullOrEmpty(sLine))
         {
            oResult = CountKind.Blank;
         }
         else
         {
            string sTrimmed = sLine.Trim();
            if (string.IsNullOrEmpty(sTrimmed))
            { // empty
               oResult = CountKind.Blank;
            }
            else if (KnownMarkers.IsCommentLine(oLanguage, sTrimmed, false))
            {
               oResult = CountKind.Comment;
            }
            else
            {
               oResult = CountKind.LineOfCode;
            }
         }

         return oResult;
      }

      ///<summary>Determines whether the event part of a handler name is a form event.</summary>
      ///<param name="sEventName">Event part of the name.</param>
      ///<returns>Always false.</returns>
      private static bool IsFormSuffix(string sEventName)
      {
         bool bRes = false;
         return bRes;
      }

      ///<summary>Adds the declarations of the line at the specified text point.</summary>
      private static void CollectLineDeclarations(PackageHost oHost, CodeElement2 oContainer, CodeElement2 oCodeElement, EditSpan oPoint, SourceLanguage oSourceLanguage, AssemblyOrigin oLanguage, string sObjectName, SymbolScope oScope, RelationKind oRelation, List<CodeElement2> oResult, out bool bFound)
      {
         bFound = false;
         string sLine = oPoint.ReadLines(1);
         if (!string.IsNullOrEmpty(sLine))
         {
            // CharOffset is 1-based, so the line is read from the point's column onwards. A point
            // inside a line skips the text before it, and CharOffset 1 keeps the whole line.
            sLine = sLine.Substring(oPoint.CharOffset - 1);
            sLine = sLine.Trim();
            if (IsDeclarationLine(sLine, oLanguage))
            {
               string sText;
               int iStartLine, iEndLine;
               // JoinContinuedLines moves oPoint to the last continuation line. In the scan loop
               // of CollectMatches, the next Move(CursorMove.Line) therefore continues after the
               // whole statement and does not read its continuation lines again.
               sText = JoinContinuedLines(oPoint, sLine, oLanguage, out iStartLine, out iEndLine);
               // A line may hold several statements. Each one is checked again on its own, because
               // the whole line passing does not make every statement a declaration.
               List<string> oStatements = SplitOutsideBrackets(sText, KnownMarkers.GetStatementSeparator(oLanguage));
               string sStatement;
               foreach (string sItem in oStatements)
               {
                  sStatement = sItem.Trim();
                  if (IsDeclarationLine(sStatement, oLanguage))
                  {
                     switch (oLanguage)
                     {
                        case AssemblyOrigin.VisualBasic:
                        case AssemblyOrigin.VisualBasicForApplications:
                           AddVbDeclarations(oHost, oContainer, oCodeElement, oPoint, oSourceLanguage, sStatement, sObjectName, oScope, oRelation, iStartLine, iEndLine, oResult, out bFound);
                           break;
                        case AssemblyOrigin.CSharp:
                           AddCSharpDeclarations(oHost, oContainer, oCodeElement, oPoint, oSourceLanguage, sStatement, sObjectName, oScope, oRelation, iStartLine, iEndLine, oResult, out bFound);
                           break;
                     }
                     // Stops at the first statement with an exact match. When no name was
                     // requested, bFound stays false and every statement is read.
                     if (bFound)
                     {
                        break;
                     }
                  }
               }
            }
         }
      }

      ///<summary>Joins a Visual Basic line with its continuation lines and removes its comment.</summary>
      ///<param name="oPoint">Text point of the line; it is moved to the last continuation line.</param>
      ///<param name="sLine">Text of the line.</param>
      ///<param name="oLanguage">Language of the line.</param>
      ///<param name="iStartLine">[out] First line of the statement.</param>
      ///<param name="iEndLine">[out] Last line of the statement.</param>
      ///<returns>The joined text.</returns>
      private static string JoinContinuedLines(EditSpan oPoint, string sLine, AssemblyOrigin oLanguage, out int iStartLine, out int iEndLine)
      {
         string sNextLine;
         string sText = sLine;
         iStartLine = oPoint.Line;
         iEndLine = iStartLine;
         switch (oLanguage)
         {
            case AssemblyOrigin.VisualBasic:
            case AssemblyOrigin.VisualBasicForApplications:
               // Only Visual Basic and VBA join lines. Each line ending in " _" is joined to the
               // next with one space, so "Dim a As _" and "Integer" become "Dim a As Integer".
               // Joining stops when the point cannot move to another line.
               while (sText.EndsWith(LineContinuation, StringComparison.Ordinal))
               {
                  if (!oPoint.Move(CursorMove.Line))
                  {
                     break;
                  }
                  sNextLine = oPoint.ReadLines(1);
                  sText = sText.Substring(0, sText.Length - LineContinuation.Length) + " " + sNextLine.Trim();
                  iEndLine = iEndLine + 1;
               }
               break;
         }
         // The comment is removed only after joining, from the full statement, in every language.
         sText = KnownMarkers.RemoveComment(oLanguage, sText);
         return sText;
      }

      ///<summary>Splits a text at the separators that are not inside quotes or brackets.</summary>
      ///<param name="sText">Text to split.</param>
      ///<param name="sSeparator">Separator.</param>
      ///<returns>The parts of the text.</returns>
      private static List<string> SplitOutsideBrackets(string sText, string sSeparator)
      {
         // Returns an empty list for null or empty text, and otherwise at least one part. Parts
         // are not trimmed, so callers trim each one. Example with ",": "a(1, 2), b" is first cut
         // at index 3, but "a(1" has an open parenthesis, so the search goes on from index 4. The
         // comma at index 7 then yields "a(1, 2)", and the rest, " b", becomes the last part.
         List<string> oResult = new List<string>();
         int iPos;
         string sPart, sUnquoted;
         string sRemaining = sText;
         if (!string.IsNullOrEmpty(sRemaining))
         {
            iPos = 0;
            while (true)
            {
               iPos = sRemaining.IndexOf(sSeparator, iPos, StringComparison.Ordinal);
               if (iPos == -1)
               {
                  oResult.Add(sRemaining);
                  break;
               }

               sPart = sRemaining.Substring(0, iPos);
               // Quoted text is removed before counting, so brackets or quotes inside a string
               // literal cannot make a part look unbalanced.
               sUnquoted = StringHelper.ReplaceBetween(sPart, "\"", "\"", "");
               bool bBalanced = true;
               if (StringHelper.CountOccurrences(sUnquoted, "\"") % 2 == 1)
               {
                  bBalanced = false;
               }
               else if (StringHelper.CountOccurrences(sUnquoted, "'") % 2 == 1)
               {
                  // An odd number of single quotes also keeps the part open, so a separator inside
                  // a character literal is not a split point.
                  bBalanced = false;
               }
               else if (StringHelper.CountOccurrences(sUnquoted, "[") != StringHelper.CountOccurrences(sUnquoted, "]"))
               {
                  bBalanced = false;
               }
               else if (StringHelper.CountOccurrences(sUnquoted, "(") != StringHelper.CountOccurrences(sUnquoted, ")"))
               {
                  bBalanced = false;
               }
               else if (StringHelper.CountOccurrences(sUnquoted, "{") != StringHelper.CountOccurrences(sUnquoted, "}"))
               {
                  bBalanced = false;
               }
               else if (StringHelper.CountOccurrences(sUnquoted, "<") != StringHelper.CountOccurrences(sUnquoted, ">"))
               {
                  // Angle brackets are balanced too, so "Dictionary<int, string> map" stays one
                  // part instead of being split inside the type arguments.
                  bBalanced = false;
               }

               if (bBalanced)
               {
                  oResult.Add(sPart);
                  // Exactly one character after the part is skipped, so the separator passed in is
                  // expected to be a single character. The search then restarts at the beginning
                  // of the remaining text.
                  sRemaining = sRemaining.Substring(iPos + 1);
                  iPos = 0;
               }
               else
               {
                  // The part is unbalanced, so the scan moves one character on and looks for a
                  // later separator. When the text runs out, everything left becomes the last
                  // part.
                  iPos++;
                  if (iPos >= sRemaining.Length)
                  {
                     oResult.Add(sRemaining);
                     break;
                  }
               }
            }
         }
         return oResult;
      }

      ///<summary>Gets the declaration keyword of an element image kind.</summary>
      ///<param name="oLanguage">Code model language.</param>
      ///<param name="oImage">Image kind of the element.</param>
      ///<returns>The keyword, or an empty string.</returns>
      internal static string GetKindKeyword(AssemblyOrigin oLanguage, ElementImage oImage)
      {
         // Other image kinds give an empty string.
         string sResult = "";
         switch (oImage)
         {
            case ElementImage.Class:
               sResult = KnownMarkers.GetClassKeyword(oLanguage);
               break;
            case ElementImage.Structure:
               sResult = KnownMarkers.GetStructureKeyword(oLanguage);
               break;
            case ElementImage.Interface:
               sResult = KnownMarkers.GetInterfaceKeyword(oLanguage);
               break;
            case ElementImage.Enum:
               sResult = KnownMarkers.GetEnumKeyword(oLanguage);
               break;
            case ElementImage.Delegate:
               sResult = KnownMarkers.GetDelegateKeyword(oLanguage);
               break;
         }
         return sResult;
      }

      ///<summary>Gets the modifier written before a parameter name.</summary>
      ///<param name="sParamName">Name of the parameter.</param>
      ///<param name="oLanguage">Code model language.</param>
      ///<param name="sText">Parameter list text.</param>
      ///<param name="sRemaining">[in, out] Text after the parameter name.</param>
      ///<returns>The modifier, or an empty string.</returns>
      internal static string ExtractModifier(string sParamName, AssemblyOrigin oLanguage, string sText, ref string sRemaining)
      {
         string sResult = "";
         int iPos = 0;
         int iCommaPos = 0;
         string sBefore = null;
         int iAttributePos = 0;

         // When the name is not found, sRemaining is the whole text and the result is empty.
         sRemaining = sText;
         // Delimited forms are tried before the bare " name". " name" alone also matches inside a
         // longer name that starts the same way, for example " id" inside " idList".
         iPos = sRemaining.IndexOf(" " + sParamName + " ", StringComparison.Ordinal);
         if (iPos < 0)
         {
            iPos = sRemaining.IndexOf("," + sParamName + " ", StringComparison.Ordinal);
         }
         if (iPos < 0)
         {
            iPos = sRemaining.IndexOf(" " + sParamName + ",", StringComparison.Ordinal);
         }
         if (iPos < 0)
         {
            iPos = sRemaining.IndexOf(" " + sParamName, StringComparison.Ordinal);
         }
         if (iPos < 0)
         {
            iPos = sRemaining.IndexOf(" " + sParamName + KnownMarkers.GetParameterSuffix(AssemblyOrigin.VisualBasic), StringComparison.Ordinal);
         }
         if (iPos < 0)
         {
            iPos = sRemaining.IndexOf(" " + sParamName + KnownMarkers.GetParameterSuffix(AssemblyOrigin.CSharp), StringComparison.Ordinal);
         }

         if (iPos >= 0)
         {
            switch (oLanguage)
            {
               case AssemblyOrigin.VisualBasic:
                  // For Visual Basic, the modifier is all text between the preceding comma, or the
                  // start, and the name. In "ByVal a As Integer, ByRef b As String" the name b
                  // yields "ByRef".
                  iCommaPos = sRemaining.LastIndexOf(",", iPos, StringComparison.Ordinal);
                  if (iCommaPos < 0)
                  {
                     sResult = sRemaining.Substring(0, iPos).Trim();
                  }
                  else
                  {
                     sResult = sRemaining.Substring(iCommaPos + 1, iPos - iCommaPos - 1).Trim();
                  }
                  // Text up to the last attribute close marker is dropped, so only what follows
                  // the attribute is kept.
                  iAttributePos = sResult.LastIndexOf(KnownMarkers.GetAttributeClose(AssemblyOrigin.VisualBasic), StringComparison.Ordinal);
                  if (iAttributePos >= 0)
                  {
                     sResult = sResult.Substring(iAttributePos + 1).Trim();
                  }
                  break;
               case AssemblyOrigin.CSharp:
                  iCommaPos = sRemaining.LastIndexOf(",", iPos, StringComparison.Ordinal);
                  if (iCommaPos < 0)
                  {
                     sBefore = sRemaining.Substring(0, iPos).Trim();
                  }
                  else
                  {
                     sBefore = sRemaining.Substring(iCommaPos + 1, iPos - iCommaPos - 1).Trim();
                  }
                  iAttributePos = sBefore.LastIndexOf(KnownMarkers.GetAttributeClose(AssemblyOrigin.CSharp), StringComparison.Ordinal);
                  if (iAttributePos >= 0)
                  {
                     // A close marker that is the last character is left in place. sBefore then
                     // still starts with the attribute and matches none of the keywords.
                     if (iAttributePos != sBefore.Length - 1)
                     {
                        sBefore = sBefore.Substring(iAttributePos + 1).Trim();
                     }
                  }

                  string sParams;
                  string sRef = KnownMarkers.GetRefKeyword(AssemblyOrigin.CSharp);
                  // For C#, only ref, out or params is returned, tested as prefixes in that order.
                  // Anything else gives an empty string.
                  if (sBefore.StartsWith(sRef, StringComparison.Ordinal))
                  {
                     sResult = sRef;
                  }
                  else
                  {
                     string sOut = KnownMarkers.GetOutKeyword(AssemblyOrigin.CSharp);
                     if (sBefore.StartsWith(sOut, StringComparison.Ordinal))
                     {
                        sResult = sOut;
                     }
                     else
                     {
                        sParams = KnownMarkers.GetParamsKeyword(AssemblyOrigin.CSharp);
                        if (sBefore.StartsWith(sParams, StringComparison.Ordinal))
                        {
                           sResult = sParams;
                        }
                     }
                  }
                  break;
            }
            // iPos points at the character before the name, so the extra 1 skips it and sRemaining
            // starts right after the name: " As String" in the example above.
            sRemaining = sRemaining.Substring(iPos + sParamName.Length + 1);
         }
         return sResult;
      }

      ///<summary>Gets the declaration text of a code element.</summary>
      ///<param name="oHost">Host context.</param>
      ///<param name="oCodeElement">Code element.</param>
      ///<param name="oInitializerMode">Whether initializers are removed.</param>
      ///<param name="oAttributeMode">Whether attributes are removed.</param>
      ///<returns>The declaration text.</returns>
      internal static string GetItemComment(PackageHost oHost, CodeElement2 oCodeElement, InitializerMode oInitializerMode, AttributeMode oAttributeMode)
      {
         string sResult = "";
         // The full text from start to end is preferred. The header up to the contents is used
         // only when the full text normalizes to empty.
         sResult = GetFullDeclaration(oCodeElement, oInitializerMode, oAttributeMode);
         if (string.IsNullOrEmpty(sResult))
         {
            sResult = GetHeaderDeclaration(oCodeElement, oInitializerMode, oAttributeMode);
         }
         return sResult;
      }

      ///<summary>Gets the code model language of a language identifier.</summary>
      ///<param name="sGuid">Language identifier.</param>
      ///<returns>The code model language.</returns>
      internal static AssemblyOrigin GetKindFromGuid(string sGuid)
      {
         AssemblyOrigin oResult = AssemblyOrigin.None;
         if (!string.IsNullOrEmpty(sGuid))
         {
            // Identifiers are compared in invariant upper case, braces included. Unknown or empty
            // identifiers give AssemblyOrigin.None.
            sGuid = sGuid.ToUpper(CultureInfo.InvariantCulture);
            switch (sGuid)
            {
               case "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}":
                  oResult = AssemblyOrigin.VisualBasic;
                  break;
               case "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}":
                  oResult = AssemblyOrigin.CSharp;
                  break;
               case "{B5E9BD32-6D3E-4B5D-925E-8A43B79820B4}":
                  oResult = AssemblyOrigin.CPlusPlus;
                  break;
               case "{B5E9BD36-6D3E-4B5D-925E-8A43B79820B4}":
                  oResult = AssemblyOrigin.CPlusPlusCLI;
                  break;
               case "{B5E9BD35-6D3E-4B5D-925E-8A43B79820B4}":
                  oResult = AssemblyOrigin.Idl;
                  break;
               case "{888888A0-9F3D-457C-B088-3A5042F75D52}":
                  oResult = AssemblyOrigin.Python;
                  break;
               case "{F2A71F9B-5D33-465A-A702-920D77279786}":
                  oResult = AssemblyOrigin.FSharp;
                  break;
               case "{DA7A21FA-8162-4350-AD77-A8D1B671F3ED}":
                  oResult = AssemblyOrigin.TypeScript;
                  break;
            }
         }
         return oResult;
      }

      ///<summary>Finds the point after the opening brace, or else before the line comment, of a range.</summary>
      ///<param name="oEnd">End of the range.</param>
      ///<param name="oStart">Start of the range.</param>
      ///<returns>The point found, or null.</returns>
      internal static EditSpan FindTrailingSpan(EditSpan oEnd, EditSpan oStart)
      {
         // The brace position takes precedence over the line comment.
         EditSpan oResult = FindOpenBraceEnd(oEnd, oStart);
         if (oResult == null)
         {
            oResult = FindLineCommentStart(oEnd, oStart);
         }
         return oResult;
      }

      ///<summary>Finds the point after the line comment marker of an element.</summary>
      ///<param name="oCodeElement">Code element.</param>
      ///<returns>The point found, or null.</returns>
      internal static EditSpan FindInlineComment(CodeElement2 oCodeElement)
      {
         EditSpan oResult = null;
         EditSpan oStart = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.WithAttributes);
         EditSpan oEnd = oCodeElement.GetSpan(RangeEnd.End, SearchMode.WithAttributes);
         if (oStart != null && oEnd != null)
         {
            string sMarker;
            string sText = oStart.GetTextTo(oEnd);
            // Only the C# line comment marker is searched, and the first one in the element text
            // is used.
            sMarker = KnownMarkers.GetLineCommentMarker(AssemblyOrigin.CSharp);
            int iPos = sText.IndexOf(sMarker, StringComparison.OrdinalIgnoreCase);
            if (iPos >= 0)
            {
               if (oStart.Line == oEnd.Line)
               {
                  // On a single line, the column advances by the marker index plus the marker
                  // length. From column 5, with the marker at index 10 and a two-character marker,
                  // the point goes to column 17.
                  oStart.TryMoveTo(oStart.Line, oStart.CharOffset + iPos + sMarker.Length);
               }
               else
               {
                  sText = sText.Substring(0, iPos);
                  // Lines are counted by CRLF pairs, and the 1-based column lands right after the
                  // marker. For "int a;\r\n   // x" the marker is at index 11, one line down,
                  // behind three spaces, so with a two-character marker the column is 1 + 3 + 2 =
                  // 6.
                  int iLines = StringHelper.CountOccurrences(sText, "\r\n");
                  string sLastLine = StringHelper.SuffixAfter(sText, "\r\n", SplitMode.Last, TrimMode.None);
                  oStart.TryMoveTo(oStart.Line + iLines, 1 + sLastLine.Length + sMarker.Length);
               }
               // The returned point is the moved start point itself, not a copy.
               oResult = oStart;
            }
         }
         return oResult;
      }

      ///<summary>Finds the end of an element that has a line comment, before its statement separator.</summary>
      ///<param name="oCodeElement">Code element.</param>
      ///<returns>The point found, or null.</returns>
      internal static EditSpan FindCommentTail(CodeElement2 oCodeElement)
      {
         EditSpan oResult = null;
         EditSpan oStart = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.WithAttributes);
         EditSpan oEnd = oCodeElement.GetSpan(RangeEnd.End, SearchMode.WithAttributes);
         if (oStart != null && oEnd != null)
         {
            string sMarker;
            string sText = oStart.GetTextTo(oEnd);
            sMarker = KnownMarkers.GetLineCommentMarker(AssemblyOrigin.CSharp);
            int iPos = sText.IndexOf(sMarker, StringComparison.OrdinalIgnoreCase);
            if (iPos >= 0)
            {
               // Returns the end point itself. When the text ends with the statement separator,
               // the point moves one character back so it sits before the separator.
               oResult = oEnd;
               string sSeparator = KnownMarkers.GetStatementSeparator(AssemblyOrigin.CSharp);
               if (sText.EndsWith(sSeparator, StringComparison.OrdinalIgnoreCase))
               {
                  oResult.TryMoveTo(oResult.Line, oResult.CharOffset - 1);
               }
            }
         }
         return oResult;
      }

      ///<summary>Determines whether the language is C++.</summary>
      ///<param name="oLanguage">Code model language.</param>
      ///<returns>A value indicating whether the language is C++.</returns>
      internal static bool IsCppKind(AssemblyOrigin oLanguage)
      {
         bool bRes = false;
         switch (oLanguage)
         {
            case AssemblyOrigin.CPlusPlus:
            case AssemblyOrigin.CPlusPlusCLI:
               bRes = true;
               break;
         }
         return bRes;
      }

      ///<summary>Determines whether an event element is declared with a body.</summary>
      ///<param name="oEvent">Event element.</param>
      ///<param name="oTarget">Element whose body is ensured for Visual Basic.</param>
      ///<returns>A value indicating whether the event has a body.</returns>
      internal static bool IsEventKindMatch(CodeElement2 oEvent, CodeElement2 oTarget)
      {
         bool bRes = true;
         EditSpan oStart = null;
         EditSpan oEnd = null;
         string sText = null;
         switch (oEvent.Language)
         {
            case AssemblyOrigin.VisualBasic:
               bRes = oTarget.EnsureBody(ErrorMode.Silent);
               break;
            case AssemblyOrigin.CSharp:
               oStart = oEvent.GetSpan(RangeEnd.Start, SearchMode.WholeDocument);
               oEnd = oEvent.GetSpan(RangeEnd.End, SearchMode.WithAttributes);
               if (oStart != null)
               {
                  sText = oStart.GetTextTo(oEnd);
               }
               // C# events count as having a body only when their text contains the block start
               // marker; missing or empty text gives false. Languages other than Visual Basic and
               // C# keep true.
               if (string.IsNullOrEmpty(sText))
               {
                  bRes = false;
               }
               else if (!sText.Contains(KnownMarkers.GetBlockStart(AssemblyOrigin.CSharp)))
               {
                  bRes = false;
               }
               break;
         }
         return bRes;
      }

      ///<summary>Extracts the base or type name written with a declaration.</summary>
      ///<param name="oLanguage">Code model language.</param>
      ///<param name="sDeclaration">Declaration text.</param>
      ///<param name="sName">Name of the declared element.</param>
      ///<param name="sFirstType">First type name to look for.</param>
      ///<param name="sSecondType">Second type name to look for.</param>
      ///<returns>The name found, or an empty string.</returns>
      internal static string ExtractBaseName(AssemblyOrigin oLanguage, string sDeclaration, string sName, string sFirstType, string sSecondType)
      {
         string sResult = "";
         int iPos = 0;
         string sBefore = null;
         int iPass = 0;
         string sType = null;
         string sToken = null;
         if (!string.IsNullOrEmpty(sDeclaration))
         {
            sDeclaration = sDeclaration.Replace("\t", " ").Trim();
            if (!string.IsNullOrEmpty(sName))
            {
               sToken = KnownMarkers.FormatIdentifier(oLanguage, sName);
               switch (oLanguage)
               {
                  case AssemblyOrigin.VisualBasic:
                     // For Visual Basic, the type is the text after the As word that follows the
                     // name, up to the last "=": "x As Foo = Nothing" gives "Foo".
                     iPos = StringHelper.IndexOfWord(sDeclaration, sToken);
                     if (iPos >= 0)
                     {
                        sBefore = sDeclaration.Substring(iPos + sToken.Length);
                        string sAs = KnownMarkers.GetAsKeyword(AssemblyOrigin.VisualBasic);
                        iPos = StringHelper.IndexOfWord(sBefore, sAs);
                        if (iPos >= 0)
                        {
                           sResult = sBefore.Substring(iPos + sAs.Length).Trim();
                           sResult = StringHelper.GetTextBefore(sResult, "=", SplitMode.Last, TrimMode.None);
                           sResult = sResult.Trim();
                        }
                     }
                     break;
                  case AssemblyOrigin.CSharp:
                  case AssemblyOrigin.CPlusPlus:
                  case AssemblyOrigin.CPlusPlusCLI:
                     if (sDeclaration.EndsWith(KnownMarkers.GetStatementTerminator(AssemblyOrigin.CSharp), StringComparison.Ordinal))
                     {
                        // A trailing terminator is dropped as one character, and then any
                        // initializer after the last "=" is dropped.
                        sDeclaration = sDeclaration.Substring(0, sDeclaration.Length - 1).Trim();
                     }
                     sDeclaration = StringHelper.GetTextBefore(sDeclaration, "=", SplitMode.Last, TrimMode.None);
                     sDeclaration = sDeclaration.Trim();
                     iPos = sDeclaration.LastIndexOf(sToken, StringComparison.Ordinal);
                     // The test is greater than zero, not zero or more: a name at the very start
                     // has no type before it and gives an empty result.
                     if (iPos > 0)
                     {
                        sBefore = sDeclaration.Substring(0, iPos).Trim();
                        if (!string.IsNullOrEmpty(sBefore))
                        {
                           // The first type is tried before the second. Each is reduced to its
                           // last dotted segment, without generic arguments, before the search.
                           for (iPass = 1; iPass <= 2; iPass++)
                           {
                              switch (iPass)
                              {
                                 case 1:
                                    sType = sFirstType;
                                    break;
                                 case 2:
                                    sType = sSecondType;
                                    break;
                              }
                              sType = StringHelper.ReplaceBetween(sType, KnownMarkers.GetGenericOpen(AssemblyOrigin.CSharp), KnownMarkers.GetGenericClose(AssemblyOrigin.CSharp), "");
                              if (!string.IsNullOrEmpty(sType))
                              {
                                 sType = StringHelper.SuffixAfter(sType, ".", SplitMode.Last, TrimMode.None);
                                 if (!string.IsNullOrEmpty(sType))
                                 {
                                    iPos = sBefore.IndexOf(sType, StringComparison.Ordinal);
                                    if (iPos == 0)
                                    {
                                       // A type at the very start means everything before the name
                                       // is the type.
                                       sResult = sBefore.Trim();
                                       break;
                                    }
                                    if (iPos > 0)
                                    {
                                       // When the type follows a dot, the start moves back to the
                                       // preceding space so the qualifier is kept. In "public
                                       // System.Drawing.Color" the type "Color" is widened back to
                                       // "System.Drawing.Color". With no space before it, the
                                       // whole text is used.
                                       if (sBefore.Substring(iPos - 1, 1) == ".")
                                       {
                                          while (true)
                                          {
                                             if (iPos == -1)
                                             {
                                                iPos = 0;
                                                break;
                                             }
                                             if (sBefore[iPos] == ' ')
                                             {
                                                break;
                                             }
                                             iPos--;
                                          }
                                       }
                                       sResult = sBefore.Substring(iPos).Trim();
                                       break;
                                    }
                                 }
                              }
                           }
                        }
                     }
                     break;
               }
            }
         }
         return sResult;
      }

      ///<summary>Finds the span of the name of an element inside its declaration.</summary>
      ///<param name="oCodeElement">Code element.</param>
      ///<param name="oStart">Start of the declaration.</param>
      ///<param name="oNameStart">[out] Start of the name.</param>
      ///<param name="oNameEnd">[out] End of the name.</param>
      ///<returns>A value indicating whether the name was found.</returns>
      internal static bool TryGetInnerSpans(CodeElement2 oCodeElement, EditSpan oStart, ref EditSpan oNameStart, ref EditSpan oNameEnd)
      {
         CodeElementKind oKind;
         EditSpan oSearchStart;
         bool bFound = false;
         // Both outputs are reset first, so they stay null when nothing is found.
         oNameStart = null;
         oNameEnd = null;
         if (oCodeElement != null)
         {
            if (oStart != null)
            {
               // The name search starts after the base type name, where one is written, so the
               // name is not matched inside it.
               oSearchStart = SkipTypeName(oCodeElement, oStart);
               oKind = oCodeElement.ElementKind;
               switch (oKind)
               {
                  case CodeElementKind.CodeAttribute:
                     // Attributes try the qualified name first, then the plain name.
                     bFound = TryFindQualifiedName(oCodeElement, oSearchStart, ref oNameStart, ref oNameEnd);
                     if (!bFound)
                     {
                        bFound = TryFindName(oCodeElement, oSearchStart, ref oNameStart, ref oNameEnd);
                     }
                     break;
                  default:
                     bFound = TryFindName(oCodeElement, oSearchStart, ref oNameStart, ref oNameEnd);
                     break;
               }
            }
         }
         return bFound;
      }

      private static EditSpan FindOpenBraceEnd(EditSpan oEnd, EditSpan oStart)
      {
         EditSpan oResult = null;
         string sLine = null;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         if (oStart != null)
         {
            string sBrace = KnownMarkers.GetBlockStart(AssemblyOrigin.CSharp);
            if (oStart.FindPattern(oEnd, sBrace, FindOptions.FromStart | FindOptions.SkipStrings, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
            {
               if (bFound)
               {
                  oResult = oFoundStart.Duplicate();
                  sLine = oResult.ReadLines(1);
                  sLine = sLine.Trim();
                  // When the brace starts its line, the point goes to the end of the previous
                  // line, which keeps it on the declaration line.
                  if (sLine.StartsWith(sBrace, StringComparison.Ordinal))
                  {
                     oResult.Move(CursorMove.PreviousLineEnd);
                  }
                  else if (oResult.GetTextMovedBy(CursorMove.CharRight) == " ")
                  {
                     oResult.Move(CursorMove.CharRight);
                  }
               }
            }
         }
         return oResult;
      }

      private static EditSpan FindLineCommentStart(EditSpan oEnd, EditSpan oStart)
      {
         EditSpan oResult = null;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         if (oStart != null)
         {
            string sMarker = KnownMarkers.GetLineCommentMarker(AssemblyOrigin.CSharp);
            if (oStart.FindPattern(oEnd, sMarker, FindOptions.FromStart | FindOptions.SkipStrings, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
            {
               if (bFound)
               {
                  oResult = oFoundStart.Duplicate();
                  oResult.Move(CursorMove.WordLeft);
                  // If the word to the left starts at column 1, the point moves to the end of the
                  // previous line and then one word left from there.
                  if (oResult.CharOffset == 1)
                  {
                     oResult.Move(CursorMove.PreviousLineEnd);
                     oResult.Move(CursorMove.WordLeft);
                  }
               }
            }
         }
         return oResult;
      }

      private static EditSpan SkipTypeName(CodeElement2 oCodeElement, EditSpan oStart)
      {
         EditSpan oResult = null;
         FindOptions oOptions;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         AssemblyOrigin oLanguage;
         string sTypeName = null;
         oResult = oStart.Duplicate();
         CodeElementKind oKind = oCodeElement.ElementKind;
         // The range test relies on CodeStruct through CodeEnum being consecutive values of
         // CodeElementKind. Reordering that enum changes which kinds skip the base type name. Only
         // C# and C++ element kinds are affected.
         if (oKind >= CodeElementKind.CodeStruct && oKind <= CodeElementKind.CodeEnum)
         {
            oLanguage = oCodeElement.Language;
            switch (oLanguage)
            {
               case AssemblyOrigin.CSharp:
               case AssemblyOrigin.CPlusPlus:
               case AssemblyOrigin.CPlusPlusCLI:
                  sTypeName = oCodeElement.GetBaseTypeName();
                  if (!string.IsNullOrEmpty(sTypeName))
                  {
                     oOptions = FindOptions.MatchWholeWord | FindOptions.MatchCase | FindOptions.FromStart;
                     if (oResult.FindPattern(null, sTypeName, oOptions, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
                     {
                        if (bFound)
                        {
                           oResult = oFoundEnd;
                        }
                     }
                  }
                  break;
            }
         }
         return oResult;
      }

      private static bool TryFindQualifiedName(CodeElement2 oCodeElement, EditSpan oStart, ref EditSpan oNameStart, ref EditSpan oNameEnd)
      {
         EditSpan oPoint = null;
         string sName = null;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         bool bRes = false;
         oPoint = oStart.Duplicate();
         sName = oCodeElement.QualifiedName;
         if (!string.IsNullOrEmpty(sName))
         {
            if (oPoint.FindPattern(null, sName, FindOptions.MatchWholeWord | FindOptions.MatchCase | FindOptions.FromStart, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
            {
               if (bFound)
               {
                  if (oFoundStart != null && oFoundEnd != null)
                  {
                     oNameStart = oFoundStart;
                     oNameEnd = oFoundEnd;
                     bRes = true;
                  }
               }
            }
            if (!bRes)
            {
               // Attribute usages may omit the Attribute suffix, so "ObsoleteAttribute" is also
               // searched as "Obsolete".
               if (sName.EndsWith("Attribute", StringComparison.Ordinal))
               {
                  sName = sName.Substring(0, sName.Length - "Attribute".Length);
                  if (oPoint.FindPattern(null, sName, FindOptions.MatchWholeWord | FindOptions.MatchCase | FindOptions.FromStart, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
                  {
                     if (bFound)
                     {
                        if (oFoundStart != null && oFoundEnd != null)
                        {
                           oNameStart = oFoundStart;
                           oNameEnd = oFoundEnd;
                           bRes = true;
                        }
                     }
                  }
               }
            }
         }
         return bRes;
      }

      private static bool TryFindName(CodeElement2 oCodeElement, EditSpan oStart, ref EditSpan oNameStart, ref EditSpan oNameEnd)
      {
         EditSpan oPoint = null;
         FindOptions oOptions;
         string sName = null;
         EditSpan oFoundStart = null;
         EditSpan oFoundEnd = null;
         bool bFound = false;
         bool bRes = false;
         oPoint = oStart.Duplicate();
         sName = oCodeElement.Name;
         if (oCodeElement.ElementKind == CodeElementKind.CodeClass)
         {
            // Class names are searched by their last dotted segment: "Outer.Inner" is found as
            // "Inner".
            sName = StringHelper.SuffixAfter(sName, ".", SplitMode.Last, TrimMode.None);
         }
         if (!string.IsNullOrEmpty(sName))
         {
            oOptions = FindOptions.MatchWholeWord | FindOptions.MatchCase | FindOptions.FromStart;
            if (oPoint.FindPattern(null, sName, oOptions, FindScope.Down, FindTarget.All, out oFoundStart, out oFoundEnd, out bFound))
            {
               if (bFound)
               {
                  if (oFoundStart != null && oFoundEnd != null)
                  {
                     oNameStart = oFoundStart;
                     oNameEnd = oFoundEnd;
                     bRes = true;
                  }
               }
            }
         }
         return bRes;
      }

      private static string GetHeaderDeclaration(CodeElement2 oCodeElement, InitializerMode oInitializerMode, AttributeMode oAttributeMode)
      {
         EditSpan oStart = null;
         EditSpan oEnd = null;
         string sResult = "";
         CodeElementKind oKind = CodeElementKind.None;
         if (oCodeElement != null)
         {
            oStart = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.WholeDocument);
            if (oStart != null)
            {
               oKind = oCodeElement.ElementKind;
               // Parameters get no end point, so their text stays empty before normalizing.
               if (oKind != CodeElementKind.CodeParameter)
               {
                  // The header runs from the element start to the start of its contents, so the
                  // body is left out.
                  oEnd = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.Contents);
               }
            }
            if (oStart != null && oEnd != null)
            {
               sResult = oStart.GetTextTo(oEnd);
            }
            sResult = NormalizeDeclaration(oCodeElement.Name, oKind, sResult, oCodeElement.Language, oInitializerMode, oAttributeMode);
         }
         return sResult;
      }

      private static string GetFullDeclaration(CodeElement2 oCodeElement, InitializerMode oInitializerMode, AttributeMode oAttributeMode)
      {
         EditSpan oStart = null;
         EditSpan oEnd = null;
         string sResult = "";
         if (oCodeElement != null)
         {
            oStart = oCodeElement.GetSpan(RangeEnd.Start, SearchMode.WholeDocument);
            oEnd = oCodeElement.GetSpan(RangeEnd.End, SearchMode.WholeDocument);
            if (oStart != null && oEnd != null)
            {
               sResult = oStart.GetTextTo(oEnd);
            }
            CodeElementKind oKind = oCodeElement.ElementKind;
            sResult = NormalizeDeclaration(oCodeElement.Name, oKind, sResult, oCodeElement.Language, oInitializerMode, oAttributeMode);
         }
         return sResult;
      }

      private static string NormalizeDeclaration(string sName, CodeElementKind oKind, string sText, AssemblyOrigin oLanguage, InitializerMode oInitializerMode, AttributeMode oAttributeMode)
      {
         string sResult = null;
         string sContinuation = null;
         sResult = sText;
         sContinuation = KnownMarkers.GetLineContinuation(oLanguage);
         if (!string.IsNullOrEmpty(sContinuation))
         {
            // Line continuations followed by CRLF become a single space before comments are cut.
            sResult = sResult.Replace(sContinuation + "\r\n", " ");
         }
         string sComment = KnownMarkers.GetCommentPrefix(oLanguage);
         if (!string.IsNullOrEmpty(sComment))
         {
            // Comments are cut up to each line break while the breaks still exist. After joining,
            // a line comment would run to the end of the whole text. Only the first break style
            // found is handled, tested in the order CRLF, LF, CR.
            if (sResult.Contains("\r\n"))
            {
               sResult = StringHelper.ReplaceBetween(sResult, sComment, "\r\n", "\r\n");
               sResult = sResult.Replace("\r\n", " ").Trim();
            }
            else if (sResult.Contains("\n"))
            {
               sResult = StringHelper.ReplaceBetween(sResult, sComment, "\n", "\n");
               sResult = sResult.Replace("\n", " ").Trim();
            }
            else if (sResult.Contains("\r"))
            {
               sResult = StringHelper.ReplaceBetween(sResult, sComment, "\r", "\r");
               sResult = sResult.Replace("\r", " ").Trim();
            }
         }
         sResult = sResult.Replace("\t", " ").Trim();
         // A comment left on the now single line is removed at its end.
         sResult = KnownMarkers.RemoveComment(oLanguage, sResult);
         sResult = RemoveBody(sResult, oLanguage);
         // Initializers and accessors are trimmed only for functions, properties, events and
         // delegates.
         switch (oKind)
         {
            case CodeElementKind.CodeFunction:
            case CodeElementKind.CodeProperty:
            case CodeElementKind.CodeEvent:
            case CodeElementKind.CodeDelegate:
               sResult = RemoveInitializer(sResult, sName, oLanguage, oInitializerMode);
               break;
         }
         if (oAttributeMode == AttributeMode.Remove)
         {
            // An attribute element keeps its own attribute markers.
            if (oKind != CodeElementKind.CodeAttribute)
            {
               sResult = RemoveAttributes(sResult, oLanguage);
            }
         }
         // A trailing comma, such as one left by a parameter in a list, is dropped.
         if (sResult.EndsWith(",", StringComparison.Ordinal))
         {
            sResult = sResult.Substring(0, sResult.Length - 1);
         }
         sResult = StringHelper.NormalizeSpaces(sResult);
         return sResult;
      }

      private static string RemoveBody(string sText, AssemblyOrigin oLanguage)
      {
         string sResult = sText;
         string sBlockStart = KnownMarkers.GetBlockStart(oLanguage);
         string sBlockEnd = KnownMarkers.GetBlockEnd(oLanguage);
         if (!string.IsNullOrEmpty(sBlockStart) && !string.IsNullOrEmpty(sBlockEnd))
         {
            int iPos = sResult.IndexOf(sBlockStart, StringComparison.Ordinal);
            // A block start at position 0 means the text is only a body, and the result is "".
            // Otherwise the text is cut before the block start only when no block end follows.
            // "void F() {" gives "void F()", while text holding both markers stays unchanged.
            if (iPos == 0)
            {
               sResult = "";
            }
            else if (iPos >= 1)
            {
               if (sResult.IndexOf(sBlockEnd, StringComparison.Ordinal) < 0)
               {
                  sResult = sResult.Substring(0, iPos).TrimEnd(new char[] { '\t', '\r', '\n', ' ' });
               }
            }
         }
         return sResult;
      }

      private static string RemoveInitializer(string sText, string sName, AssemblyOrigin oLanguage, InitializerMode oInitializerMode)
      {
         string sResult = null;
         int iPos = 0;
         string sAccessorMarker = null;
         string sInitializerMarker = null;
         sResult = sText;
         sInitializerMarker = KnownMarkers.GetInitializerMarker(oLanguage);
         if (!string.IsNullOrEmpty(sInitializerMarker))
         {
            iPos = StringHelper.IndexOfWord(sResult, sInitializerMarker);
            // The marker is only cut when it stands after the name, so a marker in the type or
            // attributes before the name is kept.
            if (iPos > StringHelper.IndexOfWord(sResult, sName))
            {
               sResult = sResult.Substring(0, iPos).Trim();
            }
         }
         if (oInitializerMode == InitializerMode.Remove)
         {
            sAccessorMarker = KnownMarkers.GetAccessorMarker(oLanguage);
            // In Remove mode, the accessor marker is cut the same way, unless it equals the
            // initializer marker handled above.
            if (!string.IsNullOrEmpty(sAccessorMarker) && sAccessorMarker != sInitializerMarker)
            {
               iPos = StringHelper.IndexOfWord(sResult, sAccessorMarker);
               if (iPos > StringHelper.IndexOfWord(sResult, sName))
               {
                  sResult = sResult.Substring(0, iPos).Trim();
               }
            }
         }
         return sResult;
      }

      private static string RemoveAttributes(string sText, AssemblyOrigin oLanguage)
      {
         string sResult = null;
         int iPos = 0;
         string sOpen = null;
         string sClose = null;
         sResult = sText.Trim();
         sOpen = KnownMarkers.GetAttributeOpen(oLanguage);
         sClose = KnownMarkers.GetAttributeClose(oLanguage);
         if (!string.IsNullOrEmpty(sOpen) && !string.IsNullOrEmpty(sClose))
         {
            // Only attributes at the start are removed, one after another. With bracket markers,
            // "[A][B] int x" becomes "int x". An unclosed attribute, or one later in the text,
            // ends the loop. The close marker is skipped as one character.
            while (true)
            {
               iPos = sResult.IndexOf(sOpen, StringComparison.Ordinal);
               if (iPos < 0)
               {
                  break;
               }
               if (iPos != 0)
               {
                  break;
               }
               iPos = sResult.IndexOf(sClose, iPos + 1, StringComparison.Ordinal);
               if (iPos >= 0)
               {
                  sResult = sResult.Substring(iPos + 1).Trim();
               }
               else
               {
                  break;
               }
            }
         }
         return sResult;
      }
   }
}
