/*
 * Keeps per-feature trial counts in a static dictionary behind one static controller instance.
 * Awake destroys extra controllers, loads the save file or the bundled default, and writes the
 * result back at once. CheckAndStartTrial is the single entry point. It passes an optional
 * external gate and the subclass condition, then spends one trial, raises OnTrialStarted and
 * saves. The static methods use Instance, so they need a controller that has already run Awake.
 */
using UnityEngine;
using System.IO;

public abstract class FeatureTrialController : MonoBehaviour
{
    public delegate bool boolDelegeate();

    public static event System.Action<FeatureTrial> OnTrialStarted;

    /// <summary>
    /// Static, so the counts outlive any single controller. Reset swaps in an empty dictionary
    /// without saving it.
    /// </summary>
    protected static SerializableDictionary<string, FeatureTrial> FeatureTrials = new SerializableDictionary<string, FeatureTrial>();
    protected static FeatureTrialController Instance;

    protected boolDelegeate additionalTrialCheck;

    //use for child to extend
    protected abstract bool checkMeetCondition(string featureID);

    public static void Reset()
    {
        FeatureTrials = new SerializableDictionary<string, FeatureTrial>();
    }

    public string defaultResDataPath;
    public string saveFileName;

    public void Awake()
    {
        // The count includes this object, so any second controller destroys its own GameObject
        // before it can replace Instance.
        if (FindObjectsOfType(typeof(FeatureTrialController)).Length > 1)
        {
            Debug.Log("More than 1 FeatureTrialController");
            DestroyImmediate(gameObject);
            return;
        }
            
        Instance = this;

		load();
		// Saving right after loading writes the default data to disk on the first run and after a
		// corrupt load.
		save();
    }

    private void save()
    {
		GameSerializer.SerializeObject(FeatureTrials, CrossPlatformManager.DocumentRoot() + saveFileName, true);
    }

    private void load()
    {
		if(File.Exists(CrossPlatformManager.DocumentRoot() + saveFileName))
        {
			// A null result is treated as corruption. The game is flagged, the versioned save is
			// marked dirty, and defaults are used instead.
			FeatureTrials = ServerSyncController.GetInstanceFromVersionedSave<SerializableDictionary<string, FeatureTrial>>(saveFileName);

			if (FeatureTrials == null) {
				GameData.IsCriticalDataCorrupted = true;
				ServerSyncController.MarkVersionedSaveAsDirty(saveFileName);
				loadFromDefault();
			}
        }
        else
        {
            loadFromDefault();
        }
    }

    private void loadFromDefault()
    {
		// Expects defaultResDataPath to name a TextAsset in Resources.
		FeatureTrials = GameSerializer.DeserializeObject2<SerializableDictionary<string, FeatureTrial>>((Resources.Load(defaultResDataPath) as TextAsset).text);
    }

    public static void SetAdditionalTrialCheck(boolDelegeate dele)
    {
        Instance.additionalTrialCheck = dele;
    }

    public static bool CheckAndStartTrial(string featureID)
    {
        // When an external check is set, it can veto every trial before counts are looked at.
        if (Instance.additionalTrialCheck != null)
        {
            if (!Instance.additionalTrialCheck())
            {
                return false;
            }
        }

        // A feature missing from the dictionary yields -1, so it fails this test and never starts
        // a trial.
        if (GetNumTrialsLeft(featureID) > 0 && Instance.checkMeetCondition(featureID))
        {
            ReduceTrialQuota(featureID);
            DispatchTrialEvent(featureID);
            Instance.save();

            return true;
        }

        return false;
    }

    public static int GetNumTrialsLeft(string featureID)
    {
        if (FeatureTrials.ContainsKey(featureID))
        {
            return FeatureTrials[featureID].numTrialsLeft;
        }

        // -1 marks an unknown feature, which keeps it apart from a known feature with zero trials
        // left.
        return -1;
    }

    private static void ReduceTrialQuota(string featureID)
    {
        if (FeatureTrials.ContainsKey(featureID))
        {
            // Counts never drop below zero.
            if (FeatureTrials[featureID].numTrialsLeft > 0)
            {
                FeatureTrials[featureID].numTrialsLeft--;
            }
        }
        else
        {
            Debug.Log("Do not have the trial feature: " + featureID);
        }
    }

    private static void DispatchTrialEvent(string featureID)
    {
        if (FeatureTrials.ContainsKey(featureID))
        {
            Debug.Log("DispatchTrialEvent: " + featureID);
            if (OnTrialStarted != null)
            {
                OnTrialStarted(FeatureTrials[featureID]);
            }
        }
    }
}
