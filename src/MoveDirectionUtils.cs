/// <summary>
/// Extension methods on MoveDirection. reverse returns the opposite direction. toVector2i returns a
/// unit step: Down adds 1 to the first component and Right adds 1 to the second. toString2 returns
/// the direction's name. Any value not listed falls back to Down, to Up's step (-1,0), or to "Up"
/// respectively.
/// </summary>
public static class MoveDirectionUtils {
	public static MoveDirection reverse(this MoveDirection dir)
	{
		switch (dir) {
		case MoveDirection.Down:
			return MoveDirection.Up;
		case MoveDirection.Left:
			return MoveDirection.Right;
		case MoveDirection.Right:
			return MoveDirection.Left;
		case MoveDirection.Up:
			return MoveDirection.Down;
		default:
			return MoveDirection.Down;
		}
	}
	
	public static Vector2i toVector2i(this MoveDirection dir) {
		switch (dir) {
			case MoveDirection.Down:
				return new Vector2i(1,0);
			case MoveDirection.Left:
				return new Vector2i(0,-1);
			case MoveDirection.Right:
				return new Vector2i(0,1);
			default:
				return new Vector2i(-1,0);
		}
	}
	
	public static string toString2(this MoveDirection dir) {
		switch (dir) {
			case MoveDirection.Down:
				return "Down";
			case MoveDirection.Left:
				return "Left";
			case MoveDirection.Right:
				return "Right";
			default:
				return "Up";
		}
	}
	
}
