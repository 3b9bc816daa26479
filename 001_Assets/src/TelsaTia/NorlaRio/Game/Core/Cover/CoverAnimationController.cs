/*
 * Animation controller for the cover game; adds nothing to GameAnimationController.
 */
using UnityEngine;
using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.Core.Cover
{
    public class CoverAnimationController : GameAnimationController
    {
    }
}
