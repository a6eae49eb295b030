/*
 * Loads the scene named nextSceneName on a left mouse click.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour 
{
    public string nextSceneName;
	private void Update()
	{
        if (Input.GetMouseButtonDown(0))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneName);
        }
	}
}
