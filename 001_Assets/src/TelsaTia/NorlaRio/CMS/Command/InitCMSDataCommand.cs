/*
 * Fetches the CMS payload for this build, language and region, stores it on AppContent, and points
 * the asset manager at the remote bundle root before raising OnComplete. Offline mode forces the
 * request to use cached data. On failure the command shows an error modal instead of completing.
 * Online, Retry reruns the request; offline, Retry restarts the application. OnComplete is raised
 * only after a successful load.
 */
using Altetia.Core;
using Altetia.Command;
using TelsaTia.NorlaRio.CMS.Net;
using TelsaTia.NorlaRio.CMS.Data.VO;
using TelsaTia.NorlaRio.Core.Net;
using TelsaTia.NorlaRio.Core.Command;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using Altetia.AssetManagement;
using System;
using Altetia.NetworkREST;

namespace TelsaTia.NorlaRio.CMS.Command
{
	public class InitCMSDataCommand : KAbstractDisposable, ICommand
	{
		public event EventHandler OnComplete = null;

		private GetServerDataService m_Service;

		public InitCMSDataCommand()
		{
			this.CurrentState = CommandState.Idle;
		}

		protected override void DisposeSelf()
		{
			OnComplete = null;

			Janitor.SafeDispose(m_Service);

			base.DisposeSelf();
		}

		#region ICommand implementation
		public void Start()
		{
			CurrentState = CommandState.Running;
			loadServerData();
		}
		public CommandState CurrentState { get; private set; }
		#endregion

		private void loadServerData()
		{
			// Disposes any service left from a previous attempt, because the online error modal's
			// Retry calls this method again.
			Janitor.SafeDispose(m_Service);
			m_Service = new GetServerDataService(AppContent.Instance.BUILD_NUMBER, AppContent.Instance.LOCALE_MANAGER.LanguageCode, AppContent.Instance.LOCALE_MANAGER.RegionCode) { WillFallBackToCacheOnFail = true };

			// Any mode other than Online routes the request to the cached response rather than the
			// network.
			if(AppContent.Instance.NETWORK_MODE != NorlaRioNetworkMode.Online) {
				m_Service.OverrideBehaviour = RESTResponseOverrideBehaviour.FORCE_CACHE_FALLBACK;
			}

			AppContent.Instance.REST_MANAGER
				.CallService(m_Service, false)
				.AddSuccessCallback(HandleGetServerDataSuccess)
				.AddFailureCallback(HandleGetServerDataFailure);
		}

		private void HandleGetServerDataSuccess(object _sender, RESTServiceEventArgs _args)
		{
			//-- Assign the Data
			AppContent.Instance.CMS_DATA = m_Service.CMSData;
			//-- Setting the asset manager Urls
			AssetManager.Instance.DefaultExternalBundleURL = AppContent.Instance.CMS_DATA.Config.AssetBaseURL + '/' + AppContent.Instance.CMS_DATA.Config.RootAssetBundleURL;

			// CMSData is copied to AppContent above before the service is disposed and released.
			// The bundle URL joins base and root with '/', so a base of "cdn" and a root of "v1"
			// give "cdn/v1".
			m_Service.Dispose();
			m_Service = null;

			complete();
		}

		private void HandleGetServerDataFailure(object _sender, RESTServiceEventArgs _args) 
		{
			// The command stays Running and OnComplete is not raised; progress continues only
			// through the modal's Retry.
			m_Service.Dispose();
			m_Service = null;

			ErrorModalInitData errorData = (AppContent.Instance.NETWORK_MODE == NorlaRioNetworkMode.Online) ? getOnlineModeErrorData() : getOfflineModeErrorData();
			AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", errorData);
		}

		private ErrorModalInitData getOnlineModeErrorData() 
		{
			return new ErrorModalInitData() {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Connection Error!",
				Message = "Could not connect to server. Check internet connection, and try again.",
				Button1Txt = "Retry",
				Button1Callback = loadServerData
			};
		}

		private ErrorModalInitData getOfflineModeErrorData() 
		{
			return new ErrorModalInitData() {
				BtnLayout = ErrorModalButtonLayout.OneButton,
				Title = "Connection Error!",
				Message = "An error occured starting offline mode with cached server data. Please try again when you have an internet connection.",
				Button1Txt = "Retry",
				Button1Callback = () => { new RestartApplicationCommand().Start(); }
			};
		}

		private void complete()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}
	}
}
