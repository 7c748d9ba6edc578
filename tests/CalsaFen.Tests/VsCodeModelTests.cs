/*
 * Checks the Visual Studio code-model adapters on the `VsSolution` sample, read in place from the
 * test output folder. There is no copy and no `Dispose`; the only document operation is the
 * opening of Rates.vb in one test. The constructor builds a `PackageHost` over a `StandInDte` with
 * an uninitialized `AddInController`. `Element` flattens a file's top-level elements with all
 * their descendants and picks one by full name, and the tests read kinds, spans, members, line
 * counts and assembly lookups from the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaFen.Adapters;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using StandInVs;
using Xunit;
using AssemblyOrigin = CalsaFen.ObjectModel.AssemblyOrigin;
using AccessKind = CalsaFen.ObjectModel.AccessKind;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The rules of the Visual Studio code model (CodeSnippets, CodeElementAdapter, AssemblyAdapter) over the code of
    /// tests/VsSolution, read by the host context CalsaFen8 creates (PackageHost) from the stand-in Visual Studio.
    /// </summary>
    public sealed class VsCodeModelTests
    {
        private readonly StandInDte dte;
        private readonly PackageHost host;

        public VsCodeModelTests()
        {
            IOperatingSystem operatingSystem = Factory.CreateRealOperatingSystem();
            // The DTE reads the sample solution from the test binaries folder itself.
            StandInDte dte = this.dte = new StandInDte(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VsSolution"));
            this.host = new PackageHost(new AddInController(operatingSystem, null, false), operatingSystem, dte.Com, new StandInAddIn(Program.ProgId).Com);
        }

        private CodeElementAdapter Element(string project, string file, string fullName)
        {
            ElementContainer item = this.host.Solution.FindProject(project, LoadMode.Name).FindProjectItem(file, ComponentLoadMode.FileName);
            // Searches the top-level elements and then all their descendants. `First` throws if no
            // element has the full name, which fails the test at that point.
            return (CodeElementAdapter)item.CodeElements.SelectMany(e => new[] { e }.Concat(e.GetDescendants(EntryKind.All))).First(e => e.FullName == fullName);
        }

        [Fact]
        public void A_class_gives_its_kind_access_spans_members_parameters_and_properties()
        {
            CodeElementAdapter circle = this.Element("Shapes", "Circle.cs", "Shapes.Circle");
            Assert.Equal(CodeElementKind.Class, circle.ElementKind);
            Assert.Equal(AccessKind.Public, circle.AccessLevel);
            Assert.Equal(8, circle.GetSpan(RangeEnd.Start, SearchMode.Declaration).Line);
            Assert.Equal(27, circle.GetSpan(RangeEnd.End, SearchMode.Whole).Line);
            Assert.Equal(9, circle.GetSpan(RangeEnd.Start, SearchMode.Body).Line);

            List<CodeElement2> members = circle.GetChildren(ChildFilter.None);
            // Members come back in declaration order: the private field, then the constructor, the
            // property and the method.
            Assert.Equal(new[] { "radius Private", "Circle Public", "Radius Public", "Area Public" }, members.Cast<CodeElementAdapter>().Select(m => m.Name + " " + m.AccessLevel));
            Assert.Equal(new List<CodeElementKind> { CodeElementKind.ClassField, CodeElementKind.Method, CodeElementKind.Property, CodeElementKind.Method }, members.Select(m => m.ElementKind).ToList());
            // `members[1]` is the constructor. Its parameter type is given under
            // `TypeNameMode.Plain` as the C# keyword "double".
            Assert.Equal(new[] { "radius double" }, members[1].Parameters.Select(p => p.Name + " " + p.GetTypeName(TypeNameMode.Plain)));
            Assert.NotNull(((CodeElementInfo)members[2]).GetterElement);
            Assert.Equal("public class Circle : IShape", circle.GetPropertyValue("Declaration"));
            Assert.Equal("Class", circle.GetPropertyValue("CodeElementKind"));
            Assert.Equal(new[] { "Metre", "Inch" }, this.Element("Shapes", "Circle.cs", "Shapes.Unit").GetChildren(ChildFilter.None).Select(m => m.Name));
        }

        [Fact]
        public void Line_statistics_count_the_code_comment_and_blank_lines_of_a_CSharp_and_a_VB_element()
        {
            CodeElementAdapter circle = this.Element("Shapes", "Circle.cs", "Shapes.Circle");
            Assert.Equal(20, circle.GetPropertyValue("LineCount"));
            Assert.Equal(16, circle.GetPropertyValue("CodeLineCount"));
            Assert.Equal(1, circle.GetPropertyValue("CommentLineCount"));
            Assert.Equal(3, circle.GetPropertyValue("BlankLineCount"));

            CodeElementAdapter balance = this.Element("Ledger", "Account.vb", "Account.Balance");
            Assert.Equal(7, balance.GetPropertyValue("CodeLineCount"));
            Assert.Equal(0, balance.GetPropertyValue("CommentLineCount"));
        }

        [Fact]
        public void The_fields_and_constants_of_a_nested_class_are_read_from_its_declaration_lines_with_the_type_names_of_the_active_project()
        {
            // The fields and constants are read from the nested class's declaration lines. The
            // types come out in each language's own spelling: "double" and "int" for C#, "Decimal"
            // and "Integer" for VB.
            List<CodeElement2> cell = this.Element("Shapes", "Grid.cs", "Shapes.Grid.Cell").ResolveChildren(SourceLanguage.Scoped, new Dictionary<string, SymbolScope>(), RelationKind.Definition);
            Assert.Equal(new[] { "size double", "Corners int" }, cell.Select(f => f.Name + " " + f.GetTypeName(TypeNameMode.Plain)));

            // Rates.vb is opened in the DTE before its elements are read.
            this.dte.OpenFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VsSolution", "Ledger", "Rates.vb"));
            List<CodeElement2> entry = this.Element("Ledger", "Rates.vb", "Rates.Entry").ResolveChildren(SourceLanguage.Scoped, new Dictionary<string, SymbolScope>(), RelationKind.Definition);
            Assert.Equal(new[] { "amount Decimal", "Scale Integer" }, entry.Select(f => f.Name + " " + f.GetTypeName(TypeNameMode.Plain)));
        }

        [Fact]
        public void Languages_are_known_by_their_code_model_guid_and_give_their_file_extension()
        {
            Assert.Equal(AssemblyOrigin.CSharp, CodeSnippets.GetKindFromGuid(StandInFileCodeModel.CSharpLanguage));
            // The VB GUID is passed in lower case and still recognized, so the GUID comparison
            // ignores case. An all-zero GUID gives `None`.
            Assert.Equal(AssemblyOrigin.VisualBasic, CodeSnippets.GetKindFromGuid(StandInFileCodeModel.VisualBasicLanguage.ToLowerInvariant()));
            Assert.Equal(AssemblyOrigin.None, CodeSnippets.GetKindFromGuid("{00000000-0000-0000-0000-000000000000}"));
            Assert.Equal(".vb", CodeSnippets.GetFileExtension(AssemblyOrigin.VisualBasic));
            Assert.Equal(".cs", CodeSnippets.GetFileExtension(AssemblyOrigin.CSharp));
            // A language with no known extension gives an empty string.
            Assert.Equal("", CodeSnippets.GetFileExtension(AssemblyOrigin.Python));
        }

        [Fact]
        public void The_installed_assemblies_but_the_filtered_ones_are_found_and_one_finds_its_types_by_name_and_not_others()
        {
            // `ScanFilter.Filtered` leaves out some installed assemblies, System.Xml among them.
            // System.Windows.Forms stays in and resolves its own types by full name.
            List<AssemblyReference2> installed = AssemblyAdapter.DiscoverAssemblies(this.host, ScanFilter.Filtered);
            Assert.DoesNotContain(installed.Cast<AssemblyAdapter>(), a => a.ShortName == "System.Xml");
            AssemblyAdapter assembly = installed.Cast<AssemblyAdapter>().Single(a => a.ShortName == "System.Windows.Forms");

            Assert.NotNull(assembly.GetTypeReference("System.Windows.Forms.Form"));
            Assert.Null(assembly.GetTypeReference("System.Windows.Forms.NoSuchType"));
        }
    }
}
