/*
 * Positions a Unity object on a grid that a GridSystem owns. init caches the child collider and
 * snaps the Y rotation to one of four quarter turns. It then measures how many grid columns and
 * rows the collider's world bounds cover, and stores a pivot and a top-left grid point in local
 * space. A rotation request only takes effect if the GridSystem approves the new state. The
 * transform is then turned about the pivot, the object is re-registered in its grids, and the
 * top-left point is recomputed.
 */
using UnityEngine;
using GridSystemSpace;

public class GridObject : MonoBehaviour
{
	private GridSystem _gridSystem;
	private Collider _collider;
	
	public bool isPermeable = false;
	public int numColOccupied;
	public int numRowOccupied;
	/// <summary>
	/// Local-space point that rotations turn about. For a square footprint it is the bounds centre;
	/// otherwise it is the centre of the top-left cell.
	/// </summary>
	public Vector3 localPivotPoint;
	public Vector3 localTopLeftGridPoint;
	
	public int rotationState = 0; //0~3
	
	public Grid[] occupyingGrids = new Grid[0];
	
	/// <summary>
	/// Order matters: the compute methods read the collider and the grid system, and the row and
	/// column counts depend on rotationState, so it must be computed first.
	/// </summary>
	public void init(GridSystem gs)
	{
		_collider = GetComponentInChildren<Collider>();
		_gridSystem = gs;
		computeRotationState();
		computeRowColNumber();
		computeEssentialPoints();
	}
	
	//always look at the transform instead of collider
	//before calling this method, please update wordBounds information in Collider
	public void computeRotationState()
	{
		// eulerAngles.y lies in 0..360, so the result is 0..3. For example, 269.6 / 90 = 2.995
		// rounds to state 3, and 359 / 90 rounds to 4, which wraps to 0.
		rotationState = ((int)Mathf.Round(transform.eulerAngles.y / 90)) % 4;
	}
	
	public void computeRowColNumber()
	{
		float cols, rows;
		// World bounds are axis-aligned, so in states 1 and 3 the world x extent is the object's
		// own depth; swapping the axes keeps columns measured along the object's own width.
		if (rotationState == 0 || rotationState == 2)
		{
			cols = _collider.bounds.size.x / _gridSystem.gridWidth;
			rows = _collider.bounds.size.z / _gridSystem.gridHeight;
		}
		else
		{
			cols = _collider.bounds.size.z / _gridSystem.gridWidth;
			rows = _collider.bounds.size.x / _gridSystem.gridHeight;
		}

		// A count that MathUtils.Equals accepts as whole within 0.01 is truncated; any other count
		// is rounded up, so a partly covered cell still counts as occupied (2.3 becomes 3).
		if (!MathUtils.Equals(cols,Mathf.Round(cols),0.01f))
		{
			numColOccupied = (int)Mathf.Ceil(cols);				
		}
		else
		{
			numColOccupied = (int)cols;
		}

		if (!MathUtils.Equals(rows,Mathf.Round(rows),0.01f))
		{
			numRowOccupied = (int)Mathf.Ceil(rows);
		}
		else
		{
			numRowOccupied = (int)rows;
		}
	}
	
	public void computeEssentialPoints()
	{
		Vector3 originalEulerAngles = transform.eulerAngles;

		// Zeroing the rotation lines the bounds up with the object's own axes, so the x and z
		// offsets below run along its columns and rows; the angles are restored afterwards.
		transform.eulerAngles = Vector3.zero;

		// Turning a square footprint about its centre keeps it on the same cells. A non-square
		// footprint instead pivots on its top-left cell centre: with 3 columns of width 1, x =
		// centre.x - 1 × (1.5 - 0.5), which is the middle of the leftmost cell.
		if (numColOccupied == numRowOccupied)
		{
			localPivotPoint = transform.InverseTransformPoint(_collider.bounds.center);
		}
		else
		{	
			localPivotPoint = transform.InverseTransformPoint
			(
				_collider.bounds.center.x - _gridSystem.gridWidth * (numColOccupied * 0.5f - 0.5f), 
				_collider.bounds.center.y, 
				_collider.bounds.center.z + _gridSystem.gridHeight * (numRowOccupied * 0.5f - 0.5f)
			);
		}
			
		transform.eulerAngles = originalEulerAngles;
		
		setLocalTopLeftGridPoint();
		
	}

	public void rotateAroundPivot(bool turnRight)
	{
		rotateToState(getNextRotationState(turnRight));
	}
	
	public int getNextRotationState(bool turnRight)
	{
		if (turnRight) // clockwise
		{
			if (rotationState == 3)
			{
				return 0;
			}
			return rotationState + 1;
		}
		else // counter-clockwise
		{
			if (rotationState == 0)
			{
				return 3;
			}
			return rotationState - 1;
		}
	}
	
	/// <summary>
	/// The turn angle is the state difference times 90, e.g. 3 to 0 gives -270, the same as +90. If
	/// the GridSystem refuses, the transform, the state and the grid registration all stay
	/// unchanged.
	/// </summary>
	public void rotateToState(int state)
	{
		int oldRotationState = rotationState;
		int newRotationState = state;
		
		if (_gridSystem.checkGridObjectRotatable(this, newRotationState))
		{
			transform.RotateAround(transform.TransformPoint(localPivotPoint), Vector3.up, (newRotationState - oldRotationState) * 90);
			rotationState = newRotationState;
			_gridSystem.setGridObjectToGrids(this);
			setLocalTopLeftGridPoint();
		}
	}
	
	public Vector3 getTopLeftGridPoint()
	{
		return transform.TransformPoint(localTopLeftGridPoint);
	}
	
	/// <summary>
	/// Gets the top left grid position as if this object is in an attempted rotation state, when official rotation state has not changed yet
	/// </summary>
	/// <returns>
	/// The top left grid point.
	/// </returns>
	/// <param name='attemptedRotationState'>
	/// Attempted rotation state.
	/// </param>
	public Vector3 getTopLeftGridPoint(int attemptedRotationState)
	{
		return transform.TransformPoint(getLocalTopLeftGridPoint(attemptedRotationState));
	}
	
	/// <summary>
	/// Starts from the world centre of the top-left cell, swapping r and c in states 1 and 3
	/// because the bounds are world-aligned. For a non-square footprint, each pair of current and
	/// attempted states then shifts this by whole cells to where the top-left cell lands after a
	/// pivot turn. For example, with r = 2, going from state 0 to 1 moves x back one gridWidth.
	/// When both states match, the base point is simply recomputed.
	/// </summary>
	public Vector3 getLocalTopLeftGridPoint(int attemptedRotationState)
	{
		int r = 0;
		int c = 0;
		switch (rotationState)
		{
			case 0:
			case 2:
				r = numRowOccupied;
				c = numColOccupied;
				break;
			case 1:
			case 3:
				r = numColOccupied;
				c = numRowOccupied;
				break;
		}
		
		float x = _collider.bounds.center.x - _gridSystem.gridWidth * (c * 0.5f - 0.5f);
		float z = _collider.bounds.center.z + _gridSystem.gridHeight * (r * 0.5f - 0.5f);
		
		// Square footprints skip the shifts, since a turn about their centre keeps the same
		// top-left cell.
		if (numColOccupied != numRowOccupied)
		{
			switch (rotationState)
			{
				case 0:
					switch (attemptedRotationState)
					{
						case 0:
							x = _collider.bounds.center.x - _gridSystem.gridWidth * (c * 0.5f - 0.5f);
							z = _collider.bounds.center.z + _gridSystem.gridHeight * (r * 0.5f - 0.5f);
							break;
						case 1:
							x -= (r - 1) * _gridSystem.gridWidth;
							break;
						case 2:
							z += (r - 1) * _gridSystem.gridHeight;
							x -= (c - 1) * _gridSystem.gridWidth;
							break;
						case 3:
							z += (c - 1) * _gridSystem.gridHeight;
							break;
					}
					break;
				case 1:
					switch (attemptedRotationState)
					{
						case 0:
							x += (c - 1) * _gridSystem.gridWidth;
							break;
						case 1:
							x = _collider.bounds.center.x - _gridSystem.gridWidth * (c * 0.5f - 0.5f);
							z = _collider.bounds.center.z + _gridSystem.gridHeight * (r * 0.5f - 0.5f);
							break;
						case 2:
							z += (c - 1) * _gridSystem.gridHeight;
							x += (c - r) * _gridSystem.gridWidth;
							break;
						case 3:
							x += (c - 1) * _gridSystem.gridWidth;
							z += (r - 1) * _gridSystem.gridHeight;
							break;
					}
					break;
				case 2:
					switch (attemptedRotationState)
					{
						case 0:
							z -= (r - 1) * _gridSystem.gridHeight;
							x += (c - 1) * _gridSystem.gridWidth;
							break;
						case 1:
							z -= (r - 1) * _gridSystem.gridHeight;
							x -= (r - c) * _gridSystem.gridWidth;
							break;
						case 2:
							x = _collider.bounds.center.x - _gridSystem.gridWidth * (c * 0.5f - 0.5f);
							z = _collider.bounds.center.z + _gridSystem.gridHeight * (r * 0.5f - 0.5f);
							break;
						case 3:
							x += (c - 1) * _gridSystem.gridWidth;
							z -= (r - c) * _gridSystem.gridHeight;
							break;
					}
					break;
				case 3:
					switch (attemptedRotationState)
					{
						case 0:
							z -= (r - 1) * _gridSystem.gridHeight;
							break;
						case 1:
							z -= (r - 1) * _gridSystem.gridHeight;
							x -= (c - 1) * _gridSystem.gridWidth;
							break;
						case 2:
							x -= (r - 1) * _gridSystem.gridWidth;
							z += (c - r) * _gridSystem.gridHeight;
							break;
						case 3:
							x = _collider.bounds.center.x - _gridSystem.gridWidth * (c * 0.5f - 0.5f);
							z = _collider.bounds.center.z + _gridSystem.gridHeight * (r * 0.5f - 0.5f);
							break;
					}
					break;
			}
		}

		// Height comes from the bounds centre. The conversion uses the current transform, so the
		// caller gets the point in this object's present frame.
		return transform.InverseTransformPoint(x, _collider.bounds.center.y, z);
	}
	
	/// <summary>
	/// Caches the point for the current state so getTopLeftGridPoint and the gizmo need no bounds
	/// lookup.
	/// </summary>
	private void setLocalTopLeftGridPoint()
	{
		localTopLeftGridPoint = getLocalTopLeftGridPoint(rotationState);
	}
	
	public GridSystem gridSystem
	{
		get
		{
			return _gridSystem;
		}
	}
	
	/// <summary>
	/// Re-reads the child collider that the measuring and top-left methods use.
	/// </summary>
	public void fetechCollider()
	{
		_collider = GetComponentInChildren<Collider>();
	}
	
	/// <summary>
	/// Magenta marks the pivot and gray the cached top-left point; both sit at the local origin
	/// until init has run.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.TransformPoint(localPivotPoint), 0.3f);
		Gizmos.color = Color.gray;
		Gizmos.DrawWireSphere(getTopLeftGridPoint(), 0.15f);
	}
}
