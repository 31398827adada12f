/*
 * Single persistent object that switches between the editor scene and a simulation scene, and a
 * second instance destroys itself in Awake. PlayScenario starts the coroutine only when parsing
 * succeeds. The coroutine runs on this object, which survives the scene change because of
 * DontDestroyOnLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LiquidSwarmApplication : MonoBehaviour
{
	public static LiquidSwarmApplication Instance { get; private set; }
	
	private void Awake()
	{
		if (Instance != null) {
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void StopScenario()
	{
		SceneManager.LoadScene("Editor");
	}
	
	public void PlayScenario(RawScenarioDefinition.ScenarioDefinition rawScenario)
	{
		ParsedScenarioDefinition.ScenarioDefinition parsedScenario = new ParsedScenarioDefinition.ScenarioDefinition();
		bool parsingSuccessful = parsedScenario.ParseRaw(rawScenario);
		
		if (!parsingSuccessful) {
			return;
		}
		
		StartCoroutine(StartSimulation(parsedScenario));
	}
	
	private IEnumerator StartSimulation(ParsedScenarioDefinition.ScenarioDefinition parsedScenario)
	{
		SceneManager.LoadScene(parsedScenario.scene);
		// LoadScene completes on the next frame, so the new scene's managers are used only after
		// this wait. Gizmos are set up before the simulation starts.
		yield return 0;
		
		GizmoManager.Instance.Initialize();
		
		SwarmManager.Instance.NewSimulation(parsedScenario);
	}
}
