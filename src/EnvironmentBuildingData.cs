/*
 * Data read from XML: each grow place has building stages with an unlock level, a name and a model
 * path.
 */
using UnityEngine;

public class BuildingData
{
    public int unlockLv;
    public string buildingName, buildingModelPath;
}

public class EnviromentBuildingData
{
    public string growPlace;
    public BuildingData[] buildingData;
}
