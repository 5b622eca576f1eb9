/*
 * Removes the whole GameObject carrying this component once OnSceneLoad runs.
 */
using UnityEngine;

public class CameraDestroyer : MonoBehaviour 
{
	void OnSceneLoad()
	{
		Destroy(gameObject);
	}
	
}
