// Stand-in for Unity's UIVertex (namespace UnityEngine): the vertex type of Graphic.OnFillVBO; nothing builds meshes.
namespace UnityEngine
{
	/// <summary>
	/// Unity's UIVertex also has normal, tangent and uv fields.
	/// </summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
