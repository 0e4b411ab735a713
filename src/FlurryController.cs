/*
 * Forwards analytics events to MunerisController.Report, wrapping an optional single key/value
 * pair in a dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : MonoBehaviour
{
    void Awake()
    {
        // Keeps the whole root object, not just this component's object, alive across scene loads.
        DontDestroyOnLoad(transform.root.gameObject);
    }

    public static void LogEvent(string eventName)
    {
        MunerisController.Report(eventName);
    }

    public static void LogEvent(string eventName, string key, string param)
    {
        // A null key makes this initializer throw.
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            { key, param}
        };
        MunerisController.Report(eventName, parameters);
    }
}
