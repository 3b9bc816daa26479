// Stand-in for Unity's Material: named colour and texture-offset properties kept in memory, nothing is drawn (partial for other stand-ins).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Material : Object
	{
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		internal Material()
		{
		}

		public Material(Material source)
		{
			if (!ReferenceEquals(source, null))
			{
				m_Name = source.m_Name;
				m_Colors = new Dictionary<string, Color>(source.m_Colors);
				m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			}
		}

		public void SetColor(string name, Color value)
		{
			m_Colors[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			m_Offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 offset;
			return m_Offsets.TryGetValue(name, out offset) ? offset : Vector2.zero;
		}

		/** Instantiate gives a material with its own copy of the properties. */
		protected internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_Colors = new Dictionary<string, Color>(m_Colors);
			copy.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
			return copy;
		}
	}
}
