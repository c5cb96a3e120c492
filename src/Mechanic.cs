/*
 * Extends the event-driven base with state for moving pieces. Each time the object is enabled, it
 * gathers its colliders and sprite renderers from its children and clears the cluster and
 * target-override state. In Start it builds one-bit layer masks and combines them into enemy and
 * lethal masks. Those masks are zero until Start has run. The alpha, scale and collision
 * properties write to the cached components. A cluster leader set through setCluster is applied
 * once, in the next Update, through the createCluster hook. The occupy helpers post awareness
 * events that reserve a position, row or column for a time.
 */
using UnityEngine;

public class Mechanic : GameEntity
{
    // Used to optimise
    protected int paragonLayer;
    protected int reactorLayer;
    protected int ramLayer;
    protected int cyclosLayer;
    protected int boundaryLayer;
    protected int menuLayer;
    protected int lineLayer;
    protected int stringLayer;
    protected int blastLayer;
    protected int spikeLayer;
    protected int quadronLayer;
    protected int spiralLayer;
    protected int dotLayer;
    protected int detonatorLayer;
	protected int tutorialEnemyLayer;
    protected int fatalNoCollisionLayer;
    
    /// <summary>
    /// Combines the paragon, reactor, ram, line, spike, quadron and spiral bits. Cyclos, boundary,
    /// menu, string, blast, dot, detonator and tutorial-enemy layers are excluded.
    /// </summary>
    protected int enemyLayers; // Mask
    /// <summary>
    /// Adds the fatalNoCollision bit to the enemy mask.
    /// </summary>
    protected int lethalLayers;

    protected Collider2D[] colliders;
	protected SpriteRenderer[] spriteRenderers;

    protected Mechanic clusterLeader;

    public void setCluster(Mechanic leader)
    {
        clusterLeader = leader;
    }
    
    private float _alpha;
    /// <summary>
    /// Writes the alpha to every cached renderer, both this object's and its children's. The getter
    /// returns only the last value set, which is 0 before any set, not the renderers' actual alpha.
    /// </summary>
    protected float alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
			
			if(spriteRenderers == null)
				return;
			
			foreach(SpriteRenderer spriteRenderer in spriteRenderers)
			{
				Color c = spriteRenderer.color;
				c.a = value;
				spriteRenderer.color = c;
			}
        }
    }
    
    protected bool isClustered;
    
    protected bool overrideTarget;
    protected Vector3 overridenTarget;

    public void setOverrideTarget(Vector3 target)
    {
        overridenTarget = target;
        overrideTarget = true;

        onOverrideTarget();
    }
    
    private float _childAlpha;
    /// <summary>
    /// Changes only renderers on child objects, which leaves this object's own sprite as it is.
    /// </summary>
    protected float childAlpha
    {
        get
        {
            return _childAlpha;
        }
        set
        {
            _childAlpha = value;
            
            if(spriteRenderers == null)
                return;
            
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if(spriteRenderer.gameObject == gameObject)
                    continue;
                
                Color c = spriteRenderer.color;
                c.a = value;
                spriteRenderer.color = c;
            }
        }
    }
    
    private float _myAlpha;
    /// <summary>
    /// The opposite of childAlpha, changing only renderers attached to this object itself.
    /// </summary>
    protected float myAlpha
    {
        get
        {
            return _myAlpha;
        }
        set
        {
            _myAlpha = value;
            
            if(spriteRenderers == null)
                return;
            
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if(spriteRenderer.gameObject != gameObject)
                    continue;
                
                Color c = spriteRenderer.color;
                c.a = value;
                spriteRenderer.color = c;
            }
        }
    }
    
    /// <summary>
    /// Reads x only and writes x and y together, keeping z, so the scale stays uniform in the
    /// plane.
    /// </summary>
    protected float scale
    {
        get
        {
            return transform.localScale.x;
        }
        set
        {
            transform.localScale = new Vector3(value,value,transform.localScale.z);
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        registerEventListeners();
    }
    
    protected override void OnEnable()
    {
        // Gathered before base.OnEnable so the arrays exist for anything that runs during
        // enabling. Components added later are not covered until the next enable.
        colliders = GetComponentsInChildren<Collider2D>();
	    spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
	
        base.OnEnable();
        
        // Clearing these on every enable means a re-enabled object starts with no leader and no
        // override target.
        isClustered = false;
        clusterLeader = null;
        
        overrideTarget = false;
    }

    protected override void Start()
    {
        base.Start();
        
        // Each mask has the single bit for that named layer set, ready to be combined into the
        // unions below.
        paragonLayer = 1 << LayerMask.NameToLayer("Paragon");
        reactorLayer = 1 << LayerMask.NameToLayer("Reactor");
        ramLayer = 1 << LayerMask.NameToLayer("Ram");
        cyclosLayer = 1 << LayerMask.NameToLayer("Cyclos");
        boundaryLayer = 1 << LayerMask.NameToLayer("Boundary");
        menuLayer = 1 << LayerMask.NameToLayer("Menu");
        lineLayer = 1 << LayerMask.NameToLayer("Line");
        stringLayer = 1 << LayerMask.NameToLayer("String");
        blastLayer = 1 << LayerMask.NameToLayer("Blast");
        spikeLayer = 1 << LayerMask.NameToLayer("Spike");
        quadronLayer = 1 << LayerMask.NameToLayer("Quadron");
        spiralLayer = 1 << LayerMask.NameToLayer("Spiral");
        dotLayer = 1 << LayerMask.NameToLayer("Dot");
        detonatorLayer = 1 << LayerMask.NameToLayer("Detonator");
	    tutorialEnemyLayer = 1 << LayerMask.NameToLayer("TutorialEnemy");
        fatalNoCollisionLayer = 1 << LayerMask.NameToLayer("fatalNoCollision");
        
        enemyLayers = paragonLayer | reactorLayer | ramLayer | lineLayer | spikeLayer | quadronLayer | spiralLayer;
        lethalLayers = enemyLayers | fatalNoCollisionLayer;
    }
    
    private void registerEventListeners()
    {
        
    }
    
    protected virtual void Update()
    {
        // The isClustered flag makes createCluster run only once per leader assignment, in the
        // first Update after setCluster.
        if(clusterLeader!=null && !isClustered)
        {
            createCluster(clusterLeader);
            isClustered = true;
        }
    }
    
    /// <summary>
    /// Like alpha, the getter returns the last value set (false by default), not whether the
    /// colliders are actually enabled.
    /// </summary>
    protected bool collisions
    {
        get
        {
            return _collisions;
        }
        set
        {
            _collisions = value;
            
            if(colliders == null)
                return;
            
            foreach(Collider2D c in colliders)
                c.enabled = _collisions;
        }
    }
    
    private bool _collisions;
    
    /// <summary>
    /// The default time is 2 s. This variant leaves awarenessClass at the event's own default,
    /// while the row and column variants set it to Row and Column.
    /// </summary>
    protected void occupyAwareness(Vector3 position, float time = 2.0f)
    {
        CEOccupyAwareness e = new CEOccupyAwareness();
        
        e.mechanic = this;
        e.positionToOccupy = position;
        e.timeToOccupy = time;
        
        postEvent(e);
    }
    
    protected void occupyRow(Vector3 position, float time = 2.0f)
    {
        CEOccupyAwareness e = new CEOccupyAwareness();
        
        e.mechanic = this;
        e.positionToOccupy = position;
        e.timeToOccupy = time;
        e.awarenessClass = CEOccupyAwareness.AwarenessClass.Row;
        
        postEvent(e);
    }
    
    protected void occupyColumn(Vector3 position, float time = 2.0f)
    {
        CEOccupyAwareness e = new CEOccupyAwareness();
        
        e.mechanic = this;
        e.positionToOccupy = position;
        e.timeToOccupy = time;
        e.awarenessClass = CEOccupyAwareness.AwarenessClass.Column;
        
        postEvent(e);
    }
    
    /// <summary>
    /// Called from Update with the leader passed to setCluster; empty by default.
    /// </summary>
    protected virtual void createCluster(Mechanic leader)
    {
        
    }
    
    /// <summary>
    /// Runs after setOverrideTarget has stored the target and raised the flag, so overrides can
    /// read both.
    /// </summary>
    protected virtual void onOverrideTarget()
    {
        
    }

}
