/*
 * Wraps one HTTP request made with Unity's WWW class, from setup through retries to success or
 * failure events. Settings made before Call are used to build the URL, query string or POST form
 * again on each attempt, and a per-frame update callback polls the WWW for progress, completion
 * and timeout. Failed attempts are retried after a delay until MaxAttempts is reached. Then, if
 * cache fallback is on, a response stored earlier for the same URL and params is replayed through
 * the same validation path. Subclasses plug in through the hooks and validation methods, and an
 * override mode can fake success, failure or cache fallback after a short delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;

using Altetia.Core;
using Altetia.Util;
using Altetia.Events;

namespace Altetia.NetworkREST
{
	/*
	 * http://docs.unity3d.com/ScriptReference/WWW.html
	 */
	public class RESTService : KAbstractDisposable
	{
		private const string CACHE_BUSTER_KEY = "cb";
		/// <summary>
		/// Shared by every instance and incremented after each busted request, so successive busted
		/// URLs differ. The first busted request carries 0.
		/// </summary>
		private static uint CACHE_BUSTER;

		public event EventHandler<RESTServiceEventArgs> OnSuccess;
		public event EventHandler<RESTServiceEventArgs> OnFailure;
		public event EventHandler<RESTServiceEventArgs> OnProgress;

		// URL Given on Construction
		private string m_URL;

		// Private version of URL to append cache buster and request string
		private string m_InternalURL;

		// Retry tracking
		private int m_MaxAttempts = RESTContent.GLOBAL_MAX_RETRIES;
		/// <summary>
		/// Counts attempts for the current Call, starting at 1, and is compared with m_MaxAttempts
		/// to decide on a retry.
		/// </summary>
		private int m_Attempts;

		// Call tracking
		private bool m_IsCalling;

		// Cache Fallback
		private bool m_ShouldUseCacheBusting;
		private bool m_WillFallBackToCacheOnFail;
		private bool m_IsCacheFallbackResponse;

		// Timeout tracking
		private float m_TimeoutSeconds = RESTContent.GLOBAL_TIMEOUT_SECONDS;
		private float m_RetryTimeoutSeconds = RESTContent.GLOBAL_RETRY_TIMEOUT_SECONDS;

		// Authorization
		private RESTAuthenticationVO m_Authentication;

		// Download Progress
		private int m_BytesLoaded;
		private float m_DownloadProgress;
		private float m_UploadProgress;
		
		/// <summary>
		/// Read from Time.realtimeSinceStartup at each attempt, so the timeout applies per attempt
		/// and ignores time scale.
		/// </summary>
		private float m_StartTime;
		private float m_ElapsedTime;

		private WWW m_WWW;

		// Request Method
		private RESTRequestMethod m_RequestMethod;

		// Parameters
		private Dictionary<string, string> m_Params;

		// Request Headers
		private Dictionary<string, string> m_RequestHeaders;

		// Binary Data
		private Dictionary<string, RESTBinaryDataVO> m_BinaryData;

		// Response Override Behaviour (for development)
		private RESTResponseOverrideBehaviour m_OverrideBehaviour = RESTContent.GLOBAL_OVERRIDE_BEHAVIOUR;
		/// <summary>
		/// Delayed-call IDs are kept so that a newer schedule, or disposal, can cancel a pending
		/// call.
		/// </summary>
		private uint m_OverrideDelayID;

		private uint m_RetryCallDelayID;

		// Response Status
		protected bool m_IsSuccess;

		// Response Full status message
		protected string m_ServerMessage;

		// Response Status Code
		protected int m_StatusCode;

		// Response Header
		protected Dictionary<string, string> m_ResponseHeaders;

		// Response Error
		protected string m_ResponseError;

		// Cached Fallback Response (of last successful cache)
		private RESTResponseVO m_CachedFallbackResponse;

		public RESTService() {
			m_Params = new Dictionary<string, string>();
			m_RequestHeaders = new Dictionary<string, string>();
			m_BinaryData = new Dictionary<string, RESTBinaryDataVO>();
		}

		protected WWW getWWW() {
			return m_WWW;
		}

		protected string GetResponseTextPayload() {
			// The fallback flag selects the cached payload; otherwise the text comes from the WWW
			// of the last attempt.
			if (m_IsCacheFallbackResponse) {
				return m_CachedFallbackResponse.ResponseTextPayload;
			} else {
				return m_WWW.text;
			}
		}

		protected byte[] GetResponseBytePayload() {
			if (m_IsCacheFallbackResponse) {
				return m_CachedFallbackResponse.ResponseBytePayload;
			} else {
				return m_WWW.bytes;
			}
		}

		public int BytesLoaded {
			get {
				return m_BytesLoaded;
			}
		}

		public float DownloadProgress {
			get {
				return m_DownloadProgress;
			}
		}

		public float UploadProgress {
			get {
				return m_UploadProgress;
			}
		}

		public int StatusCode {
			get {
				return m_StatusCode;
			}
		}

		public string ServerMessage {
			get {
				return m_ServerMessage;
			}
		}

		public float ElapsedTimeSeconds {
			get {
				return m_ElapsedTime;
			}
		}
		
		public RESTResponseOverrideBehaviour OverrideBehaviour {
			get {
				return m_OverrideBehaviour;
			}
			set {
				m_OverrideBehaviour = value;
			}
		}

		public RESTRequestMethod RequestMethod {
			get {
				return m_RequestMethod;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set Request Method while the Service is calling. Please set beforehand.");
				}

				// Binary data needs a POST form, so leaving POST is refused with an error and the
				// method stays unchanged.
				if (value != RESTRequestMethod.POST && m_BinaryData.Count > 0) {
					Debug.LogError("[RESTService " + this + "] - Cannot change Request Method to " + value + " because Binary Data is being sent. Request Method must be POST.");
					return;
				}

				if (value != m_RequestMethod) {
					m_RequestMethod = value;
				}
			}
		}

		public bool ShouldUseCacheBusting {
			get {
				return m_ShouldUseCacheBusting;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set ShouldUseCacheBusting while the Service is calling. Please set beforehand.");
				}

				if (value != m_ShouldUseCacheBusting) {
					m_ShouldUseCacheBusting = value;
				}
			}
		}

		public bool WillFallBackToCacheOnFail {
			get {
				return m_WillFallBackToCacheOnFail;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set WillFallBackToCacheOnFail while the Service is calling. Please set beforehand.");
				}

				if (value != m_WillFallBackToCacheOnFail) {
					m_WillFallBackToCacheOnFail = value;
				}
			}
		}

		public bool IsCacheFallbackResponse {
			get {
				return m_IsCacheFallbackResponse;
			}
		}

		public float TimeoutSeconds {
			get {
				return m_TimeoutSeconds;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set Timeout while the Service is calling. Please set beforehand.");
				}

				if (value != m_TimeoutSeconds) {
					m_TimeoutSeconds = value;
				}
			}
		}

		public float RetryTimeoutSeconds {
			get {
				return m_RetryTimeoutSeconds;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set Retry Timeout while the Service is calling. Please set beforehand.");
				}

				if (value != m_RetryTimeoutSeconds) {
					m_RetryTimeoutSeconds = value;
				}
			}
		}

		public string URL {
			get {
				return m_URL;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set URL while the Service is calling. Please set beforehand.");
				}

				if (value != m_URL) {
					m_URL = value;
				}
			}
		}

		public int MaxAttempts {
			get {
				return m_MaxAttempts;
			}
			set {
				if (m_IsCalling) {
					throw new Exception("[RESTService " + this + "] - Cannot set Max Attempts while the Service is calling. Please set beforehand.");
				}

				if (value != m_MaxAttempts) {
					m_MaxAttempts = value;
				}
			}
		}

		public RESTService AddSuccessCallback (EventHandler<RESTServiceEventArgs> _callback) {
			OnSuccess += _callback;
			return this;
		}

		public RESTService AddFailureCallback (EventHandler<RESTServiceEventArgs> _callback) {
			OnFailure += _callback;
			return this;
		}

		public RESTService AddProgressCallback (EventHandler<RESTServiceEventArgs> _callback) {
			OnProgress += _callback;
			return this;
		}

		public void AddParam(string key, object value) {
			if (m_IsCalling) {
				throw new Exception("[RESTService " + this + "] - Cannot Add Param while the Service is calling. Please set beforehand.");
			}

			// Dictionary.Add throws on a duplicate key, and a null value becomes an empty string
			// through Convert.ToString.
			m_Params.Add(key, Convert.ToString(value));
		}

		public void AddRequestHeader(string key, string value) {
			if (m_IsCalling) {
				throw new Exception("[RESTService " + this + "] - Cannot Add Request Header while the Service is calling. Please set beforehand.");
			}
			
			m_RequestHeaders.Add(key, value);
		}

		public void AddBinaryData(string _key, byte[] _data, string _fileName = null, string _mimetype = null) {
			if (m_IsCalling) {
				throw new Exception("[RESTService " + this + "] - Cannot Add Binary Data while the Service is calling. Please set beforehand.");
			}

			// Switches to POST because binary data is sent only inside a WWWForm, which only the
			// POST path builds.
			if (m_RequestMethod != RESTRequestMethod.POST) {
				Debug.LogWarning("[RESTService " + this + "] - Changing to Request Method POST because Binary Data is being sent.");
				m_RequestMethod = RESTRequestMethod.POST;
			}

			m_BinaryData.Add(_key, new RESTBinaryDataVO(_key, _data, _fileName, _mimetype));
		}

		public void SetAuthentication(RESTAuthenticationType _type, string _username, string _password) {
			if (m_IsCalling) {
				throw new Exception("[RESTService " + this + "] - Cannot Set Authentication while the Service is calling. Please set beforehand.");
			}

			m_Authentication = new RESTAuthenticationVO(_type, _username, _password);
		}

		public void Call() {
			// Resets per-call state. Retries go straight to ActualCall, so the attempt count keeps
			// growing across them.
			m_Attempts = 1;
			m_IsCacheFallbackResponse = false;
			ActualCall();
		}

		private void ActualCall() {
			// Rebuilt from m_URL on each attempt, so query params and the cache buster are never
			// appended twice.
			m_InternalURL = m_URL;

			if (m_ShouldUseCacheBusting) {
				m_InternalURL = URLUtil.AppendQueryParams(m_InternalURL, CACHE_BUSTER_KEY, CACHE_BUSTER.ToString());
				CACHE_BUSTER++;
			}

			WWWForm postForm = null;

			// GET puts params in the query string, and POST puts params and binary data in a form.
			// Any other method sends neither.
			if (m_RequestMethod == RESTRequestMethod.GET) {
				m_InternalURL = URLUtil.AppendQueryParams(m_InternalURL, m_Params);
			} else if (m_RequestMethod == RESTRequestMethod.POST) {
				postForm = new WWWForm();

				// Static Params
				foreach (KeyValuePair<string, string> pair in m_Params) {
					postForm.AddField(pair.Key, pair.Value);
				}

				// Binary Data
				foreach (KeyValuePair<string, RESTBinaryDataVO> kvp in m_BinaryData) {
					postForm.AddBinaryData(kvp.Key, kvp.Value.Data, kvp.Value.FileName, kvp.Value.MimeType);
				}
			}
			
			// Set Sub-class behaviour here
			PreRequestSendHook();
			
			// Authentication
			if (m_Authentication != null && m_Authentication.Type == RESTAuthenticationType.BASIC) {
				// Indexer assignment is used instead of Add, so a retry overwrites the header
				// rather than throwing on a duplicate key. Example: user "a" and password "b"
				// encode "a:b" as "Basic YTpi".
				m_RequestHeaders["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(m_Authentication.Username + ":" + m_Authentication.Password));
			}

			// From here until the response is handled, the setters throw.
			m_IsCalling = true;
			m_IsSuccess = false;

			m_StartTime = Time.realtimeSinceStartup;

			Debug.Log("[RESTService " + this + "] - Calling " + m_InternalURL);

			// Override Behaviour 
			if (m_OverrideBehaviour == RESTResponseOverrideBehaviour.SIMULATE) {
				if (m_WWW != null) {
					m_WWW.Dispose();
				}
				m_WWW = new WWW(m_InternalURL, postForm != null ? postForm.data : null, m_RequestHeaders);
				UpdateUtil.OnUpdate += HandleOnMonitorWWWProgress;

			} else if (m_OverrideBehaviour == RESTResponseOverrideBehaviour.FORCE_SUCCESS) {
				m_IsSuccess = true;
				OverridePopulateSuccessData();
			
				UpdateUtil.CancelCall(m_OverrideDelayID);
				m_OverrideDelayID = UpdateUtil.CallLaterSeconds(0.25f, () => HandleRequestResponseActual());

			} else if (m_OverrideBehaviour == RESTResponseOverrideBehaviour.FORCE_FAILURE) {
				m_IsSuccess = false;
				OverridePopulateFailureData();
			
				UpdateUtil.CancelCall(m_OverrideDelayID);
				m_OverrideDelayID = UpdateUtil.CallLaterSeconds(0.25f, () => HandleRequestResponseActual());

			} else if (m_OverrideBehaviour == RESTResponseOverrideBehaviour.FORCE_CACHE_FALLBACK) {
				// cache fallback happens here since HandleSuccess is ignored in this override behaviour
				UpdateUtil.CancelCall(m_OverrideDelayID);
				m_IsSuccess = false;
				m_WillFallBackToCacheOnFail = true;
				// Skips the request and goes straight to failure handling with fallback forced on,
				// so a cached entry for this URL is replayed if one exists.
				m_OverrideDelayID = UpdateUtil.CallLaterSeconds(0.25f, HandleFailure);
			}
		}

		private void HandleOnMonitorWWWProgress(object _sender, UpdateEventArgs _e) {
			//If there is an error or the WWW is done - it means its no longer in progress.
			if (m_WWW.error != null || m_WWW.isDone) {
				HandleResponse(false);
			} else {
				m_BytesLoaded = m_WWW.bytesDownloaded;
				m_DownloadProgress = m_WWW.progress;
				m_UploadProgress = m_WWW.uploadProgress;

				EventUtil.NotifyEvent<RESTServiceEventArgs>(OnProgress, this, new RESTServiceEventArgs(this));

				m_ElapsedTime = Time.realtimeSinceStartup - m_StartTime;

				// Example: with TimeoutSeconds 10 and a start at 5.0, a frame at 15.2 gives an
				// elapsed time of 10.2, which ends the attempt as a timeout.
				if (m_ElapsedTime >= m_TimeoutSeconds) {
					HandleResponse(true);
				}
			}
		}

		private void HandleResponse(bool _isTimeout) {
			UpdateUtil.OnUpdate -= HandleOnMonitorWWWProgress;

			// On timeout the WWW's headers and error are not read, and success is false.
			m_IsSuccess = m_WWW.error == null && !_isTimeout;
			if (!_isTimeout) {
				m_ResponseHeaders = m_WWW.responseHeaders;
				m_ResponseError = m_WWW.error;
			}
			
			HandleRequestResponseActual(_isTimeout);
		}

		private void HandleRequestResponseActual(bool _isTimeout = false) {
			// A response that arrives after disposal raises no events.
			if (IsDisposed) {
				return;
			}

			m_StatusCode = -1;
			m_ServerMessage = _isTimeout ? "Timeout!" : "N/A";

			if (!_isTimeout && m_ResponseHeaders != null && m_ResponseHeaders.ContainsKey("STATUS")) {
				string status = m_ResponseHeaders["STATUS"];
				// The status is split into at most three parts: "HTTP/1.1 404 Not Found" gives
				// code 404 and the message "Not Found", followed by a space and the WWW error
				// text.
				string[] splitStatusCodes = status.Split(new char[] { ' ' }, 3);

				m_StatusCode = int.Parse(splitStatusCodes[1]);
				m_ServerMessage = (splitStatusCodes.Length > 2 ? splitStatusCodes[2] : string.Empty) + " " + m_ResponseError;
			}

			Debug.Log("[RESTService " + this + "] - Response Completed with " + m_StatusCode + " - " + m_ServerMessage + " on CalledURL " + m_InternalURL);

			// Cleared before any handler runs, so success or failure callbacks, and code running
			// during the retry delay, may reconfigure the service.
			m_IsCalling = false;
			if (m_IsSuccess) {
				if (PreValidateResponseData() && ValidateResponseData()) {
					HandleSuccess();
				} else {
					HandleFailure();
				}
			} else {
				// Example with MaxAttempts 3: failures on attempts 1 and 2 schedule ActualCall
				// after RetryTimeoutSeconds, and a failure on attempt 3 goes to HandleFailure.
				if (m_Attempts < m_MaxAttempts) {
					m_Attempts++;
					Debug.Log("[RESTService " + this + "] - Errored with " + m_StatusCode + " Status Code but still have retry attempts left. Trying Attempt " + m_Attempts + " out of " + m_MaxAttempts);

					UpdateUtil.CancelCall(m_RetryCallDelayID);
					m_RetryCallDelayID = UpdateUtil.CallLaterSeconds(m_RetryTimeoutSeconds, ActualCall);
				} else {
					HandleFailure();
				}
			} 
		}

		protected virtual void PreRequestSendHook() {}

		// Runs before ValidateResponseData in case sub class want to centralize type-checking functionality before Validation
		protected virtual bool PreValidateResponseData() {
			return true;
		}

		// Did this data get populated correctly?
		protected virtual bool ValidateResponseData() {
			return true;
		}
		
		protected virtual void OverridePopulateSuccessData() {}

		protected virtual void OverridePopulateFailureData() {}

		protected virtual void PreResponseSuccessHook() {}
		protected virtual void PreResponseFailureHook() {}

		private void HandleSuccess() {
			// A replayed response is not stored again; a live response is saved only when fallback
			// is enabled.
			if (!m_IsCacheFallbackResponse) {
				if (m_WillFallBackToCacheOnFail) {
					cacheResponse();
				}
			}

			PreResponseSuccessHook();
			EventUtil.NotifyEvent<RESTServiceEventArgs>(OnSuccess, this, new RESTServiceEventArgs(this));
		}

		private void HandleFailure() {
			// A cache hit re-enters HandleRequestResponseActual with the cached success flag,
			// headers and error. The fallback flag, now set, prevents a second cache lookup.
			if (m_WillFallBackToCacheOnFail && !m_IsCacheFallbackResponse && recoverResponseFromCache()) {
				// instead of serializing all contents of WWW and calling Success handle, recover properties based on what was serialized
				HandleRequestResponseActual();
				return;
			}

			PreResponseFailureHook();
			EventUtil.NotifyEvent<RESTServiceEventArgs>(OnFailure, this, new RESTServiceEventArgs(this));
		}

		/// <summary>
		/// Stores the current payloads under the cache URL, replacing any earlier entry for it.
		/// </summary>
		private void cacheResponse() {
			RESTResponseVO response = new RESTResponseVO() {
				IsSuccess = m_IsSuccess,
				ResponseTextPayload = GetResponseTextPayload(),
				ResponseBytePayload = GetResponseBytePayload(),
				ResponseHeaders = m_ResponseHeaders,
				ResponseError = m_ResponseError
			};

			RESTResponseCache.UpdateOrAdd(getCacheUrl(), response);
		}

		private bool recoverResponseFromCache() {
			// Set even on a miss, so HandleFailure does not try the cache twice; Call resets it.
			m_IsCacheFallbackResponse = true;

			RESTResponseVO response;
			if (RESTResponseCache.Get(getCacheUrl(), out response)) {
				m_CachedFallbackResponse = response;

				m_IsSuccess = response.IsSuccess;
				m_ResponseHeaders = response.ResponseHeaders;
				m_ResponseError = response.ResponseError;

				return true;
			}

			return false;
		}

		private string getCacheUrl() {
			// Built from the base URL and params only, without the cache buster, so busted
			// requests share one cache entry.
			return URLUtil.AppendQueryParams(m_URL, m_Params);
		}

		[System.Diagnostics.Conditional("DEBUG")]
		private void assertCacheFallbackCapable() {
		}

		protected override void DisposeSelf() {
			// Pending delayed calls and the frame callback are cancelled before the WWW is
			// disposed, so none of them reaches a disposed request.
			UpdateUtil.CancelCall(m_OverrideDelayID);
			UpdateUtil.CancelCall(m_RetryCallDelayID);
			UpdateUtil.OnUpdate -= HandleOnMonitorWWWProgress;

			if (m_WWW != null) {
				m_WWW.Dispose();
				m_WWW = null;
			}

			OnProgress = null;

			OnSuccess = null;

			OnFailure = null;

			m_CachedFallbackResponse = null;

			m_Authentication = null;

			if (m_Params != null) {
				m_Params.Clear();
				m_Params = null;
			}

			if (m_RequestHeaders != null) {
				m_RequestHeaders.Clear();
				m_RequestHeaders = null;
			}

			if (m_BinaryData != null) {
				m_BinaryData.Clear();
				m_BinaryData = null;
			}

			base.DisposeSelf();
		}
	}
}
