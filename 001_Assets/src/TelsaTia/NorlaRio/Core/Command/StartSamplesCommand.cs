/*
 * Prepares and launches the AR samples for a set of activities by chaining steps in one sequential
 * command: a camera access check, a portrait notice, the loader view, loading any uncached asset
 * libraries, a wait until the loader view reports complete, and finally showing the AR view.
 * Completion handlers on single steps feed state back into the command. The loader view captured
 * when it is shown is later used for progress updates and for the wait flag. Without camera access
 * the sequence stops early. Either way, complete() marks the command Complete and raises
 * OnComplete.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Altetia.Core;
using Altetia.Util;
using Altetia.Command;
using Altetia.AssetManagement;
using Altetia.Events;

using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.Data;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Commands;
using TelsaTia.NorlaRio.UI.Views;

namespace TelsaTia.NorlaRio.Core.Command 
{
	public class StartSamplesCommand : KAbstractDisposable, ICommand
	{
		#region Public Properties
		public event EventHandler OnComplete;
		public CommandState CurrentState {get; private set;}
		#endregion

		#region Private Members
		/// <summary>
		/// Activities passed to the constructor; read both when building the library list and when
		/// creating the AR view data.
		/// </summary>
		IEnumerable<ARActivityVO> m_Activities;
		SequentialCommand m_StartSamplesSequence = null;
		/// <summary>
		/// Captured from the show-loader step and null until that step completes, so the progress
		/// handlers and the wait flag depend on that step running first in the sequence.
		/// </summary>
		LoaderView m_LoaderView = null;
		#endregion

		#region Constructor
		public StartSamplesCommand(IEnumerable<ARActivityVO> _activities)
		{
			CurrentState = CommandState.Idle;
			
			m_Activities = _activities;
		}
		#endregion

		#region Overrides
		protected override void DisposeSelf ()
		{
			OnComplete = null;

			// The sequence is disposed only when it is not Running; in both cases the reference is
			// dropped.
			if (m_StartSamplesSequence != null && m_StartSamplesSequence.CurrentState != CommandState.Running)
			{
				m_StartSamplesSequence.Dispose();
			}
			m_StartSamplesSequence = null;

			m_LoaderView = null;

			base.DisposeSelf ();
		}
		#endregion

		#region Public Methods
		public void Start()
		{
			// A second Start while running is ignored; after completion, Start builds a fresh
			// sequence.
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;

			m_StartSamplesSequence = new SequentialCommand();
			m_StartSamplesSequence.OnComplete += HandleStartSamplesOnComplete;
			m_StartSamplesSequence.AppendCommand(InitCheckForCameraAccessCommand());
			m_StartSamplesSequence.AppendCommand(new ShowPortraitAppNoticeCommand());
			m_StartSamplesSequence.AppendCommand(InitShowLoaderViewCommand());
			// The library list and the cache checks are computed here, when Start runs, not when
			// this step is reached.
			m_StartSamplesSequence.AppendCommand(InitLoadSampleLibrariesCommand());
			m_StartSamplesSequence.AppendCommand(new WaitOnFlagCommand(IsLoaderUIComplete));
			m_StartSamplesSequence.AppendCommand(new ExecuteActionCommand(startARView));
			m_StartSamplesSequence.Start();
		}
		#endregion

		#region Private Methods

		ICommand InitCheckForCameraAccessCommand()
		{
			Vuforia.CheckForCameraAccessCommand __cmd = new Vuforia.CheckForCameraAccessCommand();
			__cmd.OnComplete += HandleCheckForCameraAccessComplete;
			return __cmd;
		}

		void HandleCheckForCameraAccessComplete(object _sender, EventArgs _e)
		{
			Vuforia.CheckForCameraAccessCommand __cmd = _sender as Vuforia.CheckForCameraAccessCommand;
			__cmd.OnComplete -= HandleCheckForCameraAccessComplete;

			// Without camera access the remaining steps are skipped by stopping the sequence, and
			// the command completes at once; with access the sequence simply moves on.
			if (!__cmd.HasCameraAccess)
			{
				m_StartSamplesSequence.Stop();
				complete();
			}
		}

		void HandleStartSamplesOnComplete(object sender, EventArgs e)
		{
			complete ();
		}

		/// <summary>
		/// Flag for the wait step: false until the loader view exists and reports IsComplete.
		/// </summary>
		bool IsLoaderUIComplete()
		{
			return m_LoaderView != null && m_LoaderView.IsComplete;
		}

		ICommand InitShowLoaderViewCommand()
		{
			ShowLoaderViewCommand ___cmd = new ShowLoaderViewCommand();
			___cmd.OnComplete += HandleShowLoaderViewComplete;

			return ___cmd;
		}

		void HandleShowLoaderViewComplete(object _sender, EventArgs _e)
		{
			ShowLoaderViewCommand ___cmd = _sender as ShowLoaderViewCommand;
			___cmd.OnComplete -= HandleShowLoaderViewComplete;

			m_LoaderView = ___cmd.View;
		}

		ICommand InitLoadSampleLibrariesCommand()
		{
			// The common asset library always comes first, followed by each activity's libraries
			// in order; activities with null AssetLibraries add nothing, and names are not
			// deduplicated.
			List<string> __libraries = new List<string>()
			{
				"LibraryOlafBdayCommonAssets",
			};

			foreach (ARActivityVO __activity in m_Activities)
			{
				if (__activity.AssetLibraries == null) continue;
				__libraries.AddRange(__activity.AssetLibraries);
			}

			LoadLibrariesSequence ___loadSequence = new LoadLibrariesSequence();
			___loadSequence.OnProgress += HandleLoadLibrariesOnProgress;
			___loadSequence.OnComplete += HandleLoadLibrariesOnComplete;

			foreach (string libraryName in __libraries)
			{
				// Only uncached libraries get a step, one library per LoadLibrariesCommand; if
				// every library is cached, the returned sequence has no steps.
				if ( !AssetManager.Instance.IsLibraryCached(libraryName) )
					___loadSequence.AppendCommand(new LoadLibrariesCommand(new string[]{libraryName}, false, true));
			}

			return ___loadSequence;
		}

		void HandleLoadLibrariesOnComplete (object sender, EventArgs e)
		{
			LoadLibrariesSequence ___seq = sender as LoadLibrariesSequence;
			___seq.OnProgress -= HandleLoadLibrariesOnProgress;
			___seq.OnComplete -= HandleLoadLibrariesOnComplete;

			// Fills the progress bar once the load sequence finishes, whatever Progress value was
			// last reported.
			m_LoaderView.SetLoadProgress(1f);
		}

		void HandleLoadLibrariesOnProgress(object sender, EventArgs e)
		{
			LoadLibrariesSequence ___seq = sender as LoadLibrariesSequence;
			m_LoaderView.SetLoadProgress(___seq.Progress);
		}

		void startARView()
		{
			// Passes the same common library name used for loading, plus a HUD prefab name, to the
			// AR view.
			ARViewInitData __viewData = new ARViewInitData(m_Activities, "LibraryOlafBdayCommonAssets", "ViewOlafRhymingBdayHUD.prefab");

			AppContent.Instance.UI_MANAGER.Show<ARView>("ViewAR.prefab", __viewData).OnComplete += HandleLoadARViewOnComplete;
		}

		void HandleLoadARViewOnComplete (object _sender, UILoaderEventArgs<ARView> _e)
		{
			// Only detaches itself; nothing here waits for the AR view to finish loading.
			_e.Loader.OnComplete -= HandleLoadARViewOnComplete;
		}

		void complete()
		{
			// Does not dispose; the owner must call Dispose.
			CurrentState = CommandState.Complete;

			EventUtil.NotifyEvent(OnComplete, this);
		}

		#endregion
	}
}
