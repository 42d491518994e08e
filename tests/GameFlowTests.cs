/*
 * Each test plays a fresh game from the title through short input scripts and checks the order and
 * timing of the printed lines for scene loads, countdown beeps and texts, the match timer, the
 * result panels and the return to the title. Some tests also read global state directly:
 * Time.timeScale and the objects left in the scene. Frame counts are chosen to reach a given
 * moment, such as about 6000 frames to reach time-up.
 */
using System.Linq;
using GGJ2019.Scripts;
using UnityEngine;
using Xunit;

namespace GGJ2019.Tests
{
    /// <summary>
    /// Jobs 1 to 4 and 10: title, countdown and match, the result panels and the way back.
    /// </summary>
    public class GameFlowTests
    {
        [Fact]
        public void TheResolutionIsSetBeforeTheTitleAndAnyKeyStartsTheGame()
        {
            var game = new Game().Play("30");
            // After 30 frames only two lines exist, and the resolution must come before the title
            // scene load.
            Assert.Equal(new[] { "Screen 1280 x 960", "Scene TitleScene loaded" }, game.Lines.Select(line => line.what));

            // Return stands in for any key here; the other tests use Space.
            game.Play("1 Return\n1");
            Assert.Equal("Scene GameScene loaded", game.Lines.Last(line => line.what.StartsWith("Scene")).what);
        }

        [Fact]
        public void TheCountdownLeadsIntoAMatchTimedFrom99To1()
        {
            var game = new Game().Play("2\n1 Space\n6150");

            var beeps = game.Times("Audio plays CountDown");
            Assert.Equal(3, beeps.Length);
            Assert.Equal(beeps[0] + 1, beeps[1], 2);
            Assert.Equal(beeps[0] + 2, beeps[2], 2);
            // "3" may appear before the first beep, but "2" and "1" must coincide with the next
            // two beeps, one second apart.
            Assert.True(game.Time("Text CountDownText \"3\"") <= beeps[0]);
            Assert.Equal(beeps[1], game.Time("Text CountDownText \"2\""));
            Assert.Equal(beeps[2], game.Time("Text CountDownText \"1\""));

            var play = game.Time("Audio plays StartJingle");
            // Play starts three seconds after the first beep; the countdown text is cleared then,
            // and the battle music follows two seconds later.
            Assert.Equal(beeps[0] + 3, play, 2);
            Assert.Equal(play, game.Time("Text CountDownText \"\""));
            Assert.Equal(play + 2, game.Time("Audio plays BattleBgm"), 1);

            var timer = game.Lines.Where(line => line.what.StartsWith("Text GameTimeText")).ToList();
            // The timer must show every number from 99 down to 1 in order and then an empty text,
            // one hundred texts in all.
            Assert.Equal(Enumerable.Range(1, 99).Reverse().Select(n => $"Text GameTimeText \"{n}\"").Append("Text GameTimeText \"\""), timer.Select(line => line.what));
            // Starting at i = 2 leaves the gap between "99" and "98" unchecked; every later text
            // must follow its predecessor by one second.
            for (var i = 2; i < timer.Count; i++) Assert.Equal(timer[i - 1].time + 1, timer[i].time, 2);
            Assert.Equal(play + 99, timer.Last().time, 1);
        }

        [Fact]
        public void AtTimeUpEqualHousesDrawAndTheGamePausesBehindThePanel()
        {
            var game = new Game().Play("2\n1 Space\n6200");

            var end = game.Time("Audio stops BattleBgm");
            Assert.Equal(end, game.Time("Show DrawPanel"));
            Assert.Equal(end, game.Time("Audio plays DrawPanelJingle"));
            Assert.Empty(game.Times("Show Player1WinPanel").Concat(game.Times("Show Player2WinPanel")));
            // A time scale of zero means the game is paused behind the panel.
            Assert.Equal(0f, Time.timeScale);
            var panels = Object.FindObjectOfType<ResultManager>().transform;
            // The draw panel is the last child of the result panels, so it is drawn over its
            // siblings.
            Assert.Equal("DrawPanel", panels.GetChild(panels.childCount - 1).name);
        }

        [Fact]
        public void AtTimeUpTheHouseWithMoreBlocksWins()
        {
            var game = Game.InPlay();
            // Removing one Player2 block leaves Player1 ahead when time runs out.
            Object.Destroy(Game.Find<PlayerHouse>("Player2House").transform.GetChild(0).gameObject);
            game.Play("6000");

            Assert.Equal(game.Time("Audio stops BattleBgm"), game.Time("Show Player1WinPanel"));
            Assert.Empty(game.Times("Show DrawPanel"));
        }

        [Fact]
        public void AnEmptiedHouseLosesAtOnceAndTheMatchTimerStops()
        {
            var game = Game.InPlay();
            game.EmptyHouse("Player2House").Play("2");

            var shown = game.Time("Show Player1WinPanel");
            Assert.Equal(shown, game.Time("Audio stops BattleBgm"));
            Assert.Equal(0f, Time.timeScale);
            var lastTimerText = game.Lines.Last(line => line.what.StartsWith("Text GameTimeText")).what;
            game.Play("300");
            // After 300 more frames the last timer text is unchanged, so the timer stopped while
            // paused.
            Assert.Equal(lastTimerText, game.Lines.Last(line => line.what.StartsWith("Text GameTimeText")).what);
            Assert.Empty(game.Times("Show Player2WinPanel"));
        }

        [Fact]
        public void EscapeOnAResultPanelHidesItResumesTimeAndReturnsToTheTitle()
        {
            var game = Game.InPlay();
            game.EmptyHouse("Player1House").Play("2\n1 Escape\n1");

            Assert.Single(game.Times("Show Player2WinPanel"));
            Assert.Single(game.Times("Hide Player2WinPanel"));
            Assert.Equal(1f, Time.timeScale);
            // The title scene load must be the very last line printed.
            Assert.Equal("Scene TitleScene loaded", game.Lines.Last().what);
        }
    }
}
