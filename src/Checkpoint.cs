/*
 * Keeps the last awoken checkpoint and logs completion of the current level.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public static Checkpoint inst;

	void Awake()
	{
		inst = this;
	}

	public void LevelCompleteFunnelInitilize()
	{
		Debug.Log("Funnel: level " + MainMenu.CurrentLevel + " complete");
	}
}
