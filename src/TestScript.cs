/*
 * Flips a flag and logs when G is pressed; OnGUI shows one of two labels depending on that flag.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {
	private bool toggle = false;
	void Start () {

	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.G)) {
			toggle = !toggle;
			print("123124");
		}
	}

	void OnGUI () {
		if(!toggle)
			GUI.Label (new Rect (50, 100, 300, 100), "000000000000000");
		else
			GUI.Label (new Rect (50, 100, 300, 100), "111111111111111");
		
	}
}
