/*
 * Moves this object's local position along x to 250, 0 or -250 when D, S or A is pressed that
 * frame.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.D))transform.localPosition = new Vector3(250,0,0);
		else if(Input.GetKeyDown(KeyCode.S))transform.localPosition = Vector3.zero;
		else if(Input.GetKeyDown(KeyCode.A))transform.localPosition = new Vector3(-250,0,0);
	}
}
