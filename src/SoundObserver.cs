/// <summary>
/// Interface whose implementers supply state_changed, which receives the sound-enabled flag.
/// </summary>
public interface SoundObserver {
	void state_changed(bool sound_enabled);
}
