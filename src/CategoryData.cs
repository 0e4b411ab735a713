/*
 * Plain data record describing an item category and its grid placement.
 */
using UnityEngine;

public class CategoryData {
	
	public string categoryIndex;
	public bool occupyGrid;
	public bool isRotatable;
	public string gridSystemID;
}
