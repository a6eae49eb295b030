/*
 * Scrolls the sprite left each frame at a quarter of the shared stadium speed, and once it is
 * off-screen moves it right by two sprite widths.
 */
using UnityEngine;

public class Background : MonoBehaviour 
{

	protected float moveFactor = 0.25f;

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.position -= new Vector3(StadiumSection.moveSpeed * moveFactor, 0.0f, 0.0f);

		if (transform.position.x < -GetComponent<SpriteRenderer>().bounds.size.x - 10.0f)
		{
			transform.position += new Vector3(GetComponent<SpriteRenderer>().bounds.size.x * 2, 0.0f, 0.0f);
		}
	}
}
