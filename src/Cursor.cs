/*
 * Moves a capsule trigger with the mouse over the stadium layer, and the arrow keys change a
 * score. ChangeScore clamps that score and scales the collider and the StadiumSection move speed
 * from it. On first reaching the winning score it also plays the win sound and turns on the
 * particles. Touching person objects sets their enthusiasm, and touching a ready Grump defeats it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cursor : MonoBehaviour {

	public LayerMask stadiumLayer;
	public int score;
	public int winningScore = 30;
	public int almostScore = 20;

	public GameObject cannon;

	public AudioClip sfxWon;
	public GameObject winParticles;


	protected float baseHeight = 2f;
	protected float extraHeight = 2f;

	protected float baseRadius = 1f;
	protected float extraRadius = 1f;

	protected float wonHeight = 6f;
	protected float wonRadius = 1f;
	protected bool won;

	private static Cursor _instance;

	public static Cursor Instance {
		get {
			if(_instance == null){
				_instance = FindObjectOfType<Cursor>();
			}
			return _instance;
		}
	}

	void Start() {
		// The win target scales with the Grump count: 10 Grumps give 30, and almostScore is then
		// (int)(30 * 0.8) = 24.
		winningScore = StadiumSection.GetGrumpCount() * 3;
		almostScore = (int)(winningScore * .8f);
	}

	protected IEnumerator IncreaseScore() {
		while(Jumbotron.Instance.time > 0){
			yield return new WaitForSeconds(1f);
		}
	}

	void Update() {

		Debug.Log("score is "+ score + " time is "+ Jumbotron.Instance.time);
		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			Grow();
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)) {
			Shrink();
		}
		if(Input.mousePresent) {
			Ray cursorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			// Only hits on stadiumLayer move the cursor, so pointing elsewhere leaves it where it
			// was.
			if(Physics.Raycast(cursorRay, out hit, Mathf.Infinity, stadiumLayer)) {
				transform.position = hit.point;
			}
		}

	}

	public void ChangeScore(int delta) {
		// Score stays within 0..winningScore, so Grow at the top only reapplies the same sizes.
		score = Mathf.Clamp(score + delta, 0, winningScore);

		// won lets the bonus height, radius and speed apply once; without it every call at the top
		// would stack them again.
		if(score == winningScore && !won) {
			won = true;
			baseHeight += wonHeight;
			baseRadius += wonRadius;
			StadiumSection.baseMoveSpeed += StadiumSection.winSpeed;

			AudioSource.PlayClipAtPoint(sfxWon, Camera.main.transform.position);
			winParticles.SetActive(true);

		}
		// Update based on score
		GetComponent<CapsuleCollider>().height = Mathf.Clamp(baseHeight + extraHeight * score/winningScore, 0f, Mathf.Infinity);
		// extraRadius * score is a float, so the division is not integer: score 15 of 30 gives
		// radius 1 + 1 * 15 / 30 = 1.5.
		GetComponent<CapsuleCollider>().radius = Mathf.Clamp(baseRadius + extraRadius * score/winningScore, 0f, Mathf.Infinity);
		StadiumSection.SetMoveSpeed(score, winningScore);
	}

	public void Grow() {
		ChangeScore(1);
	}

	public void Shrink() {
		ChangeScore(-1);
	}


	private void OnTriggerEnter(Collider obj) {
		if(obj.CompareTag("person")) {
		} else if(obj.CompareTag("grump")) {
			// A Grump that does not report GrumpReady passes through unchanged.
			if(obj.GetComponent<Grump>().GrumpReady()) {
				obj.GetComponent<Grump>().BeGrumpy();
				obj.GetComponent<Grump>().Defeat();
			}
		}

	}

	void OnTriggerStay(Collider obj){
		
		// Enthusiasm is the share of the radius left after the x distance: radius 1.5 at distance
		// 0.5 gives (1.5 - 0.5) / 1.5 ≈ 0.67, and anything past the radius gives 0.
		if(obj.CompareTag("person")) {
			// Update Person Enthusiasm
			obj.GetComponent<Person>().SetEnthusiasm( Mathf.Clamp01((GetComponent<CapsuleCollider>().radius - Mathf.Abs(transform.position.x - obj.transform.position.x))/GetComponent<CapsuleCollider>().radius ));
		} else if(obj.CompareTag("grump")) {
		}
	}

	void OnTriggerExit(Collider obj) {
		if(obj.CompareTag("person")) {
			obj.GetComponent<Person>().SetEnthusiasm(0f);
		}
	}
}
