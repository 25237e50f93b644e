/*
 * Runs the title screen. A new game deletes the stored save before loading, while resume keeps it.
 * Both paths show the loading screen for three seconds and then switch to the Main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartManager : MonoBehaviour
{
	public Button startButton;
	public Button resumeButton;
	public Button optionsButton;
	public GameObject loadingScreen;

	private void Awake()
	{
		
	}

	// Use this for initialization
	private void Start()
	{
		startButton.onClick.AddListener(NewGame);
		resumeButton.onClick.AddListener(ResumeGame);
	}

	public void NewGame()
	{
		SaveGameManager.DeleteData();
		StartCoroutine(LoadScene());
	}

	public void ResumeGame()
	{
		StartCoroutine(LoadScene());
	}

	IEnumerator LoadScene()
	{
		loadingScreen.SetActive(true);
		
		yield return new WaitForSeconds(3);
		
		SceneManager.LoadScene("Main");
	}
}
