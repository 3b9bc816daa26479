/*
 * Drives the startup preload shown on a PreloaderView: the constructor builds one sequential
 * command, and Start runs it once. Steps run in order: network mode, tracking, UI start, CMS data,
 * build number check, cached activity asset registration and IAP init. Then a parallel group loads
 * the main scene, external bundles, cached book ownership, sample purchase states and Facebook,
 * followed by IAP products, a product update and a pushed-transaction monitor. Progress from the
 * external bundle load is forwarded to the view. On completion, the build number is recorded when
 * online, the bar is set to full and OnComplete is raised.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;

using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.Book.Command;
using TelsaTia.NorlaRio.CMS.Command;
using TelsaTia.NorlaRio.Facebook.Command;
using TelsaTia.NorlaRio.IAP.Command;
using TelsaTia.NorlaRio.Tracking.Command;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Sample.Command;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Core;

namespace TelsaTia.NorlaRio.Core.Preload
{
	public class CyteraPreloadController : KAbstractDisposable
	{
		#region Events
		public event EventHandler OnComplete;
		#endregion

		public bool IsStarted {get; private set;}

		#region Private Members
		SequentialCommand m_PreloadSequence;
		PreloaderView m_View;
		#endregion

		#region Constructor
		public CyteraPreloadController ( PreloaderView view )
		{
			m_View = view;

			IsStarted = false;

			initSequence();
		}
		#endregion
		
		#region Private Methods
		void initSequence()
		{
			m_PreloadSequence = new SequentialCommand();
			
			m_PreloadSequence.AppendCommand(new InitNetworkModeCommand());
			m_PreloadSequence.AppendCommand(new InitTrackingCommand());
			m_PreloadSequence.AppendCommand(new StartUICommand(m_View));
			m_PreloadSequence.AppendCommand(new InitCMSDataCommand());
			m_PreloadSequence.AppendCommand(new CheckBuildNumberCommand());
            m_PreloadSequence.AppendCommand(new RegisterCachedActivityAssetsCommand());

            m_PreloadSequence.AppendCommand(getInitIAPCommand());
			m_PreloadSequence.AppendCommand(new ParallelCommand(new ICommand[] {
				new LoadSceneCommand("SceneMain"),
				initLoadExternalBundlesCommand(),
	            new UpdateAllBookOwnershipStatesFromCache(),
				new UpdateAllSamplePurchaseStatesCommand(),
				new InitFacebookCommand()
			}));
			m_PreloadSequence.AppendCommand(new InitIAPProductsCommand());
			m_PreloadSequence.AppendCommand(new Altetia.IAP.Command.UpdateCyteraIAPProductsCommand());
			m_PreloadSequence.AppendCommand(new ExecuteActionCommand(initPushedTransactionsMonitor));
			
			// Subscribed after the steps are appended; the handler only matters once Start is
			// called.
			m_PreloadSequence.OnComplete += HandlePreloadSequenceOnComplete;
		}

		LoadExternalBundlesCommand initLoadExternalBundlesCommand()
		{
			LoadExternalBundlesCommand cmd = new LoadExternalBundlesCommand();

			// The lambda reads Progress from the captured command, so the view tracks only this
			// step's progress, not the whole preload.
			cmd.OnProgress += (sender, e) =>
			{
				setLoadProgress(cmd.Progress);
			};

			return cmd;
		}

		Altetia.IAP.Command.InitIAPCommand getInitIAPCommand()
		{
			return new Altetia.IAP.Command.InitIAPCommand ("YOUR_IAP_PUBLIC_KEY");
		}

		void initPushedTransactionsMonitor()
		{
			// Each pushed transaction starts a fresh purchase-state update for all samples.
			Altetia.IAP.IAPProductManager.OnPushedTransactionReceived += (sender, e) =>
			{
				new Sample.Command.UpdateAllSamplePurchaseStatesCommand().Start();
			};
		}

		protected override void DisposeSelf ()
		{
			if (m_PreloadSequence != null)
			{
				m_PreloadSequence.Dispose();
				m_PreloadSequence = null;
			}

			OnComplete = null;
			
			base.DisposeSelf ();
		}

		public void Start()
		{
			// Start runs at most once per instance; later calls are ignored, even after
			// completion.
			if (IsStarted) return;
			IsStarted = true;
			
			// Resets the view's bar to 0 before the first step runs.
			setLoadProgress(0);
			m_PreloadSequence.Start();
		}

		void setLoadProgress(float prog)
		{
			m_View.SetLoadProgress(prog);
		}

		void HandlePreloadSequenceOnComplete(object sender, EventArgs e)
		{
			complete();
		}

		void recordSuccessfulPreload()
		{
			// LastCachedVersion is updated only after an online preload, so an offline run leaves
			// the previously cached version in place.
			if (AppContent.Instance.NETWORK_MODE == NorlaRioNetworkMode.Online)
			{
				CyteraPlayerPreferences.LastCachedVersion = AppContent.Instance.BUILD_NUMBER;
			}
		}

		void complete()
		{
			recordSuccessfulPreload ();

			setLoadProgress (1f);

			EventUtil.NotifyEvent(OnComplete, this);
		}
		#endregion
	}
}
