/// <summary>
/// 0 is the state of a level never reached: a locked page, and a page reached for the first time.
/// </summary>
public enum LevelState {
	LOCKED = 0,
	Unknown = LOCKED,
	UNLOCKABLE,
	NOT_PLAYABLE,
	PLAYABLE
}
