// Stand-in for the Unity engine's MeshFilter (headless build).
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh _mesh;

		public Mesh mesh
		{
			get
			{
				if (_mesh == null || !ReferenceEquals(_mesh.owner, this))
				{
					Mesh m = new Mesh();
					if (_mesh != null) m.colors = _mesh.colors;
					_mesh = m;
					_mesh.owner = this;
				}
				return _mesh;
			}
			set { _mesh = value; }
		}
	}
}
