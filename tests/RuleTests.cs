/*
 * Runs the game's own model and utility classes inside the test process. The static constructor
 * points PlayerPrefs at a temporary file and installs a GameRoot with a four-character config, so
 * every test here shares that one prefs store and config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using net.nortaren.infinitestairs.config;
using net.nortaren.infinitestairs.models.level;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, through the game's own classes in this process.</summary>
public class RuleTests
{
    static RuleTests()
    {
        // The variable is set here, before any test body touches PlayerPrefs.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        // Unlock days are 0, 2 and 5, and the fourth character is a coin unlock, so no day count
        // makes it selectable.
        new GameObject("GameRoot").AddComponent<GameRoot>().CharacterConfig = new CharacterConfig
        {
            Characters = new List<CharacterData>
            {
                new CharacterData { UnlockDay = 0 },
                new CharacterData { UnlockDay = 2 },
                new CharacterData { UnlockDay = 5 },
                new CharacterData { UnlockDay = 0, UnlockType = UnlockType.Coin }
            }
        };
    }

    /// <summary>
    /// Example row: at 1.75 days only character 0 is selectable, and the next unlock is 2 − 1.75 =
    /// 0.25 days away. At 6 days no day unlock remains, so the value is only required to be at
    /// least 1.
    /// </summary>
    [Theory]
    [InlineData(0.0, "YNNN", 2.0, false)]
    [InlineData(1.75, "YNNN", 0.25, false)]
    [InlineData(2.5, "YYNN", 2.5, true)]
    [InlineData(3.5, "YYNN", 1.5, false)]
    [InlineData(6.0, "YYYN", null, false)]
    public void DayUnlocks_SelectableNextUnlockAndNewUnlock(double daysAgo, string selectable, double? closestUnlockDay, bool newUnlock)
    {
        // Each row overwrites first_launch before building the model, so the rows do not depend on
        // their order.
        PlayerPrefs.SetString("first_launch", DateTime.Now.AddDays(-daysAgo).Ticks.ToString());
        var model = new GameModel();

        for (int i = 0; i < selectable.Length; i++) Assert.Equal(selectable[i] == 'Y', model.IsSelectableChar(i));
        if (closestUnlockDay == null) Assert.True(model.GetClosestUnlockDay() >= 1);
        else Assert.Equal(closestUnlockDay.Value, model.GetClosestUnlockDay(), 0.01);
        Assert.Equal(newUnlock, model.NewUnlockAvailable);
    }

    [Fact]
    public void IsActionAvailable_ByTimeSinceTheSavedOne()
    {
        Assert.True(GameUtils.IsActionAvailable("fresh", 1000, false));
        Assert.True(GameUtils.IsActionAvailable("fresh", 1000, true));
        Assert.False(GameUtils.IsActionAvailable("fresh", 1000, true));

        PlayerPrefs.SetString("old", DateTime.Now.AddSeconds(-30).Ticks.ToString());
        // The value saved 30 seconds ago is within 60 seconds, so the call returns false and saves
        // nothing, which is why the 20-second calls still succeed. The true flag saves now, so the
        // last call fails.
        Assert.False(GameUtils.IsActionAvailable("old", 60, true));
        Assert.True(GameUtils.IsActionAvailable("old", 20, false));
        Assert.True(GameUtils.IsActionAvailable("old", 20, true));
        Assert.False(GameUtils.IsActionAvailable("old", 20, false));
    }
}
