// Builds "LoadingScene": the LoadingScene component with its loading text; it loads GameScene.
using UnityEngine;
using UnityEngine.UI;

public static class LoadingSceneBuilder
{
	public static void Build()
	{
		GameObject go = new GameObject("LoadingScene");
		go.SetActive(false);
		LoadingScene loading = go.AddComponent<LoadingScene>();
		loading.loadingText = Ui.Text("LoadingText", go);
		go.SetActive(true);
	}
}
