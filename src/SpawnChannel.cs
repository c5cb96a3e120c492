/*
 * Spawns a mechanic type in batches called periods. Update runs a status machine (wait for another
 * channel to disable itself, wait for the alive-enemy count, then an initial delay). After that,
 * each trigger closes the previous period with onPeriodEnd and opens the next with onPeriodStart,
 * which queues a quantity in spawnsRemaining. Queued spawns leave one at a time with random gaps
 * through trySpawnNoCluster, or all at once as a hexagonal cluster through trySpawnCluster.
 * Triggers come from an Every timer, a score threshold, the enemy count or a master channel, and
 * the channel disables itself once its periods are spent and its queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnChannel : GameEntity
{
    /// <summary>
    /// Where a spawn or its override target is placed; getSpawnPosition maps each value, and None
    /// and Max yield no position.
    /// </summary>
    public enum SpawnPosition
    {
        None,
        WorldCenter,
        ScreenCenter,
        OnScreen,
        OffScreen,
        OffBounds,
        Boundary,
        OffBoundsNoCorners,
        OuterRing,
        Row,
        Column,
        RowOrColumn,
        OnBounds,
        Max
    }

    public delegate void SpawnListener(Spawnable s);

    bool finishedPeriods = false;

    /// <summary>
    /// Offsets of a hexagonal spiral around a cluster's base position, built once in Start: index 0
    /// is the centre, 1 to 6 the first ring, 7 to 18 the second, and so on, so a cluster has at
    /// most 100 members.
    /// </summary>
    Vector3[] clusterPatternPositions;
    /// <summary>
    /// Extra clearance added to a cluster's extent when an OffBounds cluster is pushed outward.
    /// </summary>
    static float padding = 0.2f;

    /// <summary>
    /// When set, this channel starts only after that channel has disabled itself, which a channel
    /// does once its periods are spent and its queue is empty.
    /// </summary>
    public SpawnChannel waitForChannelToFinish;
    public MechanicType spawn;
    public SpawnPosition spawnPosition;
    public SpawnPosition targetPosition;
    public bool spawnClusters;
    public int periodCount; // -1 = infinite, 0 = uninitalized, 1 = 1 period, etc...
    public bool clearQueueEveryPeriod;
    /// <summary>
    /// In Start a master claims every SpawnChannel at or below its GameObject, itself included, as
    /// a slave.
    /// </summary>
    public bool master;
    SpawnChannel masterChannel;
    List<SpawnChannel> slaveChannels;
    /// <summary>
    /// Set by the master when it triggers and consumed by the slave's next isTriggered call, so a
    /// slave opens one period per master period.
    /// </summary>
    bool masterTriggered;
    bool forceTriggerWhenEnemyCountSatisfied;
    bool checkEnemyCountBeforeEverySpawn;
    /// <summary>
    /// Score gap between successive score triggers; it grows by triggerAtScoreDelta on each
    /// trigger.
    /// </summary>
    int triggerAtScorePeriod;

    /// <summary>
    /// Lifecycle of a channel inside Update; each change also rewrites the displayed
    /// spawnChannelName.
    /// </summary>
    enum Status
    {
        None,
        WaitingForChannel,
        WaitingForEnemyCount,
        InitialDelay,
        Active,
        Sleeping,
        WaitingForCyclosToRespawn,
        Max
    }

    Status _status = Status.None;

    /// <summary>
    /// Only Row, Column and the random-position modes can fail here; None and Max always return
    /// false, so such a channel never leaves Update's first check. OuterRing is always ready and is
    /// not asked, since asking steps the ring.
    /// </summary>
    bool readyToBegin
    {
        get
        {
            if (spawnPosition == SpawnPosition.OuterRing)
            {
                return true;
            }
            Vector3 v;
            if (!getSpawnPosition(spawnPosition, out v))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Turning the forced trigger on also turns off per-spawn sleeping, so the channel does not
    /// both sleep on and force-trigger from the enemy count; a later
    /// setCheckEnemyCountBeforeEverySpawn call can turn sleeping back on.
    /// </summary>
    public void setForceTriggerWhenEnemyCountSatisfied(bool s)
    {
        if (s)
        {
            checkEnemyCountBeforeEverySpawn = false;
        }
        forceTriggerWhenEnemyCountSatisfied = s;
    }

    public void setMinimumEnemyCount(int c)
    {
        minimumEnemyCount = c;
    }

    public void setMaximumEnemyCount(int c)
    {
        maximumEnemyCount = c;
    }

    public void setCheckEnemyCountBeforeEverySpawn(bool c)
    {
        checkEnemyCountBeforeEverySpawn = c;
    }

    /// <summary>
    /// -1 means no bound; both bounds are inclusive in enemyCountIsSatisfied.
    /// </summary>
    int minimumEnemyCount = -1;
    int maximumEnemyCount = -1;

    int triggerAtScore = -1;
    int triggerAtScoreDelta = -1;
    /// <summary>
    /// s is the first score to exceed, and d widens the gap each time. Example with s 1000 and d
    /// 500: it fires above 1000, then the threshold becomes 2500 (gap 1500), then 4500 (gap 2000).
    /// A negative d sets periodCount to 1, so Start makes this a single-period channel.
    /// </summary>
    public void setTriggerAtScore(int s, int d)
    {
        triggerAtScore = s;
        triggerAtScorePeriod = triggerAtScore;
        triggerAtScoreDelta = d;
        if (d < 0)
        {
            periodCount = 1;
        }
    }
    /// <summary>
    /// False while awareness is missing. Example with minimum 2 and maximum 5: alive counts 2
    /// through 5 satisfy, 1 and 6 do not; with both at -1 any count satisfies.
    /// </summary>
    bool enemyCountIsSatisfied
    {
        get
        {
            if (awareness == null)
            {
                return false;
            }
            if (minimumEnemyCount >= 0)
            {
                if (awareness.aliveSpawnableCount < minimumEnemyCount)
                {
                    return false;
                }
            }
            if (maximumEnemyCount >= 0)
            {
                if (awareness.aliveSpawnableCount > maximumEnemyCount)
                {
                    return false;
                }
            }
            return true;
        }
    }

    Status status
    {
        get
        {
            return _status;
        }
        set
        {
            // Only a real change rebuilds the display name.
            if (value != status)
            {
                _status = value;
                onStatusChanged();
            }
        }
    }

    void onStatusChanged()
    {
        switch (status)
        {
            case Status.WaitingForChannel:
                // Only reached with waitForChannelToFinish set, since Update enters this status
                // only then.
                spawnChannelName = getSpawnChannelName() + " (Waiting for: " + waitForChannelToFinish.getSpawnChannelName() + ")";
                break;
            case Status.WaitingForEnemyCount:
                spawnChannelName = getSpawnChannelName() + " (Waiting for: Enemy count)";
                break;
            case Status.InitialDelay:
                spawnChannelName = getSpawnChannelName() + " (Initial Delay)";
                break;
            case Status.Active:
                spawnChannelName = getSpawnChannelName() + " (Active)";
                break;
            case Status.Sleeping:
                spawnChannelName = getSpawnChannelName() + " (Sleeping)";
                break;
            case Status.WaitingForCyclosToRespawn:
                spawnChannelName = getSpawnChannelName() + " (Waiting for Respawn)";
                break;
            default:
                spawnChannelName = getSpawnChannelName();
                break;
        }
    }

    /// <summary>
    /// Name shown with a status suffix; Awake copies the unsuffixed value into _spawnChannelName,
    /// and every suffix is built from that copy.
    /// </summary>
    public string spawnChannelName = string.Empty;
    string _spawnChannelName = string.Empty;

    public string getSpawnChannelName()
    {
        return _spawnChannelName;
    }

    public Vector2 initialDelayMinMax = Vector2.zero;

    /// <summary>
    /// x and y are the shortest and longest period handed to the Every timer; minimumPeriodLimit
    /// clamps them from below in resetEveryPeriod, and raisePeriod is added every raisePeriodEvery
    /// periods.
    /// </summary>
    public Vector2 periodMinMax = new Vector2(10, 10);
    public Vector2 minimumPeriodLimit = new Vector2(1, 1);
    public Vector2 raisePeriod = new Vector2(0, 0);
    public int raisePeriodEvery = 1;

    /// <summary>
    /// x and y bound the number queued per period, truncated to ints; a quantityLimit component of
    /// 0 means that component is never capped.
    /// </summary>
    public Vector2 quantityMinMax = new Vector2(1, 1);
    public Vector2 raiseQuantity = new Vector2(0, 0);
    public Vector2 quantityLimit = new Vector2(0, 0);
    public int raiseQuantityEvery = 1;

    /// <summary>
    /// Random range in seconds, drawn again after every successful non-cluster spawn.
    /// </summary>
    public Vector2 delayBetweenSpawns = new Vector2(1, 1);

    public float clusterRadius = 0.5f;

    /// <summary>
    /// Current point and step in degrees for OuterRing spawning, set per period by
    /// initializeRingParameters.
    /// </summary>
    Vector3 ringPosition;
    float ringAngle;

    float nextDelayBetweenSpawns;
    bool usePeriodCount;
    int periodsRemainingToRaiseQuantity;
    int periodsRemainingToRaisePeriod;
    float secondsAlive;
    float initialDelay;

    /// <summary>
    /// The queue is split in two: priority 1 holds this period's spawns and priority 2 the
    /// leftovers that onPeriodEnd carries over. Only the sum is read elsewhere.
    /// </summary>
    int _spawnsRemainingPriority1;
    int _spawnsRemainingPriority2;

    int spawnsRemaining
    {
        get
        {
            return _spawnsRemainingPriority1 + _spawnsRemainingPriority2;
        }
        // Moves the total one unit at a time: raising adds to priority 1, lowering drains priority
        // 1 before priority 2. Example: p1 2 and p2 3, set to 3, gives p1 0 and p2 3, so the
        // current period's spawns go first.
        set
        {
            if (value == 0)
            {
                _spawnsRemainingPriority1 = _spawnsRemainingPriority2 = 0;
                return;
            }
            while (value > spawnsRemaining)
            {
                incrementSpawnsRemaining();
            }
            while (value < spawnsRemaining)
            {
                decrementSpawnsRemaining();
            }
        }
    }

    void incrementSpawnsRemaining()
    {
        _spawnsRemainingPriority1++;
    }

    void decrementSpawnsRemaining()
    {
        if (_spawnsRemainingPriority1 > 0)
        {
            _spawnsRemainingPriority1--;

        }
        else
        {
            _spawnsRemainingPriority2--;
        }
    }
    float lastSpawnTime;

    bool hasStarted;
    /// <summary>
    /// Lets the first trigger open a period without closing a previous one.
    /// </summary>
    bool firstPeriod = true;
    Every everyPeriod;
    List<SpawnListener> spawnListeners = new List<SpawnListener>();

    protected override void Awake()
    {
        // Copied before base.Awake so the plain name is kept for all later suffixes.
        _spawnChannelName = spawnChannelName;
        base.Awake();
    }

    public void addSpawnListener(SpawnListener s)
    {
        spawnListeners.Add(s);
    }

    protected override void Start()
    {
        base.Start();

        if (master)
        {
            slaveChannels = new List<SpawnChannel>();
            {
                // GetComponentsInChildren also returns components on this GameObject, so the
                // master becomes its own masterChannel and its own slave; Update's masterChannel
                // == this check relies on that.
                SpawnChannel[] components = GetComponentsInChildren<SpawnChannel>();
                foreach (SpawnChannel c in components)
                {
                    c.masterChannel = this;
                    slaveChannels.Add(c);
                }
            }
        }
        masterTriggered = false;

        // lastSpawnTime starts at 0, so the first non-cluster spawn can happen once Time.time
        // passes this first delay.
        nextDelayBetweenSpawns = UnityEngine.Random.Range(delayBetweenSpawns.x, delayBetweenSpawns.y);
        secondsAlive = 0;
        // Drawn once and measured against secondsAlive.
        initialDelay = UnityEngine.Random.Range(initialDelayMinMax.x, initialDelayMinMax.y);

        initializeClusterPatternPositions();

        periodsRemainingToRaiseQuantity = raiseQuantityEvery;
        periodsRemainingToRaisePeriod = raisePeriodEvery;
        // Only a positive count limits periods; 0 and -1 both run without end.
        if (periodCount <= 0)
        {
            usePeriodCount = false;
        }
        else
        {
            usePeriodCount = true;
        }
    }

    void initializeClusterPatternPositions()
    {
        // Six steps of length clusterRadius, starting left and turning 60 degrees clockwise about
        // z each time.
        Vector3[] directions = new Vector3[6];
        Vector3 firstDir = Vector3.left;
        firstDir *= clusterRadius;
        Quaternion dirStep = Quaternion.Euler(0, 0, -60);
        for (int i = 0; i < 6; i++)
        {
            directions[i] = firstDir;
            firstDir = dirStep * firstDir;
        }

        clusterPatternPositions = new Vector3[100];

        Vector3 position = Vector3.zero;
        clusterPatternPositions[0] = position;
        int pos = 1;


        // Steps taken per direction on the next pass, each growing by one after use. The first
        // pass goes left once, skips direction 1, then takes one step in each of directions 2 to
        // 5. The next pass starts with two steps left: the first closes ring one at index 6, the
        // second opens ring two at index 7.
        int[] dirRepeatCount = new int[] { 1, 0, 1, 1, 1, 1 };

        int nextDir = 0;
        while (pos < clusterPatternPositions.Length)
        {
            for (int r = 0; r < dirRepeatCount[nextDir]; r++)
            {
                position += directions[nextDir];
                // The array can fill in the middle of a run of steps.
                if (pos >= clusterPatternPositions.Length)
                {
                    break;
                }
                clusterPatternPositions[pos] = position;
                pos++;
            }

            dirRepeatCount[nextDir]++;
            nextDir = (nextDir + 1) % 6;
        }
    }

    void Update()
    {
        // Checked before anything else every frame, so while the spawn mode cannot produce a
        // position the whole Update pauses, timers and queued spawns included.
        if (!readyToBegin)
        {
            return;
        }

        if (status == Status.None)
        {
            if (waitForChannelToFinish != null)
            {
                status = Status.WaitingForChannel;
            }
            else if (minimumEnemyCount >= 0 || maximumEnemyCount >= 0)
            {
                status = Status.WaitingForEnemyCount;
            }
            else
            {
                status = Status.InitialDelay;
            }
        }

        if (status == Status.WaitingForChannel)
        {
            // A finished channel disables itself at the end of its Update, which releases this
            // one.
            if (waitForChannelToFinish.enabled)
            {
                return;
            }
            // Always passes through the enemy-count wait, which clears at once when no bounds are
            // set and awareness exists.
            status = Status.WaitingForEnemyCount;
        }

        if (status == Status.WaitingForEnemyCount)
        {
            if (awareness == null)
            {
                return;
            }
            if (enemyCountIsSatisfied == false)
            {
                return;
            }
            status = Status.InitialDelay;
        }

        // Resumes only once the player is neither dying nor in prespawn; nothing runs while
        // waiting.
        if (status == Status.WaitingForCyclosToRespawn)
        {
            if (cyclos == null)
            {
                return;
            }
            if (cyclos.spawnState != Spawnable.SpawnState.Dying && cyclos.spawnState != Spawnable.SpawnState.Prespawn)
            {
                status = Status.Active;
            }
            else
            {
                return;
            }
        }

        // The returns above keep this from counting during the waits, so the initial delay is
        // measured from when waiting ends.
        secondsAlive += gatedDeltaTime;

        if (status == Status.InitialDelay)
        {
            if (secondsAlive < initialDelay)
            {
                return;
            }
            status = Status.Active;
        }

        // After the last period has started, the channel ends once its queue is empty, running
        // onPeriodEnd for the final accounting and then disabling itself.
        if (finishedPeriods)
        {
            if (spawnsRemaining <= 0)
            {
                onPeriodEnd();
                enabled = false;
                return;
            }
        }

        if (!hasStarted)
        {
            hasStarted = true;
            // The Every timer is first created here, after the initial delay, not in Start.
            resetEveryPeriod();
        }

        // Runs before isTriggered, so a channel that goes to sleep opens no period this frame.
        checkSleeping();

        if (isTriggered())
        {
            if ((masterChannel == this))
            {
                // The list includes the master itself.
                foreach (SpawnChannel sc in slaveChannels)
                {
                    sc.masterTriggered = true;
                }
            }
            if (firstPeriod == false)
            {
                onPeriodEnd();
            }
            if (enabled == true)
            {
                onPeriodStart();
            }
            firstPeriod = false;
        }

        // Runs even while sleeping: sleeping only blocks new periods, and queued spawns keep
        // draining. Cluster channels spawn only from onPeriodStart.
        if (!spawnClusters)
        {
            trySpawnNoCluster();
        }
    }


    /// <summary>
    /// Checks run in order. A score trigger with modeData present decides alone; otherwise the
    /// forced enemy-count trigger comes next, then a slave's master flag. Only a channel with no
    /// master, or the master itself, falls back to the Every timer.
    /// </summary>
    protected bool isTriggered()
    {
        if (isSleeping)
        {
            return false;
        }

        if (triggerAtScore > 0)
        {
            if (modeData != null)
            {
                if (modeData.score > triggerAtScore)
                {
                    // The gap grows first, then the threshold moves by the new gap.
                    triggerAtScorePeriod += triggerAtScoreDelta;
                    triggerAtScore += triggerAtScorePeriod;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        if (forceTriggerWhenEnemyCountSatisfied)
        {
            // Fires only when the queue is empty, so it refills the channel whenever the enemy
            // count is in range.
            if (enemyCountIsSatisfied && spawnsRemaining == 0)
            {
                return true;
            }
        }
        if ((masterChannel != null) && (masterChannel != this))
        {
            if (masterTriggered)
            {
                masterTriggered = false;
                return true;
            }
            return false;
        }

        if (everyPeriod.isTriggered)
        {
            return true;
        }

        return false;
    }

    bool _isSleeping = false;
    bool isSleeping
    {
        get
        {
            return _isSleeping;
        }
        set
        {
            if (_isSleeping != value)
            {
                if (value == true)
                {
                    enterSleeping();
                }
                else
                {
                    leaveSleeping();
                }
                _isSleeping = value;
            }
        }
    }

    void enterSleeping()
    {
        status = Status.Sleeping;
    }

    /// <summary>
    /// Waking replaces the Every timer with a new one built from the current period range.
    /// </summary>
    void leaveSleeping()
    {
        status = Status.Active;
        resetEveryPeriod();
    }

    void checkSleeping()
    {
        bool sleep = false;

        // Sleeping is recomputed every frame, so it ends as soon as the count is back in range.
        if (checkEnemyCountBeforeEverySpawn == true)
        {
            if (enemyCountIsSatisfied == false)
            {
                sleep = true;
            }
        }

        isSleeping = sleep;
    }

    void trySpawnNoCluster()
    {
        if (spawnsRemaining <= 0)
        {
            return;
        }

        // Timed with Time.time, not gatedDeltaTime. A failed doSpawn leaves the time and the queue
        // untouched, so the spawn is retried next frame.
        if (Time.time < (lastSpawnTime) + nextDelayBetweenSpawns)
        {
            return;
        }

        if (doSpawn() == true)
        {
            lastSpawnTime = Time.time;
            nextDelayBetweenSpawns = UnityEngine.Random.Range(delayBetweenSpawns.x, delayBetweenSpawns.y);
            spawnsRemaining--;
            if (spawnsRemaining <= 0)
            {
                // Setting 0 through the setter clears both queue parts.
                spawnsRemaining = 0;
            }
        }

    }

    /// <summary>
    /// The clamp is written back into periodMinMax, so raises from onPeriodEnd start from at least
    /// minimumPeriodLimit. Example: a range of 8 to 12 gives a base of 10 and a variance of 2.
    /// </summary>
    void resetEveryPeriod()
    {
        periodMinMax.x = Mathf.Max(periodMinMax.x, minimumPeriodLimit.x);
        periodMinMax.y = Mathf.Max(periodMinMax.y, minimumPeriodLimit.y);
        float baseTimerValue = (periodMinMax.x + periodMinMax.y) / 2;
        float variance = periodMinMax.y - baseTimerValue;
        everyPeriod = new Every(baseTimerValue, variance);
    }

    void onPeriodStart()
    {
        // After the last period no more spawns are queued, though isTriggered can still call this.
        if (finishedPeriods)
        {
            return;
        }
        resetEveryPeriod();
        everyPeriod.reschedule();

        // how many missiles will we spawn this period?
        int nextQuantity = (int)quantityMinMax.y;
        if (quantityMinMax.x < quantityMinMax.y)
        {
            // Random.Range on ints excludes its upper bound, hence the +1: a range of 2 to 4
            // yields 2, 3 or 4. When x is not below y, y is used.
            nextQuantity = UnityEngine.Random.Range((int)quantityMinMax.x, (int)(quantityMinMax.y + 1));
        }

        // if cluster queue is cleared on missile period start
        if (clearQueueEveryPeriod)
        {
            spawnsRemaining = 0;
        }

        // Adds to priority 1 through the setter.
        spawnsRemaining += nextQuantity;

        if (spawnPosition == SpawnPosition.OuterRing)
        {
            // This also keeps the ring step from dividing by zero.
            if (nextQuantity > 0)
            {
                initializeRingParameters(nextQuantity);
            }
        }

        if (spawnClusters)
        {
            // A cluster spawns the whole queue at once, leftovers included; whatever fails to
            // spawn waits for the next period.
            trySpawnCluster();
        }

        // Counted when a period starts, so with periodCount 3 the third start sets
        // finishedPeriods, and Update disables the channel once that period's queue is spent.
        decrementPeriodCount();
    }

    private void decrementPeriodCount()
    {
        if (usePeriodCount)
        {
            periodCount--;
            if (periodCount <= 0)
            {
                finishedPeriods = true;
            }
        }
    }

    void initializeRingParameters(int nextQuantity)
    {
        // The radius is levelBounds.range, or 1 without bounds, and the starting angle is random.
        ringPosition = Vector3.right;
        if (levelBounds != null)
        {
            ringPosition *= levelBounds.range;
        }
        float randomAngleOffset = UnityEngine.Random.Range(0f, 360f);
        ringPosition = Quaternion.Euler(0, 0, randomAngleOffset) * ringPosition;
        // The steps cover half a circle per period: with 4 spawns the step is 45 degrees, and they
        // land 45, 90, 135 and 180 degrees past the start, since getOuterRingPosition rotates
        // before returning.
        ringAngle = (180f / nextQuantity);
    }

    void onPeriodEnd()
    {
        // Unspawned spawns of the ending period become backlog, drained after the next period's
        // own spawns.
        _spawnsRemainingPriority2 += _spawnsRemainingPriority1;
        _spawnsRemainingPriority1 = 0;

        periodsRemainingToRaiseQuantity--;
        // Example: quantity 1 to 2, raised by 1 and 1 every 2 periods with limit 3 to 4, becomes 2
        // to 3 after period 2, 3 to 4 after period 4, then 4 to 5 capped back to 3 to 4 after
        // period 6.
        if (periodsRemainingToRaiseQuantity <= 0)
        {
            quantityMinMax += raiseQuantity;
            periodsRemainingToRaiseQuantity = raiseQuantityEvery;

            if (quantityLimit.x > 0)
            {
                quantityMinMax.x = Mathf.Min(quantityMinMax.x, quantityLimit.x);
            }
            if (quantityLimit.y > 0)
            {
                quantityMinMax.y = Mathf.Min(quantityMinMax.y, quantityLimit.y);
            }
        }

        periodsRemainingToRaisePeriod--;
        if (periodsRemainingToRaisePeriod <= 0)
        {
            periodMinMax += raisePeriod;

            // A range driven below zero ends the channel, and the raise counter is then left
            // unreset.
            if (periodMinMax.x < 0 || periodMinMax.y < 0)
            {
                finishedPeriods = true;
                return;
            }

            periodsRemainingToRaisePeriod = raisePeriodEvery;
        }
    }

    bool doSpawn()
    {
        Vector3 spawnPos;
        if (!getSpawnPosition(spawnPosition, out spawnPos))
        {
            return false;
        }
        GameObject spawnedMechanic = spawnMechanic(spawn, spawnPos);
        if (spawnedMechanic == null)
        {
            return false;
        }

        // Listeners see each spawn before its override target is set.
        Spawnable s = spawnedMechanic.GetComponent<Spawnable>();
        if (s != null)
        {
            foreach (SpawnListener sListener in spawnListeners)
            {
                sListener(s);
            }
        }

        Mechanic mechanic = spawnedMechanic.GetComponent<Mechanic>();

        prepareSpawned(mechanic);

        return true;
    }

    bool trySpawnCluster()
    {
        Vector3 spawnPos;
        if (!getSpawnPosition(spawnPosition, out spawnPos))
        {
            return false;
        }

        List<GameObject> spawnedObjects = new List<GameObject>();

        if (spawnPosition == SpawnPosition.OffBounds)
        {
            // Uses the whole queue as the cluster size, before it is known how many spawns
            // succeed.
            spawnPos = offsetSpawnPosForOffBoundsCluster(spawnPos, spawnsRemaining);
        }

        // Stops at the first failed spawn; only the spawns that succeeded leave the queue.
        for (int i = 0; i < spawnsRemaining && i < clusterPatternPositions.Length; i++)
        {
            GameObject spawnedMechanic = spawnMechanic(spawn, spawnPos + clusterPatternPositions[i]);
            if (spawnedMechanic == null)
            {
                break;
            }

            Spawnable s = spawnedMechanic.GetComponent<Spawnable>();
            if (s != null)
            {
                foreach (SpawnListener sListener in spawnListeners)
                {
                    sListener(s);
                }
            }

            spawnedObjects.Add(spawnedMechanic);
        }

        spawnsRemaining -= spawnedObjects.Count;

        if (spawnedObjects.Count > 0)
        {
            // The first spawn heads the cluster, and every member, the head included, is linked to
            // it.
            GameObject clusterHead = spawnedObjects[0];
            Mechanic clusterHeadMechanic = clusterHead.GetComponent<Mechanic>();

            foreach (GameObject go in spawnedObjects)
            {
                Mechanic mechanic = go.GetComponent<Mechanic>();
                prepareSpawned(mechanic);

                mechanic.setCluster(clusterHeadMechanic);
            }
        }

        // True once a base position was found, even if no member spawned; onPeriodStart ignores
        // the result.
        return true;
    }

    Vector3 offsetSpawnPosForOffBoundsCluster(Vector3 spawnPos, int clusterCount)
    {
        if (clusterCount == 0)
        {
            return spawnPos;
        }
        if (levelBounds == null || levelBounds.valid == false)
        {
            return spawnPos;
        }

        // clamp it if it exceeds our clusterPattern
        clusterCount = Mathf.Min(clusterCount, clusterPatternPositions.Length);

        // Extent of the cluster's last member plus padding. Example: 7 members end at index 6, one
        // ring out, so with clusterRadius 0.5 this is 0.7.
        float minSafeDistance = (clusterPatternPositions[clusterCount - 1].magnitude + padding);
        float distanceToLevelBounds = levelBounds.distanceFromBounds(spawnPos);

        if (minSafeDistance > distanceToLevelBounds)
        {
            float needExtraDistance = minSafeDistance - distanceToLevelBounds;
            // Scales the position along its direction from the origin, lengthening it by exactly
            // the shortfall: a length of 10 with a shortfall of 0.4 becomes 10.4.
            spawnPos = spawnPos * (spawnPos.magnitude + needExtraDistance) / (spawnPos.magnitude);
        }

        return spawnPos;
    }

    void prepareSpawned(Mechanic mechanic)
    {
        if (mechanic == null)
        {
            return;
        }

        Vector3 overridePosition = mechanic.transform.position;

        // When spawn and target modes match and are Row, Column or RowOrColumn, the target mirrors
        // the spawn on its larger axis: a spawn at (-8, 3) aims at (8, 3), and on a tie y is
        // flipped.
        if (spawnPosition == targetPosition)
        {
            if (spawnPosition == SpawnPosition.Row ||
                        spawnPosition == SpawnPosition.Column ||
                                spawnPosition == SpawnPosition.RowOrColumn)
            {
                if (Mathf.Abs(overridePosition.x) > Mathf.Abs(overridePosition.y))
                {
                    overridePosition.x *= -1f;
                }
                else
                {
                    overridePosition.y *= -1f;
                }
                mechanic.setOverrideTarget(overridePosition);
                return;
            }
        }
        // Otherwise a fresh position of the target mode is drawn for each spawn. None leaves the
        // mechanic without an override, and an OuterRing target also advances the ring.
        if (!getSpawnPosition(targetPosition, out overridePosition))
        {
            return;
        }
        mechanic.setOverrideTarget(overridePosition);
    }

    /// <summary>
    /// Central dispatch used for readiness, spawning and targets; false means no usable position,
    /// and the caller skips.
    /// </summary>
    bool getSpawnPosition(SpawnPosition sp, out Vector3 spawnPos)
    {
        spawnPos = Vector3.zero;

        switch (sp)
        {
            case SpawnPosition.WorldCenter:
                spawnPos = Vector3.zero;
                return true;
            case SpawnPosition.ScreenCenter:
                // Falls back to the world origin when there are no camera bounds.
                if (cameraBounds == null)
                {
                    spawnPos = Vector3.zero;
                }
                else
                {
                    spawnPos = cameraBounds.position;
                }
                return true;
            case SpawnPosition.OnScreen:
                return getRandomPositionOnScreen(out spawnPos);
            case SpawnPosition.OffScreen:
                return getRandomPositionOffScreen(out spawnPos);
            case SpawnPosition.OffBounds:
                return getRandomPositionOffBounds(out spawnPos);
            case SpawnPosition.Boundary:
                return getRandomPositionBoundary(out spawnPos);
            case SpawnPosition.OffBoundsNoCorners:
                return getOffBoundsSpawnPositionNoCorners(2f, out spawnPos);
            case SpawnPosition.Row:
                return getRandomRow(out spawnPos);
            case SpawnPosition.Column:
                return getRandomColumn(out spawnPos);
            case SpawnPosition.RowOrColumn:
                return getRandomRowOrColumn(out spawnPos);
            case SpawnPosition.OuterRing:
                return getOuterRingPosition(out spawnPos);
            case SpawnPosition.OnBounds:
                return getRandomPositionOnBounds(out spawnPos);
        }

        return false;
    }

    bool getOuterRingPosition(out Vector3 position)
    {
        // Steps before reading, so the stored starting point itself is never used.
        ringPosition = Quaternion.Euler(0, 0, ringAngle) * ringPosition;
        position = ringPosition;
        return true;
    }


    protected override void onGameOver()
    {
        base.onGameOver();
        // Deactivating the GameObject stops Update for every component on it.
        gameObject.SetActive(false);
    }

    protected override void onCyclosJustDied(GameObject responsibleObject, MechanicType responsibleMechanicType)
    {
        base.onCyclosJustDied(responsibleObject, responsibleMechanicType);

        // Only an active channel pauses; one that is in its initial delay, asleep or waiting keeps
        // its status.
        if (status == Status.Active)
        {
            status = Status.WaitingForCyclosToRespawn;
        }
    }
}
