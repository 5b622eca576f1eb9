/*
 * Plays sound effects and looping music through one AudioSource per clip, each added to this
 * GameObject in Awake so that clip and source indices match. Master volume and mute drive
 * AudioListener.volume, while the SFX and music volumes are written onto each source. Timed music
 * fades are queued as FadeMusic entries, and Update advances them by raising or lowering a
 * source's volume and stopping it when a fade-out ends. Volume and mute are loaded from
 * PlayerPrefs in Awake and written back by SaveSoundSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress of one fade. time is seconds elapsed, flow is time / duration (capped at 1 in Update),
/// and isPlay chooses fade-in over fade-out.
/// </summary>
public class FadeMusic {
	public bool isPlay;
	public int MusicIndex;
	public float time;
	public float duration;
	public float flow;
	
	public static FadeMusic CreateFadeMusic(bool play, int musicIndex) {
		// Reads defaultFadeDuration and musics through SharedManager.SoundManager, so that
		// instance must exist before a fade is created.
		return Create(play, musicIndex, SharedManager.SoundManager.defaultFadeDuration);
	}
	public static FadeMusic CreateFadeMusic(bool play, int musicIndex, float duration) {
		return Create(play, musicIndex, duration);
	}
	
	private static FadeMusic Create(bool play, int musicIndex, float duration) {
		FadeMusic fm = new FadeMusic();
		fm.isPlay = play;
		fm.MusicIndex = musicIndex;
		fm.duration = duration;
		fm.time = fm.flow = 0;
		
		// A fade-in starts its source silent so Update can ramp it up from 0. A fade-out leaves
		// the source playing until the fade completes.
		if (play) {
			SharedManager.SoundManager.musics[musicIndex].volume = 0;
			SharedManager.SoundManager.musics[musicIndex].Play();
		}
		
		return fm;
	}
}

public class SoundManager : MonoBehaviour {
	public string fileName;
	public AudioClip[] SFXSounds;
	public AudioClip[] MusicSounds;
	
	public AudioSource[] sfxsource;
	public AudioSource[] musics;
	
	List<FadeMusic> fademusics = new List<FadeMusic>();
	
	private bool _mute;
	private float _sfx = 1, _music = 1, _master = 1;
	
	public float defaultFadeDuration;
	
	[ContextMenu("Find File")]
	private void FindFile() {
		// Lowercases the field itself, then compares case-insensitively. The logged index is the
		// one to pass to the SFX or music methods.
		fileName = fileName.ToLower();
		
		for (int i = 0; i < SFXSounds.Length; i++){
			if (SFXSounds[i].name.ToLower() == fileName){
				Debug.Log("Found in sound effects. Index = "+i);
				return;
			}
		}
		
		for (int i = 0; i < MusicSounds.Length; i++){
			if (MusicSounds[i].name.ToLower() == fileName){
				Debug.Log("Found in musics. Index = "+i);
				return;
			}
		}
		
		Debug.Log(string.Format("'{0}' file not found.", fileName));
	}
	
	#region Properties
	public float MasterVolume {
		get { return _master; }
		set {
			_master = value;
			_updateMasterVolume();
		}
	}
	public float SFXVolume {
		get { return _sfx; }
		set { 
			_sfx = value;
			_updateSFXVolume();
		}
	}
	public float MusicVolume {
		get { return _music; }
		set { 
			_music = value;
			_updateMusicVolume();
		}
	}
	public bool Mute {
		get { return _mute; }
		set {
			_mute = value;
			_updateMute();
		}
	}
	#endregion
	
	#region Method Callers
	
	public void PlaySFXSound(int index) {
		PlaySFXSound(index, false);
	}
	
	public void PlaySFXSound(int index, bool loop) {
		// Loop is set on every play, so a later non-looping play clears a loop set earlier.
		// StopLoopSounds relies on this flag.
		sfxsource[index].loop = loop;
		sfxsource[index].Play();
	}
	
	public void PlaySFXOneShot(int index) {
		// Plays clip index on source index without replacing that source's clip, so repeated calls
		// can overlap.
		sfxsource[index].PlayOneShot(SFXSounds[index]);
	}
	
	public void StopSFXSound(int index) {
		sfxsource[index].Stop();
	}
	
	public void StopSFXSounds() {
		for (int i = 0; i < sfxsource.Length; i++) {
			sfxsource[i].Stop();
		}
	}
	
	public void StopLoopSounds() {
		for (int i = 0; i < sfxsource.Length; i++) {
			if (sfxsource[i].loop)
				sfxsource[i].Stop();
		}
	}
	
	public void PlayMusic(int index) {
		if (!musics[index].isPlaying)
			musics[index].Play();
	}
	
	public void FadePlayMusic(int index) {
		FadePlayMusic(index, defaultFadeDuration);
	}
	
	public void FadePlayMusic(int index, float duration) {
		// Returns if the track is playing and not fading out. A track already fading in counts as
		// playing, because its fade called Play.
		if (IsMusicPlaying(index))
			return;
		
		// A pending fade-out on this index is dropped so it cannot stop the track after this
		// fade-in. The break right after Remove stops the foreach from moving on over the changed
		// list, which would throw.
		foreach (FadeMusic fm in fademusics) {
			if (fm.MusicIndex == index && !fm.isPlay) {
				fademusics.Remove(fm);
				break;
			}
		}
			
		fademusics.Add(FadeMusic.CreateFadeMusic(true, index, duration));
	}
	
	public void StopMusic(int index) {
		musics[index].Stop();
	}
	
	public void FadeStopMusic(int index) {
		FadeStopMusic(index, defaultFadeDuration);
	}
	
	public void FadeStopMusic(int index, float duration) {
		// Any fade on this index, in or out, is replaced, so the last request wins. The fade-out
		// starts from MusicVolume, not from the source's current volume.
		foreach (FadeMusic fm in fademusics) {
			if (fm.MusicIndex == index) {
				fademusics.Remove(fm);
				break;
			}
		}
			
		fademusics.Add(FadeMusic.CreateFadeMusic(false, index, duration));
	}
	
	public void StopMusics() {
		for (int i = 0; i < musics.Length; i++) {
			musics[i].Stop();
		}
	}
	
	public void SetPitch(int index, float value) {
		sfxsource[index].pitch = value;
	}
	
	public void SetVolume(int index, float value) {
		sfxsource[index].volume = value;
	}
	
	#endregion

	#region Save/Load
	
	public void SaveSoundSettings() {
		// These keys must match those read in Awake.
		PlayerPrefs.SetFloat("MasterVolume", _master);
		PlayerPrefs.SetFloat("SFXVolume", _sfx);
		PlayerPrefs.SetFloat("MusicVolume", _music);
		PlayerPrefs.SetInt("Mute", _mute ? 1 : 0);
		Debug.Log("Sound setting saved");
	}
	
	#endregion

	#region Mono Functions

	void Awake() {
		// The sources must exist before the property setters below run, since those setters loop
		// over sfxsource and musics.
		sfxsource = new AudioSource[SFXSounds.Length];

		for (int i = 0; i < sfxsource.Length; i++) {
			sfxsource[i] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			sfxsource[i].playOnAwake = false;
			sfxsource[i].clip = SFXSounds[i];
		}

		musics = new AudioSource[MusicSounds.Length];

		for (int i = 0; i < musics.Length; i++) {
			musics[i] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			musics[i].playOnAwake = false;
			musics[i].clip = MusicSounds[i];
			musics[i].loop = true;
		}
		
		// When nothing has been saved, master, SFX and music default to 1 and mute is off. Each
		// setter applies its value at once.
		MasterVolume = PlayerPrefs.GetFloat("MasterVolume", 1);
		SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1);
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1);
		Mute = PlayerPrefs.GetInt("Mute", 0) == 1;

		_updateMasterVolume();
		_updateSFXVolume();
	}
	
	private void _updateMute() {
		// Mute overrides master: while muted the listener is silent, and unmuting restores it to
		// the master volume.
		if (_mute)
			AudioListener.volume = 0;
		else
			AudioListener.volume = _master;
	}
	
	private void _updateMusicVolume() {
		for (int i = 0; i < musics.Length; i++) {
			musics[i].volume = _music;
		}
	}
	
	private void _updateSFXVolume() {
		for (int i = 0; i < sfxsource.Length; i++) {
			sfxsource[i].volume = _sfx;
		}
	}
	
	private void _updateMasterVolume() {
		_updateMute();
	}
	
	void Update() {
		int i = 0;
		// i only advances when the entry stays, because after a Remove the next entry shifts into
		// slot i. Example: duration 2 with 0.5 s elapsed gives flow 0.25; with MusicVolume 0.8, a
		// fade-in sets volume 0.2 and a fade-out 0.6. A duration of 0 gives an infinite flow, so
		// the fade finishes in its first frame.
		while (i < fademusics.Count) {
			FadeMusic fm = fademusics[i];
			
			fm.time += Time.deltaTime;
			fm.flow = fm.time / fm.duration;
			
			if (fm.flow >= 1) {
				fm.flow = 1;
				
				// Only a finished fade-out stops the source. A finished fade-in keeps playing.
				if (!fm.isPlay)
					musics[fm.MusicIndex].Stop();
					
				fademusics.Remove(fm);
			} else {
				fademusics[i] = fm;
				i++;
			}
			
			// This also runs for a finished entry with flow 1, so a fade-in ends at MusicVolume
			// and a fade-out at 0.
			if (fm.isPlay)
				musics[fm.MusicIndex].volume = fm.flow * MusicVolume;
			else
				musics[fm.MusicIndex].volume = (1f - fm.flow) * MusicVolume;
		}
	}
	
	/// <summary>
	/// 	Determines whether this music is playing at index the specified index.
	/// 	P.S. Returns FALSE if a fade-stop music is playing with the specified index
	/// </summary>
	/// <returns><c>true</c> if this music is playing at index the specified index; otherwise, <c>false</c>.</returns>
	public bool IsMusicPlaying(int index) {
		// A track that is fading in counts as playing here, since its fade already started the
		// source.
		bool playing = musics[index].isPlaying;
		
		bool fadingOut = false;
		
		foreach (FadeMusic fm in fademusics) {
			if (fm.MusicIndex == index && !fm.isPlay) {
				fadingOut = true;
				break;
			}
		}
		
		return playing && !fadingOut;
	}

	#endregion
}
