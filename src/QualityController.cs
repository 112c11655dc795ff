/*
 * Picks a quality level once at startup from the device's graphics and system memory. It exposes
 * the choice through the static lowSettings flag, which RainEffect reads.
 */
using UnityEngine;

public class QualityController : MonoBehaviour {

	public static bool lowSettings;
	
	/// <summary>
	/// Thresholds are in megabytes, as SystemInfo reports them; falling below either one selects
	/// LOW, e.g. 4096 MB of RAM with 128 MB of graphics memory.
	/// </summary>
	private const int minimumGraphicsMemory = 213;
	private const int minimumSystemMemory = 2048;
	
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		int gm = SystemInfo.graphicsMemorySize;
		int sm = SystemInfo.systemMemorySize;
		if (gm < minimumGraphicsMemory || sm < minimumSystemMemory) 
		{
            SetLowSettings();
        }
        else
        {
            SetHighSettings();
        }
	}
	
	private void SetHighSettings()
    {
        QualitySettings.SetQualityLevel((int)QualityType.HIGH, true);
		lowSettings = false;
	}
	
	private void SetLowSettings()
    {
        QualitySettings.SetQualityLevel((int)QualityType.LOW, true);
		lowSettings = true;
	}
}
