/*
 * Match-game audio controller; both constructors pass a clip list to GameAudioController, the
 * parameterless one an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    public class MatchAudioController : GameAudioController
    {
        public MatchAudioController()
            : base(new List<AudioClip>()) { }
        public MatchAudioController(List<AudioClip> _clips)
            : base(_clips) { }
    }
}
