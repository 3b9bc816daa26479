/*
 * A behaviour with no members of its own that requires a Renderer on its object.
 */
using Altetia.Core;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core
{
    [RequireComponent(typeof(Renderer))]
    public class HackRepplyShaderBehaviour : KMonoBehaviour
    {
    }
}
