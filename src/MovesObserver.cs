/// <summary>
/// Interface whose implementers supply one parameterless callback, all_moves_done.
/// </summary>
public interface MovesObserver {
	void all_moves_done();
}
