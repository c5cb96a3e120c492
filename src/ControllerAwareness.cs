/*
 * Keeps a coarse grid over the level bounds that records which cells, rows and columns a mechanic
 * has claimed, and for how long, and sorts the free ones into queues by where they lie relative to
 * the camera and the level. A change of level bounds, or the start of a mode, rebuilds the grid.
 * CEOccupyAwareness events then stamp timers into it. Each LateUpdate trims the queues, ages a
 * shuffled slice of cells and a few random rows or columns, and posts the shared CEAwareness
 * object to listeners. The same object also carries counts of the spawnables the grid counts,
 * present and alive.
 */
using UnityEngine;

public class ControllerAwareness : ControllerBase
{
    /// <summary>
    /// Holds every flat cell index from 0 to count-1 in shuffled order. updateCells walks it with
    /// currentTraversingCellIndex, so each cell is visited once per pass before any cell repeats.
    /// </summary>
    private int[] cellTraversingTable;
    private int currentTraversingCellIndex;

    /// <summary>
    /// World size of one square cell. The cell counts and every position-to-index conversion divide
    /// by this live field, so changing it only takes full effect after the grid is rebuilt.
    /// </summary>
    public float                    cellSize = 1.5f;
    /// <summary>
    /// Used with both signs in addFreeCell, which leaves a band around the camera and level edges
    /// out of every queue.
    /// </summary>
    public float                    boundaryPadding = 1.0f;
    /// <summary>
    /// Number of cells aged per LateUpdate. It is also the divisor that scales the elapsed time
    /// charged to each visited cell.
    /// </summary>
    public int                      perFrameCellUpdates = 50;
    /// <summary>
    /// Serves as the per-frame trim count for the queues and as the floor they are trimmed down to.
    /// Halved with integer division, it is also the number of rows or columns aged per frame: the
    /// default 5 gives 2.
    /// </summary>
    public int                      perFrameRemoveFreeCells = 5;
    /// <summary>
    /// Passed to every insert call on the shared data as the cap on queue length.
    /// </summary>
    public int                      maximumQueueCount = 128;

    public CEAwareness              data = new CEAwareness(); 

	public ControllerAwareness()
	{
	}

    protected override void Awake()
    {
        base.Awake();

        registerEventListeners();
    }

    private void registerEventListeners()
    {
        registerEventListener(typeof(CEOccupyAwareness), occupyAwarenessEventListener);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// A bounds event either drops the grid entirely or rebuilds it from scratch. No cell state
    /// survives a change of bounds.
    /// </summary>
    protected override void onBoundsChanged()
    {
        base.onBoundsChanged();

        if (!levelBounds.valid)
        {
            invalidateAwareness();
        }
        else
        {
            initializeAwareness();
        }
    }

    /// <summary>
    /// Nulls the arrays and zeroes the counts so that every reader guarded by data.valid stops
    /// touching the grid.
    /// </summary>
    private void invalidateAwareness()
    {
        data.cells = null;
        data.rows = null;
        data.columns = null;

        data.horizontalCellCount = 
        data.verticalCellCount = 0;
        data.valid = false;

        // Queued free spots are indices into the dropped grid.
        data.onScreen.Clear();
        data.offScreen.Clear();
        data.offBounds.Clear();
        data.freeRows.Clear();
        data.freeColumns.Clear();
    }

    /// <summary>
    /// Starts from a fully invalidated state and resets both spawnable counters. It only sets valid
    /// once the arrays and the traversal table exist, so a zero-sized grid stays invalid.
    /// </summary>
    private void initializeAwareness()
    {
        invalidateAwareness();

        data.spawnableCount = 0;
        data.aliveSpawnableCount = 0;

        float size = levelBounds.range * 2;

        // Rounds to the nearest count. For example, a range of 30 with cellSize 1.5 gives size 60,
        // 60 / 1.5 = 40, and 40 + 0.5 truncates to 40 cells on each axis.
        data.horizontalCellCount =  (int)((size / cellSize) + 0.5f);
        data.verticalCellCount   =  (int)((size / cellSize) + 0.5f);
        data.cellSize = cellSize;

        if (data.horizontalCellCount > 100 || data.verticalCellCount > 100)
        {
            Debug.LogError("Should never happen");
            Debug.Break();
        }

        // A range below a quarter of cellSize rounds to 0 cells. That leaves the controller
        // invalid, so no event or update touches the arrays.
        if (data.horizontalCellCount <= 0 || data.verticalCellCount <= 0)
        {
            invalidateAwareness();
            return;
        }

        // The grid is a square of side 2 * range around the centre. Because the counts are
        // rounded, count * cellSize can differ from that span. For example, range 30.5 gives 41
        // cells covering 61.5 units against a span of 61.
        data.gridStart = levelBounds.center - new Vector3(levelBounds.range, levelBounds.range, 0);
        data.gridEnd   = levelBounds.center + new Vector3(levelBounds.range, levelBounds.range, 0);

        data.cells     = new AwarenessCell [data.horizontalCellCount, data.verticalCellCount];
        // Rows are indexed by y and columns by x, matching how occupyRow and occupyColumn compute
        // their index.
        data.rows      = new AwarenessCell [data.verticalCellCount];
        data.columns   = new AwarenessCell [data.horizontalCellCount];
        
        int count = data.horizontalCellCount * data.verticalCellCount;
        // The table length must equal the cell count, because updateCells wraps the cursor modulo
        // that same product.
        cellTraversingTable = new int [count];
        currentTraversingCellIndex = 0;
        
        for (int i = 0; i < count; ++i)
        {
            cellTraversingTable[i] = i;
        }
        shuffleCellTraversingTable();
        
        data.valid = true;
    }

    /// <summary>
    /// Walks from the last slot downwards and swaps each slot with a slot chosen by Random.Range(0,
    /// i). The integer overload of Random.Range excludes i.
    /// </summary>
    private void shuffleCellTraversingTable()
    {
        for (int i = cellTraversingTable.Length-1; i > 1; --i)
        {
            int random = Random.Range(0, i);

            int temp = cellTraversingTable[random];

            cellTraversingTable[random] = cellTraversingTable[i];
            cellTraversingTable[i] = temp;
        }
    }

    private void  occupyAwarenessEventListener(ConvexEvent e)
    {
        // Occupy events arriving while no grid exists are dropped rather than buffered.
        if (!data.valid) { return; }

        CEOccupyAwareness occupyEvent = (CEOccupyAwareness)e;

        switch (occupyEvent.awarenessClass)
        {
            case CEOccupyAwareness.AwarenessClass.Grid:
                occupyGrid(occupyEvent);
                break;
            case CEOccupyAwareness.AwarenessClass.Row:
                occupyRow(occupyEvent);
                break;
            case CEOccupyAwareness.AwarenessClass.Column:
                occupyColumn(occupyEvent);
                break;
        }
    }

    private void occupyGrid(CEOccupyAwareness o)
    {
        // The int cast truncates toward zero. An offset of -1.0 gives -0.67, which becomes 0, so
        // positions up to one cell before gridStart still land in the first cell. Only offsets of
        // -cellSize or less are rejected.
        int x = (int)((o.positionToOccupy.x - data.gridStart.x) / cellSize);
        if (x < 0 || x >= data.horizontalCellCount) { return; }

        int y = (int)((o.positionToOccupy.y - data.gridStart.y) / cellSize);
        if (y < 0 || y >= data.verticalCellCount) { return; }

        // The returned cell must be written back into the array slot, or the new owner and timer
        // are lost.
        data.cells[x, y] = occupyCell(o, data.cells[x,y]);
    }

    void LateUpdate()
    {
        if (cameraBounds == null) { return; }
        if (levelBounds == null) { return; }
        // Every step below indexes the grid and tests the camera and level bounds, so all three
        // must exist.
        if (!data.valid) { return; }

        // clean out some free cells, rows or columns - probably could be done more efficiently.
        for (int i = 0; i < perFrameRemoveFreeCells; ++i)
        {
            // Each queue loses at most one entry per iteration, and only while it is longer than
            // the limit. With the limit 5, a queue of 12 drops to 7 and a queue of 7 drops to 5.
            if (data.onScreen.Count > perFrameRemoveFreeCells) { data.onScreen.Dequeue(); }
            if (data.offScreen.Count > perFrameRemoveFreeCells) { data.offScreen.Dequeue(); }
            if (data.offBounds.Count > perFrameRemoveFreeCells) { data.offBounds.Dequeue(); }
            if (data.freeRows.Count > perFrameRemoveFreeCells) { data.freeRows.Dequeue(); }
            if (data.freeColumns.Count > perFrameRemoveFreeCells) { data.freeColumns.Dequeue(); }
        }

        // Cells are aged before posting, so listeners receive this frame's occupancy and queues.
        updateCells();

        postEvent(data);
    }

    private void  occupyRow(CEOccupyAwareness o)
    {
        int y = (int)((o.positionToOccupy.y - data.gridStart.y) / cellSize);
        if (y < 0 || y >= data.verticalCellCount) { return; }
        
        // A row holds one owner and one timer, shared by every cell at that height.
        data.rows[y] = occupyCell(o, data.rows[y]);
    }
    
    private void  occupyColumn(CEOccupyAwareness o)
    {
        int x = (int)((o.positionToOccupy.x - data.gridStart.x) / cellSize);

        if (x < 0 || x >= data.horizontalCellCount) { return; }
        
        data.columns[x] = occupyCell(o, data.columns[x]);
    }

    /// <summary>
    /// An empty cell is always taken. An occupied cell changes owner only if the new request lasts
    /// longer. A cell with 0.3 seconds left keeps its owner against a 0.2 request and switches to
    /// the requester's mechanic for a 1.0 request.
    /// </summary>
    private static AwarenessCell occupyCell(CEOccupyAwareness o, AwarenessCell cell)
    {
        // Just in case, take the cell for longer occupation time.
        if (cell.mechanic == null || cell.timeRemaining < o.timeToOccupy)
        {
            cell.mechanic       = o.mechanic;
            cell.timeRemaining  = o.timeToOccupy;
        }
        
        return cell;    // Needed since it works on value types.
    }
    
    /// <summary>
    /// Resets the owner, timer and neighbour flag of every cell, row and column, but leaves the
    /// queues untouched.
    /// </summary>
    private void clearAwareness()
    {
        for (int j = 0; j < data.verticalCellCount; j++)
        for (int i = 0; i < data.horizontalCellCount; i++)
        {
            data.cells[i,j].hasNeighbours = false;
            data.cells[i,j].mechanic = null;
            data.cells[i,j].timeRemaining = 0;
        }

        for (int i = 0; i < data.horizontalCellCount; i++)
        {
            data.columns[i].hasNeighbours = false;
            data.columns[i].mechanic = null;
            data.columns[i].timeRemaining = 0;
        }

        for (int i = 0; i < data.verticalCellCount; i++)
        {
            data.rows[i].hasNeighbours = false;
            data.rows[i].mechanic = null;
            data.rows[i].timeRemaining = 0;
        }
    }
    
    /// <summary>
    /// Returns true as soon as any of the up to eight surrounding cells has an owner. The bound
    /// checks drop the neighbours that fall off the grid at edges and corners.
    /// </summary>
    private bool checkCellForNeighbours(int x, int y)
    {
        // orthogonal neighbours
        if (x > 0 && data.cells[x-1,y].mechanic != null) { return true; } 
        if (x < (data.horizontalCellCount-1) && data.cells[x+1,y].mechanic != null) { return true; }
        if (y > 0 && data.cells[x,y-1].mechanic != null) { return true; }
        if (y < (data.verticalCellCount-1) && data.cells[x,y+1].mechanic != null) { return true; }

        // diagonal neighbours
        if (y > 0)
        {
            if (x > 0 && data.cells[x-1,y-1].mechanic != null) { return true; }
            if (x < (data.horizontalCellCount-1) && data.cells[x+1,y-1].mechanic != null) { return true; }
        }
        
        if (y < (data.verticalCellCount-1))
        {
            if (x > 0 && data.cells[x-1,y+1].mechanic != null) { return true; }
            if (x < (data.horizontalCellCount-1) && data.cells[x+1,y+1].mechanic != null) { return true; }
        }
        
        return false;
    }

    /// <summary>
    /// Sorts a free cell by its centre. Cells inside the camera with positive padding go to the
    /// on-screen queue. Cells that pass only the test with negative padding are skipped. Cells
    /// outside the camera are then tested against the level bounds in the same two ways.
    /// </summary>
    private void  addFreeCell(int x, int y)
    {
        // check in what area we are (on screen; not on screen but inside bounds; outside bounds)
        Vector3 pos = data.getCellCenter(x,y);
        int index = data.cellIndex(x, y);
        
        if (cameraBounds.contains(pos, boundaryPadding))
        {
            data.insertOnScreen(index, maximumQueueCount);
            return;
        }
        else if (cameraBounds.contains(pos, -1 * boundaryPadding))
        {
            // Reaching here means the centre failed the positive-padding test but passed the
            // negative one, so it lies in the band at the camera edge and is left out of every
            // queue.
            return;
        }
        
        if (levelBounds.contains(pos, boundaryPadding))
        {
            data.insertOffScreen(index, maximumQueueCount);
        }
        else if (!levelBounds.contains(pos, -boundaryPadding)) 
        {
            data.insertOffBounds(index, maximumQueueCount);
        }
    }

    private void  addFreeRow(int y)
    {
        // The row is tested at x = 0 rather than at a cell centre, so only its height decides
        // whether it lies inside the padded level bounds.
        Vector3 pos = data.getCellCenter(0, y);
        pos.x = 0;

        if (levelBounds.contains(pos, boundaryPadding))
        {
            data.insertRow(y, maximumQueueCount);
        }
    }

    private void  addFreeColumn(int x)
    {
        Vector3 pos = data.getCellCenter(x, 0);
        pos.y = 0;
        
        if (levelBounds.contains(pos, boundaryPadding))
        {
            data.insertColumn(x, maximumQueueCount);
        }
    }

    /// <summary>
    /// The neighbour flag and the free check read the state before this visit's timer is charged. A
    /// cell whose timer runs out now is only queued as free on its next visit.
    /// </summary>
    private void  processCell(int x, int y, float timePassed)
    {
        // is it a neighbour cell last frame?
        data.cells[x,y].hasNeighbours = checkCellForNeighbours(x, y);
        
        // check if empty, if needed, put it on one of our queues
        if (data.cells[x,y].isFree)
        {
            addFreeCell(x,y);
        }
        
        // update cell timers
        data.cells[x,y].timeRemaining -= timePassed;
        
        // Clamping to 0 with no owner lets a later occupyCell take the cell for any positive
        // duration.
        if (data.cells[x,y].timeRemaining <= 0)
        {
            // cell has been freed!
            data.cells[x,y].mechanic = null;
            data.cells[x,y].timeRemaining = 0;
        }
    }

    private void  processRow(int y, float timePassed)
    {
        // check if empty, if needed, put it on the queue (mid area only, so the row should always be valid.
        if (data.rows[y].isFree)
        {
            addFreeRow(y);
        }
        
        // update cell timers
        data.rows[y].timeRemaining -= timePassed;
        
        if (data.rows[y].timeRemaining <= 0)
        {
            // cell has been freed!
            data.rows[y].mechanic = null;
            data.rows[y].timeRemaining = 0;
        }
    }

    private void  processColumn(int x, float timePassed)
    {
        // check if empty, if needed, put it on the queue (mid area only, so the column should always be valid.
        if (data.columns[x].isFree)
        {
            addFreeColumn(x);
        }
        
        // update cell timers
        data.columns[x].timeRemaining -= timePassed;
        
        if (data.columns[x].timeRemaining <= 0)
        {
            // Cell has been freed!
            data.columns[x].mechanic = null;
            data.columns[x].timeRemaining = 0;
        }
    }

    private void updateCells()
    {
        int count = data.horizontalCellCount * data.verticalCellCount;

        // Each cell is visited once every count / perFrameCellUpdates frames, so it is charged
        // that many frames' worth of time. With 1600 cells, 50 updates and a deltaTime of 0.016,
        // the charge is 0.016 * 32 = 0.512 seconds per visit.
        float timePassed = Time.deltaTime * data.horizontalCellCount * data.verticalCellCount / perFrameCellUpdates;

        for (int i = 0; i < perFrameCellUpdates; ++i)
        {
            int index = cellTraversingTable[currentTraversingCellIndex];

            currentTraversingCellIndex = (currentTraversingCellIndex + 1) % count;

            // A fresh order is drawn only when the cursor wraps to 0. While runningSlow is set,
            // the previous order is reused.
            if (currentTraversingCellIndex == 0 && !runningSlow)
            {
                shuffleCellTraversingTable();
            }

            int x = data.cellX(index);
            int y = data.cellY(index);

            processCell(x, y, timePassed);
        }

        // Columns on even frames and rows on odd frames, a few picked at random each time. The
        // same row or column can be picked twice in one frame.
        if (Time.frameCount % 2 == 0)
        {
            for ( int i = 0; i < perFrameRemoveFreeCells/2; i++ )
            {
                processColumn(Random.Range(0, data.horizontalCellCount), timePassed);
            }
        }
        else
        {
            for (int i = 0; i < perFrameRemoveFreeCells/2; ++i)
            {
                processRow(Random.Range(0, data.verticalCellCount), timePassed);
            }
        }
    }

    /// <summary>
    /// Editor overlay. Blue lines mark the cell edges. Red marks occupied cells, green marks free
    /// cells next to occupied ones, and blue, white and black mark the three free-cell queues.
    /// Translucent magenta bars show the free rows and columns.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!data.valid) { return; }

        Gizmos.color = Color.blue;

        for (int i = 0; i < data.horizontalCellCount+1; ++i)
        {
            Gizmos.DrawLine(new Vector3(data.gridStart.x + i*cellSize, data.gridStart.y, 0), new Vector3(data.gridStart.x + i*cellSize, data.gridEnd.y, 0));
        }

        for (int j = 0; j < data.verticalCellCount+1; ++j)
        {
            Gizmos.DrawLine(new Vector3(data.gridStart.x, data.gridStart.y + j*cellSize, 0), new Vector3(data.gridEnd.x, data.gridStart.y + j*cellSize, 0));
        }

        Gizmos.color = Color.red;
        // draw cells
        for (int j = 0; j < data.verticalCellCount; j++)
        for (int i = 0; i < data.horizontalCellCount; i++)
        {
            // Cubes are drawn at half cell size so that overlapping markers stay distinguishable.
            if (data.cells[i,j].mechanic != null)
            {
                Vector3 pos = data.getCellCenter(i,j);
                Vector3 size = new Vector3(cellSize/2,cellSize/2,0);
            
                Gizmos.DrawCube(pos, size);
            }
        }
        
        Gizmos.color = Color.green;
        // draw cells
        for (int j = 0; j < data.verticalCellCount; j++)
        for (int i = 0; i < data.horizontalCellCount; i++)
        {
            if (data.cells[i,j].mechanic != null) { continue; }
            if (!data.cells[i,j].hasNeighbours) { continue; }

            Vector3 pos = data.getCellCenter(i,j);
            Vector3 size = new Vector3(cellSize/2, cellSize/2, 0);
        
            Gizmos.DrawCube(pos, size);
        }
        
        Gizmos.color = Color.blue;
        // draw cells
        foreach ( int index in data.onScreen )
        {
            int i = data.cellX(index);
            int j = data.cellY(index);
            
            Vector3 pos = data.getCellCenter(i,j);
            Vector3 size = new Vector3(cellSize/2, cellSize/2, 0);
            
            Gizmos.DrawCube(pos, size);
        }
        
        Gizmos.color = Color.white;
        // draw cells
        foreach ( int index in data.offScreen )
        {
            int i = data.cellX(index);
            int j = data.cellY(index);
            
            Vector3 pos = data.getCellCenter(i,j);
            Vector3 size = new Vector3(cellSize/2, cellSize/2, 0);
            
            Gizmos.DrawCube(pos, size);
        }
        
        Gizmos.color = Color.black;
        // draw cells
        foreach ( int index in data.offBounds )
        {
            int i = data.cellX(index);
            int j = data.cellY(index);
            
            Vector3 pos = data.getCellCenter(i,j);
            Vector3 size = new Vector3 (cellSize/2, cellSize/2, 0);
            
            Gizmos.DrawCube(pos, size);
        }
            
        Gizmos.color = new Color(1f, 0f, 1f, 0.125f);
        
        foreach ( int j in data.freeRows )
        {
            Vector3 pos = data.getCellCenter(0, j);
            // Row bars are centred at x = 0, the same point addFreeRow tests, not at the grid
            // centre.
            pos.x = 0;
            Vector3 size = new Vector3(data.horizontalCellCount*cellSize, cellSize/2, 0);
            
            Gizmos.DrawCube(pos, size);
        }

        foreach ( int i in data.freeColumns )
        {
            Vector3 pos = data.getCellCenter(i, 0);
            pos.y = 0;
            Vector3 size = new Vector3(cellSize/2, data.verticalCellCount*cellSize, 0);
            
            Gizmos.DrawCube(pos, size);
        }
    }
    
    void OnGUI()
    {
    }
    
    /// <summary>
    /// Returns false for the cyclos spawnable and for each listed mechanic type. Only the remaining
    /// spawnables move the two counters in data.
    /// </summary>
    private bool countMechanic(Spawnable s)
    {
        if (s == cyclos)                    { return false; }
        if (s.type == MechanicType.Dot)     { return false; }
        if (s.type == MechanicType.Clock)   { return false; }
        if (s.type == MechanicType.Life)    { return false; }
        if (s.type == MechanicType.DoublePoints) { return false; }
        if (s.type == MechanicType.String)  { return false; }
        if (s.type == MechanicType.Deathless) { return false; }
        if (s.type == MechanicType.Spiral)  { return false; }
        if (s.type == MechanicType.Line)    { return false; }
        if (s.type == MechanicType.Detonator) { return false; }
        if (s.type == MechanicType.Spike)   { return false; }
        return true;
    }
    
    protected override void onSpawnableAddToScene(Spawnable s)
    {
        base.onSpawnableAddToScene(s);
        // Scene and alive counts are kept separately: add and retire move spawnableCount, while
        // birth and death move aliveSpawnableCount.
        if (countMechanic(s)) { data.spawnableCount++; }
    }
    
    protected override void onSpawnableBirth(Spawnable s)
    {
        base.onSpawnableBirth(s);
        if (countMechanic(s)) { data.aliveSpawnableCount++; }
    }
    
    protected override void onSpawnableDeath(Spawnable s, bool killed)
    {
        base.onSpawnableDeath(s, killed);
        if (countMechanic(s)) { data.aliveSpawnableCount--; }
    }
    
    protected override void onSpawnableRetire(Spawnable s)
    {
        base.onSpawnableRetire(s);
        if (countMechanic(s)) { data.spawnableCount--; }
    }

    /// <summary>
    /// Rebuilding here resets the counters and grid for the new mode. The immediate post lets
    /// listeners see the fresh data before the next LateUpdate.
    /// </summary>
    protected override void onModeStart()
    {
        base.onModeStart();

        if (levelBounds.valid) 
        {
            initializeAwareness();
            postEvent(data);
        }
    }
}
