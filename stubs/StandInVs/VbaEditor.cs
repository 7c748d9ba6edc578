// Stand-in for the VBA editor's part in the driver: it opens a folder of .bas / .cls / .frm files in the stand-in
// editor, connects the add-in class registered as CalsaFen8VBClassic as the editor does, opens code panes (with a
// cursor or a selection) and a form's designer, clicks the button of a command on the add-in's toolbar, prints what the
// add-in did (files written, modules changed, windows closed) and disconnects it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using StandInVbe;
using VbeBar = StandInVbe.StandInCommandBar;
using VbeBars = StandInVbe.StandInCommandBars;
using VbeButton = StandInVbe.StandInCommandBarButton;

namespace StandInVs
{
    public static class VbaEditor
    {
        public const string ProgId = "CalsaFen8VBClassic";

        internal static int Run(Dictionary<string, string> options, List<string> opened)
        {
            Vbe vbe = Vbe.OpenFolder(options["vba"]);
            Connection addIn = Connect(vbe);
            Console.WriteLine("Connected " + ProgId + " to " + options["vba"]);
            foreach (string open in opened)
            {
                string[] parts = open.Split(':');
                vbe.ActivateCodePane(parts[0]);
                if (parts.Length > 1)
                {
                    int[] range = Program.Range(parts);
                    vbe.SetSelection(range[0], range[1], range[2], range[3]);
                }
            }
            if (options.TryGetValue("design", out string form))
            {
                (vbe.FindComponent(form) ?? throw new ArgumentException("No component named " + form)).Activate();
            }
            if (options.ContainsKey("list"))
            {
                foreach (VbeButton button in Buttons(vbe))
                {
                    Console.WriteLine("button " + button.Tag + " \"" + button.Caption + "\"" + (button.Picture != null || button.FaceImage != null ? " with image" : ""));
                }
            }
            if (options.TryGetValue("command", out string name))
            {
                Dictionary<string, string> code = Modules(vbe);
                string[] before = Directory.GetFiles(options["vba"]);
                List<VbeWindow> shown = Windows(vbe).Where(w => w.Visible).ToList();
                VbeButton button = Buttons(vbe).FirstOrDefault(b => b.Tag == name);
                Console.WriteLine(button != null && Click(button) ? "Clicked " + name : "No button " + name);
                foreach (string file in Directory.GetFiles(options["vba"]).Except(before))
                {
                    Console.WriteLine("wrote " + file + " (" + new FileInfo(file).Length + " bytes)");
                }
                foreach (KeyValuePair<string, string> module in Modules(vbe).Where(m => !code.TryGetValue(m.Key, out string text) || text != m.Value))
                {
                    Console.WriteLine("changed " + module.Key + ":");
                    Console.WriteLine(module.Value);
                }
                foreach (VbeWindow window in shown.Where(w => !w.Visible))
                {
                    Console.WriteLine("closed " + window.Caption);
                }
            }
            addIn.Disconnect();
            Console.WriteLine("Disconnected; buttons left: " + Buttons(vbe).Count());
            return 0;
        }

        /// <summary>Create the add-in, add it to the editor's add-ins and connect it (OnConnection with ext_cm_AfterStartup).</summary>
        public static Connection Connect(Vbe vbe)
        {
            VbeAddIn addInObject = vbe.AddAddIn(ProgId, "CalsaFen");
            Connection addIn = Connection.Create(ProgId);
            addInObject.Object = addIn.Instance;
            addIn.Connect(vbe, addInObject);
            return addIn;
        }

        /// <summary>The code of each module of the editor's projects, by component name.</summary>
        static Dictionary<string, string> Modules(Vbe vbe)
        {
            Dictionary<string, string> modules = new Dictionary<string, string>();
            for (int p = 1; p <= vbe.VBProjects.Count; p++)
            {
                VBClassicExtensibility.VBComponents components = vbe.VBProjects.Item(p).VBComponents;
                for (int c = 1; c <= components.Count; c++)
                {
                    VBClassicExtensibility.CodeModule module = components.Item(c).CodeModule;
                    modules[components.Item(c).Name] = module.CountOfLines == 0 ? "" : module.get_Lines(1, module.CountOfLines);
                }
            }
            return modules;
        }

        /// <summary>The windows of the editor.</summary>
        static IEnumerable<VbeWindow> Windows(Vbe vbe) => Enumerable.Range(1, vbe.Windows.Count).Select(i => (VbeWindow)vbe.Windows.Item(i));

        /// <summary>The buttons of the add-in's toolbar.</summary>
        public static IEnumerable<VbeButton> Buttons(Vbe vbe)
        {
            VbeBar bar = ((VbeBars)vbe.CommandBars).Bars.FirstOrDefault(b => b.Name == "CalsaFen");
            return bar == null ? Enumerable.Empty<VbeButton>()
                : Enumerable.Range(1, bar.Controls.Count).Select(i => bar.Controls[i]).OfType<VbeButton>();
        }

        /// <summary>A user's click, then the editor's message loop until the add-in has handled it.</summary>
        public static bool Click(VbeButton button)
        {
            bool clicked = button.PerformClick();
            DateTime until = DateTime.Now.AddMilliseconds(500);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return clicked;
        }
    }
}
