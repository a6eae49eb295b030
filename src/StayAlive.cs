/*
 * A second object tagged "music" destroys itself, so only one music object lasts across scene
 * loads.
 */
using UnityEngine;

public class StayAlive : MonoBehaviour 
{
	private void Start()
	{
        if (GameObject.FindGameObjectsWithTag("music").Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(transform.gameObject);
        }
	}
}
