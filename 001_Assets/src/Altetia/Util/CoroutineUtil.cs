using System.Collections;
using UnityEngine;

namespace Altetia.Util
{
	/**
	 * Runs coroutines for plain objects on UpdateUtil's hidden behaviour.
	 **/
	public static class CoroutineUtil
	{
		public static Coroutine StartCoroutineFunction(IEnumerator _routine)
		{
			return UpdateUtil.EnsureHost().StartCoroutine(_routine);
		}

		public static void StopCoroutineFunction(Coroutine _coroutine)
		{
			UpdateUtil.EnsureHost().StopCoroutine(_coroutine);
		}
	}
}
