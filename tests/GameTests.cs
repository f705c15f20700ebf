/*
 * Drives the game through Host.Start and Host.Play, which take typed command lines such as touch,
 * drag, release, wait, click and key, and checks the scene text that Host.Play returns. Helpers
 * pull boats and piers out of that text with regular expressions. Until keeps waiting in
 * quarter-second steps for a given text. The constructor gives each test a fresh PlayerPrefs file,
 * random seed 1, an English system language and a captured error stream, so every test starts from
 * the same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Plays the host's scenes through its typed commands; the stand-in's state is static, so
/// these run one at a time, as one class does.</summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to the error stream; only the last test reads it.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // A new file name per test means the best score and the sound setting start absent, which
        // GetInt reads as 0.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        UnityEngine.Random.seed = 1;
        Environment.SetEnvironmentVariable("LANG", "en_GB.UTF-8");
        Console.SetError(log);
    }

    /// <summary>
    /// Aggregate runs every line in order but keeps only the last result, so the returned text is
    /// the state after the final command.
    /// </summary>
    static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Host.Play(line));

    static string InGame()
    {
        Host.Start();
        // A touch and release at 400 250 presses the start button, as the first test shows, so the
        // text returned is the first ActiveGame frame.
        return Play("touch 400 250", "release");
    }

    /// <summary>
    /// For example, "boat red at 812 -40" gives ("red", 812, -40); negative numbers are allowed
    /// because boats enter from beyond the edges.
    /// </summary>
    static (string colour, int x, int y)[] Boats(string s) => Regex.Matches(s, @"boat (\w+) at (-?\d+) (-?\d+)")
        .Select(m => (m.Groups[1].Value, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value))).ToArray();

    /// <summary>
    /// Returns "x y", ready to append to "drag "; if that pier is not in the text, the failed match
    /// gives an empty string.
    /// </summary>
    static string Pier(string s, string colour) => Regex.Match(s, "pier " + colour + @" at (\d+ \d+)").Groups[1].Value;

    /// <summary>
    /// Throws if no object carries the GameController tag.
    /// </summary>
    static ActiveGameController Controller() => GameObject.FindGameObjectsWithTag("GameController")[0].GetComponent<ActiveGameController>();

    /// <summary>Draws the first two boats' paths at each other and plays until they meet.</summary>
    static string Crash()
    {
        // At 5.5 seconds at least two boats are in; they are read again before the second drag
        // because they have moved since the first.
        var b = Boats(Play("wait 5.5"));
        var now = Boats(Play($"touch {b[0].x} {b[0].y}", $"drag {b[1].x} {b[1].y}", "release"));
        Play($"touch {now[1].x} {now[1].y}", $"drag {now[0].x} {now[0].y}", "release");
        // The game is over once the frame text reports time 0.
        return Until("time 0");
    }

    static string Until(string text, double seconds = 30)
    {
        string s = "";
        // For the default 30 seconds this is at most 120 steps. If the text never appears, the
        // last frame is still returned, so the caller's assert is what fails.
        for (double t = 0; t < seconds && !s.Contains(text); t += 0.25)
            s = Host.Play("wait 0.25");
        return s;
    }

    [Fact]
    public void StartButtonShowsItsLoadingSpriteThenLoadsTheGame()
    {
        Host.Start();
        Assert.Contains("sprite start \"loading\" shown", Play("touch 400 250"));
        Assert.StartsWith("ActiveGame time 1 score 0", Play("release"));
    }

    [Fact]
    public void GameStartsOnALandWithScoreZeroAndTheGameOverPanelHidden()
    {
        string s = InGame();
        Assert.Equal(3, Regex.Matches(s, "pier ").Count);
        Assert.DoesNotContain("panel", s);
        Assert.Contains("button replay \"replay\" hidden locked", s);
        Assert.Contains("button menu \"menu\" hidden locked", s);
        Assert.Contains("button sound \"sound on\" shown interactable", s);
    }

    [Fact]
    public void OnARussianSystemThePanelAndButtonsTakeTheirRussianSprites()
    {
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        string s = InGame();
        Assert.Contains("button replay \"replay ru\"", s);
        Assert.Contains("button menu \"menu ru\"", s);
        Controller().GameOver();
        Assert.Contains("panel \"panel ru\": Еще раз?", Play("wait 0.05"));
    }

    [Fact]
    public void WavesBringBoatsInFromTheEdgesAfterTheStartWait()
    {
        InGame();
        // Nothing has come in at 1.9 seconds; one boat is in by 2.05.
        Assert.Empty(Boats(Play("wait 1.9")));
        string s = Play("wait 0.15");
        var boat = Assert.Single(Boats(s));
        // This holds because the constructor fixes the seed at 1.
        Assert.True(boat.x > 800, "seed 1 brings the first boat in off the right edge");
        Assert.Contains("\nsound redBoat", s);
        s = Play("wait 3.1");
        Assert.Equal(3, Boats(s).Length);
        Assert.Equal("0.04", Regex.Match(s, @"ring (\S+)").Groups[1].Value);
        // The totals are 12.85 seconds with three boats, then 13.15 with a fourth, the next wave.
        Assert.Equal(3, Boats(Play("wait 7.7")).Length);
        Assert.Equal(4, Boats(Play("wait 0.3")).Length);
    }

    [Fact]
    public void ABoatWithNoPathComesInThenBouncesOffTheEdges()
    {
        InGame();
        // Takes twelve seconds of half-second samples of the first boat. Samples with no boat give
        // a default tuple whose colour is null, and these are dropped.
        var track = Enumerable.Range(0, 24).Select(_ => Boats(Play("wait 0.5")).FirstOrDefault()).Where(b => b.colour != null).ToList();
        Assert.True(track[0].x > 800);
        // The first two samples are skipped because the boat may still be outside the edges while
        // it comes in.
        Assert.All(track.Skip(2), b => Assert.True(b.x >= 0 && b.x <= 800 && b.y >= 0 && b.y <= 500));
        var dy = track.Zip(track.Skip(1), (a, b) => Math.Sign(b.y - a.y)).ToList();
        // Distinct keeps first-seen order, so the y steps must go up first and later down, with no
        // zero step.
        Assert.Equal(new[] { 1, -1 }, dy.Distinct());
    }

    [Fact]
    public void DraggingFromABoatDrawsItsPathFlashingItsPiersAndTheBoatFollowsIt()
    {
        InGame();
        var b = Boats(Play("wait 3.5"))[0];
        // While paused by the settings button, a drag draws no path; the second click resumes.
        Assert.Contains("path 0 line 0", Play("click settings", $"touch {b.x} {b.y}", "drag 400 100", "release", "click settings"));
        string s = Play($"touch {b.x} {b.y}", "drag 400 100");
        Match path = Regex.Match(s, @"boat red at \d+ \d+ path (\d+) line (\d+) to 400 100");
        Assert.Equal("10", path.Groups[1].Value);
        Assert.Equal("73", path.Groups[2].Value);
        // While the red boat's path is drawn, only the red pier flashes.
        Assert.Equal(new[] { "red" }, Regex.Matches(s, @"pier (\w+) at \d+ \d+ flashing").Select(m => m.Groups[1].Value));
        s = Play("release", "wait 2");
        Assert.DoesNotContain("flashing", s);
        Assert.Matches(@"boat red at 6\d\d 2\d\d path [5-8] ", s);
    }

    [Fact]
    public void ABoatLandsOnlyOnAPierOfItsOwnColourAndScores()
    {
        InGame();
        string s = Play("wait 3.5");
        var b = Boats(s)[0];
        // The path passes over the white pier before it ends on the red one.
        Play($"touch {b.x} {b.y}", "drag " + Pier(s, "white"), "drag " + Pier(s, "red"), "release");
        s = Until("score 1");
        Assert.Matches(@"boat red at 3\d\d \d+ path 0 line 0 ring \S+ landing", s);
        Assert.Contains("\nsound redPier", s);
        Assert.DoesNotContain("landing", Play("wait 2"));
    }

    [Fact]
    public void EveryFifthPointFromFiveAddsABoatPerWaveUpToTwenty()
    {
        InGame();
        ActiveGameController c = Controller();
        int[] counts = Enumerable.Range(1, 10).Select(_ => { c.AddScore(1); return c.boatsAtOnce; }).ToArray();
        // Scores 5 and 10 each add one boat: the count goes from 3 to 4, then to 5.
        Assert.Equal(new[] { 3, 3, 3, 3, 4, 4, 4, 4, 4, 5 }, counts);
        c.boatsAtOnce = 20;
        c.AddScore(5);
        // With the count already at 20, reaching score 15 leaves it at 20.
        Assert.Equal(20, c.boatsAtOnce);
        Assert.Contains("score 15", Play("wait 0.05"));
    }

    [Fact]
    public void TwoBoatsTouchingEndTheGameAndReplayStartsItAgain()
    {
        InGame();
        string s = Crash();
        Assert.Equal(2, Regex.Matches(s, " crashed").Count);
        Assert.Contains("panel \"panel\": Fly again?", s);
        Assert.Contains("\nsound GameController", s);
        Assert.Contains("button speed \"speed 1\" shown locked", s);
        Assert.Contains("button settings \"settings\" shown locked", s);
        Assert.Contains("button menu \"menu\" shown interactable", s);
        Assert.Contains("button replay \"replay\" shown interactable", s);
        Assert.StartsWith("ActiveGame time 1 score 0", Play("click replay"));
    }

    [Fact]
    public void GameOverTellsANewRecordOnlyWhenTheBestScoreIsBeaten()
    {
        InGame();
        Controller().AddScore(2);
        Controller().GameOver();
        // Score 2 beats the absent best of 0. The second game's 1 does not beat 2, so no record
        // line is shown, and 2 stays saved.
        Assert.Contains("panel \"panel\": New record: 2\nFly again?\n", Play("wait 0.05"));
        InGame();
        Controller().AddScore(1);
        Controller().GameOver();
        Assert.Contains("panel \"panel\": Fly again?\n", Play("wait 0.05"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void PauseResumesAtTheChosenSpeedAndTheSpeedButtonCycles()
    {
        InGame();
        Assert.Contains("button speed \"speed 1.5\"", Play("click speed"));
        string s = Play("click settings");
        Assert.StartsWith("ActiveGame time 0", s);
        Assert.Contains("button speed \"speed 1.5\" shown locked", s);
        Assert.Contains("button restart \"restart\" shown interactable", s);
        // While paused, clicking speed leaves time at 0, and the game later resumes at 1.5, not 2.
        Assert.StartsWith("ActiveGame time 0", Play("click speed"));
        s = Play("click settings");
        Assert.StartsWith("ActiveGame time 1.5", s);
        Assert.Contains("button restart \"restart\" hidden locked", s);
        // A touch and release at 764 468 pauses and resumes, just as the settings click does.
        Assert.StartsWith("ActiveGame time 0", Play("touch 764 468", "release"));
        Assert.StartsWith("ActiveGame time 1.5", Play("touch 764 468", "release"));
        Assert.Contains("button speed \"speed 2\"", Play("click speed"));
        // After 2, the speed cycles back to 1.
        Assert.StartsWith("ActiveGame time 1 ", Play("click speed"));
    }

    [Fact]
    public void TheSoundSettingIsToggledAndKeptAcrossRestartsAndRuns()
    {
        InGame();
        Assert.Contains("button sound \"sound off\"", Play("click sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("soundOn"));
        string s = Play("wait 2.1");
        Assert.Single(Boats(s));
        // Unlike the waves test, the boat's arrival plays no sound while sound is off.
        Assert.DoesNotContain("\nsound", s);
        Assert.Contains("button sound \"sound off\"", Play("key R"));
        // Host.Start keeps the setting, because the same prefs file is read again.
        Assert.Contains("button sound \"sound off\"", InGame());
        Assert.Contains("button sound \"sound on\"", Play("click sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
    }

    [Fact]
    public void RestartReloadsTheGameOnlyWhilePausedOrByTheRKey()
    {
        InGame();
        Controller().AddScore(2);
        // When not paused, neither the restart click nor a touch at 700 468 reloads, so the boat
        // is still there.
        Assert.Single(Boats(Play("wait 2.1", "click restart", "touch 700 468", "release")));
        string s = Play("key R");
        Assert.StartsWith("ActiveGame time 1 score 0", s);
        Assert.Empty(Boats(s));
        // While paused, both the restart click and that touch reload the game, leaving no boats.
        Assert.Empty(Boats(Play("wait 2.1", "click settings", "click restart")));
        Assert.Empty(Boats(Play("wait 2.1", "click settings", "touch 700 468", "release")));
    }

    [Fact]
    public void TheMenuButtonAndTheBackKeyGoToTheMenuSavingTheBestScore()
    {
        InGame();
        Crash();
        Assert.StartsWith("StartMenu", Play("click menu"));
        InGame();
        Controller().AddScore(3);
        Assert.StartsWith("StartMenu", Play("key Escape"));
        Assert.Equal(3, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void TheLandCatchesTouchesAndBorderLinesSeeTheBoatsComeIn()
    {
        InGame();
        Play("touch 400 250", "release", "wait 2.1");
        Assert.Contains("AreaTouchDown", log.ToString());
        Assert.Matches("(?m)^!$", log.ToString());
    }
}
