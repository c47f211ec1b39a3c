/// <summary>
/// Column names: STATE and MOVES of user_data, MIN_MOVES_2 and MIN_MOVES_3 of resource_data.
/// </summary>
public enum dirs {
	STATE = 0,
	MOVES = 1,
	MIN_MOVES_2 = 0,
	MIN_MOVES_3 = 1
}
