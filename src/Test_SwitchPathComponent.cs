/*
 * Runs path checks once as a test. Start takes the PathManagerComponent from the object named
 * PathManager_quick, starts a coroutine, spawns a CheckPathHelper and subscribes its two
 * callbacks, whose handlers do nothing. Three seconds later, pending requests are cleared, and the
 * helper is placed near the origin with one enterable picked at random. That enterable's grid node
 * is forced open under key 1, and five checks are queued against it: four with key 1 and one with
 * key 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleAI.Navigation;
using SimpleAI.Util;

public class Test_SwitchPathComponent : MonoBehaviour
{
    public PathManagerComponent pmc;

    public List<GameObject> enterables;

    public PathTerrainComponent terrainComponent;

    public CheckPathHelper p_checkPathHelper;

    private CheckPathHelper pc;
    void Start()
    {
        pmc = GameObject.Find("PathManager_quick").GetComponent<PathManagerComponent>();

        // Started before the helper is created, but its first step after the wait runs seconds
        // later, when pc already exists.
        StartCoroutine(test());

        pc = Instantiate(p_checkPathHelper, Vector3.zero, Quaternion.identity) as CheckPathHelper;
        pc.OnPathRequestComplete += new CheckPathHelper.RequestBoolDelegate(onPathRequestSucceeded);
        pc.OnTargetCellBlocked += new CheckPathHelper.Vector3Delegate(onTargetCellBlocked);
    }

    private void onPathRequestSucceeded(IPathRequestQuery request, bool succeed)
    {

    }
    private void onTargetCellBlocked(Vector3 targetPos)
    {

    }

    IEnumerator test()
    {
        yield return new WaitForSeconds(3);
        pmc.RemoveAllRequest();

        doPathCheck();
    }

    private void doPathCheck()
    {
        pmc.enabled = true;
        pc.transform.position = new Vector3(0.2f, 0, 0.2f);
        // The integer Random.Range excludes its upper bound, so any entry can be picked. The list
        // needs at least one entry.
        GameObject target = enterables[Random.Range(0, enterables.Count)];
        
        WorldPresetData.AddForcedOpenNode(new NodePathPair("1",terrainComponent.PathGrid.GetPathNodeIndex(target.transform.position)));
        pc.addPathToCheck(target, "1");
        pc.addPathToCheck(target, "1");
        pc.addPathToCheck(target, "1");
        pc.addPathToCheck(target, "1");
        pc.addPathToCheck(target, "3");
    }
}
