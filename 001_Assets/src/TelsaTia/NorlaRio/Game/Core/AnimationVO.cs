/*
 * Serializable key and clip pair, so Unity can store arrays of it in serialized fields.
 */
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    [System.Serializable]
    public struct AnimationVO
    {
        public string Key;
        public UnityEngine.AnimationClip Clip;
    }
}
