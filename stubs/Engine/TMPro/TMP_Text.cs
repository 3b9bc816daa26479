// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TextMeshPro (namespace TMPro): text and material held in memory; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		private string m_Text = string.Empty;
		private Material m_SharedMaterial;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		/** The font's material (shared by copies of the text); a blank one is made when none was given. */
		public virtual Material fontSharedMaterial
		{
			get
			{
				if (m_SharedMaterial == null)
				{
					m_SharedMaterial = new Material();
					m_SharedMaterial.name = "Default SDF Material";
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; }
		}
	}

	/** A TMP text on a UI canvas. */
	public class TextMeshProUGUI : TMP_Text
	{
	}

	/** A TMP text in the 3D scene. */
	public class TextMeshPro : TMP_Text
	{
	}
}
