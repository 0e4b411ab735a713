/*
 * Empty component; EnviromentSystem looks for it to find the building currently placed under a
 * grow place.
 */
using UnityEngine;

public class BuildingInfo : MonoBehaviour
{
}
