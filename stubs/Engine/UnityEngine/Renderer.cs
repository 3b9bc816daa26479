// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer: an enabled flag and materials; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material m_SharedMaterial;
		private Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/** The material as set (a prefab's "sharedMaterial": {"asset": name}). */
		public Material sharedMaterial
		{
			get { return ReferenceEquals(m_Material, null) ? m_SharedMaterial : m_Material; }
			set
			{
				m_SharedMaterial = value;
				m_Material = null;
			}
		}

		/** This renderer's own copy of the material, made on first use (a blank one when there was none). */
		public Material material
		{
			get
			{
				if (ReferenceEquals(m_Material, null))
				{
					m_Material = ReferenceEquals(m_SharedMaterial, null) ? new Material() : new Material(m_SharedMaterial);
					m_Material.m_Name = (m_SharedMaterial == null ? "Default-Material" : m_SharedMaterial.name) + " (Instance)";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		/** World-space bounds: nothing is drawn, so a zero-size box at the object's position. */
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
