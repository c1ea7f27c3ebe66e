/*
 * Runs the built example as a separate process through Game, seeds its saved values when a test
 * needs them, sends text commands, and checks both the printed log lines and the keyed values of
 * the latest screen line. Output holds only what the launch or the latest Do printed, so each
 * Contains check covers the commands of that one call. Step makes the right move from next and
 * facing and WrongStep the wrong one. Relaunch reuses the same prefs file, so a later launch can
 * show what the earlier one saved.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One test a job of the game, played through the example's commands and screen lines.</summary>
public class JobTests
{
    [Fact]
    public void Launch_ShowsSavedHomeAndStartsServices()
    {
        // The 2.5 days put the launch just past one day unlock, which the badge reflects; a fresh
        // launch in DayUnlocks_CountFromTheFirstLaunch shows it off.
        using var game = new Game("best_score=12\nsound=0\n" + Game.LaunchedDaysAgo(2.5));

        Assert.Contains("FB: initialised", game.Output);
        Assert.Contains("FB: app activated", game.Output);
        Assert.Contains("audio: music", game.Output);
        // Multiline lets ^ and $ match at each line, so some printed line must consist of just the
        // number, such as 2.5 followed by more digits.
        Assert.Matches(new Regex(@"^2\.\d+$", RegexOptions.Multiline), game.Output); // days to the next unlock
        Assert.Equal(("on", "12", "off", "on", "on", "playing"),
            (game["home"], game["best"], game["sound"], game["music"], game["badge"], game["track"]));
    }

    [Fact]
    public void Start_FadesToGameplayThenBringsStairs()
    {
        using var game = new Game();

        game.Do("start");
        Assert.Contains("Answers: game_started", game.Output);
        Assert.Equal("off", game["home"]);

        // Waits are simulated seconds passed by command. Half a second shows the play screen with
        // an empty path, and 0.3 more brings eight stairs.
        game.Do("wait 0.5");
        Assert.Contains("audio: Restart", game.Output);
        Assert.Equal(("on", ""), (game["play"], game["next"]));

        game.Do("wait 0.3");
        Assert.Equal(8, game["next"].Length);
    }

    [Fact]
    public void Climb_ScoresRaisesBestAndRefillsPath()
    {
        using var game = new Game("best_score=2");
        // Opening the character list first lets the test check that a step hides it, along with
        // the tips and the shadow. With best 2, top shows 2 until the score passes it, and then
        // follows the score to 3.
        game.Do("chars", "start", "wait 1").Step();

        Assert.Contains("audio: WalkStep", game.Output);
        Assert.Equal(("1", "2", "0.58", "off", "off", "off"),
            (game["score"], game["top"], game["time"], game["chars"], game["tips"], game["shadow"]));

        game.Step(2);
        Assert.Equal(("3", "3"), (game["score"], game["top"]));

        game.Step(15);
        // Fifteen more steps use up the first path. Stripping the best marker before counting
        // shows it is refilled to eight stairs.
        Assert.Equal(8, game["next"].Replace("*", "").Length);
    }

    [Fact]
    public void Turn_FlipsFacingAndScores()
    {
        using var game = new Game();

        // Raw commands are used instead of Step, so this relies on the path opening with three
        // stairs the way the player faces and a fourth the other way, as the LLL*R prefix in the
        // best marker test also shows; turning onto it still scores, giving 4.
        game.Do("start", "wait 1", "climb", "climb", "climb", "turn");

        Assert.Equal(("4", "R"), (game["score"], game["facing"]));
    }

    [Fact]
    public void WrongStep_FallsThenShowsGameOver()
    {
        using var game = new Game();
        game.Do("start", "wait 1").Step(2).WrongStep();

        Assert.Contains("audio: WrongStep", game.Output);
        Assert.Contains("Answers: game_result_wrong_way score=0", game.Output);
        // The fall plays before the game-over screen, so right after the wrong step gameover is
        // still off and only the music pitch has changed.
        Assert.Equal(("0.90", "off"), (game["pitch"], game["gameover"]));

        game.Do("wait 1.5");
        Assert.Contains("audio: FailFall", game.Output);
        // After 2 points no revive is offered, unlike after 5 in the revive test. The record is on
        // because the default best is below 2.
        Assert.Equal(("on", "off", "on", "2"), (game["gameover"], game["revive"], game["record"], game["last"]));
    }

    [Fact]
    public void TimeOut_FallsThenShowsGameOver()
    {
        using var game = new Game();
        // One step and then no input for four seconds lets the timer drain to zero, and the fall
        // and game-over screen follow within that wait.
        game.Do("start", "wait 1").Step().Do("wait 4");

        Assert.Contains("Answers: game_result_timer score=0", game.Output);
        Assert.Equal(("0.00", "on", "1"), (game["time"], game["gameover"], game["last"]));
    }

    [Fact]
    public void Revive_OncePerRunWhileTheCountdownLasts()
    {
        using var game = new Game();
        game.Do("start", "wait 1").Step(5).WrongStep().Do("wait 1.5");
        Assert.Equal(("on", "off"), (game["revive"], game["gameover"]));

        game.Do("revive");
        Assert.Contains("Ad: rewarded video watched", game.Output);
        // Reviving clears the game-over screen and refills the timer, and the score continues from
        // 5, so the next step gives 6.
        Assert.Equal(("off", "off", "1.00"), (game["revive"], game["gameover"], game["time"]));
        game.Step();
        Assert.Equal("6", game["score"]);

        game.WrongStep().Do("wait 1.5");
        Assert.Equal(("off", "on"), (game["revive"], game["gameover"]));

        // A restart starts a new run, so the revive is offered again, and waiting 3 seconds
        // without using it lets the countdown lapse while game over stays on.
        game.Do("restart", "wait 0.5").Step(5).WrongStep().Do("wait 1.5");
        Assert.Equal("on", game["revive"]);
        game.Do("wait 3");
        Assert.Equal(("off", "on"), (game["revive"], game["gameover"]));
    }

    [Fact]
    public void Restart_BackHomeWithNewPathAndAdWhenDue()
    {
        using var game = new Game();
        game.Do("start", "wait 1").Step(2).WrongStep().Do("wait 1.5", "restart");

        Assert.Contains("Ad: interstitial shown", game.Output);
        Assert.Contains("audio: Restart", game.Output);
        Assert.Equal(("on", "off", "0", "2", "off"), (game["home"], game["play"], game["score"], game["best"], game["gameover"]));

        game.Do("wait 0.5").Step();
        Assert.Equal(("off", "on", "1"), (game["home"], game["play"], game["score"]));

        game.WrongStep().Do("wait 1.5", "restart");
        Assert.DoesNotContain("Ad: interstitial", game.Output);
    }

    [Fact]
    public void Settings_ToggleSoundAndMusicKeptAcrossLaunches()
    {
        // There is no using here, because Relaunch disposes this game by closing its input and
        // waiting for it to exit, then launches with null prefs so the saved file is not
        // rewritten.
        var game = new Game();
        game.Do("settings");
        Assert.Equal("open", game["settings"]);

        game.Do("sound", "music");
        // Neither toggle prints a click, even though sound starts on.
        Assert.DoesNotContain("audio: Click", game.Output);
        Assert.Equal(("off", "off", "stopped"), (game["sound"], game["music"], game["track"]));
        game.Do("settings");
        Assert.Equal("closed", game["settings"]);

        using var again = game.Relaunch();
        Assert.Equal(("off", "off", "stopped"), (again["sound"], again["music"], again["track"]));
        again.Do("settings", "music");
        Assert.Equal(("on", "playing"), (again["music"], again["track"]));
    }

    [Fact]
    public void Characters_ListPickAndKeepTheSelection()
    {
        var game = new Game(Game.LaunchedDaysAgo(2.5));
        game.Do("chars");
        Assert.Contains("char 0: Runner OWNED selected\n", game.Output);
        Assert.Contains("char 1: Hiker OWNED\n", game.Output);
        // At 2.5 days the third character is still locked, so selecting it is refused with a
        // message, while the owned Hiker can be selected and becomes the model.
        Assert.Contains("char 2: Climber DAY 6\n", game.Output);
        Assert.Contains("char 3: ?\n", game.Output);

        game.Do("select 2");
        Assert.Contains("not on screen", game.Output);
        game.Do("select 1");
        Assert.Contains("char 0: Runner OWNED\n", game.Output);
        Assert.Contains("char 1: Hiker OWNED selected\n", game.Output);
        Assert.Equal("Hiker", game["model"]);

        // Closing needs a 0.3 second wait before the list reports off.
        game.Do("close", "wait 0.3");
        Assert.Equal("off", game["chars"]);

        using var again = game.Relaunch();
        Assert.Equal("Hiker", again["model"]);
    }

    [Fact]
    public void DayUnlocks_CountFromTheFirstLaunch()
    {
        var game = new Game();
        game.Do("chars");
        Assert.Contains("char 1: Hiker DAY 3\n", game.Output);
        Assert.Equal("off", game["badge"]);
        // This game is disposed by hand so that its process exits before the second launch with a
        // separate prefs file.
        game.Dispose();

        using var later = new Game(Game.LaunchedDaysAgo(3.5));
        later.Do("chars");
        Assert.Contains("char 1: Hiker OWNED\n", later.Output);
        // The badge is off both on a fresh launch and at 3.5 days, when Hiker is already owned.
        Assert.Equal("off", later["badge"]);
    }

    [Fact]
    public void Reminders_ScheduledInBackgroundCancelledOnReturn()
    {
        using (var game = new Game())
        {
            game.Do("pause");
            Assert.Contains("notification 1 scheduled", game.Output);
            Assert.Contains("notification 2 scheduled", game.Output);
            // Which reminders a pause schedules depends on the first-launch age. Fresh, it
            // schedules 1 and 2 but not 3; at 1.5 days it schedules 3 but not 1.
            Assert.DoesNotContain("notification 3", game.Output);

            game.Do("resume");
            Assert.Contains("notification 1 cancelled", game.Output);
            Assert.Contains("notification 2 cancelled", game.Output);
        }

        using var unlockSoon = new Game(Game.LaunchedDaysAgo(1.5));
        unlockSoon.Do("pause");
        Assert.Contains("notification 3 scheduled", unlockSoon.Output);
        Assert.DoesNotContain("notification 1", unlockSoon.Output);
    }

    [Fact]
    public void MusicSpeed_RisesWithTheScore()
    {
        using var game = new Game();
        game.Do("start", "wait 1").Step(49);
        Assert.Equal("1.00", game["pitch"]);

        game.Step();
        // The pitch rises by 0.10 at each 50 points: 1.00 at 49, 1.10 at 50, 1.20 at 100.
        Assert.Equal("1.10", game["pitch"]);

        game.Step(50);
        Assert.Equal(("100", "1.20"), (game["score"], game["pitch"]));
    }

    [Fact]
    public void BestMarker_OnTheBestStairOfEveryPath()
    {
        using var game = new Game("best_score=3");
        game.Do("start", "wait 1");
        // With best 3 the marker sits after the third stair, and a restart's new path carries it
        // again exactly once.
        Assert.StartsWith("LLL*R", game["next"]);

        game.WrongStep().Do("wait 1.5", "restart", "wait 0.5");
        Assert.StartsWith("LLL*R", game["next"]);
        Assert.Single(game["next"], '*');
    }

    [Fact]
    public void BestScore_RaisedKeptAndShownAgainstTheLast()
    {
        var game = new Game("best_score=1");
        game.Do("start", "wait 1").Step(2).WrongStep().Do("wait 1.5");
        Assert.Equal(("on", "2"), (game["record"], game["last"]));

        using var again = game.Relaunch();
        Assert.Equal("2", again["best"]);
        again.Do("start", "wait 1").WrongStep().Do("wait 1.5");
        // Falling at once gives last 0, so there is no record, and the saved best of 2 survives
        // the run and the restart.
        Assert.Equal(("off", "0"), (again["record"], again["last"]));
        again.Do("restart");
        Assert.Equal("2", again["best"]);
    }

    [Fact]
    public void NestedScrolling_CrossAxisDragGoesToTheParent()
    {
        using var game = new Game();
        game.Do("chars", "drag 5 2");
        // A mostly sideways drag goes entirely to the page and leaves the grid unmoved, while a
        // straight vertical drag scrolls only the grid.
        Assert.Contains("scroll: grid=0,0 page=5,0", game.Output);

        game.Do("drag 0 5");
        Assert.Contains("scroll: grid=0,5 page=5,0", game.Output);
    }
}
