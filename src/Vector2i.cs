/// <summary>
/// A grid position; compared by value, and null where there is none.
/// </summary>
public class Vector2i {

	public int x;
	public int y;

	public Vector2i(int x, int y){
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Vector2i a, Vector2i b){
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
			return ReferenceEquals(a, b);
		}
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b){
		return !(a == b);
	}

	public static Vector2i operator +(Vector2i a, Vector2i b){
		return new Vector2i(a.x + b.x, a.y + b.y);
	}

	public override bool Equals(object obj){
		return this == obj as Vector2i;
	}

	public override int GetHashCode(){
		return x * 31 + y;
	}
}
