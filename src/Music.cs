/*
 * A singleton prefab wrapper around this GameObject's AudioSource; play does nothing while a clip
 * is already playing.
 */
using UnityEngine;

[Prefab]
public class Music : Singleton<Music> {
	private AudioSource source;
	
	void Awake()
	{
		source = GetComponent<AudioSource>();
	}
	
	public void play()
	{
		if (!source.isPlaying) {
			source.Stop();
			source.Play();
		}
	}
	
	public void stop()
	{
		source.Stop();
	}
}
