using UnityEngine;

/// <summary>
/// The visible area: position with half-extents width and height, and how far the camera moved
/// since the previous post. A positive padding shrinks the area, a negative one enlarges it.
/// </summary>
public class CECameraBounds : ConvexEvent
{
	public Vector3 position;
	public float width;
	public float height;
	public Vector3 deltaPosition;
	public CameraFollow camera;

	public CECameraBounds(Vector3 position, float width, float height, Vector3 deltaPosition, CameraFollow camera)
	{
		this.position = position;
		this.width = width;
		this.height = height;
		this.deltaPosition = deltaPosition;
		this.camera = camera;
	}

	public float deltaUnits
	{
		get { return deltaPosition.magnitude; }
	}

	public bool contains(Vector3 p, float padding)
	{
		return p.x >= position.x - width + padding && p.x <= position.x + width - padding &&
			p.y >= position.y - height + padding && p.y <= position.y + height - padding;
	}
}
