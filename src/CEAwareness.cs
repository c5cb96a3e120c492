using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The awareness grid kept by ControllerAwareness: a square of cells from gridStart to gridEnd,
/// and queues of free spots (cell indices on screen, off screen and off bounds; free row and
/// column numbers) to spawn in. A cell index is x + y * horizontalCellCount.
/// </summary>
public class CEAwareness : ConvexEvent
{
	public bool valid;

	public AwarenessCell[,] cells;
	public AwarenessCell[] rows;
	public AwarenessCell[] columns;
	public int horizontalCellCount;
	public int verticalCellCount;
	public float cellSize;
	public Vector3 gridStart;
	public Vector3 gridEnd;

	public int spawnableCount;
	public int aliveSpawnableCount;

	public Queue<int> onScreen = new Queue<int>();
	public Queue<int> offScreen = new Queue<int>();
	public Queue<int> offBounds = new Queue<int>();
	public Queue<int> freeRows = new Queue<int>();
	public Queue<int> freeColumns = new Queue<int>();

	public int cellIndex(int x, int y)
	{
		return x + y * horizontalCellCount;
	}

	public int cellX(int index)
	{
		return index % horizontalCellCount;
	}

	public int cellY(int index)
	{
		return index / horizontalCellCount;
	}

	public Vector3 getCellCenter(int x, int y)
	{
		return gridStart + new Vector3((x + 0.5f) * cellSize, (y + 0.5f) * cellSize, 0.0f);
	}

	public void insertOnScreen(int index, int maxQueue)
	{
		insert(onScreen, index, maxQueue);
	}

	public void insertOffScreen(int index, int maxQueue)
	{
		insert(offScreen, index, maxQueue);
	}

	public void insertOffBounds(int index, int maxQueue)
	{
		insert(offBounds, index, maxQueue);
	}

	public void insertRow(int y, int maxQueue)
	{
		insert(freeRows, y, maxQueue);
	}

	public void insertColumn(int x, int maxQueue)
	{
		insert(freeColumns, x, maxQueue);
	}

	public bool getRandomPositionOnScreen(out Vector3 p)
	{
		return getRandomCell(onScreen, out p);
	}

	public bool getRandomPositionOffScreen(out Vector3 p)
	{
		return getRandomCell(offScreen, out p);
	}

	public bool getRandomPositionOffBounds(out Vector3 p)
	{
		return getRandomCell(offBounds, out p);
	}

	/// <summary>
	/// A point at the left or right end of a free row, at the row's height.
	/// </summary>
	public bool getRandomRow(out Vector3 p)
	{
		p = Vector3.zero;

		int y;
		if (!take(freeRows, out y))
			return false;

		p = getCellCenter(0, y);
		p.x = Random.Range(0, 2) == 0 ? gridStart.x : gridEnd.x;
		return true;
	}

	/// <summary>
	/// A point at the bottom or top end of a free column, at the column's x.
	/// </summary>
	public bool getRandomColumn(out Vector3 p)
	{
		p = Vector3.zero;

		int x;
		if (!take(freeColumns, out x))
			return false;

		p = getCellCenter(x, 0);
		p.y = Random.Range(0, 2) == 0 ? gridStart.y : gridEnd.y;
		return true;
	}

	/// <summary>
	/// Keeps at most maxQueue entries, dropping the oldest, and no entry twice.
	/// </summary>
	private static void insert(Queue<int> queue, int value, int maxQueue)
	{
		if (maxQueue <= 0 || queue.Contains(value))
			return;

		while (queue.Count >= maxQueue)
			queue.Dequeue();

		queue.Enqueue(value);
	}

	private bool getRandomCell(Queue<int> queue, out Vector3 p)
	{
		p = Vector3.zero;

		int index;
		if (!take(queue, out index))
			return false;

		p = getCellCenter(cellX(index), cellY(index));
		return true;
	}

	/// <summary>
	/// Draws a random entry and leaves it in the queue, which ControllerAwareness.LateUpdate ages
	/// out.
	/// </summary>
	private bool take(Queue<int> queue, out int value)
	{
		value = 0;
		if (!valid || queue.Count == 0)
			return false;

		value = queue.ElementAt(Random.Range(0, queue.Count));
		return true;
	}
}
