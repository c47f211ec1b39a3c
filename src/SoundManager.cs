/*
 * Mutes and unmutes three mixer groups by setting the master mixer's volume parameters to -80 dB
 * or 0 dB, and treats exactly -80 as muted. Only the in-game group's state is saved under
 * "sound_ingame" and kept in the sound field. Start restores it, and observers receive it when
 * they register and on every toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	
	public AudioMixer master_mixer;
	
	public AudioMixerGroup music_mixer;
	public AudioMixerGroup ui_mixer;
	public AudioMixerGroup ingame_mixer;
	
	public AudioSource rotation;
	public AudioSource movement;
	public AudioSource destroy;
	public AudioSource merge;
	
	public AudioSource success;
	
	private List<SoundObserver> sound_observer;

	void Awake()
	{
		sound_observer = new List<SoundObserver>();
	}
		
	private bool sound = true;
	
	void Start()
	{
		// On first launch the key is missing, so it is written as true and the mixer keeps
		// whatever volume it already has.
		if (ES2.Exists("sound_ingame")) {
			sound = ES2.Load<bool>("sound_ingame");	
			
			if (!sound) {
				mute_mixer(ingame_mixer);
			} else {
				unmute_mixer(ingame_mixer);
			}
			
			notifyObservers(sound);
		} else {
			ES2.Save(true, "sound_ingame");
		}		
	}
	
	public void add_observer(SoundObserver obs)
	{
		sound_observer.Add(obs);
		obs.state_changed(sound);
	
	}
	
	public void notifyObservers(bool sound_enabled)
	{
		foreach (SoundObserver obs in sound_observer) {
			obs.state_changed(sound_enabled);
		}	
	}
		
	public void switch_mixer_muted(AudioMixerGroup mixer)
	{
		bool muted = is_muted(mixer);
		
		if (muted) {
			unmute_mixer(mixer);
		} else {
			mute_mixer(mixer);
		}
		
		// Sends the state from before the toggle, so a group that was muted is now audible and
		// observers get true. This runs for any of the three groups, not only the in-game one.
		notifyObservers(muted);
	}
	
	public bool is_muted(AudioMixerGroup mixer)
	{
		float vol = 0f;
		if (mixer == music_mixer) {
			master_mixer.GetFloat("musicVol", out vol);
		} else if (mixer == ui_mixer) {
			master_mixer.GetFloat("uiVol", out vol);
		} else if (mixer == ingame_mixer) {
			master_mixer.GetFloat("soundVol", out vol);
		}
				
		// A group matching none of the three leaves vol at 0 and reads as unmuted.
		if (vol == -80f) {
			return true;
		} 
			return false;
	}
	
	public void mute_mixer(AudioMixerGroup mixer)
	{
		if (mixer == music_mixer) {
			master_mixer.SetFloat("musicVol", -80f);
		} else if (mixer == ui_mixer) {
			master_mixer.SetFloat("uiVol", -80f);
		} else if (mixer == ingame_mixer) {
			master_mixer.SetFloat("soundVol", -80f);
			ES2.Save(false, "sound_ingame");
			sound = false;
		}
	}
	
	public void unmute_mixer(AudioMixerGroup mixer)
	{
		if (mixer == music_mixer) {
			master_mixer.SetFloat("musicVol", 0f);
		} else if (mixer == ui_mixer) {
			master_mixer.SetFloat("uiVol", 0f);
		} else if (mixer == ingame_mixer) {
			master_mixer.SetFloat("soundVol", 0f);
			ES2.Save(true, "sound_ingame");
			sound = true;
		}
	}	
}
