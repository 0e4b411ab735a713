/*
 * Upgrades buildings on named grow places as the player level rises. Awake keeps a single
 * instance, reads the building stages for each grow place from the EnviromentData XML, and indexes
 * the growPlace objects by name. updateEnvByLv stores the level and calls createEnvBuilding. For
 * each grow place, createEnvBuilding picks the highest unlocked stage and replaces the building
 * placed there unless it is already that stage. Both dictionaries are static and are shared
 * through the class.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnviromentSystem : MonoBehaviour
{
    public static EnviromentSystem _Instance;

    public GameObject[] growPlace;
    /// <summary>
    /// Keyed by grow place name; each list holds that place's stages in XML order.
    /// </summary>
    public static Dictionary<string, List<BuildingData>> EnviromentBuildingDatas = new Dictionary<string, List<BuildingData>>();
    /// <summary>
    /// Keyed by GameObject name, so the XML growPlace values must match these objects' names.
    /// </summary>
    public static Dictionary<string, GameObject> GrowPlaceDatas = new Dictionary<string, GameObject>();
    [HideInInspector]
    public int currentPlayerLv;

    private void Awake()
    {
        if (FindObjectsOfType(typeof(EnviromentSystem)).Length > 1)
        {
            Debug.LogWarning("More than 1 Enviroment system");
            DestroyImmediate(gameObject);
            return;
        }
        _Instance = this;
        initXML();
        initGrowPlaceTransform();
    }

    private void initXML()
    {
        TextAsset TextAssetData = (TextAsset)Resources.Load("XML/EnviromentData");
        List<EnviromentBuildingData> EnviromentData = new List<EnviromentBuildingData>(GameSerializer.DeserializeObject2<EnviromentBuildingData[]>(TextAssetData.text));
        // i holds the entry count and j is the loop index.
        for (int i = EnviromentData.Count, j = 0; j < i; j++)
        {
            List<BuildingData> tempBuiData = new List<BuildingData>();
            for (int stageCount = EnviromentData[j].buildingData.Length, k = 0; k < stageCount; k++)
            {
                tempBuiData.Add(EnviromentData[j].buildingData[k]);
            }
            // Only the first entry for a grow place name is kept; later ones are ignored.
            if (!EnviromentBuildingDatas.ContainsKey(EnviromentData[j].growPlace))
            {
                EnviromentBuildingDatas.Add(EnviromentData[j].growPlace, tempBuiData);
            }
        }
    }

    private void initGrowPlaceTransform()
    {
        for (int i = growPlace.Length, j = 0; j < i; j++)
        {
            // The indexer overwrites, so if two grow places share a name, the last one wins.
            GrowPlaceDatas[growPlace[j].name] = growPlace[j];
        }
    }


#region API

    public static void updateEnvByLv(int playerLv)
    {
        _Instance.currentPlayerLv = playerLv;
        createEnvBuilding();
    }

    /// <summary>
    /// Same as updateEnvByLv; both store the level and rebuild the buildings.
    /// </summary>
    public static void InitEnvSystem(int playerLv)
    {
        updateEnvByLv(playerLv);
    }

    public static void createEnvBuilding()
    {
        foreach (KeyValuePair<string, List<BuildingData>> kvp in EnviromentBuildingDatas)
        {
            int stageCount = kvp.Value.Count;
            // -1 means no stage is unlocked, and the grow place is left as it is.
            int theActiveIdx = -1;
            bool isSameBuilding = false;

            for (int i = 0; i < stageCount; i++)
            {
                // Stages are scanned in order and the scan stops at the first locked one. Example:
                // unlockLv 1, 5, 10 at level 7 gives index 1; a stage after a locked one is never
                // reached.
                if (_Instance.currentPlayerLv >= kvp.Value[i].unlockLv)
                {
                    //get the building data
                    theActiveIdx = i;
                }
                else
                {
                    break;
                }
            }

            if (theActiveIdx != -1)
            {
                //> remove the object under its place
                if (GrowPlaceDatas[kvp.Key].transform.childCount != 0)
                {
                    BuildingInfo current = GrowPlaceDatas[kvp.Key].GetComponentInChildren<BuildingInfo>();
                    // Instantiate adds "(Clone)" to the name, so a match means the chosen stage is
                    // already placed.
                    if (current.gameObject.name == kvp.Value[theActiveIdx].buildingName + "(Clone)")
                    {
                        //same no need to start modify
                        isSameBuilding = true;
                    }
                    else
                    {
                        // DestroyImmediate removes the old building at once, before its
                        // replacement is created.
                        DestroyImmediate(current.gameObject);
                    }
                }

                //> modify it into a higher building file
                if (!isSameBuilding)
                {
                    // buildingModelPath is a Resources path; the model takes the grow place's
                    // world position and rotation before it is parented under it.
                    GameObject growPlaceModel = (GameObject)Instantiate(Resources.Load(kvp.Value[theActiveIdx].buildingModelPath));
                    growPlaceModel.transform.position = GrowPlaceDatas[kvp.Key].transform.position;
                    growPlaceModel.transform.eulerAngles = GrowPlaceDatas[kvp.Key].transform.eulerAngles;
                    growPlaceModel.transform.parent = GrowPlaceDatas[kvp.Key].transform;
                }
            }
        }
    }

#endregion

}
