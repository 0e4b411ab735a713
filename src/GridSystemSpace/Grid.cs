/*
 * A serializable record of one grid cell: its row, its column and the GridObject stored as its
 * owner.
 */
using UnityEngine;

namespace GridSystemSpace
{
	[System.Serializable]
	public class Grid
	{
		public int row;
		public int col;
		public GridObject ownedGridObject;
		
		public Grid(int row, int col, GridObject ownedGridObject)
		{
			this.row = row;
			this.col = col;
			this.ownedGridObject = ownedGridObject;
		}
	}
}
