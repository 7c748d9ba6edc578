namespace CalsaFen.Adapters
{
    /// <summary>
    /// How an operation of the Visual Studio host reports what goes wrong.
    /// </summary>
    internal enum ErrorMode
    {
        /// <summary>Nothing is reported; the caller checks the result.</summary>
        None = 0,

        /// <summary>Nothing is shown; errors are only logged.</summary>
        Silent,

        /// <summary>A message box tells the user.</summary>
        ShowMessage,

        /// <summary>Errors are passed over and the operation goes on.</summary>
        IgnoreErrors,

        /// <summary>Errors go to the add-in's error report.</summary>
        ReportErrors,

        /// <summary>A first try whose failure is expected: the caller reports it (DteCommandAdapter), or an information message tells the user.</summary>
        eeInformation,

        /// <summary>Only severe errors are shown.</summary>
        eeShowSevere
    }

    /// <summary>
    /// The tool windows of Visual Studio the add-in works with.
    /// </summary>
    internal enum PaneKind
    {
        /// <summary>
        /// Values start at 0 and follow declaration order, so adding a pane at the end keeps the
        /// existing numbers, while inserting one shifts the values of those after it.
        /// </summary>
        SolutionExplorer = 0,
        Toolbox
    }

    /// <summary>
    /// The built-in Visual Studio commands the add-in runs.
    /// </summary>
    internal enum CommandKind
    {
        /// <summary>Build.BuildSolution.</summary>
        BuildSolution = 0
    }

    /// <summary>
    /// The kinds of window a request of the host opens, or a document window shows.
    /// </summary>
    internal enum ActionKind
    {
        /// <summary>The designer of a document is reloaded.</summary>
        ReloadDesigner = 0,

        /// <summary>The window hosts a designer (the form itself).</summary>
        DesignerHost,

        /// <summary>The window is a designer view of an item.</summary>
        DesignerItem,

        /// <summary>The window is the code editor.</summary>
        EditorWindow
    }
}

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// The version of Visual Studio (and of the .NET Framework a project targets). The Visual Studio versions are
    /// ordered, so that they can be compared; the other names stand for the same versions under their product generation.
    /// </summary>
    internal enum FrameworkVersion
    {
        /// <summary>
        /// Unknown is 0, the value of an unset field, so a version that was never set compares
        /// lower than every real one. The Net values (20 to 40) also lie below VisualStudio2005, so
        /// they never pass an ordered check against a Visual Studio value.
        /// </summary>
        Unknown = 0,

        /// <summary>.NET Framework 2.0 (target framework of a project).</summary>
        Net20 = 20,

        /// <summary>.NET Framework 3.5 (target framework of a project).</summary>
        Net35 = 35,

        /// <summary>.NET Framework 4.0 (target framework of a project).</summary>
        Net40 = 40,

        /// <summary>Visual Studio 2005 (8.0).</summary>
        VisualStudio2005 = 80,
        /// <summary>
        /// Aliases share the value of the name above them. They compare equal, cannot both be case
        /// labels in one switch, and ToString of such a value may return any of the names.
        /// </summary>
        Version4 = VisualStudio2005,

        /// <summary>Visual Studio 2008 (9.0).</summary>
        VisualStudio2008 = 90,
        Version5 = VisualStudio2008,

        /// <summary>Visual Studio 2010 (10.0, .NET 4.0): dark tool window tabs that need a magenta mask.</summary>
        VisualStudio2010 = 100,
        /// <summary>
        /// Version6, Version40 and VS2010DarkSpecial are all 100, so a check against any of them
        /// matches the same value.
        /// </summary>
        Version6 = VisualStudio2010,
        Version40 = VisualStudio2010,
        VS2010DarkSpecial = VisualStudio2010,

        /// <summary>Visual Studio 2012 (11.0): the first themed shell.</summary>
        VisualStudio2012 = 110,
        Version7 = VisualStudio2012,
        VS2012 = VisualStudio2012,
        VS2012LightSpecial = VisualStudio2012,

        /// <summary>Visual Studio 2013 (12.0).</summary>
        VS2013 = 120,
        /// <summary>
        /// Visual Studio values are ten times the major version (12.0 gives 120). An ordered check
        /// such as &gt;= VisualStudio2012 therefore also holds for 2013 and later. There is no
        /// value 130.
        /// </summary>
        Version8 = VS2013,

        /// <summary>Visual Studio 2015 (14.0).</summary>
        VS2015 = 140,

        /// <summary>Visual Studio 2017 (15.0).</summary>
        VS2017 = 150,

        /// <summary>Visual Studio 2019 (16.0).</summary>
        VS2019 = 160,

        /// <summary>Visual Studio 2022 (17.0).</summary>
        VS2022 = 170
    }

    /// <summary>
    /// The image lists the Visual Studio host keeps for the add-in's icons.
    /// </summary>
    internal enum ImageListKind
    {
        /// <summary>Icons of the tool windows (16x16).</summary>
        ToolWindowsList = 0,

        /// <summary>Icons of the main tool bar (16x16).</summary>
        MainToolBar,

        /// <summary>Disabled icons of the main tool bar (16x16).</summary>
        DisabledMainToolBar,

        /// <summary>Small icons (16x16).</summary>
        SmallIcon,

        /// <summary>Large icons (32x32).</summary>
        LargeIcon,

        /// <summary>Extra large icons (48x48).</summary>
        ExtraLargeIcon
    }
}
