namespace Altetia.NetworkREST
{
	/// <summary>How a RESTService answers: SIMULATE calls out for real (the default); the others answer without a call.</summary>
	public enum RESTResponseOverrideBehaviour
	{
		SIMULATE,
		FORCE_SUCCESS,
		FORCE_FAILURE,
		/// <summary>
		/// FORCE_CACHE_FALLBACK fails after a delay and answers from the cache.
		/// </summary>
		FORCE_CACHE_FALLBACK
	}
}
