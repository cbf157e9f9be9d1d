using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the level's panels, sounds and main camera, and shows the tutorial, complete and fail screens.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;
	public static bool isRespawn;
	public GameObject HUDPanel;
	public GameObject tutorialPanel;
	public GameObject brakeTutorialControls;
	public GameObject completePanel;
	public GameObject failPanel;
	public GameObject mainCamera;
	public AudioSource CompleteSound;
	public AudioSource FireWorkSound;
	public Material tubeTransparent;
	public Transform completeCamPos;
	public bool isCompleted;
	public bool isFinished;
	public bool isTutorialInProgress;

	void Awake()
	{
		instance = this;
	}

	public void tutorialFunction(bool show)
	{
		tutorialPanel.SetActive(show);
	}

	public void EnableBrakeTutorialControls()
	{
		brakeTutorialControls.SetActive(true);
	}

	public void DisableBrakeTutorialControls()
	{
		brakeTutorialControls.SetActive(false);
	}

	public void levelComplete()
	{
		completePanel.SetActive(true);
	}

	public void levelFailed()
	{
		failPanel.SetActive(true);
	}

	public void CheckLevelFail()
	{
		// A level that is already finished is not failed by a late crash.
		if (!isFinished)
		{
			Invoke("levelFailed", 1f);
		}
	}

	public void WaitForSeondsssFail()
	{
		StartCoroutine("FailAfterWait");
	}

	IEnumerator FailAfterWait()
	{
		yield return new WaitForSeconds(3f);
		levelFailed();
	}
}
