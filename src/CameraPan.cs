/*
 * Pans the main camera sideways each frame by the horizontal input axis times 0.25.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour 
{

	protected float moveSpeed = 0.25f;

	private void Update()
	{
		Camera.main.transform.position += new Vector3(Input.GetAxis("Horizontal") * moveSpeed, 0.0f, 0.0f);
	}

}
