/*
 * Drives a scene light and a looping ambient sound from a set of SunState presets. Update blends
 * the light from curState to targetState, then adopts the target. Each SunState evaluates its own
 * color and intensity, and a multi state leans toward its second pair by the shared parameter that
 * Flash raises. When the state's loop clip changes, the audio source fades to silence, swaps the
 * clip, then fades back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable] public class SunState {
	
	public Color color;
	public float intensity;
	public bool multi; //if should alternate between 2 states based on parameter
	public Color color2;
	public float intensity2;
	public AudioClip soundLoop;
	/// <summary>
	/// Used as the per-second fraction of the remaining distance that parameter loses, so a higher
	/// rate makes a flash fade faster.
	/// </summary>
	public float rate = 1;
	
	/// <summary>
	/// Shared by every state: Flash sets it to 1 and it decays toward 0 at the current state's
	/// rate.
	/// </summary>
	public static float parameter = 0;
	
	public void Update()
	{
		if (parameter !=0)
		{	
			// Lerp by rate times deltaTime removes a fixed fraction each frame. With rate 1 at 60
			// fps that is about 1.7 percent, so the flash decays smoothly toward 0 instead of in a
			// fixed time.
			parameter = Mathf.Lerp(parameter, 0, rate*Time.deltaTime);
		}
	}
	
	public
	Color EvaluateColor()
	{
		if (multi)
		{
			return Color.Lerp(color, color2, parameter);
		}
		
		return color;
	}
	
	public
	float EvaluateIntensity()
	{
		if (multi)
		{
			return Mathf.Lerp(intensity, intensity2, parameter);
		}
		
		return intensity;
	}
}

public class Sun : MonoBehaviour {
	
	public SunState sunnyState;
	public SunState rainyState;
	public SunState nightState;
	public SunState lavaState;
	public SunState deepJungleState;
	public SunState sunnyCityState;
	
	[SerializeField]
	AudioSource loopAudioSource;
	
	const float transitionRate = 0.7f;
	float transitionParam;
	SunState curState;
	SunState targetState;
	
	static Sun instance;
	
	public static
	void Flash(SunStateType forType)
	{
		// Flashes only when the sun is in the requested state; instance must already be set by
		// Start.
		if (!instance.InStateType(forType))
		{
			return;
		}
		
		SunState.parameter = 1;
	}
	
	public
	bool InStateType(SunStateType type)
	{
		// States are compared by reference to the preset fields. Any type not listed in the switch
		// returns true.
		switch (type)
		{
			case SunStateType.Sunny:
				if (curState != sunnyState)
				{
					return false;
				}
				break;
			case SunStateType.Rainy:
				if (curState != rainyState)
				{
					return false;
				}
				break;
			case SunStateType.Night:
				if (curState != nightState)
				{
					return false;
				}
				break;
			case SunStateType.Lava:
				if (curState != lavaState)
				{
					return false;
				}
				break;
			case SunStateType.DeepJungle:
				if (curState != deepJungleState)
				{
					return false;
				}
				break;
			case SunStateType.CitySunny:
				if (curState != sunnyCityState)
				{
					return false;
				}
				break;
		}
		
		return true;
	}
	
	public static 
	void SetTargetState(SunStateType state)
	{
		// A null preset keeps the previous target, though the blend restart below still happens.
		switch (state)
		{
			case SunStateType.Sunny:
				if (instance.sunnyState != null)
				{
					instance.targetState = instance.sunnyState;
				}
				break;
			case SunStateType.Rainy:
				if (instance.rainyState != null)
				{
					instance.targetState = instance.rainyState;
				}
				break;
			case SunStateType.Night:
				if (instance.nightState != null)
				{
					instance.targetState = instance.nightState;
				}
				break;
			case SunStateType.Lava:
				if (instance.lavaState != null)
				{
					instance.targetState = instance.lavaState;
				}
				break;
			case SunStateType.DeepJungle:
				if (instance.deepJungleState != null)
				{
					instance.targetState = instance.deepJungleState;
				}
				break;
			case SunStateType.CitySunny:
				if (instance.sunnyCityState != null)
				{
					instance.targetState = instance.sunnyCityState;
				}
				break;
		}
		
		// Restarting the blend from 0 begins it from curState again, even if a blend was half
		// done.
		instance.transitionParam = 0;
	}
	
	Light _light;
	
	/// <summary>
	/// The Light component is looked up once on first use and then reused.
	/// </summary>
	Light light
	{
		get
		{
			if (_light == null)
			{
				_light = GetComponent<Light>();
			}
			
			return _light;
		}
	}
	
	
	// Use this for initialization
	void Start () {
		instance = this;
		curState = sunnyState;
		targetState = curState;
		transitionParam = 0;
		
		light.intensity = curState.intensity;
		light.color = curState.color;
		
		loopAudioSource.volume = 0;
	}
	
	IEnumerator FlashTest()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 8f));
		}
	}
	
	AudioClip selectedLoopClip;
	
	// Update is called once per frame
	void Update () {
		
		if (curState != null)
		{
			curState.Update();
		}
		
		if (curState != targetState &&
			curState != null && targetState != null)
		{
			// At a rate of 0.7 the blend takes about 1.43 seconds. At 60 fps this adds about
			// 0.0117 per frame.
			transitionParam += transitionRate*Time.deltaTime;
			light.intensity = Mathf.Lerp( curState.EvaluateIntensity(), targetState.EvaluateIntensity(), transitionParam);
			light.color = Color.Lerp( curState.EvaluateColor(), targetState.EvaluateColor(), transitionParam);
			
			if (transitionParam >= 1)
			{
				// transitionParam stays at 1 or above after the swap, so afterwards the else
				// branch refreshes the light only for multi states.
				curState = targetState;
			}
		}
		else
			// A blend cut short by going back to the current state leaves the light on that state.
			if (curState.multi || transitionParam < 1)
			{
				light.intensity = curState.EvaluateIntensity();
				light.color = curState.EvaluateColor();
			}
		
		if(curState != null)
		{
			selectedLoopClip = curState.soundLoop;
		}
		else
		{
			selectedLoopClip = null;
		}
		
		//Updating loop sound
		if (loopAudioSource.clip != selectedLoopClip)
		{
			// The fade to zero runs at 5 per second, so it takes 0.2 seconds from full volume. The
			// clip is replaced only once the volume reaches exactly 0.
			if (loopAudioSource.volume != 0)
			{
				loopAudioSource.volume = Mathf.MoveTowards(loopAudioSource.volume, 0, 5*Time.deltaTime);
			}
			else
			{
				loopAudioSource.clip = selectedLoopClip;
			}
		}
		else
		{
			if (selectedLoopClip != null)
			{
				if (loopAudioSource.volume != 1)
				{
					loopAudioSource.volume = Mathf.MoveTowards(loopAudioSource.volume, 1, 5*Time.deltaTime);
				}
			}
			else
			{
				// With no clip to play, the volume drops to 0 at once rather than fading.
				if (loopAudioSource.volume != 0)
				{
					loopAudioSource.volume = 0;
				}
			}
		}
		
		//playing/stopping loop
		if (loopAudioSource.clip != null)
		{
			if (!loopAudioSource.isPlaying)
			{
				loopAudioSource.Play();
			}
		}
		else
		{
			if (loopAudioSource.isPlaying)
			{
				loopAudioSource.Stop();
			}
		}
	}
}
