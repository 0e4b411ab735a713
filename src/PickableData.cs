/*
 * Serializable times of the last pickable-item generation and the last neighbour visit.
 */
using System;

[Serializable]
public class PickableData
{
	public DateTime lastTimeGenPickableItem;
	public DateTime lastTimeVisitNeighbour;
}
