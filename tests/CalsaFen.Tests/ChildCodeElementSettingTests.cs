/*
 * Tests ChildCodeElementSetting in three ways: an XML round trip, reading older XML that holds a
 * name regular expression, and the text of its grid row cells. Save hands the setting an
 * XmlElementWriter through ReadFrom and returns the text. Load gives a fresh setting the parsed
 * document element through WriteTo. Services builds a host double whose string provider wraps
 * resource keys in brackets, so cell text can be matched exactly.
 */
using System.IO;
using System.Text;
using System.Xml;
using CalsaFen.Core;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using Xunit;

namespace CalsaFen.Tests
{
    public class ChildCodeElementSettingTests
    {
        private static AddinHost Services()
        {
            // Format turns a key into "[key]" and FormatWithArgs into "[key:a,b]", so the asserts
            // check resource keys and arguments instead of localized text.
            IStringResourceProvider strings = InterfaceDouble<IStringResourceProvider>.Create(
                ("Format", args => "[" + args[0] + "]"),
                ("FormatWithArgs", args => "[" + args[0] + ":" + string.Join(",", (string[])args[1]) + "]"));
            // GetCountFor returns the image's integer value unchanged.
            return InterfaceDouble<AddinHost>.Create(("Strings", args => strings), ("GetCountFor", args => (int)(ElementImage)args[0]));
        }

        private static string Save(INode setting)
        {
            StringBuilder xml = new StringBuilder();
            // With no XML declaration, two saves of equal settings give identical strings that can
            // be compared directly.
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                // The writer is disposed before ToString, so any buffered output is already in the
                // builder.
                setting.ReadFrom(new XmlElementWriter(writer));
            }
            return xml.ToString();
        }

        private static ChildCodeElementSetting Load(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            ChildCodeElementSetting setting = new ChildCodeElementSetting(null, Services(), HostFeature.CSharp);
            ((INode)setting).WriteTo(document.DocumentElement);
            return setting;
        }

        [Fact]
        public void RuleWrittenToXmlIsReadBackEqual()
        {
            ChildCodeElementSetting rule = new ChildCodeElementSetting(null, Services(), HostFeature.CSharp);
            rule.Kind = CodeElementKind.Method;
            rule.Access = MemberFlags.Public | MemberFlags.Protected;
            rule.Contexts = ChildContextFlags.WithGeneric | ChildContextFlags.WithCultureModifier;
            rule.Name = "Get";
            rule.Sorting = TabKind.Center;
            rule.Conditions.PropertyName = "Name";
            rule.Conditions.ConditionType = ConditionType.StartsWith;
            rule.Conditions.Condition.Operand.Value = "Get";

            string xml = Save(rule);
            ChildCodeElementSetting loaded = Load(xml);

            Assert.Contains("<Kind>Method</Kind>", xml);
            // A Sorting of TabKind.Center is expected to be saved as TypeRef.
            Assert.Contains("<SortingCriteria>TypeRef</SortingCriteria>", xml);
            Assert.True(((INode)loaded).Equals2(rule));
            Assert.Equal(rule, loaded);
            // Saving the loaded copy or a clone must give back the exact same text.
            Assert.Equal(xml, Save(loaded));
            Assert.Equal(xml, Save(((INode)rule).Clone()));
        }

        [Fact]
        public void OldNameRegularExpressionBecomesANameCondition()
        {
            ChildCodeElementSetting loaded = Load("<ChildCodeElement><Kind>Property</Kind><NameRegularExpression>^Is</NameRegularExpression></ChildCodeElement>");

            Assert.Equal(CodeElementKind.Property, loaded.Kind);
            Assert.Equal(ChildCodeElementSetting.NameText, loaded.Conditions.PropertyName);
            Assert.Equal(ConditionType.MatchesRegularExpression, loaded.Conditions.ConditionType);
            Assert.Equal("^Is", loaded.Conditions.Condition.Operand.Value);
            // Elements missing from the XML fall back to Any access, Any contexts and Left
            // sorting.
            Assert.Equal(MemberFlags.Any, loaded.Access);
            Assert.Equal(ChildContextFlags.Any, loaded.Contexts);
            Assert.Equal(TabKind.Left, loaded.Sorting);
        }

        [Fact]
        public void GridRowDescribesKindAccessContextsAndSorting()
        {
            // The cells below expect Accesses 24 to show as "public, private" and Contexts 2 as
            // the static modifier context.
            ChildCodeElementSetting rule = Load("<ChildCodeElement><Kind>Constructor</Kind><Accesses>24</Accesses><Contexts>2</Contexts><Name>Init</Name><SortingCriteria>ExistingOrder</SortingCriteria></ChildCodeElement>");

            object[] cells = ((IArrayNode)rule).GetChildren();

            Assert.Equal("[TextConstructorKind]", cells[0]);
            Assert.Equal("", cells[1]);
            Assert.Equal("public, private", cells[2]);
            Assert.Equal("[TextChildCodeElementContextWithModifier:static]", cells[3]);
            Assert.Equal("[TextChildCodeElementSortByExistingOrder]", cells[4]);
            // The name filter is shown in quotes.
            Assert.Equal("\"Init\"", cells[5]);
            // A constructor rule is expected to report the method image as its value.
            Assert.Equal((int)ElementImage.Method, ((INode)rule).Value);
        }
    }
}
