using UnityEngine;
using System.Collections.Generic;
using GridSystemSpace;

/// <summary>
/// Cells of one furnishing surface. Cell (col,row) covers origin + [col,col+1) * gridWidth on x and
/// [row,row+1) * gridHeight on z; a GridObject's top-left cell is its lowest column and highest row.
/// </summary>
public class GridSystem
{
	public float gridWidth;
	public float gridHeight;
	public Vector3 origin;
	public int numRows;
	public int numCols;

	private Grid[,] _grids = new Grid[0, 0];

	public GridSystem(Vector3 origin, int rows, int cols, float width, float height)
	{
		this.origin = origin;
		gridWidth = width;
		gridHeight = height;
		resize(rows, cols);
	}

	/// <summary>
	/// Cells inside both sizes keep their Grid, so objects on them stay registered.
	/// </summary>
	public void resize(int rows, int cols)
	{
		Grid[,] old = _grids;
		_grids = new Grid[rows, cols];
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < cols; c++)
			{
				_grids[r, c] = (r < old.GetLength(0) && c < old.GetLength(1)) ? old[r, c] : new Grid(r, c, null);
			}
		}
		numRows = rows;
		numCols = cols;
	}

	public int getCol(float x)
	{
		return Mathf.FloorToInt((x - origin.x) / gridWidth);
	}

	public int getRow(float z)
	{
		return Mathf.FloorToInt((z - origin.z) / gridHeight);
	}

	public Vector3 getCellCentre(int row, int col)
	{
		return origin + new Vector3((col + 0.5f) * gridWidth, 0, (row + 0.5f) * gridHeight);
	}

	/// <summary>
	/// The cells the object would cover with its top-left cell at topLeft in the given rotation
	/// state; null when one is off the grid or held by another solid object.
	/// </summary>
	public List<Grid> getGrids(GridObject go, Vector3 topLeft, int rotationState)
	{
		bool turned = rotationState % 2 == 1;
		int cols = turned ? go.numRowOccupied : go.numColOccupied;
		int rows = turned ? go.numColOccupied : go.numRowOccupied;
		int col0 = getCol(topLeft.x);
		int row0 = getRow(topLeft.z);

		List<Grid> grids = new List<Grid>();
		for (int r = row0 - rows + 1; r <= row0; r++)
		{
			for (int c = col0; c < col0 + cols; c++)
			{
				if (r < 0 || c < 0 || r >= numRows || c >= numCols)
				{
					return null;
				}
				GridObject owner = _grids[r, c].ownedGridObject;
				if (!go.isPermeable && owner != null && owner != go && !owner.isPermeable)
				{
					return null;
				}
				grids.Add(_grids[r, c]);
			}
		}
		return grids;
	}

	public bool checkGridObjectPlaceable(GridObject go, Vector3 topLeft)
	{
		return getGrids(go, topLeft, go.rotationState) != null;
	}

	public bool checkGridObjectRotatable(GridObject go, int rotationState)
	{
		return getGrids(go, go.getTopLeftGridPoint(rotationState), rotationState) != null;
	}

	/// <summary>
	/// Takes the cells under the object as it stands now (measured afresh, since GridObject updates
	/// its own top-left point only after this call). An object off the grid holds no cell.
	/// </summary>
	public void setGridObjectToGrids(GridObject go)
	{
		removeGridObject(go);
		List<Grid> grids = getGrids(go, go.getTopLeftGridPoint(go.rotationState), go.rotationState);
		if (grids == null)
		{
			return;
		}
		if (!go.isPermeable)
		{
			foreach (Grid g in grids)
			{
				g.ownedGridObject = go;
			}
		}
		go.occupyingGrids = grids.ToArray();
	}

	public void removeGridObject(GridObject go)
	{
		foreach (Grid g in go.occupyingGrids)
		{
			if (g.ownedGridObject == go)
			{
				g.ownedGridObject = null;
			}
		}
		go.occupyingGrids = new Grid[0];
	}

	/// <summary>
	/// Moves the object by whole cells so that its top-left cell is (row,col), if the cells there
	/// are free; the grid is updated on success.
	/// </summary>
	public bool moveGridObjectTo(GridObject go, int row, int col)
	{
		Vector3 topLeft = go.getTopLeftGridPoint(go.rotationState);
		Vector3 target = getCellCentre(row, col);
		target.y = topLeft.y;
		if (!checkGridObjectPlaceable(go, target))
		{
			return false;
		}
		go.transform.position += target - topLeft;
		setGridObjectToGrids(go);
		return true;
	}

	/// <summary>
	/// Puts the object on the free place nearest the middle of the grid; false when none is free.
	/// </summary>
	public bool placeOnFreeGrids(GridObject go)
	{
		float best = float.PositiveInfinity;
		int bestRow = -1, bestCol = -1;
		Vector3 middle = getCellCentre(numRows / 2, numCols / 2);
		for (int r = 0; r < numRows; r++)
		{
			for (int c = 0; c < numCols; c++)
			{
				float d = (getCellCentre(r, c) - middle).sqrMagnitude;
				if (d < best && checkGridObjectPlaceable(go, getCellCentre(r, c)))
				{
					best = d;
					bestRow = r;
					bestCol = c;
				}
			}
		}
		return bestRow >= 0 && moveGridObjectTo(go, bestRow, bestCol);
	}
}
