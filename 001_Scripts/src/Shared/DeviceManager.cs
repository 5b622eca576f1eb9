/*
 * Controls screen orientation and reads accelerometer input. Awake chooses the allowed
 * autorotation from iOSRotate and loads a saved calibration. FixedUpdate follows the device
 * orientation within the landscape or portrait mode of SharedManager.Main2DCamera when UnityRotate
 * is set. On its first step it always runs one rotation check and raises
 * OnDeviceOrientationChanged. getAcceleration subtracts the calibration and remaps axes to the
 * current screen orientation. The calibration can be set, read and saved to PlayerPrefs.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {
	
	public delegate void HandleDeviceOrientationChanged();
	/// <summary>
	/// Raised each time this class sets Screen.orientation, and once more on the first fixed step.
	/// </summary>
	public event HandleDeviceOrientationChanged OnDeviceOrientationChanged; 
	
	public bool iOSRotate;
	public bool UnityRotate;
	
	public Camera2D mainCamera;
	public SimulateDevice Simulation;
	
	Vector3 calibrate;
	Vector3 acc = Vector3.zero;
	
	/// <summary>
	/// Set in Awake so that the first FixedUpdate does a one-time rotation and notification.
	/// </summary>
	private bool firstFrame;
	
	public bool iPadDevice
	{
		get {
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				return SystemInfo.deviceModel.Contains("iPad");
			else 
				if(Application.platform == RuntimePlatform.Android)
			{
				// Android has no model name to check, so the aspect ratio is used instead. For
				// example, 800x480 gives 1.667, which is nearer 1.5 than 4/3 and returns false;
				// 1024x768 gives 1.333 and returns true.
				float ratio = (float)AndroidDisplay.WidthPixels / (float)AndroidDisplay.HeightPixels;
				if( Mathf.Abs(ratio - 1.5f) < Mathf.Abs(ratio - (4.0f/3.0f )))
				{
					return false;
				}
				else 
				{
					return true;
				}
			}
			
			return false;
			
		}
	}
	
	void Awake()
	{
		if(iOSRotate)
		{
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}
		else
		{
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
		
		firstFrame = true;
		
		
		calibrate = Vector3.zero;
		// PlayerPrefs.GetFloat returns 0 for a missing key, so with no saved calibration the
		// offset is zero.
		calibrate.x = PlayerPrefs.GetFloat("CaL_X");
		calibrate.y = PlayerPrefs.GetFloat("CaL_Y");
		calibrate.z = PlayerPrefs.GetFloat("CaL_Z");
	}
	
	
	
	void FixedUpdate()
	{
		if(UnityRotate == true)
		{
			RotateUnityScreen();
		}
		
		if(firstFrame == true)
		{
			firstFrame = false;
			// This runs even when UnityRotate is false, so subscribers always get a startup call;
			// if the check also changes the orientation, the event fires twice in that step.
			RotateUnityScreen();
			
			if(OnDeviceOrientationChanged != null)
			{
				OnDeviceOrientationChanged();
			}
			
		}
		
	}
	
	
	void RotateUnityScreen()
	{
		
		// Only the two device orientations of the current mode are matched; any other reading,
		// such as face up, leaves the screen as it is.
		if(SharedManager.Main2DCamera.Landscape == true)
		{
			//landscape rotate!
			if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && 
			   Screen.orientation != ScreenOrientation.LandscapeLeft)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
			
			if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && 
			   Screen.orientation != ScreenOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeRight;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
		}
		else 
		{
			//portrait rotate!
			if(Input.deviceOrientation == DeviceOrientation.Portrait && 
			   Screen.orientation != ScreenOrientation.Portrait)
			{
				Screen.orientation = ScreenOrientation.Portrait;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
			if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown && 
			   Screen.orientation != ScreenOrientation.PortraitUpsideDown)
			{
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// Switches to the opposite orientation of the same mode; in landscape, any orientation other
	/// than LandscapeRight becomes LandscapeRight. The event is raised on every call.
	/// </summary>
	public void FlipScreen()
	{
		if(SharedManager.Main2DCamera.Landscape == true)
		{
			if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
			else
				{
				Screen.orientation = ScreenOrientation.LandscapeRight;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
		}
		else
			{
			if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				Screen.orientation = ScreenOrientation.Portrait;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
			else
				{
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
				if(OnDeviceOrientationChanged != null)
				{
					OnDeviceOrientationChanged();
				}
			}
		}
	}
	
	
	public Vector3 getAcceleration()
	{
		// The device path is taken on iOS or in any built player; only in the editor on other
		// platforms are the keyboard axes used.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor == false)
		{
			// Remaps the calibrated reading to screen axes. For example, in LandscapeLeft a
			// reading of (0.2, -0.5, z) becomes (0.5, 0.2, z). Portrait has no case, so its values
			// are used unchanged.
			acc = Input.acceleration - calibrate;
			switch(Screen.orientation)
			{
			case ScreenOrientation.LandscapeLeft:
				acc = new Vector3(-acc.y, acc.x, acc.z);
				break;
			case ScreenOrientation.LandscapeRight:
				acc = new Vector3(acc.y, -acc.x, acc.z);
				break;
			case ScreenOrientation.PortraitUpsideDown:
				acc = new Vector3(-acc.x, -acc.y, acc.z);
				break;
			}
		}
		else
			{
			// Input.GetAxis gives values from -1 to 1, which stand in for tilt when there is no
			// accelerometer.
			acc.y = Input.GetAxis("Vertical");
			acc.x = Input.GetAxis("Horizontal");
			acc.z = 0;
		}
		
		
		
		
		return acc;
	}
	
	
	
	
	public void Calibrate()
	{
		// Uses the current raw reading as zero, so holding the device in this pose makes
		// getAcceleration return about zero. It is kept only in memory until SaveCalibration.
		calibrate = Input.acceleration;
	}
	
	
	
	public void Calibrate(Vector3 manual)
	{
		calibrate = manual;
	}
	
	
	
	public Vector3 getCalibration()
	{
		return calibrate;
	}	
	
	
	
	/// <summary>
	/// Writes to the same keys that Awake reads, so the calibration is reused at the next launch.
	/// </summary>
	public void SaveCalibration()
	{
		PlayerPrefs.SetFloat("CaL_X", calibrate.x);
		PlayerPrefs.SetFloat("CaL_Y", calibrate.y);
		PlayerPrefs.SetFloat("CaL_Z", calibrate.z);
	}
	
	
	public static void XcodeBridgeOrientation()
	{
		switch (Screen.orientation) 
		{
		// AutoRotation is passed on as LandscapeLeft; any other orientation value makes no bridge
		// call.
		case ScreenOrientation.AutoRotation:
		case ScreenOrientation.LandscapeLeft:
			XcodeBridge.main.SetUIScreenOrientation(DeviceOrientation.LandscapeLeft);
			break;
		case ScreenOrientation.LandscapeRight:
			XcodeBridge.main.SetUIScreenOrientation(DeviceOrientation.LandscapeRight);
			break;
		case ScreenOrientation.Portrait:
			XcodeBridge.main.SetUIScreenOrientation(DeviceOrientation.Portrait);
			break;
		case ScreenOrientation.PortraitUpsideDown:
			XcodeBridge.main.SetUIScreenOrientation(DeviceOrientation.PortraitUpsideDown);
			break;
		}
	}
	
}
