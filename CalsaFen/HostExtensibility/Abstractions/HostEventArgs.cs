using System;

namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// A project of the host was added, removed or activated.
    /// </summary>
    public class ProjectEventArgs : EventArgs
    {
        /// <summary>
        /// The project is stored as passed, null included. The setter is private, so only this
        /// constructor sets it.
        /// </summary>
        public ProjectEventArgs(IProjectComponent project)
        {
            Project = project;
        }

        public IProjectComponent Project { get; private set; }
    }

    /// <summary>
    /// The state of the host's projects changed.
    /// </summary>
    public class ProjectStateEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A document of the host was opened or closed.
    /// </summary>
    public class HostEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A component was added to a designer.
    /// </summary>
    public class ComponentAddedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A component of a designer changed.
    /// </summary>
    public class ComponentChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A component of a designer was selected.
    /// </summary>
    public class ComponentSelectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The window a window sizer creates.
    /// </summary>
    public interface IToolWindow
    {
    }

    /// <summary>
    /// The theme a control host draws with.
    /// </summary>
    public interface IThemeInfo
    {
    }

    /// <summary>
    /// The options of a host feature.
    /// </summary>
    public interface IOptionSet
    {
    }
}
