// Stands in for the Unity engine: UnityEngine.SceneManagement. Engine scenes are not written:
// loading a scene destroys the objects of the one before (those kept with DontDestroyOnLoad stay)
// and raises the scene events; the scene's own content is whatever the code then creates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }
	public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;
		internal string m_Name;
		public string name => m_Name;
		public string path => m_Name == null ? "" : "Assets/Scenes/" + m_Name + ".unity";
		public int buildIndex => SceneManager.BuildIndexOf(m_Name);
		public bool isLoaded { get { var h = m_Handle; return h != 0 && SceneManager.s_Loaded.Any(s => s.m_Handle == h); } }
		public bool IsValid() => m_Handle != 0;
		public int handle => m_Handle;
		public int rootCount => GetRootGameObjects().Length;
		/// <summary>
		/// Gives every live root object not kept with DontDestroyOnLoad, whichever scene it came
		/// from; Unity gives only this scene's roots.
		/// </summary>
		public GameObject[] GetRootGameObjects() =>
			GameObject.All().Where(g => !g.m_Destroyed && !g.m_IsAsset && g.transform.parent == null && !g.m_DontDestroyOnLoad).ToArray();
		public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
		public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
		public bool Equals(Scene o) => m_Handle == o.m_Handle;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => m_Handle;
	}

	public static class SceneManager
	{
		internal static readonly List<Scene> s_Loaded = new List<Scene> { new Scene { m_Handle = 1, m_Name = "Start" } };
		static int s_NextHandle = 2;
		static Scene s_Active = s_Loaded[0];
		/// <summary>The scenes of the build, in order (their names give buildIndex); set by the Player.</summary>
		public static List<string> BuildScenes { get; } = new List<string>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static int sceneCount => s_Loaded.Count;
		public static int sceneCountInBuildSettings => BuildScenes.Count;
		internal static int BuildIndexOf(string name) => BuildScenes.IndexOf(name);
		public static Scene GetActiveScene() => s_Active;
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			var old = s_Active; s_Active = scene;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}
		public static Scene GetSceneAt(int index) => s_Loaded[index];
		public static Scene GetSceneByName(string name) => s_Loaded.FirstOrDefault(s => s.m_Name == name);
		public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < BuildScenes.Count ? GetSceneByName(BuildScenes[index]) : default;

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			// the engine loads the scene at the end of the frame
			EngineLoop.Post(() => DoLoad(sceneName, mode));
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			EngineLoop.Post(() => { DoLoad(sceneName, mode); op.SetDone(); });
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
		/// <summary>
		/// Only drops the scene from the list and raises sceneUnloaded; Unity also destroys the
		/// scene's objects.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			EngineLoop.Post(() =>
			{
				if (s_Loaded.Remove(scene)) sceneUnloaded?.Invoke(scene);
				op.SetDone();
			});
			return op;
		}
		public static bool UnloadScene(string sceneName) { UnloadSceneAsync(sceneName); return true; }

		/// <summary>
		/// An index outside the build list gives a made-up name that then loads like any other;
		/// Unity reports an error and loads nothing.
		/// </summary>
		static string NameOf(int index) => index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "Scene" + index;

		static void DoLoad(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in GameObject.All())
					if (!go.m_Destroyed && !go.m_IsAsset && go.transform.parent == null && !go.m_DontDestroyOnLoad)
						go.DestroyNow();
				foreach (var s in s_Loaded.ToList()) { s_Loaded.Remove(s); sceneUnloaded?.Invoke(s); }
			}
			var scene = new Scene { m_Handle = s_NextHandle++, m_Name = sceneName };
			s_Loaded.Add(scene);
			Time.s_LevelLoadTime = Time.time;
			if (mode == LoadSceneMode.Single) { var old = s_Active; s_Active = scene; activeSceneChanged?.Invoke(old, scene); }
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
