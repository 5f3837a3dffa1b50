/*
 * Loads the game scene asynchronously and writes the truncated load percentage each frame until it
 * is done, so a progress of 0.456 shows 45.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
	public Text loadingText;

	private void Awake()
	{
	}

	private System.Collections.IEnumerator Start()
	{
		AVAchievementManager instance = AVAchievementManager.Instance;
		AsyncOperation operation = SceneManager.LoadSceneAsync("GameScene");
		while (!operation.isDone)
		{
			loadingText.text = $"加载中 {(int)(operation.progress * 100f)}%";
			yield return new WaitForEndOfFrame();
		}
		PluginInterface.GameServices gameServices = PluginInterface.GameServicesInstance;
	}
}
