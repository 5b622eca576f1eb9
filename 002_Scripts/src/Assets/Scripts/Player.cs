/*
 * Exposes the first Player instance to wake as the static Player.Main.
 */
using UnityEngine;
using Assets.Scripts;

public class Player : MonoBehaviour
{
	public static Player Main;

	void Awake()
	{
		if (Main == null)
			Main = this;
	}
}
