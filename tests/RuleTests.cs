using System.Linq;
using Xunit;

/// <summary>The rules the jobs rest on: the board's phases, stars, unlocking and saving.</summary>
public class RuleTests : GameTest
{
    public RuleTests()
    {
        ToLevelSelection();
    }

    /// <summary>A row of the last board on the screen.</summary>
    static string Row(string screen, int row) => screen.Substring(screen.LastIndexOf("board:")).Split('\n')[1 + row];

    [Fact]
    public void Edges_and_holes_stop_blocks_and_reverse_blocks_go_against_the_swipe()
    {
        LoadLevel(5);
        Do("swipe down");
        Assert.Equal("  N1    .     D     ", Row(screen, 0));
        Assert.Equal("  N1    .     n1    ", Row(screen, 2));
        LoadLevel(1);
        Do("swipe down");
        Assert.Equal("  N1    .     R1    ", Row(screen, 1));
    }

    [Fact]
    public void A_turner_flips_a_block_once_a_swipe()
    {
        LoadLevel(3);
        Assert.Contains("sound: rotation", Do("swipe right"));
        Assert.Equal("  .     TR1   .     ", Row(screen, 0));
        Do("swipe up");
        Assert.Equal("  .     R1    .     ", Row(screen, 1));
    }

    [Fact]
    public void A_chain_of_pushers_pushes_a_block_on()
    {
        LoadLevel(4);
        Do("swipe right");
        Assert.Equal("  .     >     >     N1    ", Row(screen, 0));
        Assert.Contains("menu: GameOverMenu", Do("swipe down"));
    }

    [Fact]
    public void A_destroyer_removes_a_block_and_the_rest_can_win()
    {
        LoadLevel(5);
        Do("swipe right", "swipe right");
        Assert.Contains("sound: destroy", screen);
        Assert.Equal("  .     .     D     ", Row(screen, 0));
        Assert.Contains("menu: GameOverMenu", screen);
    }

    [Fact]
    public void Same_state_blocks_on_a_cell_merge_and_their_count_must_match_the_goal()
    {
        LoadLevel(2);
        Do("swipe left");
        Assert.Equal("  N1    N1    .     ", Row(screen, 0));
        Assert.Contains("sound: merge", Do("swipe left"));
        Assert.Equal("  N2    .     .     ", Row(screen, 0));
        Assert.Contains("menu: GameOverMenu", Do("swipe down", "swipe down", "swipe right"));
    }

    [Fact]
    public void The_win_needs_one_block_per_goal_of_the_goal_s_state()
    {
        LoadLevel(5);
        Do("swipe right", "swipe down", "swipe right");
        Assert.Equal("  .     .     n1N1  ", Row(screen, 2));
        Assert.Contains("menu: InGameMenu", screen);
        LoadLevel(3);
        Do("swipe down", "swipe down", "swipe right", "swipe right");
        Assert.Equal("  .     .     r1N1  ", Row(screen, 2));
        Assert.Contains("menu: InGameMenu", screen);
    }

    [Fact]
    public void Stars_follow_the_thresholds_and_zero_moves_give_none()
    {
        Assert.Equal(new[] { 0, 3, 3, 2, 2, 1 }, new[] { 0, 1, 4, 5, 6, 7 }.Select(moves => Saver.stars_for_moves_at_level(0, moves)));
    }

    [Fact]
    public void Unlocking_a_page_never_downgrades_a_level()
    {
        Saver.set_level_playable(7);
        Saver.set_level_unlockable(8);
        Saver.unlock_levels(6, 11);
        Assert.Equal(new[] { LevelState.NOT_PLAYABLE, LevelState.PLAYABLE, LevelState.NOT_PLAYABLE, LevelState.NOT_PLAYABLE },
            new[] { 6, 7, 8, 12 - 1 }.Select(Saver.state_at_level));
        Assert.Equal(LevelState.LOCKED, Saver.state_at_level(12));
    }

    [Fact]
    public void The_last_playable_level_is_the_last_of_the_unbroken_run()
    {
        Assert.Equal(0, Saver.last_playable_level());
        Saver.set_level_playable(1);
        Saver.set_level_playable(3);
        Assert.Equal(1, Saver.last_playable_level());
        Saver.unlock_all_leves();
        Enumerable.Range(0, 42).ToList().ForEach(Saver.make_level_playable);
        Assert.Equal(41, Saver.last_playable_level());
    }

    [Fact]
    public void Finishing_a_page_the_first_time_opens_the_next_and_goes_on_directly_after()
    {
        LoadLevel(5);
        Solve();
        Do("wait 3", "press Next", "wait 2");
        Assert.Contains("page 2 of 8: open; levels 7 8(greyed)", screen);
        Assert.Contains("scene: 6", Do("press Level7"));
        LoadLevel(5);
        Solve();
        Assert.Contains("scene: 6", Do("wait 3", "press Next"));
        LoadLevel(11);
        Solve();
        Do("wait 3", "press Next", "wait 2");
        Assert.Contains("page 3 of 8: open; levels 13 14(greyed)", screen);
    }

    [Fact]
    public void After_the_last_level_the_end_page_shows()
    {
        LoadLevel(41);
        Solve();
        Do("wait 3", "press Next", "wait 2");
        Assert.Contains("page 8 of 8: end page", screen);
        Assert.Contains("Finished: You have finished every level!", screen);
        Assert.DoesNotContain("LevelsText", screen);
    }

    [Fact]
    public void Star_thresholds_of_another_level_count_are_resized_and_kept()
    {
        ES2.Save2DArray(new int[2, 2] { { 9, 8 }, { 7, 6 } }, UnityEngine.Application.dataPath + "/Resources/resource_data.bytes");
        Launch();
        Do("press Play");
        var saved = ES2.Load2DArray<int>("resource_data.bytes?savelocation=resources");
        Assert.Equal(42, saved.GetLength(0));
        Assert.Equal(new[] { 9, 8, 7, 6, 0 }, new[] { saved[0, 0], saved[0, 1], saved[1, 0], saved[1, 1], saved[2, 0] });
    }
}
