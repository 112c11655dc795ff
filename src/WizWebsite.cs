/*
 * Fetches the text at url when the component starts, logging and stopping if the request reports
 * an error.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class WizWebsite : MonoBehaviour
{
    public string url;
    public GameObject recievingObj;

    public WizWebsite()
    {
        url = "http://adconfig.example/adConfig_TCD.txt";
    }

    public IEnumerator Start()
    {
        var www = new WWW(url);
        // Start runs as a coroutine, so this resumes only once the download completes.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("ALEXXXXXXX: " + www.error);
            yield break;
        }
        var text = www.text;
    }
}
