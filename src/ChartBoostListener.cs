/// <summary>
/// Callbacks for a reward video finishing and for its closing.
/// </summary>
public interface ChartBoostListener {
	void reward_video_finished();
	void reward_video_closed();
}
