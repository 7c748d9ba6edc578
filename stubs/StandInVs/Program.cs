// Stand-in for Visual Studio: the driver that plays the host's part. It opens a folder as the solution of the
// stand-in DTE, creates the add-in class registered under the ProgID CalsaFen8VS, connects it through its
// IDTExtensibility2 interface (found by its interface id, called by slot as COM does), runs a command through
// IDTCommandTarget.Exec, prints what the add-in did and disconnects it.
//
// The dialogs the add-in opens are printed and answered as a user would (--answer: Yes, No, OK or Cancel; by
// default the dialog's own cancel; --fill types a text into their empty text boxes first). --open places the cursor,
// or selects from the first position to the second; --design opens a form in the designer view.
//
//   StandInVs --solution <folder> [--open <file>[:<line>[:<column>[:<endLine>:<endColumn>]]]]... [--design <file>]
//             [--command <Name> [--arg <value>]] [--list] [--answer <button>] [--fill <text>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;

namespace StandInVs
{
    public static class Program
    {
        public const string ProgId = "CalsaFen8VS";
        internal const string ExtensibilityInterfaceId = "B65AD801-ABAF-11D0-BB8B-00A0C90F2744";

        [STAThread]
        public static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            List<string> opened = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("--"))
                {
                    string option = args[i].Substring(2);
                    options[option] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
                    if (option == "open")
                    {
                        opened.Add(options[option]);
                    }
                }
            }
            if (!options.ContainsKey("solution") && !options.ContainsKey("vba"))
            {
                Console.Error.WriteLine("StandInVs --solution <folder> [--open <file>[:<line>[:<column>[:<endLine>:<endColumn>]]]]... [--design <file>] [--command <Name> [--arg <value>]] [--list] [--answer <button>] [--fill <text>]");
                Console.Error.WriteLine("StandInVs --vba <folder> [--open <component>[:<line>[:<column>[:<endLine>:<endColumn>]]]] [--design <component>] [--command <Name>] [--list] [--answer <button>] [--fill <text>]");
                return 2;
            }

            options.TryGetValue("answer", out string answer);
            options.TryGetValue("fill", out string fill);
            DialogWatcher.Start(string.IsNullOrEmpty(answer) ? DialogResult.None : (DialogResult)Enum.Parse(typeof(DialogResult), answer, true), Console.WriteLine, fill);
            if (options.ContainsKey("vba"))
            {
                return VbaEditor.Run(options, opened);
            }
            StandInDte dte = new StandInDte(options["solution"]);
            Connection addIn = Connection.Connect(dte);
            Console.WriteLine("Connected " + ProgId + " to " + dte.SolutionObject.SolutionFile);
            foreach (string open in opened)
            {
                string[] parts = open.Split(':');
                StandInWindow window = dte.OpenFile(Path.GetFullPath(parts[0]));
                if (parts.Length > 1)
                {
                    int[] range = Range(parts);
                    window.DocumentObject.TextDocumentObject.SelectionObject.Select(range[0], range[1], range[2], range[3]);
                }
            }
            if (options.TryGetValue("design", out string form))
            {
                dte.OpenFile(Path.GetFullPath(form), Constants.vsViewKindDesigner);
            }
            if (options.ContainsKey("list"))
            {
                foreach (StandInCommand command in dte.CommandsObject.All)
                {
                    Console.WriteLine("command " + command.Name + " \"" + command.Caption + "\" " + command.QueryStatus());
                }
                foreach (StandInCommandBar bar in dte.CommandBarsObject.Bars)
                {
                    foreach (StandInCommandBarButton button in bar.AllButtons)
                    {
                        Console.WriteLine("button " + bar.Name + " / " + button.Bar.Name + ": " + button.Caption);
                    }
                }
            }
            if (options.TryGetValue("command", out string name))
            {
                options.TryGetValue("arg", out string argument);
                DateTime started = DateTime.Now;
                try
                {
                    dte.ExecuteCommand(ProgId + "." + name, argument);
                    Console.WriteLine("Ran " + name + (string.IsNullOrEmpty(argument) ? "" : " " + argument));
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                }
                IEnumerable<string> written = Directory.GetFiles(Path.GetDirectoryName(dte.SolutionObject.SolutionFile), "*", SearchOption.AllDirectories)
                    .Concat(!string.IsNullOrEmpty(argument) && File.Exists(argument) ? new[] { Path.GetFullPath(argument) } : new string[0]);
                foreach (string file in written.Distinct().Where(f => File.GetLastWriteTime(f) >= started))
                {
                    Console.WriteLine("wrote " + file + " (" + new FileInfo(file).Length + " bytes)");
                }
            }
            foreach (StandInDocument document in dte.SolutionObject.ProjectList.SelectMany(p => p.AllItems).Select(i => i.DocumentObject).Where(d => !d.Saved))
            {
                Console.WriteLine("changed " + document.FullName + ":");
                Console.WriteLine(document.Text);
            }
            foreach (string entry in dte.Log)
            {
                Console.WriteLine(entry);
            }
            addIn.Disconnect();
            // The designers still open are closed before the driver ends, not left for the finalizer to dispose.
            foreach (StandInWindow window in dte.DocumentWindows.Where(w => w.Designer != null).ToList())
            {
                window.Close();
            }
            Console.WriteLine("Disconnected");
            return 0;
        }

        /// <summary>The line and column of --open's position, and of the end of its selection (the position when none is given).</summary>
        internal static int[] Range(string[] parts)
        {
            int line = int.Parse(parts[1]);
            int column = parts.Length > 2 ? int.Parse(parts[2]) : 1;
            return parts.Length > 4 ? new[] { line, column, int.Parse(parts[3]), int.Parse(parts[4]) } : new[] { line, column, line, column };
        }
    }

    /// <summary>The add-in as Visual Studio holds it: its class created by ProgID and called through its interfaces.</summary>
    public sealed class Connection
    {
        readonly object instance;
        readonly MethodInfo[] extensibility;

        Connection(object instance)
        {
            this.instance = instance;
            Type contract = instance.GetType().GetInterfaces().First(i => i.GUID == new Guid(Program.ExtensibilityInterfaceId));
            extensibility = contract.GetMethods();
        }

        public object Instance => instance;

        public IDTCommandTarget CommandTarget => (IDTCommandTarget)instance;

        /// <summary>Create the add-in and connect it after startup (OnConnection with ext_cm_AfterStartup).</summary>
        public static Connection Connect(StandInDte dte)
        {
            Connection connection = Create(Program.ProgId);
            StandInAddIn addIn = new StandInAddIn(Program.ProgId) { Instance = connection.instance };
            connection.Connect(dte.Com, addIn.Com);
            return connection;
        }

        /// <summary>Create the add-in class registered under a ProgID, as COM does.</summary>
        public static Connection Create(string progId)
        {
            Type type = Assembly.Load("CalsaFen").GetTypes().First(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == progId);
            return new Connection(Activator.CreateInstance(type));
        }

        /// <summary>OnConnection with ext_cm_AfterStartup, for the host and AddIn object given.</summary>
        public void Connect(object application, object addIn)
        {
            Array custom = new object[0];
            Call(0, application, 0, addIn, custom);
        }

        /// <summary>OnDisconnection(ext_dm_UserClosed).</summary>
        public void Disconnect()
        {
            Array custom = new object[0];
            Call(1, 1, custom);
        }

        void Call(int slot, params object[] arguments)
        {
            ParameterInfo[] parameters = extensibility[slot].GetParameters();
            object[] values = arguments.Select((a, i) => parameters[i].ParameterType.IsEnum ? Enum.ToObject(parameters[i].ParameterType, a) : a).ToArray();
            extensibility[slot].Invoke(instance, values);
        }
    }

    /// <summary>The user in front of the stand-in: prints each dialog the add-in opens and answers it.</summary>
    public static class DialogWatcher
    {
        static Timer timer;
        static readonly HashSet<Form> answering = new HashSet<Form>();

        /// <summary>Watch for dialogs: print each, type the text to fill into its empty text boxes, and press the button of the answer
        /// (OK: the dialog's default button; none given: its cancel button). The press is posted, so that a dialog it opens is
        /// answered in turn.</summary>
        public static void Start(DialogResult answer, Action<string> print, string fill = null)
        {
            timer?.Dispose();
            timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answering.Contains(f)).ToList())
                {
                    print("dialog \"" + form.Text + "\": " + string.Join(" | ", Texts(form).Where(t => !string.IsNullOrWhiteSpace(t))));
                    foreach (TextBox box in Controls(form).OfType<TextBox>().Where(b => fill != null && b.Text.Length == 0))
                    {
                        box.Text = fill;
                    }
                    IButtonControl button = (answer == DialogResult.OK ? form.AcceptButton : null)
                        ?? Controls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer.ToString())
                        ?? (answer == DialogResult.None ? null : Controls(form).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == answer))
                        ?? form.CancelButton;
                    answering.Add(form);
                    form.BeginInvoke((Action)(() =>
                    {
                        button?.PerformClick();
                        if (form.Visible && form.DialogResult == DialogResult.None)
                        {
                            form.DialogResult = DialogResult.Cancel;
                            form.Close();
                        }
                        answering.Remove(form);
                    }));
                }
            };
            timer.Start();
        }

        public static void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        static IEnumerable<Control> Controls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        /// <summary>The texts of a dialog: its labels and text boxes, or the text of a message box (which draws it itself).</summary>
        static IEnumerable<string> Texts(Form form) => Controls(form).Where(c => c is Label || c is TextBoxBase).Select(c => c.Text)
            .Concat(form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string) && f.Name.Contains("text")).Select(f => (string)f.GetValue(form)));
    }
}
