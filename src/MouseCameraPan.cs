/*
 * When a mouse is present and the pointer is within 250 pixels of either screen edge, the camera
 * pans toward that edge. It moves faster the closer the pointer gets, up to 0.5 units per frame.
 */
using UnityEngine;

public class MouseCameraPan : MonoBehaviour 
{
    public float minBound;
    public float maxBound;
    protected float screenThreshold = 250.0f;
    protected float maxMoveSpeed = 0.5f;
    

    private void Update() 
	{
        if (Input.mousePresent)
        {
            if (Input.mousePosition.x < screenThreshold)
            {
                // At x = 50 the factor is (250 - 50) / 250 = 0.8, so the camera moves 0.4 to the
                // left.
                GetComponent<Camera>().transform.position += new Vector3(-Mathf.Lerp(0.0f, maxMoveSpeed, (screenThreshold - Input.mousePosition.x) / screenThreshold), 0.0f, 0.0f);                
            }
            else if (Input.mousePosition.x > Screen.width - screenThreshold)
            {
                GetComponent<Camera>().transform.position += new Vector3(Mathf.Lerp(0.0f, maxMoveSpeed, (Input.mousePosition.x - (Screen.width - screenThreshold)) / screenThreshold), 0.0f, 0.0f);           
            }
        }
	}
}
