// Stand-in for the Unity engine's Mesh (headless build): vertex colours hold what was set.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		internal MeshFilter owner;
		Color[] _colors = new Color[4];

		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }

		public void MarkDynamic() { }
	}
}
