/*
 * Animation controller for match games; adds nothing to GameAnimationController.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    public class MatchGameAnimationController : GameAnimationController
    {
    }
}
