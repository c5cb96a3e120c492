/*
 * Drives a moving line hazard. At prespawn it turns towards the origin along whichever axis
 * dominates its position. Its head then moves along its local right axis while the child lineScale
 * sprite stretches behind it, from lineStartPosition up to maximumLength. Once the head has been
 * inside the level bounds, leaving them starts Dying, during which the tail catches up with the
 * head before the state becomes Dead. While alive it may, once per life and after a random delay,
 * spawn a branch line turned 90 degrees either way. Its audio loop is muted while the game is
 * nearly paused.
 */
using UnityEngine;

public class Line : Spawnable
{
	[Tooltip("Poso makrya apo thn mother line 8a ginei spawn?")]
	public float initialDisplacement = 0.5f;
	
	[Tooltip("H pi8anothta ayth edw h grammh na kanei spawn mia nea grammh")]
	public float spawnAnotherLineProbability = 100.0f;

	[Tooltip("Minimum xronos ka8ysterhshs meta apo ton opoion 8a kanei spawn nea grammh (an apofasistei oti 8a kanei)")]
	public float minimumSpawnDelay = 1.0f;
	
	[Tooltip("Maximum xronos ka8ysterhshs meta apo ton opoion 8a kanei spawn nea grammh (an apofasistei oti 8a kanei)")]
	public float maximumSpawnDelay = 2.0f;
	
	[Tooltip("Apostash apo ton toixo wste na mporei na spawnarei grammh. Gia na mhn spawnarei grammes kollhta ston toixo")]
	public float minimumDistanceFromWallToSpawn = 1.0f;
	
	public float glowSpeed = 1.0f;
	public float maximumLength = 2.0f;
	public float velocity = 1.0f;
	public float slowDyingVelocity = 1.0f;
	public float fastDyingVelocity = 1.0f;
	
	public GameObject lineScale;
	
	private bool hasEnteredLevel;
	private Vector3 lineStartPosition;
	
	/// <summary>
	/// Width of the lineScale sprite in world units, measured once from its renderer bounds. It
	/// converts a trail length into an x scale.
	/// </summary>
	private float initialLineLength;
	
	
	private bool spawnAnotherLine;
	private float secondsRemainingUntilSpawn;
	
	private ParticleSystem lineParticle;
	
	private AudioSource audioSource;
	
	private bool gotInitialLineLength;
	
	private bool stoppedAudioForPause;
	
	#region Overrided Properties
	public override MechanicType type {
		get {
			return MechanicType.Line;
		}
	}

	private float _glowAmount = 0.0f;
	private float glowAmount
	{
		get { return _glowAmount; }
		// The setter pushes the value into the material's _GlowAmount property; the sine in Update
		// keeps it between -1 and 1.
		set { _glowAmount = value; renderer.material.SetFloat("_GlowAmount", _glowAmount); }
	}
	#endregion


	#region Overrided Methods
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		getInitialLineLength();
	}
	
	protected override void Start() {
		base.Start();
		Debug.Log("Start");
		
		audioSource = GetComponentInChildren<AudioSource>();
		
		if (audioSource == null)
			Debug.LogError("Failed to find audio source");
		
		audioSource.Stop();
		getInitialLineLength();
		lineParticle = GetComponentInChildren<ParticleSystem>();
		if (lineParticle == null) {
			Debug.LogError("Could not find particle system");
			Debug.Break();
		}
		
		lineParticle.Stop();
		lineParticle.Clear();
	}
	
	private void getInitialLineLength()
	{
		if (gotInitialLineLength)
			return;
		
		Bounds bounds = lineScale.renderer.bounds;
		initialLineLength = 2.0f * bounds.extents.x;
		gotInitialLineLength = true;
	}
	
	protected override void Update()
	{
		base.Update();
		glowAmount = Mathf.Sin(Time.time * glowSpeed);
		
		// Below a time scale of 0.1 the loop is muted. Volume comes back only once persistenceData
		// exists, so the flag stays set until then.
		if (Time.timeScale < 0.1f) {
			audioSource.volume = 0.0f;
			stoppedAudioForPause = true;
		} else if (stoppedAudioForPause) {
			if (persistenceData != null) {
				stoppedAudioForPause = false;
				audioSource.volume = sfxVolume;	
			}
		}

		// The trail is rescaled on one frame in five per line, spread by hash code. A hash of 12
		// or -12 gives slot 2, so that line updates when frameCount % 5 is 2. Prespawn and Spawn
		// are skipped.
		if (spawnState != SpawnState.Prespawn && spawnState != SpawnState.Spawn) {
			const int slotCount = 5;
			int slotWorkingOn = GetHashCode();
			if (slotWorkingOn < 0)
				slotWorkingOn = -slotWorkingOn;
			slotWorkingOn %= slotCount;
			bool iPutWork = (slotWorkingOn == (Time.frameCount % slotCount));
			if (iPutWork) {
				updateLineScale();
			}
		}
	}
	
	private void updateLineScale()
	{
		// Trail length is the head's distance from the start measured along its facing. With
		// initialLineLength 1 and 1.5 units travelled, the x scale is 1.5 and the sprite is
		// shifted back by 0.75. Past maximumLength the trail stops growing.
		float length = Vector3.Dot(transform.position - lineStartPosition, transform.right);
		length = Mathf.Min(length, maximumLength);
		float ratio = length / initialLineLength;
		
		Vector3 localScale = lineScale.transform.localScale;
		localScale.x = ratio;
		lineScale.transform.localScale = localScale;
		
		Vector3 localPosition = lineScale.transform.localPosition;
		localPosition.x = -length / 2.0f;
		lineScale.transform.localPosition = localPosition;
	}
	
	private void setOrientation()
	{
		Vector3 eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		
		// Left and right sides (larger |x|) get 0 or 180 degrees, top and bottom get 270 or 90, so
		// transform.right points back towards the origin. A position exactly on a diagonal counts
		// as top or bottom.
		if (Mathf.Abs(transform.position.x) > Mathf.Abs(transform.position.y)) {
			// x is dominating vertical line.
			if (transform.position.x < 0.0f) {
				// Left.
			} else {
				// Right.
				eulerAngles.z = 180.0f;
			}
		} else {
			if (transform.position.y > 0.0f) {
				// Up.
				eulerAngles.z = 270.0f;
			} else {
				// Down.
				eulerAngles.z = 90.0f;
			}
		}
		
		transform.eulerAngles = eulerAngles;
	}
	
	#region SpawnState
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		stoppedAudioForPause = false;
		lineScale.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		enableSprites = false;
		setOrientation();
		
		if (lineParticle != null) {
			lineParticle.Stop();
			lineParticle.Clear();
		}
		
		hasEnteredLevel = false;
		
		alpha = 0.0f;
		
		GetComponent<SpriteRenderer>().enabled = false;
		
		// The branch decision and its delay are drawn anew on every prespawn.
		spawnAnotherLine = RandomSelector.select(spawnAnotherLineProbability);
		secondsRemainingUntilSpawn = Random.Range(minimumSpawnDelay, maximumSpawnDelay);
		lineStartPosition = transform.position;
	}
	
	protected override void updatePrespawn()
	{
		base.updatePrespawn();
	}
	
	protected override void enterSpawn()
	{
		base.enterSpawn();
		lineScale.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
		GetComponent<SpriteRenderer>().enabled = true;
		
		audioSource.volume = sfxVolume;
		audioSource.Play();
		lineParticle.Play();
		
		// Taken again here so the trail starts wherever the head is when it becomes visible.
		lineStartPosition = transform.position;
		collisions = true;
		
		playSpecialFX(SpecialFXType.LineSpawn);
		
		alpha = 1.0f;
		
		enableSprites = true;
	}
	
	protected override void enterAlive()
	{
		base.enterAlive();
	}
	
	protected override void updateAlive()
	{
		base.updateAlive();
		
		occupyAwareness(transform.position, 15);
		
		// A mostly horizontal line reserves its row, otherwise its column, with a width of 2.
		if (Mathf.Abs(transform.right.x) > Mathf.Abs(transform.right.y)) 
			occupyRow(transform.position, 2.0f);
		else
			occupyColumn(transform.position, 2.0f);
		
		// Moves at velocity units per second along its facing, using raw rather than smoothed
		// frame time.
		transform.position = transform.position + transform.right * velocity * Time.deltaTime;
		checkBounds();
		
		// The branch timer runs only while alive, and the flag is cleared after one attempt even
		// if spawnLine returns early.
		if (spawnAnotherLine) {
			secondsRemainingUntilSpawn -= Time.deltaTime;
			if (secondsRemainingUntilSpawn <= 0.0f) {
				spawnLine();
				spawnAnotherLine = false;
			}
		}
	}

	protected override void enterDying()
	{
		base.enterDying();
		audioSource.Stop();
		
		// A killed line and a fake death play different effects; a line that simply left the
		// bounds plays none.
		if (killed) {
			playSpecialFX(SpecialFXType.LineDied);
		} else if (fakeDeath) {
			playSpecialFX(SpecialFXType.QuadronLeft);
		}
		
		((SpriteRenderer)renderer).color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	protected override void updateDying()
	{
		base.updateDying();
		
		// The tail moves fast after a kill or fake death and slowly after leaving the bounds. With
		// the head at 10, the tail at 7 and initialLineLength 1, length starts at -3, and the line
		// is Dead once the tail reaches 9.
		float velocity = fastDyingVelocity;
		if (!killed && !fakeDeath)
			velocity = slowDyingVelocity;
		
		lineStartPosition += transform.right * velocity * Time.deltaTime;
		float length = Vector3.Dot(lineStartPosition - transform.position, transform.right);
		if (length >= -initialLineLength) {
			spawnState = SpawnState.Dead;
		}
	}
	
	protected override void leaveDying()
	{
		base.leaveDying();
		
		// Collapsing the start onto the head makes updateLineScale shrink the trail to zero.
		lineStartPosition = transform.position;
		updateLineScale();
		
		collisions = false;
		
		lineParticle.Stop();
		lineParticle.Clear();
		
		alpha = 0.0f;
		((SpriteRenderer)renderer).color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	#endregion
	#endregion
	
	private void checkBounds()
	{
		if(levelBounds == null)
			return;
		
		// The exit test applies only after the head has once been inside the bounds (with the same
		// -0.5 margin), so a line starting outside them is not sent to Dying at once.
		if (hasEnteredLevel) {
			if (!levelBounds.contains(transform.position, -0.5f)) {
				spawnState = SpawnState.Dying;
			}
		} else {
			if (levelBounds.contains(transform.position, -0.5f)) {
				hasEnteredLevel = true;
			}
		}
	}
	
	private void spawnLine()
	{
		if(levelBounds == null)
			return;
		
		// Branches are made only when the head is inside the bounds by the
		// minimumDistanceFromWallToSpawn margin.
		if (!levelBounds.contains(transform.position, -minimumDistanceFromWallToSpawn))
			return;
		
		GameObject newLine = spawnMechanic(MechanicType.Line, transform.position);
			
		if (newLine == null)
			return;
		
		Line newLineComponent = newLine.GetComponent<Line>();
		// The branch's sprite is hidden right away; its enterSpawn shows it again.
		newLineComponent.hideEverything();

		Vector3 eulerAngles = transform.eulerAngles;
		float angleDelta = 90.0f;
		// Each branch turns 90 degrees left or right with equal chance, then starts
		// initialDisplacement ahead along its new facing, where its trail begins.
		if (RandomSelector.select(50.0f)) {
			angleDelta = -90.0f;
		}
		eulerAngles.z += angleDelta;
		
		newLine.transform.eulerAngles = eulerAngles;
		newLine.transform.position += newLine.transform.right * initialDisplacement;
		 
		newLineComponent.lineStartPosition = newLine.transform.position;
	}
	
	protected override void onPersistenceDataChanged() 
	{
		base.onPersistenceDataChanged();
		// Applies a changed sfx volume to the loop.
		if (audioSource != null)
			audioSource.volume = sfxVolume;
	}
	
	public void hideEverything()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}
	
}
