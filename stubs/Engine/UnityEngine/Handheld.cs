// Stand-in for Unity's Handheld and the full-screen movie modes: a movie "played" is printed as "[Movie] <path or url>".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3,
	}

	public enum FullScreenMovieScalingMode
	{
		None = 0,
		AspectFit = 1,
		AspectFill = 2,
		Fill = 3,
	}

	public static class Handheld
	{
		/** Stand-in: the movies played since the last EngineLoop.Reset, in order. */
		public static readonly List<string> MoviesPlayed = new List<string>();

		static Handheld()
		{
			EngineLoop.OnReset += MoviesPlayed.Clear;
		}

		/** Prints "[Movie] path" and returns at once, as if the movie had been watched to its end. */
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			MoviesPlayed.Add(path);
			Console.Out.WriteLine("[Movie] " + path);
			return true;
		}
	}
}
