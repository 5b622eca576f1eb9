using UnityEngine;
using Assets.Scripts;

/// <summary>
/// Empty component with no behaviour of its own.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
