/*
 * Keeps a static reference to itself, set in Awake and read through main, and offers recording and
 * playback calls; isPlaying and isRecording return false.
 */
using UnityEngine;

public class AudioRecorder : MonoBehaviour {
	
	
	private static AudioRecorder _refrence;
	
	public static AudioRecorder main
	{get{return _refrence;}}
	
	
	void Awake()
	{
		_refrence = this;
	}
	
	void Start () {
	
	}
	
	public void StartRecording(string filename)
	{
		
	}
	
	public void StopRecording()
	{
		
	}
	
	public bool isPlaying()
	{
		return false;
	}
	
	public bool isRecording()
	{
		return false;
	}
	
	
	public void Play(string filename)
	{
		
	}
	
	
}
