/*
 * Each section fills its child spawn spots with grumps and people. It then scrolls left by the
 * static moveSpeed and jumps forward by the width of all sections once it passes x = -40, which
 * loops the sections without end. Every section shares that static speed, so SetMoveSpeed,
 * SpeedUp, SlowDown and the arrow keys change all sections at once. Each section's Start also
 * resets it to the base speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StadiumSection : MonoBehaviour 
{
    public static float baseMoveSpeed = 0.085f;
    public static float extraSpeed = 0.2f;
    public static float winSpeed = 0.05f;
	public static float moveSpeed;

    protected int width = 20;
    protected int sections = 3;
    protected int threshold = -40;

    public SpawnSpot[] spawnSpots;

    public Person personPrefab;
    public Grump grumpPrefab;

    protected static int grumpCount = 3;

    public static void SetMoveSpeed(int score, int winningScore)
    {
        // With a score of 5 out of 10 the speed is 0.085 + 0.2 * 5 / 10 = 0.185; the clamp stops
        // it from going negative.
        moveSpeed = Mathf.Clamp(baseMoveSpeed + extraSpeed * score/winningScore, 0.0f, float.PositiveInfinity);
    }

    public static void SpeedUp(float delta)
    {
        moveSpeed += delta;
    }
    public static void SlowDown(float delta)
    {
        moveSpeed -= delta;       
    }

    private void Start()
	{
		moveSpeed = baseMoveSpeed;
        spawnSpots = GetComponentsInChildren<SpawnSpot>();

        var tempSpawn = new List<SpawnSpot>(spawnSpots);
        // The random comparer returns -1 or 0, which mixes the spots loosely before the first
        // grumpCount spots receive grumps.
        tempSpawn.Sort(delegate (SpawnSpot ss1, SpawnSpot ss2) { return Random.Range(-1, 1); });
        for (int i = 0; i < tempSpawn.Count; i++)
        {
            if (i < grumpCount)
            {
                Grump grump = Instantiate(grumpPrefab, tempSpawn[i].transform.position, Quaternion.identity);
                grump.transform.parent = transform;
            }
            else
            {
                Person person = Instantiate(personPrefab, tempSpawn[i].transform.position, Quaternion.identity);
                person.transform.parent = transform;
            }
        }

    }

    public static int GetGrumpCount()
    {
        return grumpCount;
    }

    private void Update()
	{
        // Keys change the speed directly, with no clamp; each section adds its share of 0.025.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            moveSpeed += 0.025f / sections;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            moveSpeed -= 0.025f / sections;
        }

        transform.position -= new Vector3(moveSpeed, 0.0f, 0.0f);

        if (transform.position.x < threshold)
		{
			// Adding 20 * 3 = 60 moves a section that is just past -40 to just past 20.
			transform.position += new Vector3(width * sections, 0.0f, 0.0f);
		}
	}
}
