/*
 * Holds the current level number, set by Level.Load and logged by Checkpoint.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public static int CurrentLevel;
}
