/*
 * Keeps this GameObject alive across scene loads by marking it in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class KeepAround : MonoBehaviour
{
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
