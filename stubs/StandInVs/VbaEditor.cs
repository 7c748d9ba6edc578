// Stand-in for the VBA editor's part in the driver: it opens a folder of .bas / .cls / .frm files in the stand-in
// editor, connects the add-in class registered as CalsaFen8VBClassic as the editor does, clicks the button of a
// command on the add-in's toolbar, prints what the add-in did and disconnects it.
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
            VbeAddIn addInObject = vbe.AddAddIn(ProgId, "CalsaFen");
            Connection addIn = Connection.Create(ProgId);
            addInObject.Object = addIn.Instance;
            addIn.Connect(vbe, addInObject);
            Console.WriteLine("Connected " + ProgId + " to " + options["vba"]);
            foreach (string open in opened)
            {
                string[] parts = open.Split(':');
                vbe.ActivateCodePane(parts[0]);
                if (parts.Length > 1)
                {
                    int line = int.Parse(parts[1]);
                    int column = parts.Length > 2 ? int.Parse(parts[2]) : 1;
                    vbe.SetSelection(line, column, line, column);
                }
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
                string[] before = Directory.GetFiles(options["vba"]);
                VbeButton button = Buttons(vbe).FirstOrDefault(b => b.Tag == name);
                Console.WriteLine(button != null && Click(button) ? "Clicked " + name : "No button " + name);
                foreach (string file in Directory.GetFiles(options["vba"]).Except(before))
                {
                    Console.WriteLine("wrote " + file + " (" + new FileInfo(file).Length + " bytes)");
                }
            }
            addIn.Disconnect();
            Console.WriteLine("Disconnected; buttons left: " + Buttons(vbe).Count());
            return 0;
        }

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
