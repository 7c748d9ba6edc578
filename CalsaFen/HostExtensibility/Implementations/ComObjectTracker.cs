/*
 * Wraps objects from the VBA editor's automation model, Office command bars, MSForms designers and
 * type libraries in ComHandle instances so that each can be released explicitly and, when tracing
 * is on, checked for leaks. Each getter follows one pattern: skip a null source, read a property
 * or call a collection method inside a try that swallows every failure, and pass any non-null
 * result to a Wrap or RegisterTraceableComObject method. That method builds a ComHandle from the
 * object, this tracker and the list field for the object's type. ReleaseTracked is the release
 * path: it first takes the handle out of its list, then calls Marshal.ReleaseComObject on the
 * target. When tracing is on, CheckAllReleased reports the first list that still holds entries.
 * Both list checks are gated by m_TraceActivated, so while it is false they do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Vbe.Interop.Forms;
using VBClassicExtensibility;
using stdole;

namespace CalsaFen.HostExtensibility.Implementations
{
internal class ComObjectTracker
{
	/// <summary>
	/// Gate for RemoveTraceable and throwExceptionIfInstancesExistInList. While it is false,
	/// handles are not removed from lists and leftover entries are never reported, but
	/// ReleaseTracked still releases the COM object.
	/// </summary>
	private bool m_TraceActivated = false;
	/// <summary>
	/// One list per wrapped interface. Each list is handed to every ComHandle built for that type,
	/// and CheckAllReleased inspects all of them. Objects whose static type is only object, such as
	/// command bar parents and items taken from Controls, Pages and Tabs, go to m_listOfObjects
	/// instead.
	/// </summary>
	private List<ComHandle<IPictureDisp>> m_listOfPicture = new List<ComHandle<IPictureDisp>>();
	private List<ComHandle<object>> m_listOfObjects = new List<ComHandle<object>>();
	private List<ComHandle<VBE>> m_listOfVbe = new List<ComHandle<VBE>>();
	private List<ComHandle<CommandBars>> m_listOfCommandBars = new List<ComHandle<CommandBars>>();
	private List<ComHandle<CommandBar>> m_listOfCommandBar = new List<ComHandle<CommandBar>>();
	private List<ComHandle<CommandBarControls>> m_listOfCommandBarControls = new List<ComHandle<CommandBarControls>>();
	private List<ComHandle<CommandBarControl>> m_listOfCommandBarControl = new List<ComHandle<CommandBarControl>>();
	private List<ComHandle<Events>> m_listOfEvents = new List<ComHandle<Events>>();
	private List<ComHandle<CommandBarEvents>> m_listOfCommandBarEvents = new List<ComHandle<CommandBarEvents>>();
	private List<ComHandle<CodeModule>> m_listOfCodeModule = new List<ComHandle<CodeModule>>();
	private List<ComHandle<CodePanes>> m_listOfCodePanes = new List<ComHandle<CodePanes>>();
	private List<ComHandle<CodePane>> m_listOfCodePane = new List<ComHandle<CodePane>>();
	private List<ComHandle<Windows>> m_listOfWindows = new List<ComHandle<Windows>>();
	private List<ComHandle<Window>> m_listOfWindow = new List<ComHandle<Window>>();
	private List<ComHandle<VBProjects>> m_listOfVBProjects = new List<ComHandle<VBProjects>>();
	private List<ComHandle<VBProject>> m_listOfVBProject = new List<ComHandle<VBProject>>();
	private List<ComHandle<VBComponents>> m_listOfVBComponents = new List<ComHandle<VBComponents>>();
	private List<ComHandle<VBComponent>> m_listOfVBComponent = new List<ComHandle<VBComponent>>();
	private List<ComHandle<Addins>> m_listOfAddins = new List<ComHandle<Addins>>();
	private List<ComHandle<AddIn>> m_listOfAddIn = new List<ComHandle<AddIn>>();
	private List<ComHandle<Properties>> m_listOfProperties = new List<ComHandle<Properties>>();
	private List<ComHandle<Property>> m_listOfProperty = new List<ComHandle<Property>>();
	private List<ComHandle<References>> m_listOfReferences = new List<ComHandle<References>>();
	private List<ComHandle<Reference>> m_listOfReference = new List<ComHandle<Reference>>();
	private List<ComHandle<ITypeLib>> m_listOfTypeLib = new List<ComHandle<ITypeLib>>();
	private List<ComHandle<UserForm>> m_listOfForm = new List<ComHandle<UserForm>>();
	private List<ComHandle<Controls>> m_listOfControls = new List<ComHandle<Controls>>();
	private List<ComHandle<IControl>> m_listOfControl = new List<ComHandle<IControl>>();
	private List<ComHandle<Pages>> m_listOfPages = new List<ComHandle<Pages>>();
	private List<ComHandle<Page>> m_listOfPage = new List<ComHandle<Page>>();
	private List<ComHandle<Tabs>> m_listOfTabs = new List<ComHandle<Tabs>>();
	
	internal ComObjectTracker()
	{
	}
	
	/// <summary>
	/// Decrements the runtime callable wrapper count only for real COM objects; a managed object
	/// passed here is left alone. Marshal.IsComObject throws ArgumentNullException on null, so
	/// callers must not pass null.
	/// </summary>
	internal void ReleaseIfComObject(object com)
	{
		if (System.Runtime.InteropServices.Marshal.IsComObject(com))
		{
			System.Runtime.InteropServices.Marshal.ReleaseComObject(com);
		}
	}

	/// <summary>
	/// The order matters. The handle leaves its list before its target is released, so when
	/// RemoveTraceable throws for a handle that is no longer listed, the COM object is not released
	/// a second time.
	/// </summary>
	internal void ReleaseTracked(IList list, ComObjectHandle trackableInstance)
	{
		RemoveTraceable(list, trackableInstance);
		ReleaseIfComObject(trackableInstance.Target);
	}

	/// <summary>
	/// With tracing on, a handle missing from the list counts as a repeated release and raises
	/// InvalidOperationException naming the runtime type of the target. With tracing off this
	/// method does nothing.
	/// </summary>
	private void RemoveTraceable(IList list, ComObjectHandle instance)
	{
		if (m_TraceActivated)
		{
			if (list.Contains(instance))
			{
				list.Remove(instance);
			}
			else
			{
				throw new InvalidOperationException("List doesn't contain object: " + instance.Target.GetType().Name + ". Likely it was already released previously.");
			}
		}
	}
	
	/// <summary>
	/// Exposes m_TraceActivated so callers can tell whether list bookkeeping and leak checks are
	/// active.
	/// </summary>
	internal bool IsTracking
	{
		get { return m_TraceActivated; }
	}
	
	/// <summary>
	/// Throws when a tracked list is non-empty. The element type is found in two steps. For
	/// m_listOfWindow the list type is List&lt;ComHandle&lt;Window&gt;&gt;; its first generic
	/// argument is ComHandle&lt;Window&gt;, and that type's first argument is Window. Window's full
	/// name goes into the message with the count, which is formatted in the invariant culture. The
	/// exception raised is InvalidCastException.
	/// </summary>
	private void throwExceptionIfInstancesExistInList(IList list)
	{
		if (m_TraceActivated)
		{
			if (list != null)
			{
				if (list.Count > 0)
				{
					string listType = list.GetType().GetGenericArguments()[0].GetGenericArguments()[0].FullName;
					throw new InvalidCastException("There are instances (" + list.Count.ToString(CultureInfo.InvariantCulture) + ") of " + listType + " not released.");
				}
			}
		}
	}

	/// <summary>
	/// Returns null for a null image and when conversion fails, because every exception from
	/// ConvertToPictureDisp is swallowed here. Only a successful conversion is wrapped into
	/// m_listOfPicture.
	/// </summary>
	internal ComHandle<IPictureDisp> CreatePictureDisp(Image picture)
	{
		IPictureDisp instance = null;
		ComHandle<IPictureDisp> traceable = null;
		
		if (picture != null)
		{
			try
			{
				instance = PictureConverter.ConvertToPictureDisp(picture);
			}
			catch
			{
			}
			
			if (instance != null)
			{
				traceable = WrapPictureDisp(instance);
			}
		}
		
		return traceable;
	}
	
	/// <summary>
	/// Wraps an already converted picture into m_listOfPicture; CreatePictureDisp routes its result
	/// here.
	/// </summary>
	internal ComHandle<IPictureDisp> WrapPictureDisp(IPictureDisp obj)
	{
		return new ComHandle<IPictureDisp>(obj, this, m_listOfPicture);
	}

	/// <summary>
	/// Finds the popup control that owns a command bar by reading the bar's Parent through
	/// GetParentObject. A parent that is not a CommandBarPopup has its temporary handle released
	/// and yields null. A popup is wrapped again as a CommandBarControl handle, which is what the
	/// caller receives. A failed read of Parent also yields null.
	/// </summary>
	internal ComHandle<CommandBarControl> GetParentPopupControl(CommandBar commandBar)
	{
		ComHandle<object> temp = null;
		ComHandle<CommandBarControl> returnValue = null;
		CommandBarPopup popup = null;
		
		if (commandBar != null)
		{
			try
			{
				temp = GetParentObject(commandBar);
				if (temp != null)
				{
					popup = temp.Target as CommandBarPopup;
					// Release here so that a non-popup parent does not stay behind in
					// m_listOfObjects.
					if (popup == null) temp.Release();
				}
			}
			catch
			{
			}
		}
		
		if (popup != null)
		{
			returnValue = WrapCommandBarControl(popup);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Type.Missing fills the Id and Parameter slots. controlId lands in the fourth positional slot
	/// of CommandBarControls.Add, which the Office object model defines as Before, the position at
	/// which to insert. Temporary is left at its default.
	/// </summary>
	internal ComHandle<CommandBarControl> AddControl(CommandBarControls commandbarControls, MsoControlType msoControlType, int controlId)
	{
		CommandBarControl temp = null;
		ComHandle<CommandBarControl> returnValue = null;
		
		if (commandbarControls != null)
		{
			try
			{
				temp = commandbarControls.Add(msoControlType, Type.Missing, Type.Missing, controlId);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBarControl(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The trailing true is the Temporary argument of CommandBars.Add, and MenuBar is left as
	/// Type.Missing. Any failure of Add yields null instead of an exception.
	/// </summary>
	internal ComHandle<CommandBar> AddCommandBar(CommandBars commandBars, string name, MsoBarPosition position)
	{
		CommandBar temp = null;
		ComHandle<CommandBar> returnValue = null;
		
		if (commandBars != null)
		{
			try
			{
				temp = commandBars.Add(name, position, Type.Missing, true);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBar(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Looks the bar up through the string indexer. Any failure of the lookup is swallowed, so the
	/// caller sees null rather than an exception.
	/// </summary>
	internal ComHandle<CommandBar> GetCommandBarByName(CommandBars commandBars, string index3)
	{
		CommandBar temp = null;
		ComHandle<CommandBar> returnValue = null;
		
		if (commandBars != null)
		{
			try
			{
				temp = commandBars[index3];
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBar(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Same shape as the other getters: a null source or a failed read gives null, and any other
	/// result is wrapped into m_listOfCommandBarControls.
	/// </summary>
	internal ComHandle<CommandBarControls> GetControls(CommandBar commandBar)
	{
		CommandBarControls temp = null;
		ComHandle<CommandBarControls> returnValue = null;
		
		if (commandBar != null)
		{
			try
			{
				temp = commandBar.Controls;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBarControls(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Returns the bar that a popup control opens, tracked with the other command bars.
	/// </summary>
	internal ComHandle<CommandBar> GetCommandBarFromPopup(CommandBarPopup commandBarPopup)
	{
		CommandBar temp = null;
		ComHandle<CommandBar> returnValue = null;
		
		if (commandBarPopup != null)
		{
			try
			{
				temp = commandBarPopup.CommandBar;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBar(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// index goes straight to the collection indexer. Office collections count from 1, and an
	/// out-of-range index fails inside the try, so the method returns null.
	/// </summary>
	internal ComHandle<CommandBarControl> GetControlByIndex(CommandBarControls collection, int index)
	{
		CommandBarControl temp = null;
		ComHandle<CommandBarControl> returnValue = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection[index];
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBarControl(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<CommandBars> GetCommandBars(VBE ide)
	{
		CommandBars temp = null;
		ComHandle<CommandBars> returnValue = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.CommandBars;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBars(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Numeric counterpart of GetCommandBarByName, with the same null result on any failure.
	/// </summary>
	internal ComHandle<CommandBar> GetCommandBarByIndex(CommandBars commandBars, int index)
	{
		CommandBar temp = null;
		ComHandle<CommandBar> returnValue = null;
		
		if (commandBars != null)
		{
			try
			{
				temp = commandBars[index];
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBar(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// A null ActiveVBProject and a failed read both yield null; only a real project is wrapped.
	/// </summary>
	internal ComHandle<VBProject> GetActiveVBProject(VBE ide)
	{
		ComHandle<VBProject> returnValue = null;
		VBProject temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.ActiveVBProject;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBProject(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<VBComponent> GetSelectedVBComponent(VBE ide)
	{
		ComHandle<VBComponent> returnValue = null;
		VBComponent temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.SelectedVBComponent;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBComponent(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The wrapper here is ExceptionClassifier, which builds the handle in m_listOfCodeModule in
	/// the same way the Wrap methods do.
	/// </summary>
	internal ComHandle<CodeModule> GetCodeModuleFromPane(CodePane codePane)
	{
		ComHandle<CodeModule> returnValue = null;
		CodeModule temp = null;
		
		if (codePane != null)
		{
			try
			{
				temp = codePane.CodeModule;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = ExceptionClassifier(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<CodeModule> GetCodeModule(VBComponent vbComponent)
	{
		ComHandle<CodeModule> returnValue = null;
		CodeModule temp = null;
		
		if (vbComponent != null)
		{
			try
			{
				temp = vbComponent.CodeModule;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = ExceptionClassifier(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<CodePanes> GetCodePanes(VBE ide)
	{
		ComHandle<CodePanes> returnValue = null;
		CodePanes temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.CodePanes;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCodePanes(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// TypeLibLoader is the code-pane wrapper; it places the handle in m_listOfCodePane.
	/// </summary>
	internal ComHandle<CodePane> GetActiveCodePane(VBE ide)
	{
		ComHandle<CodePane> returnValue = null;
		CodePane temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.ActiveCodePane;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = TypeLibLoader(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Item takes a 1-based index, as the Windows loop in getWindowFromCodePane also assumes. A bad
	/// index is swallowed and gives null.
	/// </summary>
	internal ComHandle<CodePane> GetCodePaneByIndex(CodePanes collection, int index)
	{
		ComHandle<CodePane> returnValue = null;
		CodePane temp = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = TypeLibLoader(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<CodePane> GetCodePane(CodeModule codeModule)
	{
		ComHandle<CodePane> returnValue = null;
		CodePane temp = null;
		
		if (codeModule != null)
		{
			try
			{
				temp = codeModule.CodePane;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = TypeLibLoader(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<Windows> GetWindows(VBE ide)
	{
		ComHandle<Windows> returnValue = null;
		Windows temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.Windows;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapWindows(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Window> GetWindowByIndex(Windows collection, int index)
	{
		Window temp = null;
		ComHandle<Window> returnValue = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapWindow(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// MainWindow is wrapped into the same m_listOfWindow as windows fetched by index, so both are
	/// released the same way.
	/// </summary>
	internal ComHandle<Window> GetMainWindow(VBE ide)
	{
		ComHandle<Window> returnValue = null;
		Window temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.MainWindow;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapWindow(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// DesignerWindow is a method call rather than a property. SecurityException and every other
	/// exception are caught and ignored alike, so both give null.
	/// </summary>
	internal ComHandle<Window> GetDesignerWindow(VBComponent vbComponent)
	{
		ComHandle<Window> returnValue = null;
		Window temp = null;
		
		if (vbComponent != null)
		{
			try
			{
				temp = vbComponent.DesignerWindow();
			}
			catch (SecurityException)
			{
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapWindow(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Resolves the module name through GetCodeModuleFromPane and releases that handle in finally,
	/// even when reading Name throws; such an exception still propagates to the caller. Returns
	/// null for a null pane or when no module is found.
	/// </summary>
	private string getModuleName(CodePane codePane)
	{
		ComHandle<CodeModule> traceable;
		CodeModule module;
		string temp = null;
		
		if (codePane != null)
		{
			traceable = GetCodeModuleFromPane(codePane);
			if (traceable != null)
			{
				module = traceable.Target;
				try
				{
					temp = module.Name;
				}
				finally
				{
					traceable.Release();
					traceable = null;
					module = null;
				}
			}
		}
		
		return temp;
	}

	/// <summary>
	/// Fallback that finds a pane's window by scanning the VBE's Windows collection. It first needs
	/// a non-empty module name. It then gets the VBE from the pane, fetches Windows through it and
	/// releases the VBE handle at once. Only code and designer windows are tested, and the first
	/// window whose caption contains the module name as a substring wins.
	/// </summary>
	private Window getWindowFromCodePane(CodePane codePane)
	{
		VBE ide;
		ComHandle<VBE> traceableVBE;
		string moduleName = null;
		Window returnValue = null;
		ComHandle<Windows> windows = null;
		Windows collection;
		ComHandle<Window> traceableWindow;
		Window window;

		moduleName = getModuleName(codePane);
		if (!string.IsNullOrEmpty(moduleName))
		{
			traceableVBE = GetVBEFromPane(codePane);
			if (traceableVBE != null)
			{
				ide = traceableVBE.Target;
				try
				{
					// The Windows handle outlives the VBE handle released below; it is released in
					// the outer finally after the scan.
					windows = GetWindows(ide);
				}
				finally
				{
					traceableVBE.Release();
					traceableVBE = null;
					ide = null;
				}
			}	
		}

		if (windows != null)
		{
			collection = windows.Target;
			try
			{
				// Windows is 1-based, so the loop runs from 1 through Count inclusive. Count is
				// read again on each test.
				for (int index = 1; index <= collection.Count; index++)
				{ 
					traceableWindow = GetWindowByIndex(collection, index);
					if (traceableWindow != null)
					{
						window = traceableWindow.Target;
						try
						{
							// Other window types fall through the switch untouched and are
							// released in the finally.
							switch (window.Type)
							{
								case vbext_WindowType.vbext_wt_CodeWindow:
								case vbext_WindowType.vbext_wt_Designer:
									string caption = window.Caption;
									if (!string.IsNullOrEmpty(caption))
									{
										if (caption.Contains(moduleName))
										{
											returnValue = window;
										}
									}
									break;
							}
						}
						finally
						{
							// Release only non-matching windows. The match keeps its handle in
							// m_listOfWindow, and its raw Window is returned; GetWindowFromPane
							// then wraps it again.
							if (returnValue == null)
							{
								traceableWindow.Release();
								traceableWindow = null;
								window = null;
							}
						}
					}
					// Stop at the first match so that later windows are not fetched and wrapped.
					if (returnValue != null) break;
				}
			}
			finally
			{
				// Runs whether or not a match was found, and also when reading a window throws, so
				// the collection handle is released before this method returns.
				windows.Release();
				windows = null;
				window = null;
			}
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Reads CodePane.Window directly. Only an UnauthorizedAccessException switches to the caption
	/// scan in getWindowFromCodePane; any other failure gives null. An exception thrown by the
	/// fallback is raised inside a catch clause, so the sibling catch-all does not absorb it and it
	/// reaches the caller.
	/// </summary>
	internal ComHandle<Window> GetWindowFromPane(CodePane codePane)
	{
		Window temp = null;
		ComHandle<Window> returnValue = null;
		
		if (codePane != null)
		{
			try
			{
				temp = codePane.Window;
			}
			catch (UnauthorizedAccessException)
			{
				temp = getWindowFromCodePane(codePane);
			}
			catch
			{
			}

			if (temp != null)
			{
				returnValue = WrapWindow(temp);
			}
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Used by getWindowFromCodePane to reach the Windows collection from a pane.
	/// </summary>
	internal ComHandle<VBE> GetVBEFromPane(CodePane codePane)
	{
		VBE temp = null;
		ComHandle<VBE> returnValue = null;
		
		if (codePane != null)
		{
			try
			{
				temp = codePane.VBE;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBE(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Unlike the getters, this method has no null check and no try. A null windows argument or a
	/// failing CreateToolWindow therefore throws to the caller. objectRef is cleared first and then
	/// filled by reference with the object hosted in the new tool window.
	/// </summary>
	internal ComHandle<Window> CreateToolWindow2(Windows windows, AddIn AddInInst, string progId, string caption, string guidPosition, out object objectRef)
	{
		ComHandle<Window> returnValue = null;
		Window temp = null;
		objectRef = null;
		
		temp = windows.CreateToolWindow(AddInInst, progId, caption, guidPosition, ref objectRef);
		if (temp != null)
		{
			returnValue = WrapWindow(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Window> GetActiveWindow(VBE ide)
	{
		ComHandle<Window> returnValue = null;
		Window temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.ActiveWindow;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapWindow(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<VBProjects> GetVBProjects(VBE ide)
	{
		ComHandle<VBProjects> returnValue = null;
		VBProjects temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.VBProjects;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBProjects(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<VBProject> GetVBProjectByIndex(VBProjects collection, int index)
	{
		ComHandle<VBProject> returnValue = null;
		VBProject temp = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBProject(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// The Parent of a VBComponents collection is its owning project.
	/// </summary>
	internal ComHandle<VBProject> GetParentProject(VBComponents vbComponents)
	{
		ComHandle<VBProject> returnValue = null;
		VBProject temp = null;
		
		if (vbComponents != null)
		{
			try
			{
				temp = vbComponents.Parent;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBProject(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<VBComponents> GetVBComponents(VBProject vbProject)
	{
		ComHandle<VBComponents> returnValue = null;
		VBComponents temp = null;
		
		if (vbProject != null)
		{
			try
			{
				temp = vbProject.VBComponents;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBComponents(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Collection returns the VBComponents that contains this component, wrapped into the
	/// collection list.
	/// </summary>
	internal ComHandle<VBComponents> GetComponentCollection(VBComponent vbComponent)
	{
		ComHandle<VBComponents> returnValue = null;
		VBComponents temp = null;
		
		if (vbComponent != null)
		{
			try
			{
				temp = vbComponent.Collection;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBComponents(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The new component is added with the given type. A failure of Add returns null rather than an
	/// exception.
	/// </summary>
	internal ComHandle<VBComponent> AddComponent(VBComponents collection, vbext_ComponentType componentType)
	{
		ComHandle<VBComponent> returnValue = null;
		VBComponent component = null;
		
		if (collection != null)
		{
			try
			{
				component = collection.Add(componentType);
			}
			catch
			{
			}
		}
		
		if (component != null)
		{
			returnValue = WrapVBComponent(component);
		}
		
		return returnValue;
	}
	
	internal ComHandle<VBComponent> GetComponentByIndex(VBComponents collection, int index)
	{
		ComHandle<VBComponent> returnValue = null;
		VBComponent component = null;
		
		if (collection != null)
		{
			try
			{
				component = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (component != null)
		{
			returnValue = WrapVBComponent(component);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// A code module's Parent is its component, tracked in m_listOfVBComponent.
	/// </summary>
	internal ComHandle<VBComponent> GetComponentFromModule(CodeModule codeModule)
	{
		ComHandle<VBComponent> returnValue = null;
		VBComponent component = null;
		
		if (codeModule != null)
		{
			try
			{
				component = codeModule.Parent;
			}
			catch
			{
			}
		}
		
		if (component != null)
		{
			returnValue = WrapVBComponent(component);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The clauses for index, not-supported and null-reference errors are empty and are followed by
	/// a catch-all, so every failure from Item returns null.
	/// </summary>
	internal ComHandle<Property> GetPropertyByName(Properties collection, string index)
	{
		ComHandle<Property> returnValue = null;
		Property property = null;
		
		if (collection != null)
		{
			try
			{
				property = collection.Item(index);
			}
			catch (IndexOutOfRangeException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (NullReferenceException)
			{
			}
			catch
			{
			}
		}
		
		if (property != null)
		{
			returnValue = WrapProperty(property);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Numeric counterpart of GetPropertyByName, with a single catch-all.
	/// </summary>
	internal ComHandle<Property> GetPropertyByIndex(Properties collection, int index)
	{
		ComHandle<Property> returnValue = null;
		Property property = null;
		
		if (collection != null)
		{
			try
			{
				property = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (property != null)
		{
			returnValue = WrapProperty(property);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Any exception from NativeMethods.LoadRegTypeLib is swallowed; only a non-null library is
	/// wrapped into m_listOfTypeLib.
	/// </summary>
	internal ComHandle<ITypeLib> LoadTypeLib(string rgUID, int wVerMajor)
	{
		ITypeLib tlib = null;
		ComHandle<ITypeLib> returnValue = null;
		
		try
		{
			tlib = NativeMethods.LoadRegTypeLib(rgUID, wVerMajor);
		}
		catch
		{
		}
		
		if (tlib != null)
		{
			returnValue = WrapTypeLib(tlib);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The index of the type within its library comes back through the out parameter but is
	/// discarded; only the library is wrapped.
	/// </summary>
	internal ComHandle<ITypeLib> GetContainingTypeLib(ITypeInfo info)
	{
		ITypeLib tlib = null;
		ComHandle<ITypeLib> returnValue = null;
		int index = (-1);
		
		if (info != null)
		{
			try
			{
				info.GetContainingTypeLib(out tlib, out index);
			}
			catch
			{
			}
		}
		
		if (tlib != null)
		{
			returnValue = WrapTypeLib(tlib);
		}
		
		return returnValue;
	}

	internal ComHandle<Addins> GetAddins(VBE ide)
	{
		ComHandle<Addins> returnValue = null;
		Addins temp = null;
		
		if (ide != null)
		{
			try
			{
				temp = ide.Addins;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapAddins(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<AddIn> GetAddInByIndex(Addins collection, int index)
	{
		ComHandle<AddIn> returnValue = null;
		AddIn temp = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapAddIn(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// The COMException clause and the catch-all both swallow the error, so a component whose
	/// Properties cannot be read gives null.
	/// </summary>
	internal ComHandle<Properties> GetComponentProperties(VBComponent receiver)
	{
		ComHandle<Properties> returnValue = null;
		Properties property = null;
		
		if (receiver != null)
		{
			try
			{
				property = receiver.Properties;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
			}
			catch
			{
			}
		}
		
		if (property != null)
		{
			returnValue = WrapProperties(property);
		}
		
		return returnValue;
	}
	
	internal ComHandle<References> GetReferences(VBProject vbProject)
	{
		References temp = null;
		ComHandle<References> returnValue = null;
		
		if (vbProject != null)
		{
			try
			{
				temp = vbProject.References;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapReferences(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Reference> GetReferenceByIndex(References collection, int index)
	{
		ComHandle<Reference> returnValue = null;
		Reference temp = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Item(index);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapReference(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Parent is typed as object, so its handle goes to m_listOfObjects; GetParentPopupControl then
	/// tests the target for CommandBarPopup.
	/// </summary>
	internal ComHandle<object> GetParentObject(CommandBar receiver)
	{
		ComHandle<object> returnValue = null;
		object temp = null;
		
		if (receiver != null)
		{
			try
			{
				temp = receiver.Parent;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapObject(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// fileName is passed on unchecked, and any failure of Import gives null.
	/// </summary>
	internal ComHandle<VBComponent> ImportComponent(VBComponents collection, string fileName)
	{
		ComHandle<VBComponent> returnValue = null;
		VBComponent temp = null;
		
		if (collection != null)
		{
			try
			{
				temp = collection.Import(fileName);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapVBComponent(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// The trailing true is the Visible argument of the MSForms Controls.Add method. The new
	/// control is tracked in m_listOfControl.
	/// </summary>
	internal ComHandle<IControl> AddControlToControls(Controls controls, string progId, string componentName)
	{
		ComHandle<IControl> returnValue = null;
		IControl temp = null;
		
		if (controls != null)
		{
			try
			{
				temp = controls.Add(progId, componentName, true);
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControl(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Controls> GetControlsFromUserForm(UserForm userForm)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (userForm != null)
		{
			try
			{
				temp = userForm.Controls;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Selected returns the controls currently selected in the designer as a Controls collection,
	/// tracked in the same list as full control collections.
	/// </summary>
	internal ComHandle<Controls> GetSelectedControlsFromUserForm(UserForm userForm)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (userForm != null)
		{
			try
			{
				temp = userForm.Selected;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<Controls> GetSelectedControlsFromFrame(Frame frame)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (frame != null)
		{
			try
			{
				temp = frame.Selected;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}

	internal ComHandle<Controls> GetSelectedControlsFromPage(Page page)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (page != null)
		{
			try
			{
				temp = page.Selected;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// The selected page is tracked in m_listOfPage, while pages fetched by index through
	/// GetPageFromPages go to m_listOfObjects.
	/// </summary>
	internal ComHandle<Page> GetSelectedItemFromMultiPage(MultiPage multiPage)
	{
		Page temp = null;
		ComHandle<Page> returnValue = null;
		
		if (multiPage != null)
		{
			try
			{
				temp = multiPage.SelectedItem;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectPage(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Controls> GetControlsFromFrame(Frame frame)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (frame != null)
		{
			try
			{
				temp = frame.Controls;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}
	
	internal ComHandle<Controls> GetControlsFromPage(Page page)
	{
		ComHandle<Controls> returnValue = null;
		Controls temp = null;
		
		if (page != null)
		{
			try
			{
				temp = page.Controls;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = RegisterTraceableComObjectControls(temp);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Designer comes back as object. The cast to UserForm sits outside the try, so a designer that
	/// is not a UserForm raises InvalidCastException to the caller instead of returning null.
	/// </summary>
	internal ComHandle<UserForm> GetDesignerUserFormFromFile(VBComponent file)
	{
		object userForm = null;
		ComHandle<UserForm> returnValue = null;
		
		if (file != null)
		{
			try
			{
				userForm = file.Designer;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
			}
			catch
			{
			}
		}
		
		if (userForm != null)
		{
			UserForm value = ((UserForm)userForm);
			returnValue = RegisterTraceableComObjectUserForm(value);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Reads the button's Parent as a CommandBar and tracks it with the other command bars.
	/// </summary>
	internal ComHandle<CommandBar> GetCommandBar(CommandBarButton receiver)
	{
		CommandBar temp = null;
		ComHandle<CommandBar> returnValue = null;
		
		if (receiver != null)
		{
			try
			{
				temp = receiver.Parent;
			}
			catch
			{
			}
		}
		
		if (temp != null)
		{
			returnValue = WrapCommandBar(temp);
		}
		
		return returnValue;
	}

	/// <summary>
	/// Parent is typed as object here, so the handle joins m_listOfObjects.
	/// </summary>
	internal ComHandle<object> GetParentFromControl(IControl control)
	{
		ComHandle<object> returnValue = null;
		object value = null;
		
		if (control != null)
		{
			try
			{
				value = control.Parent;
			}
			catch
			{
			}
		}
		
		if (value != null)
		{
			returnValue = WrapObject(value);
		}
		
		return returnValue;		
	}

	internal ComHandle<object> GetParentFromPage(Page page)
	{
		ComHandle<object> returnValue = null;
		object value = null;
		
		if (page != null)
		{
			try
			{
				value = page.Parent;
			}
			catch
			{
			}
		}
		
		if (value != null)
		{
			returnValue = WrapObject(value);
		}
		
		return returnValue;		
	}

	/// <summary>
	/// The Pages and Tabs collections get lists of their own, unlike the single items fetched from
	/// them.
	/// </summary>
	internal ComHandle<Pages> GetPagesFromMultiPage(MultiPage multiPage)
	{
		ComHandle<Pages> returnValue = null;
		Pages myPages = null;
		
		if (multiPage != null)
		{
			try
			{
				myPages = multiPage.Pages;
			}
			catch
			{
			}
		}
		
		if (myPages != null)
		{
			returnValue = RegisterTraceableComObjectPages(myPages);
		}
		
		return returnValue;		
	}

	internal ComHandle<Tabs> GetTabsFromTabStrip(TabStrip tabStrip)
	{
		ComHandle<Tabs> returnValue = null;
		Tabs myTabs = null;
		
		if (tabStrip != null)
		{
			try
			{
				myTabs = tabStrip.Tabs;
			}
			catch
			{
			}
		}
		
		if (myTabs != null)
		{
			returnValue = RegisterTraceableComObjectTabs(myTabs);
		}
		
		return returnValue;		
	}

	/// <summary>
	/// Items taken from Controls, and in the two methods below from Pages and Tabs, are all wrapped
	/// as object into m_listOfObjects rather than into the typed control or page lists.
	/// </summary>
	internal ComHandle<object> GetControlFromControls(Controls controls, int index)
	{
		ComHandle<object> returnValue = null;
		object value = null;
		
		if (controls != null)
		{
			try
			{
				value = controls.Item(index);
			}
			catch
			{
			}
		}
		
		if (value != null)
		{
			returnValue = WrapObject(value);
		}
		
		return returnValue;		
	}
	
	internal ComHandle<object> GetPageFromPages(Pages pages, int index)
	{
		ComHandle<object> returnValue = null;
		object value = null;
		
		if (pages != null)
		{
			try
			{
				value = pages.Item(index);
			}
			catch
			{
			}
		}
		
		if (value != null)
		{
			returnValue = WrapObject(value);
		}
		
		return returnValue;		
	}
	
	internal ComHandle<object> GetTabFromTabs(Tabs tabs, int index)
	{
		ComHandle<object> returnValue = null;
		object value = null;
		
		if (tabs != null)
		{
			try
			{
				value = tabs.Item(index);
			}
			catch
			{
			}
		}
		
		if (value != null)
		{
			returnValue = WrapObject(value);
		}
		
		return returnValue;		
	}

	/// <summary>
	/// Every wrapper below has the same form: the COM object, this tracker and the list for its
	/// static type go to the ComHandle constructor. The list a handle joins decides where
	/// CheckAllReleased reports it and which list must be passed to ReleaseTracked.
	/// </summary>
	internal ComHandle<object> WrapObject(object obj)
	{
		return new ComHandle<object>(obj, this, m_listOfObjects);
	}
	
	internal ComHandle<VBE> WrapVBE(VBE obj)
	{
		return new ComHandle<VBE>(obj, this, m_listOfVbe);
	}

	internal ComHandle<CommandBarControls> WrapCommandBarControls(CommandBarControls obj)
	{
		return new ComHandle<CommandBarControls>(obj, this, m_listOfCommandBarControls);
	}
	
	internal ComHandle<CommandBarControl> WrapCommandBarControl(CommandBarControl obj)
	{
		return new ComHandle<CommandBarControl>(obj, this, m_listOfCommandBarControl);
	}

	internal ComHandle<CommandBar> WrapCommandBar(CommandBar obj)
	{
		return new ComHandle<CommandBar>(obj, this, m_listOfCommandBar);
	}
	
	internal ComHandle<CommandBars> WrapCommandBars(CommandBars obj)
	{
		return new ComHandle<CommandBars>(obj, this, m_listOfCommandBars);
	}

	/// <summary>
	/// Wraps code modules into m_listOfCodeModule; GetCodeModuleFromPane and GetCodeModule call it.
	/// </summary>
	internal ComHandle<CodeModule> ExceptionClassifier(CodeModule obj)
	{
		return new ComHandle<CodeModule>(obj, this, m_listOfCodeModule);
	}
	
	internal ComHandle<CodePanes> WrapCodePanes(CodePanes obj)
	{
		return new ComHandle<CodePanes>(obj, this, m_listOfCodePanes);
	}
	
	/// <summary>
	/// Wraps code panes into m_listOfCodePane for GetActiveCodePane, GetCodePaneByIndex and
	/// GetCodePane.
	/// </summary>
	internal ComHandle<CodePane> TypeLibLoader(CodePane obj)
	{
		return new ComHandle<CodePane>(obj, this, m_listOfCodePane);
	}
	
	internal ComHandle<Windows> WrapWindows(Windows obj)
	{
		return new ComHandle<Windows>(obj, this, m_listOfWindows);
	}
	
	internal ComHandle<Window> WrapWindow(Window obj)
	{
		return new ComHandle<Window>(obj, this, m_listOfWindow);
	}
	
	internal ComHandle<VBProjects> WrapVBProjects(VBProjects obj)
	{
		return new ComHandle<VBProjects>(obj, this, m_listOfVBProjects);
	}
	
	internal ComHandle<VBProject> WrapVBProject(VBProject obj)
	{
		return new ComHandle<VBProject>(obj, this, m_listOfVBProject);
	}
	
	internal ComHandle<References> WrapReferences(References obj)
	{
		return new ComHandle<References>(obj, this, m_listOfReferences);
	}
	
	internal ComHandle<Reference> WrapReference(Reference obj)
	{
		return new ComHandle<Reference>(obj, this, m_listOfReference);
	}
	
	internal ComHandle<VBComponents> WrapVBComponents(VBComponents obj)
	{
		return new ComHandle<VBComponents>(obj, this, m_listOfVBComponents);
	}
	
	internal ComHandle<VBComponent> WrapVBComponent(VBComponent obj)
	{
		return new ComHandle<VBComponent>(obj, this, m_listOfVBComponent);
	}
	
	internal ComHandle<ITypeLib> WrapTypeLib(ITypeLib obj)
	{
		return new ComHandle<ITypeLib>(obj, this, m_listOfTypeLib);
	}

	internal ComHandle<Addins> WrapAddins(Addins obj)
	{
		return new ComHandle<Addins>(obj, this, m_listOfAddins);
	}
	
	internal ComHandle<AddIn> WrapAddIn(AddIn obj)
	{
		return new ComHandle<AddIn>(obj, this, m_listOfAddIn);
	}
	
	internal ComHandle<Properties> WrapProperties(Properties obj)
	{
		return new ComHandle<Properties>(obj, this, m_listOfProperties);
	}
	
	internal ComHandle<Property> WrapProperty(Property obj)
	{
		return new ComHandle<Property>(obj, this, m_listOfProperty);
	}

	/// <summary>
	/// The RegisterTraceableComObject methods serve the MSForms types in the same way the Wrap
	/// methods serve the editor types.
	/// </summary>
	internal ComHandle<UserForm> RegisterTraceableComObjectUserForm(UserForm form)
	{
		return new ComHandle<UserForm>(form, this, m_listOfForm);
	}
	
	internal ComHandle<Controls> RegisterTraceableComObjectControls(Controls controls)
	{
		return new ComHandle<Controls>(controls, this, m_listOfControls);
	}
	
	internal ComHandle<IControl> RegisterTraceableComObjectControl(IControl control)
	{
		return new ComHandle<IControl>(control, this, m_listOfControl);
	}
	
	internal ComHandle<Pages> RegisterTraceableComObjectPages(Pages pages)
	{
		return new ComHandle<Pages>(pages, this, m_listOfPages);
	}
	
	internal ComHandle<Page> RegisterTraceableComObjectPage(Page page)
	{
		return new ComHandle<Page>(page, this, m_listOfPage);
	}

	internal ComHandle<Tabs> RegisterTraceableComObjectTabs(Tabs tabs)
	{
		return new ComHandle<Tabs>(tabs, this, m_listOfTabs);
	}

	/// <summary>
	/// Checks every list in turn and throws at the first non-empty one, so a single call reports
	/// one leaked type even when several lists hold entries. With tracing off, each check returns
	/// at once and nothing is reported.
	/// </summary>
	internal void CheckAllReleased()
	{
		throwExceptionIfInstancesExistInList(m_listOfObjects);
		throwExceptionIfInstancesExistInList(m_listOfVbe);
		throwExceptionIfInstancesExistInList(m_listOfCommandBars);
		throwExceptionIfInstancesExistInList(m_listOfCommandBar);
		throwExceptionIfInstancesExistInList(m_listOfCommandBarControls);
		throwExceptionIfInstancesExistInList(m_listOfCommandBarControl);
		throwExceptionIfInstancesExistInList(m_listOfEvents);
		throwExceptionIfInstancesExistInList(m_listOfCommandBarEvents);
		throwExceptionIfInstancesExistInList(m_listOfCodeModule);
		throwExceptionIfInstancesExistInList(m_listOfCodePanes);
		throwExceptionIfInstancesExistInList(m_listOfCodePane);
		throwExceptionIfInstancesExistInList(m_listOfWindows);
		throwExceptionIfInstancesExistInList(m_listOfWindow);
		throwExceptionIfInstancesExistInList(m_listOfVBProjects);
		throwExceptionIfInstancesExistInList(m_listOfVBProject);
		throwExceptionIfInstancesExistInList(m_listOfVBComponents);
		throwExceptionIfInstancesExistInList(m_listOfVBComponent);
		throwExceptionIfInstancesExistInList(m_listOfAddins);
		throwExceptionIfInstancesExistInList(m_listOfAddIn);
		throwExceptionIfInstancesExistInList(m_listOfProperties);
		throwExceptionIfInstancesExistInList(m_listOfProperty);
		throwExceptionIfInstancesExistInList(m_listOfReferences);
		throwExceptionIfInstancesExistInList(m_listOfReference);
		throwExceptionIfInstancesExistInList(m_listOfTypeLib);
		throwExceptionIfInstancesExistInList(m_listOfPicture);
		throwExceptionIfInstancesExistInList(m_listOfForm);
		throwExceptionIfInstancesExistInList(m_listOfControls);
		throwExceptionIfInstancesExistInList(m_listOfControl);
		throwExceptionIfInstancesExistInList(m_listOfPages);
		throwExceptionIfInstancesExistInList(m_listOfPage);
		throwExceptionIfInstancesExistInList(m_listOfTabs);
	}

	/// <summary>
	/// Derives from AxHost to reach its protected static GetIPictureDispFromPicture; the base
	/// constructor requires a class id string.
	/// </summary>
	private class PictureConverter : AxHost
	{
		internal PictureConverter() 
			: base("{63109182-966B-4e3c-A8B2-8BC4A88D221C}")
		{
		}
	
		/// <summary>
		/// Converts a System.Drawing.Image into an OLE picture. Exceptions that
		/// ExceptionFilter.IsFatal reports as fatal are rethrown; any other failure, including a
		/// failed cast, returns null.
		/// </summary>
		internal static IPictureDisp ConvertToPictureDisp(Image picture)
		{
			IPictureDisp returnValue = null;
			try
			{
				returnValue = (IPictureDisp) GetIPictureDispFromPicture(picture);
			}
			catch (Exception ex)
			{
				if (ExceptionFilter.IsFatal(ex)) throw;
			}
			return returnValue;
		}
	}
}
}
