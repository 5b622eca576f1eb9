/*
 * Start launches a coroutine that only waits fifteen seconds and then ends.
 */
using UnityEngine;
using System.Collections;

public class GCLogin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(waitAndLoginGameCenter(15.0f));
	}
	IEnumerator waitAndLoginGameCenter(float sec)
	{
		yield return new WaitForSeconds(sec);
	}
	
}
