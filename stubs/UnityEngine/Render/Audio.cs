// Stand-in for the Unity engine's audio: clips with a length, sources that are "playing" for that length, the listener volume. No sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool playing, paused;
		float start;

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || Time.time - start < clip.length); } }

		public void Play() { playing = true; paused = false; start = Time.time; }
		public void Stop() { playing = paused = false; }
		public void Pause() { if (isPlaying) paused = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
