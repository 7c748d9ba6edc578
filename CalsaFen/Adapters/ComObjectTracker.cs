/*
 * Hands out TrackedObject wrappers around IDE automation objects (command bars, their control
 * collections and controls, event objects, OLE pictures and untyped parents) and, when tracking is
 * on, records each live wrapper in a list kept per wrapped type. Each Wrap method passes its own
 * list to the TrackedObject constructor, which adds the wrapper only when IsTracking is true.
 * TrackedObject.Release calls UntrackAndRelease with that same list, which removes the entry and
 * then calls Marshal.ReleaseComObject on the target. The navigation helpers fetch a raw object
 * from the object model and pass it to the matching Wrap method. ReleaseAll reports any list that
 * still holds wrappers.
 */
namespace CalsaFen.Adapters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.VisualStudio.CommandBars;

    /// <summary>Provides methods to obtain COM wrappers around COM objects. This class also ensures that wrappers are released.</summary>
    internal class ComObjectTracker
    {
        /// <summary>
        /// Host used to show error messages and to handle caught exceptions; ReleaseObject also
        /// does nothing at all while this is null.
        /// </summary>
        private readonly PackageHost _adapter;
        /// <summary>
        /// Gates all bookkeeping: TrackedObject adds itself to a list only when IsTracking returns
        /// this flag, and Untrack and ReportUnreleased do nothing when it is false, so with it off
        /// Release only releases the COM object.
        /// </summary>
        private bool _trackWrappers = false;
        /// <summary>
        /// One list per wrapped type; a wrapper is removed later from the very list it was given at
        /// creation, so its entry can only be cleared through that list.
        /// </summary>
        private List<TrackedObject<stdole.IPictureDisp>> _picturesWrappers = new List<TrackedObject<stdole.IPictureDisp>>();
        /// <summary>
        /// Holds wrappers created by WrapObject, such as the parent returned by WrapParent.
        /// </summary>
        private List<TrackedObject<object>> _controlsWrappers = new List<TrackedObject<object>>();
        private List<TrackedObject<CommandBar>> _commandBarWrappers = new List<TrackedObject<CommandBar>>();
        private List<TrackedObject<CommandBarControls>> _commandBarControlsWrappers = new List<TrackedObject<CommandBarControls>>();
        private List<TrackedObject<CommandBarControl>> _commandBarControlWrappers = new List<TrackedObject<CommandBarControl>>();
        private List<TrackedObject<Events>> _eventsWrappers = new List<TrackedObject<Events>>();

        internal ComObjectTracker(PackageHost adapter)
        {
            _adapter = adapter;
        }

        private void ShowError(string message)
        {
            _adapter.ShowMessage(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Decrements the runtime callable wrapper's reference count of a COM object, after which
        /// the target may no longer be usable for COM calls; null and non-COM objects are ignored.
        /// </summary>
        internal void ReleaseObject(object com)
        {
            if (_adapter != null)
            {
                if (com != null && System.Runtime.InteropServices.Marshal.IsComObject(com))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(com);
                }
            }
        }

        /// <summary>
        /// Release happens even when the item is missing from the list, because Untrack only
        /// reports that case and does not stop the call.
        /// </summary>
        internal void UntrackAndRelease(IList l, ITrackedObject item)
        {
            Untrack(l, item);
            ReleaseObject(item.Target);
        }

        /// <summary>
        /// With tracking on, a wrapper absent from its list, for example one released twice,
        /// produces an error message rather than an exception; with tracking off the list is never
        /// touched.
        /// </summary>
        private void Untrack(IList l, ITrackedObject item)
        {
            if (_trackWrappers)
            {
                if (!l.Contains(item))
                {
                    ShowError("List doesn't contain object: " + item.Target.GetType().Name + ". Likely it was already released previously.");
                }
                else
                {
                    l.Remove(item);
                }
            }
        }

        internal bool IsTracking
        {
            get { return _trackWrappers; }
        }

        /// <summary>
        /// Gets the wrapped type by two generic-argument lookups: for a
        /// List&lt;TrackedObject&lt;CommandBar&gt;&gt; the first gives
        /// TrackedObject&lt;CommandBar&gt; and the second CommandBar, so the message shows the
        /// count and CommandBar's full name. This needs a generic list of a generic wrapper type,
        /// as all six fields are.
        /// </summary>
        private void ReportUnreleased(IList list)
        {
            if (_trackWrappers)
            {
                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        string fullName = list.GetType().GetGenericArguments()[0].GetGenericArguments()[0].FullName;
                        ShowError("There are instances (" + list.Count.ToString(CultureInfo.InvariantCulture) + ") of " + fullName + " not released.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null image or when conversion yields nothing; ToPictureDisp already
        /// swallows non-fatal errors and returns null, and the fatal ones it rethrows are caught
        /// here and passed to HandleException rather than propagated.
        /// </summary>
        internal TrackedObject<stdole.IPictureDisp> Bitmap2StdPicture(Image image)
        {
            PictureConverter bridgedImage = null;
            stdole.IPictureDisp target = null;
            TrackedObject<stdole.IPictureDisp> result = null;

            // Convert the image into a IPicture
            if (image != null)
            {
                try
                {
                    bridgedImage = new PictureConverter();
                    using (bridgedImage)
                    {
                        target = PictureConverter.ToPictureDisp(image);
                    }
                }
                catch (Exception ex)
                {
                    _adapter.HandleException(ex, "");
                }

                if (target != null)
                {
                    result = WrapPicture(target);
                }
            }

            return result;
        }

        internal TrackedObject<stdole.IPictureDisp> WrapPicture(stdole.IPictureDisp picture)
        {
            return new TrackedObject<stdole.IPictureDisp>(picture, this, _picturesWrappers);
        }

        /// <summary>
        /// Reading Parent may throw from COM; the exception is handed to HandleException and null
        /// is returned. The parent is wrapped untyped, so it lands in the untyped list.
        /// </summary>
        internal TrackedObject<object> WrapParent(CommandBar commandBar)
        {
            object result = null;
            TrackedObject<object> result2 = null;

            if (commandBar != null)
            {
                try
                {
                    result = commandBar.Parent;
                }
                catch (Exception ex)
                {
                    _adapter.HandleException(ex, "");
                }
            }

            if (result != null)
            {
                result2 = WrapObject(result);
            }

            return result2;
        }

        /// <summary>
        /// Reads Parent through the _CommandBarButton interface; the button must not be null, as it
        /// is not checked here.
        /// </summary>
        internal TrackedObject<CommandBar> WrapRawPopup(CommandBarButton commandBarButton)
        {
            CommandBar commandBar = null;
            TrackedObject<CommandBar> result = null;

            commandBar = ((_CommandBarButton)commandBarButton).Parent;

            if (commandBar != null)
            {
                result = WrapCommandBar(commandBar);
            }

            return result;
        }

        /// <summary>Returns a wrapper to the IDE command bar.</summary>
        internal TrackedObject<CommandBar> FindCommandBar(IVsProfferCommands proffer, string commandBarGuidString, uint commandBarId)
        {
            object guid;
            System.Guid gd;
            CommandBar result = null;
            TrackedObject<CommandBar> result2 = null;

            // System.Guid throws FormatException when the string is not a GUID. The found object
            // is cast with as, so anything that is not a CommandBar gives null instead of an
            // exception.
            gd = new System.Guid(commandBarGuidString);
            guid = proffer.FindCommandBar(System.IntPtr.Zero, ref gd, commandBarId);
            result = guid as CommandBar;

            if (result != null)
            {
                result2 = WrapCommandBar(result);
            }

            return result2;
        }

        /// <summary>Returns a wrapper to the CommandBarControl which references the CommandBarPopup that is the parent of the command bar.</summary>
        internal TrackedObject<CommandBarControl> WrapRawControl(CommandBar commandBar)
        {
            TrackedObject<object> parent = null;
            TrackedObject<CommandBarControl> result = null;
            CommandBarPopup popup = null;

            // When the parent is not a popup its wrapper is released at once; when it is, the
            // local reference is cleared and the popup is wrapped afresh below, so the result sits
            // in the control list. Exceptions while reading the parent go to HandleException and
            // give null.
            if (commandBar != null)
            {
                try
                {
                    parent = WrapParent(commandBar);

                    if (parent != null)
                    {
                        popup = parent.Value as CommandBarPopup;
                        if (popup == null)
                        {
                            parent.Release();
                        }

                        parent = null;
                    }
                }
                catch (Exception ex)
                {
                    _adapter.HandleException(ex, "");
                }
            }

            // The popup's static type selects the overload taking a CommandBarControl, so this is
            // not a recursive call.
            if (popup != null)
            {
                result = WrapRawControl(popup);
            }

            return result;
        }

        internal TrackedObject<CommandBarControl> AddControl(CommandBarControls controls, MsoControlType type, int beforeIndex)
        {
            CommandBarControl control;
            TrackedObject<CommandBarControl> result = null;

            // Type.Missing leaves the optional Id, Parameter and Temporary arguments at their
            // defaults; beforeIndex sets the position of the new control.
            control = controls.Add(type, Type.Missing, Type.Missing, beforeIndex, Type.Missing);
            result = WrapRawControl(control);

            return result;
        }

        internal TrackedObject<CommandBar> AddCommandBar(CommandBars collection, string Name, MsoBarPosition position)
        {
            CommandBar bar = null;

            // Type.Missing leaves MenuBar at its default and true is passed as the Temporary
            // argument.
            bar = collection.Add(Name, position, Type.Missing, true);
            TrackedObject<CommandBar> result = WrapCommandBar(bar);

            return result;
        }

        internal TrackedObject<CommandBar> GetCommandBar(CommandBars collection, string name)
        {
            CommandBar bar = collection[name];
            TrackedObject<CommandBar> result = WrapCommandBar(bar);

            return result;
        }

        internal TrackedObject<CommandBarControls> GetControls(CommandBar commandBar)
        {
            CommandBarControls controls;
            TrackedObject<CommandBarControls> result = null;

            controls = commandBar.Controls;
            result = WrapControlsHandle(controls);

            return result;
        }

        /// <summary>Returns a wrapper to the command bar which holds the popup.</summary>
        internal TrackedObject<CommandBar> GetParentCommandBar(CommandBarPopup popup)
        {
            CommandBar commandBar = null;
            TrackedObject<CommandBar> result = null;

            // A null popup, or a popup whose Parent is null, gives null.
            if (popup != null)
            {
                commandBar = popup.Parent;

                if (commandBar != null)
                {
                    result = WrapCommandBar(commandBar);
                }
            }

            return result;
        }

        internal TrackedObject<CommandBar> WrapRawBar(CommandBarPopup popup)
        {
            CommandBar result = null;

            // The popup must not be null; its CommandBar is wrapped without a null check.
            result = popup.CommandBar;
            TrackedObject<CommandBar> result2 = WrapCommandBar(result);

            return result2;
        }

        // Returns the control at position idx, or Nothing if idx is out of range.
        internal TrackedObject<CommandBarControl> GetControl(CommandBarControls controls, int idx)
        {
            CommandBarControl control;
            TrackedObject<CommandBarControl> result = null;

            // Indexes are 1-based as in the controls collection: with 3 controls, idx 1 to 3 give
            // a wrapper while 0 or 4 give null.
            if (idx >= 1)
            {
                if (idx <= controls.Count)
                {
                    control = controls[idx];
                    result = WrapRawControl(control);
                }
            }

            return result;
        }

        /// <summary>Returns a wrapper around the events of the IDE.</summary>
        internal TrackedObject<Events> WrapEvents(DTE2 dte)
        {
            Events events = null;
            TrackedObject<Events> result = null;

            // A null dte gives null; an exception while reading Events goes to HandleException and
            // also gives null.
            if (dte != null)
            {
                try
                {
                    events = dte.Events;
                }
                catch (Exception ex)
                {
                    _adapter.HandleException(ex, "");
                }
            }

            if (events != null)
            {
                result = WrapEventsHandle(events);
            }

            return result;
        }

        internal TrackedObject<CommandBarControl> AddCommandControl(Command command, CommandBar commandBar, int position)
        {
            CommandBarControl control;
            TrackedObject<CommandBarControl> result = null;

            // Cast with as, so a result of AddControl that is not a CommandBarControl is wrapped
            // as null.
            control = command.AddControl(commandBar, position) as CommandBarControl;
            result = WrapRawControl(control);

            return result;
        }

        internal TrackedObject<object> WrapObject(object control)
        {
            // Each call creates a new wrapper, so wrapping the same object twice gives two tracked
            // entries, each of which needs its own Release.
            return new TrackedObject<object>(control, this, _controlsWrappers);
        }

        internal TrackedObject<CommandBarControls> WrapControlsHandle(CommandBarControls controls)
        {
            return new TrackedObject<CommandBarControls>(controls, this, _commandBarControlsWrappers);
        }

        internal TrackedObject<CommandBarControl> WrapRawControl(CommandBarControl control)
        {
            return new TrackedObject<CommandBarControl>(control, this, _commandBarControlWrappers);
        }

        internal TrackedObject<CommandBar> WrapCommandBar(CommandBar bar)
        {
            return new TrackedObject<CommandBar>(bar, this, _commandBarWrappers);
        }

        internal TrackedObject<EnvDTE.Events> WrapEventsHandle(Events events)
        {
            return new TrackedObject<EnvDTE.Events>(events, this, _eventsWrappers);
        }

        /// <summary>Checks if all wrappers have been disposed and displays an error message if it is not the case.</summary>
        internal void ReleaseAll()
        {
            // Only reports and releases nothing; with tracking off no message is shown. The call
            // order sets the order of the messages.
            ReportUnreleased(_controlsWrappers);
            ReportUnreleased(_commandBarWrappers);
            ReportUnreleased(_commandBarControlsWrappers);
            ReportUnreleased(_commandBarControlWrappers);
            ReportUnreleased(_eventsWrappers);
            ReportUnreleased(_picturesWrappers);
        }

        /// <summary>Converts images into OLE pictures.</summary>
        private class PictureConverter : AxHost
        {
            /// <summary>
            /// Deriving from AxHost gives access to its protected static
            /// GetIPictureDispFromPicture; the constructor only passes a class id string to the
            /// base.
            /// </summary>
            internal PictureConverter() : base("{63109182-966B-4e3c-A8B2-8BC4A88D221C}")
            {
            }

            internal static stdole.IPictureDisp ToPictureDisp(Image image)
            {
                stdole.IPictureDisp result = null;

                try
                {
                    result = (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
                }
                catch (Exception ex)
                {
                    // Exceptions judged fatal by FileUtilities.IsFatalException are rethrown; all
                    // others are swallowed and null is returned.
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }
    }
}
