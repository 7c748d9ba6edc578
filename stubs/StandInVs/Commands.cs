// Stand-in for Visual Studio's named commands and command bars: AddNamedCommand2 makes a command named
// "<ProgID>.<Name>" whose execution reaches the add-in's IDTCommandTarget; command bars hold buttons and popups
// whose properties are kept, and a button made by Command.AddControl runs its command when executed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace StandInVs
{
    public sealed class StandInCommands : ComObject<Commands>
    {
        const string AddInCommandGuid = "{1E58696E-C90F-11D2-AAB2-00C04F688DDE}";

        readonly StandInDte dte;
        readonly List<StandInCommand> commands = new List<StandInCommand>();

        internal StandInCommands(StandInDte dte)
        {
            this.dte = dte;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(Commands2) };

        public IEnumerable<StandInCommand> All => commands;

        public int get_Count() => commands.Count;
        public IEnumerator GetEnumerator() => commands.Select(c => c.Com).ToList().GetEnumerator();

        public Command Item(object index, int ID = -1)
        {
            StandInCommand command = index is string name
                ? commands.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                : commands.FirstOrDefault(c => c.Id == ID);
            if (command == null)
            {
                throw new ArgumentException("The command \"" + index + "\" is not valid.");
            }
            return command.Com;
        }

        /// <summary>
        /// This stub ignores Tooltip, MSOButton, ContextUIGUIDs, vsCommandStatusValue,
        /// CommandStyleFlags and ControlType and keeps only the name, button text and bitmap,
        /// whereas Visual Studio records the tooltip and the other settings with the command and
        /// shows them on its controls.
        /// </summary>
        public Command AddNamedCommand2(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, object Bitmap,
            ref object[] ContextUIGUIDs, int vsCommandStatusValue, int CommandStyleFlags, vsCommandControlType ControlType)
        {
            string fullName = AddInInstance.ProgID + "." + Name;
            if (commands.Any(c => string.Equals(c.Name, fullName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("The command \"" + fullName + "\" exists already.");
            }
            StandInCommand command = new StandInCommand(this, fullName, ButtonText, Convert.ToInt32(Bitmap, CultureInfo.InvariantCulture),
                commands.Count == 0 ? 1 : commands.Max(c => c.Id) + 1, (StandInAddIn)ComStandIn.TargetOf(AddInInstance));
            commands.Add(command);
            return command.Com;
        }

        public void CommandInfo(object CommandBarControl, out string Guid, out int ID)
        {
            StandInCommandBarButton button = ComStandIn.TargetOf(CommandBarControl) as StandInCommandBarButton;
            Guid = button?.Command == null ? null : AddInCommandGuid;
            ID = button?.Command?.Id ?? 0;
        }

        /// <summary>Run a command by its full name, as the Command window does ("CalsaFen8VS.Name argument").</summary>
        internal void Raise(string name, string argument)
        {
            StandInCommand command = (StandInCommand)ComStandIn.TargetOf(Item(name));
            command.Exec(string.IsNullOrEmpty(argument) ? null : argument);
        }

        internal void Remove(StandInCommand command) => commands.Remove(command);

        internal DTE Dte => (DTE)dte.Com;
    }

    public sealed class StandInCommand : ComObject<Command>
    {
        readonly StandInCommands owner;
        readonly StandInAddIn addIn;
        object bindings = new object[0];

        internal StandInCommand(StandInCommands owner, string name, string caption, int bitmap, int id, StandInAddIn addIn)
        {
            this.owner = owner;
            this.addIn = addIn;
            Name = name;
            Caption = caption;
            Bitmap = bitmap;
            Id = id;
        }

        public string Name { get; }
        public string Caption { get; }
        public int Bitmap { get; }
        public int Id { get; }

        public string get_LocalizedName() => Name;
        public int get_ID() => Id;
        public DTE get_DTE() => owner.Dte;
        public object get_Bindings() => bindings;
        public void set_Bindings(object value) => bindings = value;
        public void Delete() => owner.Remove(this);

        public bool get_IsAvailable() => (QueryStatus() & vsCommandStatus.vsCommandStatusEnabled) != 0;

        public object AddControl(object Owner, int Position = 1)
        {
            StandInCommandBar bar = (StandInCommandBar)ComStandIn.TargetOf(Owner);
            StandInCommandBarButton button = bar.AddButton(Position);
            button.Command = this;
            button.Caption = Caption;
            return button.Com;
        }

        /// <summary>The add-in's answer for this command (IDTCommandTarget.QueryStatus).</summary>
        public vsCommandStatus QueryStatus()
        {
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null;
            (addIn.Instance as IDTCommandTarget)?.QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            return status;
        }

        /// <summary>Execute the command through the add-in (IDTCommandTarget.Exec), as Visual Studio does.</summary>
        internal bool Exec(object argument)
        {
            object result = null;
            bool handled = false;
            (addIn.Instance as IDTCommandTarget)?.Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref argument, ref result, ref handled);
            return handled;
        }
    }

    public sealed class StandInCommandBars : ComObject<CommandBars>
    {
        /// <summary>The bars of Visual Studio an add-in extends (their built-in controls are not reproduced).</summary>
        static readonly string[] BuiltInBars = { "MenuBar", "Standard", "Tools", "Code Window" };

        readonly List<StandInCommandBar> bars = new List<StandInCommandBar>();

        internal StandInCommandBars()
        {
            foreach (string name in BuiltInBars)
            {
                bars.Add(new StandInCommandBar(this, name, name == "MenuBar" ? MsoBarType.msoBarTypeMenuBar : MsoBarType.msoBarTypeNormal, true));
            }
        }

        protected override Type[] MoreInterfaces => new[] { typeof(_CommandBars) };

        public IEnumerable<StandInCommandBar> Bars => bars;

        public int get_Count() => bars.Count;
        public IEnumerator GetEnumerator() => bars.Select(b => b.Com).ToList().GetEnumerator();

        public CommandBar get_Item(object Index)
        {
            StandInCommandBar bar = Index is string name ? bars.FirstOrDefault(b => b.Name == name) : bars[Convert.ToInt32(Index) - 1];
            if (bar == null)
            {
                throw new ArgumentException("No command bar " + Index);
            }
            return bar.Com;
        }

        /// <summary>
        /// Position, MenuBar and Temporary are ignored, so every new bar is a normal bar whose
        /// Position stays msoBarTop; in Office, Position places the bar, MenuBar true makes it
        /// replace the active menu bar, and Temporary bars are dropped when the application closes.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            string name = Convert.ToString(Name, CultureInfo.InvariantCulture);
            if (bars.Any(b => b.Name == name))
            {
                throw new ArgumentException("A command bar named " + name + " exists already.");
            }
            StandInCommandBar bar = new StandInCommandBar(this, name, MsoBarType.msoBarTypeNormal, false);
            bars.Add(bar);
            return bar.Com;
        }

        internal void Remove(StandInCommandBar bar) => bars.Remove(bar);

        /// <summary>Every button of every bar and sub bar.</summary>
        public IEnumerable<StandInCommandBarButton> AllButtons => bars.SelectMany(b => b.AllButtons);
    }

    public sealed class StandInCommandBar : ComObject<CommandBar>
    {
        readonly StandInCommandBars owner;
        readonly List<ComObject<CommandBarControl>> controls = new List<ComObject<CommandBarControl>>();

        internal StandInCommandBar(StandInCommandBars owner, string name, MsoBarType type, bool builtIn)
        {
            this.owner = owner;
            Name = name;
            Type = type;
            BuiltIn = builtIn;
        }

        public string Name { get; set; }
        public MsoBarType Type { get; }
        public bool BuiltIn { get; }
        public bool Visible { get; set; } = true;
        public MsoBarPosition Position { get; set; } = MsoBarPosition.msoBarTop;
        public StandInCommandBarPopup ParentPopup { get; internal set; }
        public List<ComObject<CommandBarControl>> ControlList => controls;

        public IEnumerable<StandInCommandBarButton> AllButtons =>
            controls.OfType<StandInCommandBarButton>().Concat(controls.OfType<StandInCommandBarPopup>().SelectMany(p => p.SubBar.AllButtons));

        /// <summary>
        /// The geometry getters return fixed values and the setters do nothing, so a bar reports
        /// the same row, left, top, width and height whatever is set; a real Office command bar
        /// moves or resizes when these properties are set and reports what it was given.
        /// </summary>
        public int get_RowIndex() => 0;
        public void set_RowIndex(int value) { }
        public int get_Left() => 0;
        public void set_Left(int value) { }
        public int get_Top() => 0;
        public void set_Top(int value) { }
        public int get_Width() => 100;
        public void set_Width(int value) { }
        public int get_Height() => 20;
        public void set_Height(int value) { }
        public object get_Parent() => ParentPopup == null ? (object)owner.Com : ParentPopup.Com;
        public CommandBarControls get_Controls() => new StandInCommandBarControls(this).Com;

        public void Delete()
        {
            if (ParentPopup == null)
            {
                owner.Remove(this);
            }
        }

        internal StandInCommandBarButton AddButton(int position)
        {
            StandInCommandBarButton button = new StandInCommandBarButton(this);
            Insert(button, position);
            return button;
        }

        internal void Insert(ComObject<CommandBarControl> control, int position)
        {
            controls.Insert(position < 1 || position > controls.Count ? controls.Count : position - 1, control);
        }

        internal void Remove(ComObject<CommandBarControl> control) => controls.Remove(control);

        internal int IndexOf(ComObject<CommandBarControl> control) => controls.IndexOf(control) + 1;

        internal StandInCommandBars Owner => owner;
    }

    public sealed class StandInCommandBarControls : ComObject<CommandBarControls>
    {
        readonly StandInCommandBar bar;

        internal StandInCommandBarControls(StandInCommandBar bar)
        {
            this.bar = bar;
        }

        public int get_Count() => bar.ControlList.Count;
        public IEnumerator GetEnumerator() => bar.ControlList.Select(c => c.Com).ToList().GetEnumerator();
        public CommandBar get_Parent() => bar.Com;

        public CommandBarControl get_Item(object index)
        {
            int position = Convert.ToInt32(index, CultureInfo.InvariantCulture);
            if (position < 1 || position > bar.ControlList.Count)
            {
                throw new ArgumentException("No control " + position);
            }
            return bar.ControlList[position - 1].Com;
        }

        /// <summary>
        /// Only msoControlPopup gives a popup here, and any other Type, such as an edit box or
        /// combo box, gives a plain button; Office creates the matching control kind and uses Id to
        /// copy a built-in control, while this stub ignores Id, Parameter and Temporary and inserts
        /// at Before only when Before is a boxed int.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            ComObject<CommandBarControl> control = Convert.ToInt32(Type, CultureInfo.InvariantCulture) == (int)MsoControlType.msoControlPopup
                ? new StandInCommandBarPopup(bar)
                : (ComObject<CommandBarControl>)new StandInCommandBarButton(bar);
            bar.Insert(control, Before is int before ? before : -1);
            return control.Com;
        }
    }

    public sealed class StandInCommandBarButton : ComObject<CommandBarControl>
    {
        readonly StandInCommandBar bar;

        internal StandInCommandBarButton(StandInCommandBar bar)
        {
            this.bar = bar;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(CommandBarButton), typeof(_CommandBarButton), typeof(_CommandBarButtonEvents_Event) };

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>The command a button made by Command.AddControl runs; null for the add-in's own buttons.</summary>
        public StandInCommand Command { get; internal set; }
        public string Caption { get; set; } = "";
        public string Tag { get; set; } = "";
        public string TooltipText { get; set; } = "";
        public string OnAction { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public MsoButtonStyle Style { get; set; } = MsoButtonStyle.msoButtonAutomatic;
        public MsoButtonState State { get; set; } = MsoButtonState.msoButtonUp;
        public stdole.StdPicture Picture { get; set; }
        public stdole.StdPicture Mask { get; set; }
        public StandInCommandBar Bar => bar;

        public MsoControlType get_Type() => MsoControlType.msoControlButton;
        public int get_Index() => bar.IndexOf(this);
        public CommandBar get_Parent() => bar.Com;
        public bool get_BuiltIn() => false;
        public void Delete(object Temporary) => bar.Remove(this);

        /// <summary>A click: the button's command runs through the add-in, and its Click handlers are raised.</summary>
        public void Execute()
        {
            bool cancel = false;
            Click?.Invoke((CommandBarButton)Com, ref cancel);
            if (!cancel)
            {
                Command?.Exec(null);
            }
        }
    }

    public sealed class StandInCommandBarPopup : ComObject<CommandBarControl>
    {
        readonly StandInCommandBar bar;

        internal StandInCommandBarPopup(StandInCommandBar bar)
        {
            this.bar = bar;
            SubBar = new StandInCommandBar(bar.Owner, "", MsoBarType.msoBarTypePopup, false) { ParentPopup = this };
        }

        protected override Type[] MoreInterfaces => new[] { typeof(CommandBarPopup) };

        public StandInCommandBar SubBar { get; }
        public string Tag { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }

        /// <summary>The caption, which also names the popup's sub bar.</summary>
        public string Caption
        {
            get => SubBar.Name;
            set => SubBar.Name = value;
        }
        public bool get_BuiltIn() => false;
        public int get_Index() => bar.IndexOf(this);
        public MsoControlType get_Type() => MsoControlType.msoControlPopup;
        public CommandBar get_CommandBar() => SubBar.Com;
        public CommandBar get_Parent() => bar.Com;
        public CommandBarControls get_Controls() => SubBar.get_Controls();
        public void Delete(object Temporary) => bar.Remove(this);
    }
}
