// Stand-in for the Unity engine's ParticleSystem: keeps whether it plays and its emission rate; emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { Set(withChildren, true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Set(withChildren, false); }
		public void Simulate(float t, bool withChildren, bool restart) { Set(withChildren, false); }
		public void Clear() { }
		public void Emit(int count) { }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { }

		void Set(bool withChildren, bool play)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.playing = play;
		}
	}
}
