// The engine's own part, for the host program and tests: the world, the frame loop, scenes, resources, prefabs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static string pendingScene;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static event Action OnFrameStart;

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.tr.par == null) Object.Kill(g);
			objects.Clear();
			behaviours.Clear();
			Coroutine.all.Clear();
			doomed.Clear();
			scenes.Clear();
			resources.Clear();
			pendingScene = null;
			Time.t = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			PlayerPrefs.Unload();
			Input.Clear();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void RegisterResource(string path, Object obj) => resources[path] = obj;

		public static void MakePrefab(GameObject go)
		{
			go.SetActive(false);
			go.isPrefab = go.keep = true;
		}

		public static void PressKey(KeyCode key) => Input.Press(key);

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Step();
		}

		public static void Wait(float seconds)
		{
			double end = Time.t + seconds - 1e-6;
			while (Time.t < end && Time.timeScale > 0) Step();
		}

		public static void Pause(bool paused) => Each("OnApplicationPause", paused, false);

		public static void Quit()
		{
			Each("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		static void Each(string m, object arg = null, bool started = true)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				if ((b.started || !started) && b.awoken && !b.destroyed && b.isActiveAndEnabled) Msg.Call(b, m, arg);
			}
		}

		public static void Step()
		{
			Time.frameCount++;
			Time.t += Time.deltaTime;
			Input.NewFrame();
			OnFrameStart?.Invoke();
			for (int i = 0; i < behaviours.Count; i++)
			{
				var b = behaviours[i];
				if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
				b.started = true;
				if (Msg.Call(b, "Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
			}
			// FixedUpdate and physics run exactly once per frame whenever timeScale is above zero,
			// while Unity runs them zero or more times a frame to keep a fixed timestep.
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Coroutine.Resume(1);
			}
			Each("Update");
			Coroutine.Resume(0);
			Each("LateUpdate");
			Coroutine.Resume(2);
			for (int i = 0; i < doomed.Count; i++)
				if (doomed[i].Value <= Time.t + 1e-6)
				{
					Object.Kill(doomed[i].Key);
					doomed.RemoveAt(i--);
				}
			if (pendingScene != null) LoadNow();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Coroutine.all.RemoveAll(c => c.done);
		}

		static void LoadNow()
		{
			var name = pendingScene;
			pendingScene = null;
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded");
				return;
			}
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.tr.par == null && !g.keep) Object.Kill(g);
			build();
		}
	}
}
