/*
 * Drives the stadium screen. A countdown coroutine lowers time once a second and writes it to
 * every text. It loads lose_screen if time runs out before the Cursor score reaches its winning
 * score. Each frame it spins the mesh by StadiumSection.moveSpeed, picks a display state from the
 * score and the grump message timer, and sets that state's texture on every screen. A second
 * coroutine swaps each message between two texture variants every second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Jumbotron : MonoBehaviour {

	public Transform mesh;
	public float rotateFactor = 2f;
	public int time = 20;


	public DisplayState displayState;
	protected float grumpDisplayTime;
	public Texture texDoTheWave;
	public Texture texDoTheWave1;
	public Texture texDoTheWave2;
	public Texture texAvoidGrumps;
	public Texture texAlmostThere;
	public Texture texAlmostThere1;
	public Texture texAlmostThere2;
	public Texture texYouWin;
	public Texture texYouWin1;
	public Texture texYouWin2;

	public MeshRenderer[] screens;
	public TextMesh[] texts;


	private static Jumbotron _instance;

	public static Jumbotron Instance {
		get {
			if(_instance == null){
				_instance = FindObjectOfType<Jumbotron>();
			}
			return _instance;
		}
	}

	void Start() {
		StartCoroutine(Countdown());
		StartCoroutine(FlashTextures());
	}

	void Update() {
		mesh.Rotate(Vector3.back * StadiumSection.moveSpeed * rotateFactor, Space.World);

		// The texture comes from the state chosen in the previous frame, since the state is
		// updated further down.
		switch (displayState) {
			case DisplayState.YOU_WIN:
				SetScreenTexture(texYouWin);
				break;
			case DisplayState.DO_THE_WAVE:
				SetScreenTexture(texDoTheWave);
				break;
			case DisplayState.AVOID_GRUMPS:
				SetScreenTexture(texAvoidGrumps);
				break;
			case DisplayState.ALMOST_THERE:
				SetScreenTexture(texAlmostThere);
				break;
		}

		// The clamp stops the countdown at exactly 0, which the == 0 tests below rely on.
		if(grumpDisplayTime > 0) {
			grumpDisplayTime = Mathf.Clamp(grumpDisplayTime-Time.deltaTime, 0f, 10f);
		}

		// A win always takes priority. While grumpDisplayTime is above 0, the AVOID_GRUMPS state
		// set by DisplayGrumpMessage is kept.
		if (Cursor.Instance.score == Cursor.Instance.winningScore) {
			displayState = DisplayState.YOU_WIN;
		} else if ((Cursor.Instance.score >= Cursor.Instance.almostScore) && (grumpDisplayTime == 0)) {
			displayState = DisplayState.ALMOST_THERE;
		} else if (grumpDisplayTime == 0) {
			displayState = DisplayState.DO_THE_WAVE;
		}

	}

	protected void SetScreenTexture(Texture tex){
		for(var i=0; i< screens.Length; i++){
			screens[i].material.SetTexture("_MainTex", tex);
		}
	}

	public void DisplayGrumpMessage() {
		displayState = DisplayState.AVOID_GRUMPS;
		grumpDisplayTime = 1f;
	}

	protected IEnumerator Countdown() {
		// The loop stops early on a win, which freezes the clock and skips the lose check below.
		while(time > 0 && Cursor.Instance.score < Cursor.Instance.winningScore) {
			time--;

			for(var i=0; i< texts.Length; i++){

				// Single digits are padded: time 7 shows 0:07, and time 15 shows 0:15.
				if(time >= 10) {
					texts[i].text = "0:"+time;	
				} else {
					texts[i].text = "0:0"+time;
				}
				
			}
			yield return new WaitForSeconds(1f);
		}

		// Load Losing Scene
		if( Cursor.Instance.score < Cursor.Instance.winningScore) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("lose_screen");
		}

	}

	protected IEnumerator FlashTextures() {
		while(true){
			// Update reads these fields, so reassigning them makes the current screen alternate
			// between variants 1 and 2 each second.
			texDoTheWave = texDoTheWave1;
			texAlmostThere = texAlmostThere1;
			texYouWin = texYouWin1;
			yield return new WaitForSeconds(1f);
			texDoTheWave = texDoTheWave2;
			texAlmostThere = texAlmostThere2;
			texYouWin = texYouWin2;
			yield return new WaitForSeconds(1f);
		}
		
	}

}
