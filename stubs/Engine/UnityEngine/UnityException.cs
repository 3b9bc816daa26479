// Stand-in for Unity's UnityException: what engine calls throw on misuse.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message)
			: base(message)
		{
		}
	}
}
