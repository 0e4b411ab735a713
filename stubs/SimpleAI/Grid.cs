// Stand-in for the path-finding plug-in: a flat grid of square cells on the x-z plane.
using UnityEngine;

namespace SimpleAI
{
	// Cell index = row * columns + column; columns run along x and rows along z from the origin,
	// which is the outer corner of cell 0.
	public class Grid
	{
		private Vector3 m_origin;
		private int m_numRows;
		private int m_numColumns;
		private float m_cellSize;

		public Grid() { }

		// show asks the plug-in to draw the grid in the editor; nothing is drawn here.
		public virtual void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
		{
			m_origin = origin;
			m_numRows = numRows;
			m_numColumns = numCols;
			m_cellSize = cellSize;
		}

		public Vector3 Origin { get { return m_origin; } }
		public int NumRows { get { return m_numRows; } }
		public int NumColumns { get { return m_numColumns; } }
		public int NumCells { get { return m_numRows * m_numColumns; } }
		public float CellSize { get { return m_cellSize; } }

		public bool IsInBounds(int index)
		{
			return index >= 0 && index < NumCells;
		}

		public bool IsInBounds(int col, int row)
		{
			return col >= 0 && col < m_numColumns && row >= 0 && row < m_numRows;
		}

		public int GetColumn(int index) { return index % m_numColumns; }
		public int GetRow(int index) { return index / m_numColumns; }

		public int GetCellIndex(int col, int row)
		{
			if (!IsInBounds(col, row))
				return -1;
			return row * m_numColumns + col;
		}

		// -1 when the position lies outside the grid.
		public int GetCellIndex(Vector3 pos)
		{
			return GetCellIndex(GetColumnAt(pos.x), GetRowAt(pos.z));
		}

		// The cell containing pos, or the nearest edge cell when pos lies outside.
		public int GetNearestCellIndex(Vector3 pos)
		{
			int col = Mathf.Clamp(GetColumnAt(pos.x), 0, m_numColumns - 1);
			int row = Mathf.Clamp(GetRowAt(pos.z), 0, m_numRows - 1);
			return GetCellIndex(col, row);
		}

		public Vector3 GetCellCenter(int index)
		{
			return m_origin + new Vector3((GetColumn(index) + 0.5f) * m_cellSize, 0.0f, (GetRow(index) + 0.5f) * m_cellSize);
		}

		public int GetColumnAt(float x) { return Mathf.FloorToInt((x - m_origin.x) / m_cellSize); }
		public int GetRowAt(float z) { return Mathf.FloorToInt((z - m_origin.z) / m_cellSize); }
	}
}
