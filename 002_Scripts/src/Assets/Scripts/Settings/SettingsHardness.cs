/*
 * Difficulty tuning values reached through the static SettingsHardness.Main, which Awake assigns.
 * Each property returns the iPad field on iPad devices and the iPhone field otherwise. The
 * level-time fields start with the same defaults for both devices until the inspector changes
 * them.
 */
using UnityEngine;

public class SettingsHardness : MonoBehaviour
{
	public static SettingsHardness Main;
	void Awake()
	{
		Main = this;
	}

	#region Game

	public float GameMaxSpeed { get { return SharedManager.Device.iPadDevice ? iPadGameMaxSpeed : iPhoneGameMaxSpeed; } }
	public float iPhoneGameMaxSpeed;

	public float GameMinSpeed { get { return SharedManager.Device.iPadDevice ? iPadGameMinSpeed : iPhoneGameMinSpeed; } }
	public float iPhoneGameMinSpeed;

	public float iPadGameMaxSpeed;
	public float iPadGameMinSpeed;
	#endregion

	#region Level
	public float MaxBeforeTime { get { return SharedManager.Device.iPadDevice ? iPadMaxBeforeTime : iPhoneMaxBeforeTime; } }
	public float iPhoneMaxBeforeTime = 8f;

	public float MinBeforeTime { get { return SharedManager.Device.iPadDevice ? iPadMinBeforeTime : iPhoneMinBeforeTime; } }
	public float iPhoneMinBeforeTime = 3f;

	public float MaxKTime { get { return SharedManager.Device.iPadDevice ? iPadMaxKTime : iPhoneMaxKTime; } }
	public float iPhoneMaxKTime = 7f;

	public float MinKTime { get { return SharedManager.Device.iPadDevice ? iPadMinKTime : iPhoneMinKTime; } }
	public float iPhoneMinKTime = 3f;

	public float iPadMaxBeforeTime = 8f;
	public float iPadMinBeforeTime = 3f;
	public float iPadMaxKTime = 7f;
	public float iPadMinKTime = 3f;
	#endregion
}
