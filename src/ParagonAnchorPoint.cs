/*
 * Marks a link point on a piece, holding the attached piece and its hinge.
 */
using UnityEngine;

public class ParagonAnchorPoint : MessageBehaviour {

	public Paragon otherParagon;

	public HingeJoint2D hinge;

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}
}
