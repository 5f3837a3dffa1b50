// Stand-in for UnityEngine.SceneManagement: scenes are build functions registered with StandInEngine.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName) => StandInEngine.LoadSceneAsync(sceneName);
	}
}
