/*
 * Holds a fixed table from string keys to frame marker sets, and turns a sequence of AR activities
 * into their data set names. Callers read the table only through GetFrameMarkerSetByKey, so its
 * contents stay as built.
 */
using UnityEngine;

using System.Collections.Generic;

using Altetia.Core;
using Altetia.Data;

using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game;

namespace TelsaTia.NorlaRio.Vuforia.Data
{
	public static class TrackableDataSetManager
	{
		/// <summary>
		/// Built once in the static initializer with three keys, each mapped to a set of one or two
		/// markers.
		/// </summary>
		private static readonly Dictionary<string, FrameMarkerSetVO> m_FrameMarkerSetLookup = new Dictionary<string, FrameMarkerSetVO>
		{
			{ "IncredebooksCytera_UnlockBook",						new FrameMarkerSetVO( new List<FrameMarkerVO>
																							{
																								new FrameMarkerVO(35, "Unlock_MickeyRhymeTime", 1.0f),
																								new FrameMarkerVO(24, "Unlock_OlafRhymingBday", 1.0f)
																							})
																						},
			{ "MI_IB_Cytera_OlafRhymingBday_Coupon",				new FrameMarkerSetVO( new List<FrameMarkerVO>
																							{
																								new FrameMarkerVO(30, "Coupon_OlafBday_Coupon_1", 1.0f)
																							})
																						},
			{ "MI_IB_Cytera_MickeyRhymeTime_Coupon",				new FrameMarkerSetVO( new List<FrameMarkerVO>
																							{
																								new FrameMarkerVO(41, "Coupon_MickeyRhymeTime_Coupon_1", 1.0f)
																							})
																						}				
		};

		public static FrameMarkerSetVO GetFrameMarkerSetByKey(string _key)
		{
			// An unknown key yields null rather than throwing, while a null key throws from
			// ContainsKey.
			return (m_FrameMarkerSetLookup.ContainsKey(_key) ? m_FrameMarkerSetLookup[_key] : null);
		}

		public static List<string> GetDataSetsForActivities(IEnumerable<ARActivityVO> _activities)
		{
			List<string> dataSetsForActivities = new List<string>();
			foreach (ARActivityVO activity in _activities)
			{
				// Input order and duplicate names are kept, and an empty sequence gives an empty
				// list.
				dataSetsForActivities.Add(activity.DataSetName);
			}

			return dataSetsForActivities;
		}
	}
}
