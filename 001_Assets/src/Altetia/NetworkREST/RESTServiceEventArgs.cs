/*
 * Carries the service that raised an event; CastService returns it as a subclass, and a wrong type
 * throws InvalidCastException.
 */
using UnityEngine;
using System;

namespace Altetia.NetworkREST
{
	public class RESTServiceEventArgs : EventArgs {

		private RESTService m_Service;

		public RESTServiceEventArgs(RESTService _service) {
			m_Service = _service;
		}

		public RESTService Service {
			get {
				return m_Service;
			}
		}

		public T CastService<T>() where T : RESTService {
			return (T)m_Service;
		}
	}
}
