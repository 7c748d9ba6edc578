using System;

using Microsoft.Vbe.Interop.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// One component of a UserForm designer: the form itself, a control, a MultiPage page or a TabStrip tab.
	/// </summary>
	internal class VbComponent : ICodeMember
	{
		private readonly HostContext m_context;
		private readonly ComObjectHandle m_handle;
		private readonly FormsComponentHost m_host;
		private readonly ICodeMember m_parent;

		/// <summary>
		/// The registry argument is not stored. The handle and the host belong to the caller and
		/// are never released here.
		/// </summary>
		public VbComponent(IRegistry registry, HostContext context, ComObjectHandle handle, FormsComponentHost host, ICodeMember parent)
		{
			m_context = context;
			m_handle = handle;
			m_host = host;
			m_parent = parent;
		}

		public object ComObject
		{
			get
			{
				return m_handle.Target;
			}
		}

		public ICodeMember Parent
		{
			get
			{
				return m_parent;
			}
		}

		/// <summary>
		/// The controls of a form are public members of the form's class.
		/// </summary>
		public MemberFlags Modifiers
		{
			get
			{
				return MemberFlags.Public;
			}
		}

		/// <summary>
		/// Checked in this order: a control, a MultiPage page, a TabStrip tab. Anything else is
		/// taken to be the form, which is named after the component that hosts the designer.
		/// </summary>
		public string Name
		{
			get
			{
				object comObject = ComObject;
				IControl control = comObject as IControl;
				if (control != null)
				{
					return control.Name;
				}

				Page page = comObject as Page;
				if (page != null)
				{
					return ((IPage)page).Name;
				}

				Tab tab = comObject as Tab;
				if (tab != null)
				{
					return tab.Name;
				}

				// the form: named as its component
				return ((HostSession)m_host.Host).Name;
			}
		}

		/// <summary>
		/// The property is read on the wrapped COM object.
		/// </summary>
		public object GetProperty(string name)
		{
			return m_context.ReadProperty(ComObject, name);
		}
	}
}
