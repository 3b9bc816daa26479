/*
 * Each property reads PlayerPrefs with a default, and each setter writes and then calls
 * PlayerPrefs.Save at once. Booleans are stored as the ints 1 and 0. Setting IsMuted also pushes
 * the value to the shared AudioManager.
 */
using System;
using UnityEngine;
using TelsaTia.NorlaRio.Book.Data;

namespace TelsaTia.NorlaRio.Data.Content
{
	/**
	 * The player's preferences, kept in PlayerPrefs.
	 **/
	public static class CyteraPlayerPreferences
	{
		/// <summary>
		/// Changing any of these key strings makes the values already stored unreachable, so they
		/// read as their defaults.
		/// </summary>
		private const string LAST_CACHED_VERSION_KEY = "LastCachedVersion";
		private const string IS_FIRST_TIME_PLAYER_KEY = "IsFirstTimePlayer";
		private const string IS_MUTED_KEY = "IsMuted";
		private const string LAST_BOOK_KEY = "LastBook";
		private const string HAS_LAUNCHED_AR_BEFORE_KEY = "HasLaunchedARBefore";

		public static string LastCachedVersion
		{
			get { return PlayerPrefs.GetString(LAST_CACHED_VERSION_KEY, string.Empty); }
			set { PlayerPrefs.SetString(LAST_CACHED_VERSION_KEY, value); PlayerPrefs.Save(); }
		}

		public static bool IsFirstTimePlayer
		{
			// Defaults to true, so a fresh install reads as first-time until the flag is set to
			// false.
			get { return getBool(IS_FIRST_TIME_PLAYER_KEY, true); }
			set { setBool(IS_FIRST_TIME_PLAYER_KEY, value); }
		}

		public static bool IsMuted
		{
			get { return getBool(IS_MUTED_KEY, false); }
			set
			{
				setBool(IS_MUTED_KEY, value);
				UpdateAudioManagerMute();
			}
		}

		public static bool HasLaunchedARBefore
		{
			get { return getBool(HAS_LAUNCHED_AR_BEFORE_KEY, false); }
			set { setBool(HAS_LAUNCHED_AR_BEFORE_KEY, value); }
		}

		/// <summary>The book last viewed; the first book when none was.</summary>
		public static BookID LastBook
		{
			get
			{
				BookID book;
				// The book is stored by name, so a renamed BookID member or a missing key reads
				// back as default(BookID).
				return Enum.TryParse(PlayerPrefs.GetString(LAST_BOOK_KEY, string.Empty), out book) ? book : default(BookID);
			}
			set { PlayerPrefs.SetString(LAST_BOOK_KEY, value.ToString()); PlayerPrefs.Save(); }
		}

		/// <summary>
		/// Does nothing while AUDIO_MANAGER is null, so the stored setting reaches a manager only
		/// if this runs after the manager is assigned.
		/// </summary>
		public static void UpdateAudioManagerMute()
		{
			if (AppContent.Instance.AUDIO_MANAGER != null)
			{
				AppContent.Instance.AUDIO_MANAGER.IsMuted = IsMuted;
			}
		}

		private static bool getBool(string _key, bool _default)
		{
			// Any stored int other than 1 reads as false.
			return PlayerPrefs.GetInt(_key, _default ? 1 : 0) == 1;
		}

		private static void setBool(string _key, bool _value)
		{
			PlayerPrefs.SetInt(_key, _value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
