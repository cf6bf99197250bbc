/*
 * Play emits a random Walking sound only while a level has started and not ended, or always when
 * Start found no LevelController.
 */
using MrAsghar2.GamePlay;
using Sky.Audio;
using UnityEngine;

public class PlayerWalkingSound : MonoBehaviour
{
	private bool levelControllerExists;

	private void Start()
	{
		if (Object.FindObjectOfType<LevelController>() != null)
		{
			levelControllerExists = true;
		}
	}

	public void Play()
	{
		if ((LevelController.gameStarted && !LevelController.gameIsEnd) || !levelControllerExists)
		{
			AudioContext2D.Instance.PlaySFX("Walking", AudioSelectType.Random, false);
		}
	}
}
