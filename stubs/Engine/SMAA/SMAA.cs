// Stand-in for the SMAA anti-aliasing image effect: a component the screenshot code enables and disables.
using UnityEngine;

namespace Smaa
{
	public class SMAA : MonoBehaviour
	{
	}
}
