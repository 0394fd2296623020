/*
 * Closes the running player when Quitter is invoked; the Unity editor ignores Application.Quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour 
{
	public void Quitter () {
		Application.Quit();
	}
}
