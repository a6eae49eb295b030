/*
 * Start runs two endless coroutines side by side. One tweens the cannon to a random X between minX
 * and maxX every moveRate seconds. The other spawns a t-shirt every fireRate seconds and pushes it
 * along the normalized shootAngle with a random force between minForce and maxForce.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Cannon : MonoBehaviour 
{
	public GameObject tshirtPrefab;

    public float minX = -20.0f;
    public float maxX = 15.0f;

    public float minForce = 50.0f;
    public float maxForce = 100.0f;

    public Vector3 shootAngle = new Vector3(0.0f, 1.0f, 1.0f);

    public float fireRate = 1.0f;
    public float moveRate = 4.0f;

	void Start () 
	{
        StartCoroutine(Movement());
        StartCoroutine(Fire());
	}

    protected IEnumerator Movement()
    {
        while (true)
        {
            float targetPosition = Random.Range(minX, maxX);
            transform.DOMoveX(targetPosition, moveRate);

            // Waiting for the tween's own duration lets each move finish before the next target is
            // picked.
            yield return new WaitForSeconds(moveRate);
        }
    }

    public IEnumerator Fire()
    {        
        while (true)
        {
            GameObject tshirt = Instantiate(tshirtPrefab, transform.position, Quaternion.identity);
            // Stops the new shirt from colliding with the cannon it spawns inside.
            Physics.IgnoreCollision(tshirt.GetComponent<Collider>(), GetComponent<Collider>());
            tshirt.GetComponent<Rigidbody>().AddForce(shootAngle.normalized * Random.Range(minForce, maxForce));
            yield return new WaitForSeconds(fireRate);
        }
    }

    // Update is called once per frame
    void Update () 
	{
	}


}
