/*
 * Spawns people and cars in the background and caps how many are moving at once. A single instance
 * records itself in _Instance. Start collects the paths unlocked at the current player level, then
 * calls checkCreateCustomer on a fixed timer. Each call picks people or cars with equal chance
 * and, if that type is under its cap, createEnvMovingObj creates a random prefab on a random path
 * and attaches an EnviromentMovingObjController. That controller calls the static finishMotion
 * when its path ends, which lowers the count again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnviromentMovingObjSystem : MonoBehaviour
{
    public MovingPath[] pplMovingPath;
    public MovingPath[] carMovingPath;

    /// <summary>
    /// Filled by updateAvailableMovingPath with paths whose unlockLv is at or below the player
    /// level at the time of the call.
    /// </summary>
    private List<MovingPath> pplAvailableMovingPath = new List<MovingPath>();
    private List<MovingPath> carAvailableMovingPath = new List<MovingPath>();

    public InstanceGenerator instanceGenerator;
    public EnviromentCarGenerator enviromentCarGenerator;

    /// <summary>
    /// Rebuilt by updateAvailableCarList before every car spawn.
    /// </summary>
    private List<GameObject> availableCar = new List<GameObject>();

    /// <summary>
    /// Raised in createEnvMovingObj and lowered by finishMotion; compared with the maxmium caps.
    /// </summary>
    private int numOfPPLActive;
    private int numOfCarActive;

    public int maxmiumOfPPLActive = 5;
    public int maxmiumOfCarActive = 5;
    public static EnviromentMovingObjSystem _Instance;


    public void Awake()
    {
        // A second instance destroys itself before it can overwrite _Instance.
        if (FindObjectsOfType(typeof(EnviromentMovingObjSystem)).Length > 1)
        {
            Debug.LogWarning("More than 1 EnviromentMovingObj system");
            DestroyImmediate(gameObject);
            return;
        }
        _Instance = this;
    }

    public void Start()
    {
        updateAvailableMovingPath();
        // First check after 1 second, then every 5 seconds. The method is named by string, so
        // renaming it stops spawning.
        InvokeRepeating("checkCreateCustomer", 1, 5);
    }

    public void checkCreateCustomer()
    {
        // Integer Random.Range excludes the upper bound, so type is 0 or 1. If the chosen type is
        // at its cap, this tick spawns nothing and does not try the other type.
        int type = UnityEngine.Random.Range(0, 2);
        if (type == 0)
        {
            //people
            if (numOfPPLActive < maxmiumOfPPLActive)
            {
                createEnvMovingObj(EnvMovingObjType.People);
            }
        }
        else if(type == 1)
        {
            //car
            if (numOfCarActive < maxmiumOfCarActive)
            {
                createEnvMovingObj(EnvMovingObjType.Car);
            }
        }
    }

    public void updateAvailableMovingPath()
    {
        //check available ppl path
        for (int i = 0; i < pplMovingPath.Length; i ++)
        {
            // Example: at player level 3, paths with unlockLv 0 to 3 are added and a path with
            // unlockLv 4 is not.
            if (pplMovingPath[i].unlockLv <= GameData.CurrentPlayerData.playerLevel)
            {
                pplAvailableMovingPath.Add(pplMovingPath[i]);
            }
        }

        //check available car path
        for (int i = 0; i < carMovingPath.Length; i++)
        {
            if (carMovingPath[i].unlockLv <= GameData.CurrentPlayerData.playerLevel)
            {
                carAvailableMovingPath.Add(carMovingPath[i]);
            }
        }
    }

    public void createEnvMovingObj(EnvMovingObjType emot)
    {
        int idx = 0;
        int pathIdx;
        GameObject thePrefab = null;

        MovingPath mp = null;
        
        if(emot == EnvMovingObjType.People)
        {
            // With no unlocked path, the call returns without spawning or counting anything.
            if (pplAvailableMovingPath.Count < 1)
            {
                return;
            }

            idx = UnityEngine.Random.Range(0, instanceGenerator.p_toBeGenerated.Length);
            thePrefab =instanceGenerator.p_toBeGenerated[idx];

            pathIdx = UnityEngine.Random.Range(0,pplAvailableMovingPath.Count);
            mp = pplAvailableMovingPath[pathIdx];
        }
        else if (emot == EnvMovingObjType.Car)
        {
            if (carAvailableMovingPath.Count < 1)
            {
                return;
            }

            // Cars are filtered by the current player level on each spawn, while paths were
            // filtered only once in Start.
            updateAvailableCarList();
            if (availableCar.Count < 1)
            {
                return;
            }

            idx = UnityEngine.Random.Range(0, availableCar.Count);
            thePrefab = availableCar[idx];

            pathIdx = UnityEngine.Random.Range(0,carAvailableMovingPath.Count);
            mp = carAvailableMovingPath[pathIdx];
        }

        // mp stays null only when emot is neither People nor Car, and then nothing is created.
        if (mp != null)
        {
            GameObject movingObj = Instantiate(thePrefab) as GameObject;
            // Spawned objects are parented under this system's object.
            movingObj.transform.parent = gameObject.transform;


            if (emot == EnvMovingObjType.People)
            {
                // The prefab's Customer component is disabled, so the object only follows the
                // path; the prefab must have a Customer and a child Animation.
                Customer cs = movingObj.GetComponent<Customer>();
                cs.enabled = false;

                Animation anim = movingObj.GetComponentInChildren<Animation>();
                anim.CrossFade("walk0");

                // Counted as soon as it is spawned; finishMotion lowers the count when its path
                // ends.
                numOfPPLActive++;
            }
            else if (emot == EnvMovingObjType.Car)
            {
                numOfCarActive++;
            }

            movingObj.AddComponent<EnviromentMovingObjController>();
            EnviromentMovingObjController emoc = movingObj.GetComponent<EnviromentMovingObjController>();
            // Starts the motion straight away, before the object's first Update runs.
            emoc.initEnvMovingObj(emot, mp);
        }
    }

    public void updateAvailableCarList()
    {
        availableCar.Clear();
        for (int i = 0; i < enviromentCarGenerator.car.Length; i ++)
        {
            EnviromentCarInfo eInfo = enviromentCarGenerator.car[i].GetComponent<EnviromentCarInfo>();
            if (eInfo.unlockLv <= GameData.CurrentPlayerData.playerLevel)
            {
                availableCar.Add(enviromentCarGenerator.car[i]);
            }
        }
    }


    /// <summary>
    /// Static entry point for the controllers; it works through _Instance, so the system must
    /// exist.
    /// </summary>
    public static void finishMotion(EnvMovingObjType emot)
    {
        if (emot == EnvMovingObjType.People)
        {
            _Instance.numOfPPLActive--;
        }
        else if (emot == EnvMovingObjType.Car)
        {
            _Instance.numOfCarActive--;
        }
    }
}
