/*
 * Each test drives a fresh game through Game with short input scripts, then reads back the timed
 * lines it printed and checks spawns, sounds, logs, explosions and block counts against them.
 * Timings are compared to the time of an earlier event, such as the scene load or the throw sound,
 * so they do not depend on when the script started. The tests share global scene state and run one
 * at a time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GGJ2019.Scripts;
using UnityEngine;
using Xunit;

namespace GGJ2019.Tests
{
    /// <summary>
    /// Jobs 7 to 9 and 11: the bomb generator, time bombs, blocks broken by explosions, test bombs.
    /// </summary>
    public class BombTests
    {
        [Fact]
        public void TheGeneratorThrowsABombEvery5SecondsUntilGameSceneIsLeft()
        {
            var game = new Game().Play("2\n1 Space\n960");

            var loaded = game.Time("Scene GameScene loaded");
            var spawned = game.Times("Instantiate TimeBomb(Clone) at (0.00, 5.00, 0.00)");
            Assert.Equal(3, spawned.Length);
            // Bomb n must appear from 5n to 5n + 0.05 seconds after the scene load, so the third
            // falls between 15 and 15.05 seconds.
            for (var i = 0; i < 3; i++) Assert.InRange(spawned[i] - loaded - 5 * (i + 1), 0, 0.05);
            Assert.Equal(spawned, game.Times("Audio plays Pop"));
            var logs = game.Lines.Where(line => line.what.StartsWith("Log Angle")).ToList();
            Assert.Equal(spawned, logs.Select(line => line.time));
            foreach (var (_, what) in logs)
            {
                // If a log line does not match, the group value is empty, int.Parse throws and the
                // test fails.
                var match = Regex.Match(what, @"^Log Angle: (\d+) / Force: (\d+)$");
                Assert.InRange(int.Parse(match.Groups[1].Value), 0, 359);
                Assert.InRange(int.Parse(match.Groups[2].Value), 0, 999);
            }

            // Emptying a house ends the match and Escape returns to the title, so a total that
            // stays at three shows the generator threw nothing more.
            game.EmptyHouse("Player1House").Play("2\n1 Escape\n600");
            Assert.Equal(3, game.Lines.Count(line => line.what.StartsWith("Instantiate TimeBomb")));
        }

        [Fact]
        public void ABombExplodesAfterItsFuseAndSetsOffABombInReach()
        {
            var game = Game.InPlayWithoutGenerator();
            game.Click(-4, -6).Play("30");
            var bomb = Object.FindObjectOfType<TimeBomb>();
            // A bomb dropped by a click sits idle with its animation frozen until the E presses
            // below.
            Assert.Equal(0f, bomb.GetComponent<Animator>().speed);

            game.Play("1 E\n1\n1 E\n60");
            Assert.Equal(1f, bomb.GetComponent<Animator>().speed);
            var at = bomb.transform.position;
            // The second bomb is dropped one unit above the first and is never thrown, so its only
            // way to go off is the first explosion.
            game.Click(at.x, at.y + 1).Play("30");
            var second = Object.FindObjectsOfType<TimeBomb>().Single(b => b != bomb);
            Assert.Equal(0f, second.GetComponent<Animator>().speed);
            game.Play("200");

            var thrown = game.Time("Audio plays Throw");
            var explosions = game.Lines.Where(line => line.what.StartsWith("Instantiate Explosion(Clone)")).ToList();
            // The first explosion comes three seconds after the throw sound, checked to one
            // decimal place, at the first bomb's own position.
            Assert.Equal(thrown + 3, explosions[0].time, 1);
            Assert.Equal($"Instantiate Explosion(Clone) at {at}", explosions[0].what);
            Assert.Equal(2, explosions.Count);
            // Destroyed objects compare equal to null, so both bombs must be gone.
            Assert.True(bomb == null && second == null);
            Assert.Equal(explosions[0].time, game.Times("Destroy TimeBomb(Clone)")[0]);
            Assert.Equal(explosions[1].time, game.Times("Destroy TimeBomb(Clone)")[1]);
        }

        [Fact]
        public void AnExplosionBreaksTheBlocksInReachAndTheCountFollows()
        {
            var game = Game.InPlayWithoutGenerator();
            var house = Game.Find<PlayerHouse>("Player1House").transform;
            game.Click(-6.5f, -6);
            Object.FindObjectOfType<TimeBomb>().Tyakka();
            game.Play("200");

            var left = house.childCount;
            // The house starts with five blocks, so between one and four remaining means the blast
            // broke some but not all.
            Assert.InRange(left, 1, 4);
            Assert.Equal(5 - left, game.Times("Destroy HouseBlock").Length);
            var counts = game.Lines.Where(line => line.what.StartsWith("Text Player1BlockCountText")).Select(line => line.what);
            // Only two count texts are expected: the starting "05" and one update after the blast,
            // e.g. "03" when three blocks are left.
            Assert.Equal(new[] { "Text Player1BlockCountText \"05\"", $"Text Player1BlockCountText \"0{left}\"" }, counts);
        }

        [Fact]
        public void ALeftClickDropsABombAtTheCursorAndOnTheTestGeneratorAlsoAtTheOrigin()
        {
            var game = Game.InPlay();
            game.Click(-3, -6).Click(-9, 6.5f);

            var drops = game.Lines.Where(line => line.what.StartsWith("Instantiate TimeBomb")).Select(line => line.what);
            // The origin drop from the test generator falls between the two clicked drops, right
            // after the first click.
            Assert.Equal(new[]
            {
                "Instantiate TimeBomb(Clone) at (-3.00, -6.00, 0.00)",
                "Instantiate TimeBomb(Clone) at (0.00, 0.00, 0.00)",
                "Instantiate TimeBomb(Clone) at (-9.00, 6.50, 0.00)",
            }, drops);
        }
    }
}
