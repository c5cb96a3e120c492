// Stand-in for the Unity engine's Renderer (headless build).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (_material == null || !ReferenceEquals(_material.owner, this))
				{
					_material = _material == null ? new Material() : new Material(_material);
					_material.owner = this;
				}
				return _material;
			}
			set { _material = value; }
		}

		/// <summary>
		/// Unity measures the drawn geometry; here the size is just the absolute scale.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}
}
