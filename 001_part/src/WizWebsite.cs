using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class WizWebsite : MonoBehaviour
{
    public string url;
    public GameObject recievingObj;

    public WizWebsite()
    {
        // A value set in the Inspector replaces this default.
        url = "http://adconfig.example/adConfig_TCD.txt";
    }

    public IEnumerator Start()
    {
        var wWW = new WWW(url);
        // Start runs as a coroutine here, so error and text are read only once the download
        // finishes.
        yield return wWW;
        if (!string.IsNullOrEmpty(wWW.error))
        {
            Debug.Log(RuntimeServices.op_Addition("ALEXXXXXXX: ", (object)wWW.error));
            yield break;
        }
        var text = wWW.text;
    }
}
