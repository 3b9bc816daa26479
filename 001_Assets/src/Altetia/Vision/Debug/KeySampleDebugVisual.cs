/*
 * A scene component holding an extractor and a texture for key-color debugging.
 */
using UnityEngine;

namespace Altetia.Vision.Debug
{
	public class KeySampleDebugVisual : MonoBehaviour
	{
		public ExtractKeyColor Extractor;
		Texture2D m_CurrentTexture;


		public void UpdateDisplay(){

		}
	}
}
