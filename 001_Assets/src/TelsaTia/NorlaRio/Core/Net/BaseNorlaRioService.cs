/*
 * Base REST service that sets shared request defaults: GET, cache busting, a 10-second timeout and
 * the global override behaviour from RESTContent. The overridden hooks only defer to the base
 * class, and the two error helpers only log; neither of them uses the JSON payload.
 */
using System;
using UnityEngine;
using Altetia.NetworkREST;

namespace TelsaTia.NorlaRio.Core.Net
{
	public class BaseNorlaRioService : RESTService
	{
		public BaseNorlaRioService ()
		{
			RequestMethod = RESTRequestMethod.GET;
			ShouldUseCacheBusting = true;
			TimeoutSeconds = 10f;
			OverrideBehaviour = RESTContent.GLOBAL_OVERRIDE_BEHAVIOUR;
		}

		protected override bool PreValidateResponseData ()
		{
			return base.PreValidateResponseData ();
		}

		protected override void PreResponseFailureHook ()
		{
			base.PreResponseFailureHook ();
		}

		protected void HandleJSONError(string _jsonPayload, Exception _e)
		{
			Debug.LogError ("JSON ERROR: " + _e.ToString ());
		}

		protected void HandleServerError(string _jsonPayload)
		{
			Debug.LogError ("SERVER ERROR: Should likely do something with the CMSResponseVO");
		}

		protected override void DisposeSelf ()
		{
			base.DisposeSelf ();
		}
	}
}
