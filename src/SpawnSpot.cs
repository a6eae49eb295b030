/*
 * Empty marker; StadiumSection finds these among its children to place grumps and people.
 */
using UnityEngine;

public class SpawnSpot : MonoBehaviour 
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
