/*
 * Awake takes the scene service from the shared context; LoadTestScene then loads scene
 * testSceneNum alone.
 */
using MrAsghar2;
using OpenFramework;
using UnityEngine;

public class PlayTestMission : MonoService
{
	public int testSceneNum;

	private SceneManagerService sceneManager;

	private void Awake()
	{
		sceneManager = ((MrAsgharContext)MonoService.context).sceneManagerService;
	}

	public void LoadTestScene()
	{
		sceneManager.LoadSceneSingle(testSceneNum);
	}
}
