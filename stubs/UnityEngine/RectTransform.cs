// Stand-in for the Unity engine's RectTransform (headless build): plain stored layout values.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The corners assume a centred pivot, with sizeDelta as the full size, whereas Unity also
		/// applies the pivot and anchors.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			float x0 = -0.5f * sizeDelta.x, y0 = -0.5f * sizeDelta.y;
			float x1 = x0 + sizeDelta.x, y1 = y0 + sizeDelta.y;
			fourCornersArray[0] = TransformPoint(new Vector3(x0, y0, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(x0, y1, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(x1, y1, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(x1, y0, 0f));
		}

		internal override void CopyValuesFrom(Transform source)
		{
			base.CopyValuesFrom(source);
			RectTransform r = source as RectTransform;
			if ((object)r == null) return;
			sizeDelta = r.sizeDelta;
		}
	}
}
