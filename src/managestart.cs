/*
 * Saves a GUID under quizitidunique once, then loads main if quizitid is saved and register
 * otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class managestart : MonoBehaviour {

	void Start()
	{
		if (!PlayerPrefs.HasKey("quizitidunique"))
		{
			PlayerPrefs.SetString("quizitidunique", System.Guid.NewGuid().ToString());
		}
		if (PlayerPrefs.HasKey("quizitid"))
		{
			SceneManager.LoadScene("main");
		}
		else
		{
			SceneManager.LoadScene("register");
		}
	}
}
