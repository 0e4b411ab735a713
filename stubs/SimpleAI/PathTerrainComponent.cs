// Stand-in for the path-finding plug-in: the component holding the path grid that a
// PathManagerComponent plans on.
using SimpleAI.Navigation;
using UnityEngine;

public class PathTerrainComponent : MonoBehaviour
{
	// World position of the grid's corner (the outer corner of cell 0).
	public Vector3 m_origin = Vector3.zero;
	public int m_numRows = 1;
	public int m_numColumns = 1;
	public float m_cellSize = 1.0f;

	private PathGrid m_pathGrid;

	public PathGrid PathGrid
	{
		get
		{
			if (m_pathGrid == null)
				Rebuild();
			return m_pathGrid;
		}
	}

	// Makes a new grid from the fields above; call it after changing them.
	public void Rebuild()
	{
		m_pathGrid = new PathGrid();
		m_pathGrid.Awake(m_origin, m_numRows, m_numColumns, m_cellSize, false);
	}

	// Marks solid the cells under every enabled FootprintComponent as they stand now.
	public void UpdateSolidity()
	{
		PathGrid grid = PathGrid;
		for (int i = 0; i < grid.NumCells; i++)
			grid.ResetCellProperties(i);
		foreach (FootprintComponent footprint in FootprintComponent.ActiveFootprints)
			footprint.MarkSolid(grid);
	}
}
