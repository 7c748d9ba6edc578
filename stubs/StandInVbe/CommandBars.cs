// Stand-in for Office command bars as the VBA editor hosts them: bars holding buttons and popups whose
// properties are kept, and buttons raising their Click event from Execute() and from PerformClick().
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace StandInVbe
{
    public sealed class StandInCommandBars : CommandBars
    {
        /// <summary>The bars of the VBA editor an add-in extends (their built-in controls are not reproduced).</summary>
        static readonly string[] BuiltInBars = { "Menu Bar", "Standard", "Code Window", "Project Window" };

        readonly object application;
        readonly List<StandInCommandBar> bars = new List<StandInCommandBar>();

        internal StandInCommandBars(object application)
        {
            this.application = application;
            // Only these four bars exist, each without controls; the real editor holds many more
            // built-in bars, so any other built-in bar's name is not found here.
            foreach (string name in BuiltInBars)
            {
                MsoBarPosition position = name == "Menu Bar" ? MsoBarPosition.msoBarMenuBar
                    : name == "Standard" ? MsoBarPosition.msoBarTop : MsoBarPosition.msoBarPopup;
                bars.Add(new StandInCommandBar(name, position, application));
            }
        }

        public int Count => bars.Count;

        public CommandBar this[object Index] => Lookup.Item(bars, Index, b => b.Name,
            () => new ArgumentException("No command bar " + Convert.ToString(Index, CultureInfo.InvariantCulture)));

        /// <summary>
        /// MenuBar and Temporary are ignored, so every added bar stays until Delete, whereas in
        /// Office a bar added with Temporary true is dropped when the application closes.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            string name = Lookup.IsMissing(Name) ? null : Convert.ToString(Name, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(name))
            {
                int number = 1;
                while (bars.Exists(b => b.Name == "Custom " + number)) number++;
                name = "Custom " + number;
            }
            if (bars.Exists(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("A command bar named " + name + " exists already.");
            }
            MsoBarPosition position = Lookup.IsMissing(Position) ? MsoBarPosition.msoBarFloating
                : (MsoBarPosition)Convert.ToInt32(Position, CultureInfo.InvariantCulture);
            StandInCommandBar bar = new StandInCommandBar(name, position, application) { Owner = this };
            bars.Add(bar);
            return bar;
        }

        internal void Remove(StandInCommandBar bar) => bars.Remove(bar);

        /// <summary>The bars by name, as the driver lists them.</summary>
        public IEnumerable<StandInCommandBar> Bars => bars;
    }

    public sealed class StandInCommandBar : CommandBar
    {
        readonly Func<string> name;

        internal StandInCommandBar(string name, MsoBarPosition position, object parent)
            : this(() => name, position, parent)
        {
        }

        internal StandInCommandBar(Func<string> name, MsoBarPosition position, object parent)
        {
            this.name = name;
            Position = position;
            Parent = parent;
            ControlList = new StandInCommandBarControls(this);
        }

        internal StandInCommandBarControls ControlList { get; }

        public MsoBarPosition Position { get; }

        public string Name => name();

        public CommandBarControls Controls => ControlList;

        public object Parent { get; }

        /// <summary>The collection a top-level bar belongs to; null for a popup's bar.</summary>
        internal StandInCommandBars Owner { get; set; }

        /// <summary>Removes a bar an add-in added from the editor's bars.</summary>
        public void Delete()
        {
            // Owner is set only by Add, so for the four built-in bars and for a popup's bar this
            // does nothing and raises no error, whereas Office fails with an error when asked to
            // delete a built-in bar.
            Owner?.Remove(this);
        }

        internal static bool SameCaption(string a, string b)
        {
            return string.Equals((a ?? "").Replace("&", ""), (b ?? "").Replace("&", ""), StringComparison.OrdinalIgnoreCase);
        }
    }

    public sealed class StandInCommandBarControls : CommandBarControls
    {
        readonly StandInCommandBar bar;
        readonly List<StandInCommandBarControl> items = new List<StandInCommandBarControl>();

        internal StandInCommandBarControls(StandInCommandBar bar)
        {
            this.bar = bar;
        }

        internal List<StandInCommandBarControl> Items => items;

        public int Count => items.Count;

        /// <summary>A control by 1-based index or by caption.</summary>
        public CommandBarControl this[object Index]
        {
            get
            {
                if (Index is string caption)
                {
                    StandInCommandBarControl found = items.Find(c => StandInCommandBar.SameCaption(c.Caption, caption));
                    return found ?? throw new ArgumentException("No control " + caption);
                }
                return Lookup.Item(items, Index, c => c.Caption, () => new ArgumentException("No control at " + Index));
            }
        }

        /// <summary>Adds a button (the default) or a popup, before the 1-based position Before or at the end.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Id and Temporary are ignored, and only buttons and popups can be made; in Office an
            // Id names a built-in control to add, and other types such as combo boxes can also be
            // added.
            MsoControlType type = Lookup.IsMissing(Type) ? MsoControlType.msoControlButton
                : (MsoControlType)Convert.ToInt32(Type, CultureInfo.InvariantCulture);
            StandInCommandBarControl control;
            switch (type)
            {
                case MsoControlType.msoControlButton: control = new StandInCommandBarButton(bar); break;
                case MsoControlType.msoControlPopup: control = new StandInCommandBarPopup(bar); break;
                default: throw new ArgumentException("The stand-in command bars hold buttons and popups, not " + type + ".");
            }
            if (!Lookup.IsMissing(Parameter)) control.Parameter = Convert.ToString(Parameter, CultureInfo.InvariantCulture);
            int position = Lookup.IsMissing(Before) ? items.Count + 1 : Convert.ToInt32(Before, CultureInfo.InvariantCulture);
            items.Insert(Math.Max(0, Math.Min(position, items.Count + 1) - 1), control);
            return control;
        }
    }

    public abstract class StandInCommandBarControl : CommandBarControl
    {
        readonly StandInCommandBar bar;
        string tooltipText;

        internal StandInCommandBarControl(StandInCommandBar bar)
        {
            this.bar = bar;
            Caption = "";
            Tag = "";
            Visible = true;
            Enabled = true;
        }

        public string Caption { get; set; }

        /// <summary>The tooltip set, else the caption without its access-key ampersands.</summary>
        public string TooltipText
        {
            get { return string.IsNullOrEmpty(tooltipText) ? (Caption ?? "").Replace("&", "") : tooltipText; }
            set { tooltipText = value; }
        }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        public bool BeginGroup { get; set; }

        public string Tag { get; set; }

        /// <summary>The Parameter given to Controls.Add (Office's Parameter property).</summary>
        public string Parameter { get; set; }

        public int Index
        {
            get
            {
                int index = bar.ControlList.Items.IndexOf(this);
                if (index < 0) throw new COMException("The control was deleted.", unchecked((int)0x80004005));
                return index + 1;
            }
        }

        public CommandBar Parent => bar;

        public void Delete(object Temporary)
        {
            if (!bar.ControlList.Items.Remove(this)) throw new COMException("The control was deleted.", unchecked((int)0x80004005));
        }

        public abstract void Execute();
    }

    public sealed class StandInCommandBarButton : StandInCommandBarControl, CommandBarButton
    {
        _CommandBarButtonEvents_ClickEventHandler click;

        internal StandInCommandBarButton(StandInCommandBar bar)
            : base(bar)
        {
            Style = MsoButtonStyle.msoButtonAutomatic;
            State = MsoButtonState.msoButtonUp;
            ShortcutText = "";
        }

        public MsoButtonStyle Style { get; set; }

        public MsoButtonState State { get; set; }

        public string ShortcutText { get; set; }

        public stdole.IPictureDisp Picture { get; set; }

        public stdole.IPictureDisp Mask { get; set; }

        /// <summary>The face PasteFace took from the clipboard.</summary>
        public Image FaceImage { get; private set; }

        /// <summary>
        /// Handlers are raised for this button alone; in Office, Click is raised for every button
        /// sharing the clicked one's Tag, so a handler hooked to one such button also runs when
        /// another is clicked.
        /// </summary>
        event _CommandBarButtonEvents_ClickEventHandler CommandBarButton.Click
        {
            add { click += value; }
            remove { click -= value; }
        }

        /// <summary>Sets the button face from the picture on the clipboard; fails (as Office does) when there is none.</summary>
        public void PasteFace()
        {
            Image image;
            try
            {
                image = Clipboard.ContainsImage() ? Clipboard.GetImage() : null;
            }
            catch (Exception e) when (e is ExternalException || e is ThreadStateException || e is InvalidOperationException
                || e is NotImplementedException || e is NotSupportedException || e is TypeInitializationException)
            {
                throw new COMException("The clipboard could not be read: " + e.Message, unchecked((int)0x80004005));
            }
            if (image == null) throw new COMException("The clipboard holds no picture.", unchecked((int)0x80004005));
            FaceImage?.Dispose();
            FaceImage = image;
        }

        /// <summary>Runs the button: raises Click. A disabled button cannot be run.</summary>
        public override void Execute()
        {
            if (!Enabled) throw new COMException("The control is disabled.", unchecked((int)0x80004005));
            RaiseClick();
        }

        /// <summary>A user's click: raises Click when the button is visible and enabled; returns whether it did.</summary>
        public bool PerformClick()
        {
            if (!Visible || !Enabled) return false;
            RaiseClick();
            return true;
        }

        void RaiseClick()
        {
            bool cancelDefault = false;
            click?.Invoke(this, ref cancelDefault);
        }
    }

    public sealed class StandInCommandBarPopup : StandInCommandBarControl, CommandBarPopup
    {
        internal StandInCommandBarPopup(StandInCommandBar bar)
            : base(bar)
        {
            Bar = new StandInCommandBar(() => Caption.Replace("&", ""), MsoBarPosition.msoBarPopup, this);
        }

        internal StandInCommandBar Bar { get; }

        public CommandBar CommandBar => Bar;

        public CommandBarControls Controls => Bar.Controls;

        /// <summary>Opening a popup runs nothing.</summary>
        public override void Execute()
        {
        }
    }
}
