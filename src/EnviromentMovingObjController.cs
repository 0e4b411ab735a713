/*
 * Moves a spawned person or car through the waypoints of a MovingPath and removes it at the end.
 * initEnvMovingObj puts the object on the first waypoint, plays a car's sound, then targets the
 * second waypoint through activePath. activePath turns the object toward the target and uses
 * walkTo to work out how long the leg should take. Update moves the object toward the target until
 * that time runs out. The next Update then either starts the next leg or reports to
 * EnviromentMovingObjSystem.finishMotion and destroys the object. initEnvMovingObj must run before
 * the first Update, because Update reads the path and the current index.
 */
using UnityEngine;
using System.Collections;

public class EnviromentMovingObjController : MonoBehaviour
{
    public MovingPath movingPath;
    EnvMovingObjType envMovingObjType;
    /// <summary>
    /// True while the current leg's timer is running; once it is false, the next Update moves on to
    /// the next waypoint or ends the motion.
    /// </summary>
    private bool _isActive = false;
    /// <summary>
    /// Index of the waypoint being approached; the leg runs from currentPath - 1 to currentPath.
    /// </summary>
    private int currentPath;

    private Hashtable _rotateHash;
    private float _movingTime;
    private Vector3 _targetPosDistance;
    private float _speed = 0;

    public void initEnvMovingObj(EnvMovingObjType emot, MovingPath mp)
    {
        envMovingObjType = emot;
        movingPath = mp;

        // One half-second rotation hash is reused for every turn; lookAt only swaps its
        // "looktarget" entry.
        _rotateHash = iTween.Hash("time", 0.5);

        currentPath = 0;
        gameObject.transform.position = movingPath.movingPath[currentPath].transform.position;

        if(emot == EnvMovingObjType.Car)
        {
            EnviromentCarInfo eInfo = gameObject.GetComponent<EnviromentCarInfo>();
            if (eInfo.carAudioClip != null)
            {
                AudioController.PlayMusic(eInfo.carAudioSource, eInfo.carAudioClip);          
            }
        }

        // The object already stands on waypoint 0, so the first target is index 1; a path
        // therefore needs at least two waypoints.
        currentPath++;
        activePath();
    }

    public void activePath()
    {
        Transform t = movingPath.movingPath[currentPath].transform;

        lookAt(t);
        walkTo(t, t);

        _isActive = true;
    }

    void onITweenMoveComplete()
    {
        // Example: with 4 waypoints, legs end at indexes 1, 2 and 3; after reaching 3 the object
        // is destroyed.
        if (currentPath < movingPath.movingPath.Length - 1)
        {
            //move next Path
            currentPath++;
            activePath();
        }
        else
        {
            //destory this object
            EnviromentMovingObjSystem.finishMotion(envMovingObjType);
            Destroy(this.gameObject);
        }
    }

    private void lookAt(Transform t)
    {
        _rotateHash["looktarget"] = t;
        iTween.LookTo(gameObject, _rotateHash);
    }

    private void walkTo(Transform t, Transform lookAt)
    {
        if(envMovingObjType == EnvMovingObjType.People)
        {
            _speed = gameObject.GetComponent<SimpleWalkAgentComponent>().m_maxSpeed;
        }

        else if(envMovingObjType == EnvMovingObjType.Car)
        {
            _speed = gameObject.GetComponent<EnviromentCarInfo>().maxSpeed;
        }

        // Leg time is distance divided by speed; sqrt of sqrMagnitude is just the distance.
        // Example: waypoints 10 units apart at speed 2 take 5 seconds.
        _movingTime = Mathf.Sqrt((movingPath.movingPath[currentPath - 1].transform.position - movingPath.movingPath[currentPath].transform.position).sqrMagnitude)/_speed;   
    }

    void Update()
    {
        if (_isActive)
        {
            // Each axis moves by up to speed * deltaTime on its own, so the object reaches the
            // waypoint no later than _movingTime and then holds there until the timer ends.
            gameObject.transform.position = new Vector3(Mathf.MoveTowards(gameObject.transform.position.x, movingPath.movingPath[currentPath].transform.position.x, Time.deltaTime * _speed),
                                                                                        Mathf.MoveTowards(gameObject.transform.position.y, movingPath.movingPath[currentPath].transform.position.y, Time.deltaTime * _speed),
                                                                                        Mathf.MoveTowards(gameObject.transform.position.z, movingPath.movingPath[currentPath].transform.position.z, Time.deltaTime * _speed)
                                                                                        );
            _movingTime -= Time.deltaTime;

            if(_movingTime <= 0)
            {
                _isActive = false;
            }
        }
        else
        {
            // Runs one frame after the timer has expired, so each waypoint change happens on the
            // following Update.
            onITweenMoveComplete();
        }
    }
}

/// <summary>
/// A list of waypoints, plus the player level needed before the system will use the path.
/// </summary>
[System.Serializable]
public class MovingPath
{
    public GameObject[] movingPath;
    public int unlockLv;
}
