using UnityEngine;

namespace SimpleAI
{ 
//Solidity grid derived class
	public class SolidityGrid : Grid
	{
		public int[,] m_occupiedList;   //2D array of unit counts
		private bool[,] m_solidList;

		//Constructors
		public SolidityGrid() : base() { }

		//Methods
		public override void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
		{
			base.Awake(origin, numRows, numCols, cellSize, show);

			// Both arrays are indexed [column, row], so every lookup below takes GetColumn first.
			m_solidList = new bool[numCols, numRows];
			m_occupiedList = new int[numCols, numRows];

			for (int i = 0; i < numCols; i++)
			{
				for (int j = 0; j < numRows; j++)
				{
					m_solidList[i, j] = false;
					m_occupiedList[i, j] = 0;
				}
			}
		}

		/// <summary>
		/// Clone gives the grid its own copy, so later changes to the caller's array do not reach
		/// it.
		/// </summary>
		public void SetSolidity(bool[,] solidityList) { m_solidList = (bool[,])solidityList.Clone(); }
		public void SetSolidity(int cellIndex, bool bSolid)
		{
			if (!IsInBounds(cellIndex)) return;

			int col = GetColumn(cellIndex);
			int row = GetRow(cellIndex);
			m_solidList[col, row] = bSolid;

			//Only set the occupied flag if the cell is solid from now on
			if (bSolid) m_occupiedList[col, row]++;
		}

		public void SetSolidity(Vector3 cellPos, bool bSolid)
		{
			int cellIndex = GetCellIndex(cellPos);
			SetSolidity(cellIndex, bSolid);
		}

		//Reset both the solidity and the occupation
		public void ResetCellProperties(int cellIndex)
		{
			if (!IsInBounds(cellIndex)) return;

			int col = GetColumn(cellIndex);
			int row = GetRow(cellIndex);
			m_solidList[col, row] = false;
			m_occupiedList[col, row] = 0;
		}

		//The occupation is the number of units that currently occupy that cell
		public int GetOccupation(int cellIndex)
		{
			// -1 marks an out-of-range index, distinct from an empty cell's 0.
			if (!IsInBounds(cellIndex)) return -1;

			int col = GetColumn(cellIndex);
			int row = GetRow(cellIndex);

			return m_occupiedList[col, row];
		}

		public bool IsBlocked(Vector3 pos)
		{
			//Get the node index for this position
			int cellIndex = GetCellIndex(pos);

			// Positions outside the grid count as blocked, so planners never route off it.
			if (!IsInBounds(cellIndex))
				return true;

			int col = GetColumn(cellIndex);
			int row = GetRow(cellIndex);
			return m_solidList[col, row];
		}

		public bool IsBlocked(int index)
		{
			int row = GetRow(index);
			int col = GetColumn(index);
			if (!IsInBounds(col, row)) return true;

			return m_solidList[col, row];
		}
	};
}
