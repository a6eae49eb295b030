/*
 * The object is set to fly straight up at tossForceMagnitude whenever it touches a person whose
 * enthusiasm is above zero. It destroys itself once it falls below y = -100.
 */
using UnityEngine;

public class Tossable : MonoBehaviour 
{
    public float tossForceMagnitude = 10.0f;
	
	protected void OnCollisionEnter(Collision c)
	{
        TryHitBall(c);
    }

    /// <summary>
    /// Checking during Stay as well as Enter lets an object that is resting on a person be tossed
    /// once that person becomes enthusiastic.
    /// </summary>
    protected void OnCollisionStay(Collision c)
    {
        TryHitBall(c);
    }

    protected void TryHitBall(Collision c)
    {
        if (c.collider.CompareTag("person"))
        {
            Person p = c.collider.GetComponent<Person>();
            if (p.GetEnthusiasm() > 0.0f)
            {
                GetComponent<Rigidbody>().velocity = Vector3.up * tossForceMagnitude;
            }
            else
            {
            }
        }
    }

	protected void Update () 
	{
        if (transform.position.y < -100.0f)
        {
            Destroy(gameObject);
        }
    }
}
