/*
 * Runs queued REST services one at a time. Each enqueued service gets success and failure
 * handlers, and when a service finishes either way, the active slot is cleared and the next
 * service starts in arrival order. A service called with the queue bypassed starts at once and is
 * never tracked here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Altetia.Core;
using Altetia.Events;

namespace Altetia.NetworkREST
{
	public class RESTManager : KAbstractDisposable {

		private Queue<RESTService> m_PendingServices;

		private RESTService m_ActiveQueuedService;

		public RESTManager() {
			m_PendingServices = new Queue<RESTService>();
		}

		public RESTService CallService(RESTService _service, bool _ignoreQueue = false) {
			if (_ignoreQueue) {
				_service.Call();
			} else {
				// Subscribing before the enqueue means completion is still caught when this
				// service starts at once in CheckPendingQueue below.
				_service.OnSuccess += HandleServiceOnSuccess;
				_service.OnFailure += HandleServiceOnFailure;
				m_PendingServices.Enqueue(_service);
				CheckPendingQueue();
			}
			return _service;
		}

		private void CheckPendingQueue() {
			// A non-null active service blocks the next one, so at most one queued service runs at
			// a time.
			if (m_ActiveQueuedService != null || m_PendingServices.Count <= 0) {
				return;
			}
			
			m_ActiveQueuedService = m_PendingServices.Dequeue();
			m_ActiveQueuedService.Call();
		}

		private void HandleServiceOnSuccess(object _sender, RESTServiceEventArgs _args) {
			// Unsubscribing stops a service that is called again later from reporting back to this
			// queue.
			_args.Service.OnSuccess -= HandleServiceOnSuccess;
			_args.Service.OnFailure -= HandleServiceOnFailure;
			
			m_ActiveQueuedService = null;
			CheckPendingQueue();
		}

		private void HandleServiceOnFailure(object _sender, RESTServiceEventArgs _args) {
			_args.Service.OnSuccess -= HandleServiceOnSuccess;
			_args.Service.OnFailure -= HandleServiceOnFailure;
			
			m_ActiveQueuedService = null;
			CheckPendingQueue();
		}
		
		protected override void DisposeSelf() {
			// Only services still waiting are disposed; the running one is just released from
			// tracking.
			foreach (RESTService service in m_PendingServices) {
				service.Dispose();
			}
			m_PendingServices = null;
			
			m_ActiveQueuedService = null;
			
			base.DisposeSelf();
		}
	}
}
