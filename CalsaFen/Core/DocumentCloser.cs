/*
 * Closes a set of loaded host documents as a command. Execute asks GetDocuments for the documents
 * that the configured StageKind selects. DetermineProceedings turns the first dirty active-layout
 * document into at most one Yes/No/Cancel prompt. Close then activates each selected document with
 * a ReadMode. The StageKind given to the constructor is the only input that changes the selection,
 * and DocumentCloserCommand is a sealed subclass that only fixes the bitmap and action target.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Extensions;
using IApplicationHost = CalsaFen.HostExtensibility.Abstractions.HostExtension;
using IAddInServices = CalsaFen.ObjectModel.AddinHost;
using IAddInContext = CalsaFen.HostExtensibility.Abstractions.DocumentWindow;
using OptionFlags = CalsaFen.HostExtensibility.Abstractions.HostFeature;
using ScopeKind = CalsaFen.HostExtensibility.Abstractions.ScopeKind;
using DocumentExpectedReturn = CalsaFen.HostExtensibility.Abstractions.MessageLevel;

namespace CalsaFen.Core
{
	/// <summary>
	/// Subclasses pick the selection through the StageKind they pass in. The base call fixes the
	/// command flags to None, exports headers and footers, and uses SaveMode.Default.
	/// </summary>
	abstract class DocumentCloser : DocumentCommand
	{
		/// <summary>
		/// Selection rule for GetDocuments. It is set once in the constructor and read on every
		/// Execute.
		/// </summary>
		private readonly StageKind m_actionResource;

		internal DocumentCloser(IOperatingSystem operatingSystem, IApplicationHost application, IAddInServices addInServices, ProviderContext providerContext, StageKind which, string name, int bitmap, CalsaFen.ObjectModel.CommandFlags actionTarget)
            : base(operatingSystem, application, addInServices, providerContext, name, bitmap, CalsaFen.ObjectModel.CommandFlags.None, actionTarget, ExportFlags.Headers | ExportFlags.Footers, SaveMode.Default)
		{
            // Hosts that report the Word feature also allow the Application target, in addition to
            // Itself and Global.
            if (application.SupportedFlags.Contains(OptionFlags.Word))
            {
                this.targetSupport = CalsaFen.ObjectModel.CommandFlags.Itself | CalsaFen.ObjectModel.CommandFlags.Global | CalsaFen.ObjectModel.CommandFlags.Application;
            }
            else
            {
                this.targetSupport = CalsaFen.ObjectModel.CommandFlags.Itself | CalsaFen.ObjectModel.CommandFlags.Global;
            }
            m_actionResource = which;
		}

		protected override void Execute(AlignmentMode alignment, object[] parameters)
		{
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Fetched once so that the Middle stage can compare every candidate against it.
            IAddInContext activeDocument = services.CommandTargets.GetDocumentCore(ScopeKind.Active, OptionFlags.Default, DocumentExpectedReturn.MustBe);
            // Supplies ApplicationExitRequested, which decides whether non-active-layout documents
            // are kept in the Start and Middle stages.
            CloseOptions closeOptions = this.operatingSystemDependencies.GetExtension<CloseOptions>();
            List<IAddInContext> documents = GetDocuments(m_actionResource, activeDocument, closeOptions);
			CloseChoice choice = DetermineProceedings(documents);
			// On Cancel nothing is closed, but the cursor is still reset below.
			if (choice != CloseChoice.Cancel)
			{
                Close(documents, choice);
			}
            Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

        private static void Close(List<IAddInContext> docsList, CloseChoice result)
        {
            // A null list is ignored, and an empty one does nothing.
            if (docsList != null)
            {
                ReadMode opts;
                // Cancel never reaches here because Execute filters it out, so any answer other
                // than Discard means Save.
                if (result == CloseChoice.Discard)
                {
                    opts = ReadMode.Discard;
                }
                else
                {
                    opts = ReadMode.Save;
                }
                foreach (IAddInContext docCore in docsList)
                {
                    // The user's answer applies only to active-layout documents, and every other
                    // document is passed ReadMode.Discard whatever the answer. For example,
                    // answering Yes with one active and two other documents gives one Save call
                    // and two Discard calls.
                    if (docCore.Document == LayoutKind.Active)
                    {
                        docCore.Activate(opts);
                    }
                    else
                    {
                        docCore.Activate(ReadMode.Discard);
                    }
                }
            }
        }

        private CloseChoice DetermineProceedings(List<IAddInContext> docsList)
        {
            DialogResult response;
            // Discard is the default, so a list with no dirty active-layout document closes
            // without any prompt, and so does an empty list.
            CloseChoice result = CloseChoice.Discard;
            foreach (IAddInContext docCore in docsList)
            {
                if (docCore.Document == LayoutKind.Active)
                {
                    if (docCore.IsDirty)
                    {
                        // The single localized question covers every active-layout document in the
                        // list, dirty or not.
                        string question = services.Strings.Format("MsgActionWhenClosingDocuments");
                        response = services.ShowQuestion(question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (response == DialogResult.Cancel)
                        {
                            result = CloseChoice.Cancel;
                        }
                        else if (response == DialogResult.Yes)
                        {
                            result = CloseChoice.Save;
                        }
                        else
                        {
                            // No, and any other result the dialog returns, maps to Discard.
                            result = CloseChoice.Discard;
                        }
                        // Stopping here means the user is asked at most once per run.
                        break;
                    }
                }
            }
            return result;
        }

        private static bool ShouldThisDocumentBeRetained(IAddInContext core, StageKind which, IAddInContext activeDocument, CloseOptions ap)
        {
            // Null documents, and StageKind values without a case below, are never retained.
            bool retain = false;
            if (core != null)
            {
                switch (which)
                {
                    case StageKind.Start:
                        // Start keeps every active-layout document, and keeps the rest only while
                        // no application exit is requested.
                        if (core.Document == LayoutKind.Active)
                        {
                            retain = true;
                        }
                        else
                        {
                            if (!ap.ApplicationExitRequested)
                            {
                                retain = true;
                            }
                        }
                        break;
                    case StageKind.Complete:
                        // Complete keeps designers only.
                        if (core.IsDesigner)
                        {
                            retain = true;
                        }
                        break;
                    case StageKind.Finish:
                        // Finish keeps a document if any one of the three tests holds, so their
                        // order does not change the result.
                        if (core.IsTextEditor)
                        {
                            retain = true;
                        }
                        else if (core.HasCodeModule)
                        {
                            retain = true;
                        }
                        else if (core.IsReadOnlyContext)
                        {
                            retain = true;
                        }
                        break;
                    case StageKind.Middle:
                        // Middle first drops the document equal to the active one, then applies
                        // the same rule as Start.
                        if (!core.Equals(activeDocument))
                        {
                            if (core.Document == LayoutKind.Active)
                            {
                                retain = true;
                            }
                            else if (!ap.ApplicationExitRequested)
                            {
                                retain = true;
                            }
                        }
                        break;
                }
            }
            return retain;
        }

		private List<IAddInContext> GetDocuments(StageKind which, IAddInContext activeDocument, CloseOptions dEx)
		{
			List<IAddInContext> result = new List<IAddInContext>();
			List<IAddInContext> allDocs = hostDocuments.AllDocumentsInCoreList;
			// With no document list the result is empty, which DetermineProceedings answers with
			// Discard and Close walks without effect.
			if (allDocs != null)
			{
				foreach (IAddInContext core in allDocs)
				{
					// Unloaded documents are skipped before the stage rule is applied.
					if (core.IsLoaded)
					{
                        bool retain = ShouldThisDocumentBeRetained(core, which, activeDocument, dEx);
						if (retain)
						{
							result.Add(core);
						}
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Save and Discard decide the ReadMode in Close, and Cancel makes Execute skip closing
        /// entirely.
        /// </summary>
        private enum CloseChoice : int
        {
            Save = 1,
            Discard = 2,
            Cancel = 3,
        }
	}

	/// <summary>
	/// A close command: the documents it closes are the ones its StageKind picks (Start: all, Middle: all but the
	/// active one, Complete: designers, Finish: code windows).
	/// </summary>
	sealed class DocumentCloserCommand : DocumentCloser
	{
		/// <summary>
		/// Passes bitmap 0 and CommandFlags.None as the action target, so all behaviour comes from
		/// DocumentCloser.
		/// </summary>
		internal DocumentCloserCommand(IOperatingSystem operatingSystem, IApplicationHost hostSustainer, IAddInServices actCfg, ProviderContext commandBarProvider, StageKind which, string name)
			: base(operatingSystem, hostSustainer, actCfg, commandBarProvider, which, name, 0, CalsaFen.ObjectModel.CommandFlags.None)
		{
		}
	}
}
