// Stand-in for Visual Studio's Windows Forms designer: a form opened in the designer view is loaded into a
// System.ComponentModel.Design.DesignSurface by reading its InitializeComponent (C#): the components it creates, the
// simple values it assigns (texts, numbers, booleans, enum members, points and sizes) and the controls it adds.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace StandInVs
{
    public sealed class StandInDesigner : IDisposable
    {
        readonly DesignSurface surface = new DesignSurface(typeof(Form));

        // Mono has no GroupBoxDesigner and gives a group box a plain ControlDesigner: it gets the parent-control designer
        // that Visual Studio's designer derives from, as a panel does.
        static StandInDesigner() => TypeDescriptor.AddAttributes(typeof(GroupBox), new DesignerAttribute(typeof(System.Windows.Forms.Design.ParentControlDesigner)));

        /// <summary>Load the form whose code file is given, from its .Designer.cs file beside it.</summary>
        public StandInDesigner(string codeFile)
        {
            Host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            string designerFile = Path.ChangeExtension(codeFile, ".Designer.cs");
            Form root = (Form)Host.RootComponent;
            root.Site.Name = Path.GetFileNameWithoutExtension(codeFile);
            if (File.Exists(designerFile))
            {
                MethodDeclarationSyntax initialize = CSharpSyntaxTree.ParseText(File.ReadAllText(designerFile)).GetRoot()
                    .DescendantNodes().OfType<MethodDeclarationSyntax>().FirstOrDefault(m => m.Identifier.Text == "InitializeComponent");
                // Only expression statements are read; other statements of InitializeComponent are
                // skipped, unlike the Visual Studio designer, which loads the whole method.
                foreach (ExpressionStatementSyntax statement in initialize?.Body.Statements.OfType<ExpressionStatementSyntax>() ?? Enumerable.Empty<ExpressionStatementSyntax>())
                {
                    Run(statement.Expression);
                }
            }
        }

        public IDesignerHost Host { get; }

        void Run(ExpressionSyntax expression)
        {
            if (expression is AssignmentExpressionSyntax assignment && assignment.Left is MemberAccessExpressionSyntax target)
            {
                if (assignment.Right is ObjectCreationExpressionSyntax creation && target.Expression is ThisExpressionSyntax)
                {
                    // Types are found only in the Windows Forms assembly or through Type.GetType,
                    // so a control from the project's own assembly is not created here, unlike in
                    // the Visual Studio designer.
                    Type type = typeof(Form).Assembly.GetType(creation.Type.ToString()) ?? Type.GetType(creation.Type.ToString());
                    if (type != null && typeof(IComponent).IsAssignableFrom(type))
                    {
                        Host.CreateComponent(type, target.Name.Identifier.Text);
                        return;
                    }
                }
                object owner = Resolve(target.Expression);
                PropertyDescriptor property = owner == null ? null : TypeDescriptor.GetProperties(owner)[target.Name.Identifier.Text];
                // A value that Value cannot build, such as a font, a colour or a cast, leaves the
                // property unset, where the Visual Studio designer deserializes it.
                object value = property == null ? null : Value(assignment.Right, property.PropertyType);
                if (value != null)
                {
                    property.SetValue(owner, value);
                }
            }
            else if (expression is InvocationExpressionSyntax call && call.Expression is MemberAccessExpressionSyntax method
                && method.Name.Identifier.Text == "Add" && call.ArgumentList.Arguments.Count == 1
                && Resolve(method.Expression) is Control.ControlCollection controls && Resolve(call.ArgumentList.Arguments[0].Expression) is Control child)
            {
                controls.Add(child);
            }
        }

        /// <summary>this, this.name (a component of the form) or a property of one of them.</summary>
        object Resolve(ExpressionSyntax expression)
        {
            if (expression is ThisExpressionSyntax)
            {
                return Host.RootComponent;
            }
            if (expression is MemberAccessExpressionSyntax access)
            {
                object owner = Resolve(access.Expression);
                string name = access.Name.Identifier.Text;
                if (owner == Host.RootComponent && Host.Container.Components[name] != null)
                {
                    return Host.Container.Components[name];
                }
                return owner == null ? null : TypeDescriptor.GetProperties(owner)[name]?.GetValue(owner);
            }
            return null;
        }

        static object Value(ExpressionSyntax expression, Type type)
        {
            switch (expression)
            {
                case LiteralExpressionSyntax literal:
                    return Convert.ChangeType(literal.Token.Value, type);
                case PrefixUnaryExpressionSyntax negative when negative.OperatorToken.Text == "-" && negative.Operand is LiteralExpressionSyntax number:
                    return Convert.ChangeType(-Convert.ToDouble(number.Token.Value), type);
                case ObjectCreationExpressionSyntax creation when type == typeof(Point) || type == typeof(Size):
                    int[] values = creation.ArgumentList.Arguments.Select(a => Convert.ToInt32(((LiteralExpressionSyntax)a.Expression).Token.Value)).ToArray();
                    return type == typeof(Point) ? (object)new Point(values[0], values[1]) : new Size(values[0], values[1]);
                case MemberAccessExpressionSyntax member when type.IsEnum:
                    return Enum.Parse(type, member.Name.Identifier.Text);
                default:
                    return null;
            }
        }

        public void Dispose() => surface.Dispose();
    }
}
