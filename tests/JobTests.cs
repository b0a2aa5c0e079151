// The jobs of shared/JOBS.md and their rules, played through the host.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The tests share the static state of the host and the stub, and each Run restarts from Splash
/// without clearing PlayerPrefs, Time.time or kept objects.
/// </summary>
public class JobTests {
  /// <summary>
  /// Starts the host, applies the commands in order and returns only the last screen; the starting
  /// screen is returned only when no commands are given.
  /// </summary>
  static string Run(params string[] commands) => commands.Aggregate(Host.Start(), (screen, command) => Host.Do(command));
  /// <summary>
  /// Reads the controller's private card values by reflection; equal values mark the two cards of a
  /// pair, as GameRules checks.
  /// </summary>
  static int[] Board() => (int[])typeof(GameController).GetField("theGridCards", BindingFlags.NonPublic | BindingFlags.Instance)
    .GetValue(GameObject.Find("GameController").GetComponent<GameController>());

  [Fact] public void Splash() {
    Assert.Contains("Logo [ 0.5]", Run("wait 0.5"));
    Assert.Contains("Logo [ 1]", Host.Do("wait 0.5"));
    // wait 1.9 runs 31 frames, so the splash still shows at 2.9375 s and the menu follows within
    // the next two frames, by 3.0625 s.
    Assert.Contains("== Splash", Host.Do("wait 1.9"));
    Assert.Contains("== Start Game", Host.Do("wait 0.1"));
    Run("esc");
    Assert.True(Application.quitting);
  }

  [Fact] public void Menu() {
    // On the menu, numbers 1 to 4 are the level buttons, 5 is Info and 6 the music toggle.
    Assert.Contains("InfoPanel", Run("click 1", "click 5"));
    Assert.DoesNotContain("InfoPanel", Host.Do("click 5"));
    Assert.Contains("StartGame ♪ Level3", Host.Do("click 3"));
    // The menu is still shown 0.875 s after the level click, and a board of 10 card clones by
    // 1.125 s.
    Assert.Contains("== Start Game", Host.Do("wait 0.8"));
    Assert.Equal(10, Regex.Count(Host.Do("wait 0.2"), "Card"));
    Run("click 1", "esc");
    Assert.True(Application.quitting);
  }

  [Fact] public void GameLevel1() {
    Run("click 1", "click 1", "wait 1");
    var board = Board();
    Host.Do("click 1");
    Host.Do("click " + (Array.FindIndex(board, card => card != board[0]) + 1));
    // Faces are the cards' Image children at indent four; after a mismatch both are hidden again
    // within 1 s.
    Assert.DoesNotContain("    Image", Host.Do("wait 1"));
    var pairs = 0;
    // Grouping positions 1 to 6 by card value yields the three pairs; every matched card prints
    // alpha 0 on its Hintergrund image, two more per pair.
    foreach (var pair in Enumerable.Range(1, 6).GroupBy(i => board[i - 1])) {
      foreach (var i in pair) Host.Do("click " + i);
      Assert.Equal(2 * ++pairs, Regex.Count(Host.Do("wait 1"), "Hintergrund 0"));
    }
    Assert.Contains("8 Versuche\\nfür Spielstufe 1 benötigt.\"\nDuration \"Zeit: 4 Sekunden.", Host.Do("wait 0.5"));
  }

  [Fact] public void GameRules() {
    foreach (var (level, cards, columns) in new[] { (1, 6, 3), (2, 8, 4), (3, 10, 5), (4, 12, 4) }) {
      Run("click 1", "click " + level, "wait 1");
      var grid = GameObject.Find("Grid");
      Assert.Equal(columns, grid.GetComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount);
      Assert.Equal(cards, grid.transform.children.Count);
      Assert.All(Board(), card => Assert.Equal(2, Board().Count(other => other == card)));
    }
    Host.Do("click 1");
    Host.Do("click 1");
    Assert.DoesNotContain("Hintergrund 0", Host.Do("wait 1"));
    Host.Do("click 2");
    // Clicking card 1 twice matches nothing, and afterwards only the two newly clicked faces are
    // showing.
    Assert.Equal(2, Regex.Count(Host.Do("click 3"), "    Image"));
    Assert.Contains("== Start Game", Host.Do("esc"));
  }

  [Fact] public void Exit() {
    // In the game, 1 to 6 are the cards and 7 the Exit button; the help panel still shows 1.875 s
    // after the click but is gone by 2.125 s.
    Assert.Contains("ExitHelpPanel", Run("click 1", "click 1", "wait 1", "click 7", "wait 1.8"));
    Assert.DoesNotContain("ExitHelpPanel", Host.Do("wait 0.2"));
    Assert.Contains("== Play Game", Run("click 1", "click 1", "wait 1", "click 7", "wait 1", "click 7"));
    Assert.Contains("== Start Game", Host.Do("click 7"));
  }

  [Fact] public void Result() {
    // Stored before loading Game Over directly, so the result screen shows these values without a
    // level being played.
    PlayerPrefs.SetInt("Level", 2);
    PlayerPrefs.SetInt("Guesses", 9);
    PlayerPrefs.SetInt("Duration", 42);
    foreach (var back in new[] { "click 1", "esc" }) {
      Host.Start();
      SceneManager.LoadScene("Game Over");
      Assert.Contains("\"Super!\\nDu hast 9 Versuche\\nfür Spielstufe 2 benötigt.\"\nDuration \"Zeit: 42 Sekunden.\"", Host.Do("wait 0.1"));
      Assert.Contains("== Start Game", Host.Do(back));
    }
  }

  [Fact] public void Music() {
    Assert.Contains("MusicPlayer ♪ music", Run("click 1", "click 1", "wait 1"));
    Host.Do("esc");
    Assert.DoesNotContain("♪ music", Host.Do("click 6"));
    var screen = Run("click 1", "click 1", "wait 1", "esc");
    Assert.Contains("MusicToggle off", screen);
    // A fresh menu builds a new MusicPlayer, yet only one is printed, and the off state from the
    // earlier click 6 survives the restart.
    Assert.Single(Regex.Matches(screen, "MusicPlayer"));
    Assert.DoesNotContain("♪ music", screen);
    Assert.Contains("♪ music", Host.Do("click 6"));
  }
}
