/// <summary>
/// The two kinds of block and goal, shown as N/n and R/r.
/// </summary>
public enum BlockState {
	Normal,
	Reverse
}
