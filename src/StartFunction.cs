/*
 * Loads the scene named by Scenename, "Gameplay" by default, when TheScene runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartFunction : MonoBehaviour 
{
	public string Scenename = "Gameplay";
	
	public void TheScene () {
		SceneManager.LoadScene(Scenename);
	}
}
