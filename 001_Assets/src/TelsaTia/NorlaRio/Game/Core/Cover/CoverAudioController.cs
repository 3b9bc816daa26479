/*
 * Cover-game audio controller; both constructors pass a clip list to GameAudioController, the
 * parameterless one an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Cover
{
    public class CoverAudioController : GameAudioController
    {
        public CoverAudioController()
            : base(new List<AudioClip>()) { }
        public CoverAudioController(List<AudioClip> _clips)
            : base(_clips) { }
    }
}
