/*
 * Shows a network-off texture on its renderer and, on touch, shows a game tip chosen by a status
 * code. A looping coroutine resets the texture and sets the code to -1 every interval seconds, and
 * it restarts when the app resumes.
 */
using UnityEngine;
using System.Collections;

public class NetworkStatusIndicator : MonoBehaviour
{
    public Texture t_networkOn;
    public Texture t_networkOff;

    public string serverURL = "http://game-server.example/api.php";
    public float interval = 30f;

    /// <summary>
    /// FingerBegin reads this code: -1, 0, 1 and 2 each pick a different tip, and any other value
    /// only logs.
    /// </summary>
    int _checkStatus = -1 ;

    void Start()
    {
        // Started by name so that StopCoroutine("check") can match and stop it.
        StartCoroutine("check");
    }


    void OnApplicationPause(bool paused)
    {
        if (paused == false)
        {
            // Stopping before starting keeps a single loop running after a resume, and its wait
            // begins again from zero.
            StopCoroutine("check");
            StartCoroutine("check");
        }
    }

    IEnumerator check()
    {
        while ( true )
        {
            GetComponent<Renderer>().material.mainTexture = t_networkOff;
            _checkStatus = -1 ;


            yield return new WaitForSeconds(interval);
        }
        
    }

    private void FingerBegin(FingerTouch fingerTouch)
	{
        

        if(_checkStatus == -1 )
		{
            TutorSystem.ShowGameTips(TipsType.NoNetworkReachability, true);

        }else if(_checkStatus == 0 ){
            //value = 0 :: cannot connection 
			TutorSystem.ShowGameTips(TipsType.CannotConnectToOnlineSaveAPI, true);
            
		}else if(_checkStatus == 1 ){
            // success.
            //value = 1 :: can connection
            TutorSystem.ShowGameTips(TipsType.CanConnectToOnlineSaveAPI, true);

        }
        else if(_checkStatus == 2 ){
            //check will be work in 30 s.
            TutorSystem.ShowGameTips(TipsType.CheckingOnlineSaveConnection, true);
        }else{
            Debug.Log("..");
        }
	}
}
