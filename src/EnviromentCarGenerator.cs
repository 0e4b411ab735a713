/*
 * Holds the car prefabs that EnviromentMovingObjSystem filters by unlock level before spawning.
 */
using UnityEngine;

public class EnviromentCarGenerator : MonoBehaviour
{
	public GameObject[] car;

}
