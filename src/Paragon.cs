/*
 * Links floating pieces into clusters by hinging their anchor points together, and scores each
 * piece by the size of the cluster it belongs to. A static list of started pieces lets each one,
 * on its turn in a round-robin of frames, pick the nearest peer in range outside its cluster. A
 * subclass then calls tryToConnect, which joins the two pieces once a pair of anchors lie close
 * together and face each other. Every join or split recomputes localGroup, gives each member its
 * own copy and posts the new cluster size. Death and respawn remove the hinges, and respawn leaves
 * the piece in a cluster of one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Paragon : Spawnable {

	private const float MAX_ANCHOR_DISTANCE = 0.1f;

	public SoundFXType[] naturalDeathSound;	

	public SoundFXType[] linkSound;	

	/// <summary>
	/// Found among child objects in Start, which expects exactly three; each entry records the
	/// piece attached at that point, if any.
	/// </summary>
	public ParagonAnchorPoint[] anchorPoints;

	private float distanceFromCyclos;

	/// <summary>
	/// Nearest live peer outside this cluster and within peerDetectionDistance as of the last scan,
	/// or null; addJoin clears it on every member of a merged cluster.
	/// </summary>
	public Paragon closestParagon;

	public float mposikaDegrees = 15f;

	public float peerDetectionDistance = 3f;

	/// <summary>
	/// Minimum dot product of two anchors' facing directions for a join; 0.95 allows about 18
	/// degrees off straight.
	/// </summary>
	public float anglePerfection = 0.95f;

	public float clusterBonus = 0.5f;

	/// <summary>
	/// Slot in allParagons that picks which frames this piece scans for peers; -1 until Start
	/// registers it.
	/// </summary>
	private int paragonIndex = -1;

	public float dyingExplosiveMagnitude = 1f;

	public float dyingExplosiveDuration = 0.1f;

	/// <summary>
	/// Every piece connected to this one through any chain of joins, itself included; each member
	/// keeps a separate set with the same contents.
	/// </summary>
	protected HashSet<Paragon> localGroup = new HashSet<Paragon>();

	public override MechanicType type {
		get {
			return MechanicType.Paragon;
		}
	}

	private void rebuildLocalGroup() {
		if(localGroup == null) {
			return;
		}
		localGroup.Clear();
		rebuildLocalGroup(localGroup);
	}

	/// <summary>
	/// Depth-first walk over the anchor links; the Contains check stops revisits, so a cycle of
	/// joins still ends the recursion.
	/// </summary>
	private void rebuildLocalGroup(HashSet<Paragon> g) {
		if(g.Contains(this)) {
			return;
		}
		g.Add(this);
		foreach(ParagonAnchorPoint a in anchorPoints) {
			if(a.otherParagon != null) {
				a.otherParagon.rebuildLocalGroup(g);
			}
		}
	}

	protected virtual void onLocalGroupChanged() {
		postEvent(new CEParagonCluster(localGroup.Count));
	}

	/// <summary>
	/// Sums a geometric series, baseScore times 1 + b + b^2 + ... over clusterCount terms, with b =
	/// clusterBonus. With baseScore 100, b 0.5 and 3 pieces, (0.125 - 1) / (0.5 - 1) = 1.75, giving
	/// 175. A bonus of 1 or more is logged and scores 0, and a count of 0 scores 0.
	/// </summary>
	private int calculateScore(int baseScore, int clusterCount, float clusterBonus) {
		if(clusterCount == 0) {
			return 0;
		}
		if(clusterBonus >= 1f) {
			Debug.LogError("Cluster bonus invalid: " + clusterBonus);
			return 0;
		}
		float c = baseScore * ((Mathf.Pow(clusterBonus, clusterCount) - 1) / (clusterBonus - 1));
		return (int)(c + 0.5f);
	}

	public override int currentScorePoints {
		get {
			return calculateScore(base.currentScorePoints, localGroup.Count, clusterBonus);
		}
	}

	
	private static List<Paragon> allParagons = new List<Paragon>();


	protected bool canReach(Paragon other) {
		return localGroup.Contains(other);
	}

	public bool isJoined {
		get {
			foreach(ParagonAnchorPoint a in anchorPoints) {
				if(a.otherParagon != null) {
					return true;
				}
			}
			return false;
		}
	}

	public bool isJoinedWith(Paragon other) {
		foreach(ParagonAnchorPoint a in anchorPoints) {
			if(other == a.otherParagon) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null only when there are no anchors, which is logged and pauses the editor.
	/// </summary>
	private ParagonAnchorPoint findClosestAnchor(Vector3 position) {
		float minDistance = float.MaxValue;
		ParagonAnchorPoint ret = null;
		foreach(ParagonAnchorPoint a in anchorPoints) {
			float d = Vector3.Distance(a.transform.position, position);
			if(d < minDistance) {
				minDistance = d;
				ret = a;
			}
		}

		if(ret == null) {
			Debug.LogError("We have a problem!");
			Debug.Break();
		}

		return ret;
	}

	/// <summary>
	/// Hinges two pieces at the given anchors and merges their clusters. It refuses to join a piece
	/// to itself, a pair already joined in either direction, or an anchor already in use, returning
	/// false before anything changes.
	/// </summary>
	public bool addJoin(Paragon other, ParagonAnchorPoint thisAnchor, ParagonAnchorPoint thatAnchor) {

		if(other == this) {
			Debug.LogError("Can't connect with myself: " + name);
			Debug.Break();
			return false;
		}
		
		if(thisAnchor.transform.parent != transform) {
			Debug.Log("We're in deep shit ...");
		}
		if(thatAnchor.transform.parent != other.transform) {
			Debug.Log("We're in deep shit ...");
		}

		if(isJoinedWith(other)) {
			Debug.LogError("Trying to connect paragon: " + other.name + " with me (" + name + ") even though we are already joined");
			Debug.Break();
			return false;
		}
		if(other.isJoinedWith(this)) {
			Debug.LogError("Trying to connect paragon: " + other.name + " with me (" + name + ") even though we are already joined");
			Debug.Break();
			return false;
		}
		if(thisAnchor.otherParagon != null) {
			Debug.LogError(name + " : I am already connected with: " + thisAnchor.otherParagon);
			return false;
		}
		if(thatAnchor.otherParagon != null) {
			Debug.LogError(name + " : I am already connected with: " + thisAnchor.otherParagon);
			return false;
		}


		// The hinge sits on this piece and is recorded only on thisAnchor; removeJoin checks both
		// sides, so it is destroyed whichever piece owns it.
		HingeJoint2D j = gameObject.AddComponent<HingeJoint2D>();

		j.anchor = thisAnchor.transform.localPosition;
		j.connectedAnchor = thatAnchor.transform.localPosition;
		j.connectedBody = other.rigidbody2D;
		j.useLimits = true;
		JointAngleLimits2D limits = j.limits;
		limits.min = -mposikaDegrees;
		limits.max = mposikaDegrees;
		j.limits = limits;
		j.collideConnected = false;
		j.enabled = true;

		thisAnchor.hinge = j;
		thisAnchor.otherParagon = other;
		thatAnchor.otherParagon = this;

		// The union of both old clusters becomes the new cluster; each member gets its own copy
		// and posts its new size.
		HashSet<Paragon> m = new HashSet<Paragon>(localGroup);
		m.UnionWith(other.localGroup);

		foreach(Paragon p in m) {
			p.localGroup = new HashSet<Paragon>(m);
			p.onLocalGroupChanged();
			p.closestParagon = null;
		}

		return true;
	}

	public void removeJoin(Paragon other) {
		
		foreach(ParagonAnchorPoint a in anchorPoints) {
			if(a.otherParagon == other) {
				if(a.hinge != null) {
					Destroy(a.hinge);
				}
				a.hinge = null;
				a.otherParagon = null;
			}
		}
		
		foreach(ParagonAnchorPoint a in other.anchorPoints) {
			if(a.otherParagon == this) {
				if(a.hinge != null) {
					Destroy(a.hinge);
				}
				a.hinge = null;
				a.otherParagon = null;
			}
		}


		// This side's group is rebuilt by walking the remaining links and then copied to each of
		// its members.
		rebuildLocalGroup();
		onLocalGroupChanged();
		foreach(Paragon p in localGroup) {
			if(p == this) {
				continue;
			}
			p.localGroup = new HashSet<Paragon>(localGroup);
			p.onLocalGroupChanged();
		}

		// other still holds the old merged set, so removing this side's members leaves the part
		// that split off, which is then copied to its members.
		other.localGroup.ExceptWith(localGroup);
		other.onLocalGroupChanged();
		foreach(Paragon p in other.localGroup) {
			if(p == other) {
				continue;
			}
			p.localGroup = new HashSet<Paragon>(other.localGroup);
			p.onLocalGroupChanged();
		}
	}


	private void removeAllJoins() {
		foreach(ParagonAnchorPoint a in anchorPoints) {
			if(a.otherParagon != null) {
				removeJoin(a.otherParagon);
			}
		}
	}

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
		paragonIndex = allParagons.Count;
		allParagons.Add(this);

		localGroup.Add(this);
		onLocalGroupChanged();

		name = string.Empty + Random.Range(0, 10000);

		enumerateAnchors();

		enableExplosiveForces = true;
	}

	void OnDestroy() {
		allParagons.Remove(this);
		for(int i = 0; i < allParagons.Count; ++i) {
			allParagons[i].paragonIndex = i;
		}
	}

	private void enumerateAnchors() {
		anchorPoints = GetComponentsInChildren<ParagonAnchorPoint>();
		if(anchorPoints == null || anchorPoints.Length != 3) {
			Debug.LogError("Failed to find enough anchor points");
			Debug.Break();
		}
	}

	protected override void Update() {
		base.Update();

		if(cyclos != null) {
			distanceFromCyclos = Vector2.Distance(cyclos.cyclosCenter, transform.position);
		}
	}

	/// <summary>
	/// Joins with closestParagon only after every check passes: the peer is alive and outside this
	/// cluster, the centres are more than 0.25 apart, and the two nearest anchors are free, within
	/// MAX_ANCHOR_DISTANCE and aligned to anglePerfection.
	/// </summary>
	protected void tryToConnect() {

		if(closestParagon == null) {
			return;
		}

		if(closestParagon.spawnState != SpawnState.Alive) {
			return;
		}

		if(isJoinedWith(closestParagon)) {
			return;
		}

		if(canReach(closestParagon)) {
			return;
		}

		if(Vector2.Distance(transform.position, closestParagon.transform.position) <= 0.25f) {
			return;
		}

		ParagonAnchorPoint p0 = findClosestAnchor(closestParagon.transform.position);
		ParagonAnchorPoint p1 = closestParagon.findClosestAnchor(transform.position);

		if(p0.hinge != null) {
			return;
		}
		if(p1.hinge != null) {
			return;
		}

		float distance = Vector3.Distance(p0.transform.position, p1.transform.position);
		if(distance > MAX_ANCHOR_DISTANCE) {
			return;
		}

		if(Vector3.Dot(p0.transform.up, -p1.transform.up) < anglePerfection) {
			return;
		}

		if(!addJoin(closestParagon, p0, p1)) {
			return;
		}

		playSpecialFX(SpecialFXType.ParagonLink, (p0.transform.position + p1.transform.position) * 0.5f);
		playRandomSoundFX(linkSound);

	}




	// STATES

	protected override void enterPrespawn() {
		base.enterPrespawn();
		transform.eulerAngles = Vector3.zero;

		localGroup.Clear();
		localGroup.Add(this);
		onLocalGroupChanged();

		foreach(ParagonAnchorPoint a in anchorPoints) {
			a.otherParagon = null;
			if(a.hinge != null) {
				Destroy(a.hinge);
			}
			a.hinge = null;
		}
		
		closestParagon = null;
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0f;
		renderer.enabled = false;
		collider2D.enabled = false;
		playSpecialFX(SpecialFXType.ParagonPreSpawn);
	}
	protected override void leavePrespawn() {
		base.leavePrespawn();
	}
	protected override void enterAlive() {
		base.enterAlive();
		if(GetComponent<HingeJoint2D>() != null) {
			Debug.Log(name);
			Debug.Break();
		}
		renderer.enabled = true;
		collider2D.enabled = true;
	}

	protected override void updateAlive() {
		base.updateAlive();

		occupyAwareness(transform.position, 2f);

		// Spreads the O(n) peer search so each piece scans once every allParagons.Count frames.
		// OnDestroy renumbers the pieces, so every slot keeps exactly one piece.
		if(Time.frameCount % allParagons.Count == paragonIndex) {
			findClosestParagon();
		}
	}

	/// <summary>
	/// Scans allParagons for the nearest active, alive peer outside this cluster and within
	/// peerDetectionDistance; closestParagon stays null if none qualifies.
	/// </summary>
	private void findClosestParagon() {
		closestParagon = null;
		float minDistance = float.MaxValue;
		foreach(Paragon p in allParagons) {
			if(p == this) {
				continue;
			}
			if(!p.gameObject.active) {
				continue;
			}
			if(p.spawnState != SpawnState.Alive) {
				continue;
			}
			if(canReach(p)) {
				continue;
			}
			float dist = Vector2.Distance(transform.position, p.transform.position);
			if(dist > peerDetectionDistance) {
				continue;
			}
			if(dist < minDistance) {
				closestParagon = p;
				minDistance = dist;
			}

		}
	}


	protected override void enterDead() {
		base.enterDead();

		// Joins are removed first, so the surviving neighbours regroup before the explosion event
		// is posted.
		removeAllJoins();


		CEExplosion expl = new CEExplosion();
		expl.position = transform.position;
		expl.magnitude = dyingExplosiveMagnitude;
		expl.duration = dyingExplosiveDuration;
		expl.startTime = Time.time;
		postEvent(expl);

		if(naturalDeath) {
			playSpecialFX(SpecialFXType.QuadronLeft);
			playRandomSoundFX(naturalDeathSound);
		} else if(!fakeDeath) {
			playSpecialFX(SpecialFXType.ParagonDied);
		}
	}
	protected override void leaveDead() {
		base.leaveDead();
	}

	protected override bool hasLeftBounds() {

		// Without valid level bounds the piece never counts as out of bounds; otherwise any
		// position outside them, with no margin, counts.
		if(levelBounds == null || !levelBounds.valid) {
			return false;
		}

		if(!levelBounds.contains(transform.position, 0f)) {
			return true;
		}

		return false;
	}
}
