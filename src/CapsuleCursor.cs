/*
 * Keeps this object on the stadium collider under the screen centre each frame. It sets the
 * enthusiasm of overlapping objects tagged person from their x distance, and resets it to zero
 * when they leave.
 */
using UnityEngine;

public class CapsuleCursor : MonoBehaviour {

	public Collider stadium;

	private static CapsuleCursor _instance;

	public static CapsuleCursor Instance {
		get {
			if(_instance == null){
				_instance = FindObjectOfType<CapsuleCursor>();
			}
			return _instance;
		}
	}

	protected float size = 2.5f;

	void Start() {
		
	}

	void Update() {
		Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width/2, Screen.height/2));
		RaycastHit hit;
		if(stadium.Raycast(ray, out hit, Mathf.Infinity)) {
			transform.position = hit.point;
		}
	}

	void OnTriggerStay(Collider obj){
		if(obj.CompareTag("person")) {
			// Update Person Enthusiasm
			float dist = Mathf.Abs(transform.position.x - obj.transform.position.x);
			// Lerp clamps its factor, so this is 2.5 minus the x distance held to 0..1: 1 unit
			// away gives 1, 2 gives 0.5, and 3 gives 0.
			obj.GetComponent<Person>().SetEnthusiasm( Mathf.Lerp(0f, 1f, size- dist));

		}
	}

	void OnTriggerExit(Collider obj) {
		if(obj.CompareTag("person")) {
			obj.GetComponent<Person>().SetEnthusiasm(0f);

		}
	}
}
