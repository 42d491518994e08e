/*
 * Drives the game frame by frame with input scripts and checks both players' movement, jumping,
 * carrying and throwing through transform, physics, animator and audio log state. In each script
 * line, a frame count comes first, followed by any keys held for those frames. Every test except
 * the last starts from a game already in play. The helper drops and lifts a bomb, and later steps
 * build on the carried bomb it returns.
 */
using System;
using GGJ2019.Scripts;
using UnityEngine;
using Xunit;

namespace GGJ2019.Tests
{
    /// <summary>
    /// Jobs 5 and 6: both players move, jump, pick up, charge and throw, once play has begun.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>
        /// Drops a bomb on the player's spot, lets it land and picks it up.
        /// </summary>
        private static TimeBomb PickUpBomb(Game game, Transform player, string lift)
        {
            // Waits 30 frames so the bomb can land before the lift key is pressed for a single
            // frame.
            game.Click(player.position.x, player.position.y).Play($"30\n1 {lift}\n1");
            return UnityEngine.Object.FindObjectOfType<TimeBomb>();
        }

        [Theory]
        [InlineData("Player1", "D", "A", "Space", "E")]
        [InlineData("Player2", "RightArrow", "LeftArrow", "L", "P")]
        public void APlayerMovesJumpsPicksUpAndThrows(string name, string right, string left, string jump, string lift)
        {
            var game = Game.InPlayWithoutGenerator();
            var player = Game.Find<Transform>(name);
            var start = player.position;

            game.Play($"10 {right}");
            // Ten frames of running give 0.7 units, so each frame moves 0.07. The scale sign
            // records which way the player faces.
            Assert.Equal(start.x + 0.7f, player.position.x, 3);
            Assert.Equal(1f, player.localScale.x);
            game.Play($"10 {left}");
            Assert.Equal(start.x, player.position.x, 3);
            Assert.Equal(-1f, player.localScale.x);

            // A one-frame press is enough to start the jump, and 20 frames later the player is
            // more than one unit up. After 120 more frames the player is back at the starting
            // height, and exactly one jump sound has played.
            game.Play($"1 {jump}\n20");
            Assert.True(player.position.y > start.y + 1);
            game.Play("120");
            Assert.Equal(start.y, player.position.y, 2);
            Assert.Single(game.Times("Audio plays Jump"));

            var bomb = PickUpBomb(game, player, lift);
            var liftPoint = player.Find("LiftPoint");
            // While carried, the bomb is parented to LiftPoint and kinematic, so it follows the
            // player without physics.
            Assert.Same(liftPoint, bomb.transform.parent);
            Assert.True(bomb.GetComponent<Rigidbody2D>().isKinematic);
            game.Play($"10 {right}");
            Assert.Equal(liftPoint.position.x, bomb.transform.position.x, 3);
            Assert.Equal(0f, bomb.GetComponent<Animator>().speed);

            // A second press of the lift key throws the bomb. Its animator speed goes back from 0
            // to 1.
            game.Play($"1 {lift}\n2");
            Assert.Null(bomb.transform.parent);
            Assert.Single(game.Times("Audio plays Throw"));
            Assert.Equal(1f, bomb.GetComponent<Animator>().speed);
            var velocity = bomb.GetComponent<Rigidbody2D>().velocity;
            // Adding 9.81/60 to y takes one 60th-second step of gravity back out, so the launch
            // speed should be about 13.33.
            Assert.Equal(800 / 60.0, Math.Sqrt(velocity.x * velocity.x + Math.Pow(velocity.y + 9.81 / 60, 2)), 2);
            // After 100 frames the bomb must be at rest.
            game.Play("100");
            Assert.Equal(0f, bomb.GetComponent<Rigidbody2D>().velocity.y);
            Assert.True(Math.Abs(bomb.GetComponent<Rigidbody2D>().velocity.x) < 0.01f);

            // Each listed animator flag must have been logged at least once during this run.
            foreach (var flag in new[] { "isRightRunning", "isLeftRunning", "isJump", "isIdle", "isCarry", "isCarryRightRunning" })
            {
                Assert.NotEmpty(game.Times($"Animator {name} {flag}"));
            }
        }

        [Theory]
        [InlineData("D", 1, 80f / 60 / 0.3f)]
        [InlineData("D", 30, 80f)]
        [InlineData("A", 30, 100f)]
        public void TheThrowAngleFollowsTheHoldAndIsMirroredFacingLeft(string facing, int holdFrames, float angle)
        {
            var game = Game.InPlayWithoutGenerator();
            var player = Game.Find<Transform>("Player1");
            var bomb = PickUpBomb(game, player, "E");

            // Faces one way, waits a frame, holds lift for the given number of frames and then
            // releases. A one-frame hold gives about 4.44 degrees and a 30-frame hold gives 80
            // degrees. Facing left mirrors 80 degrees to 100.
            game.Play($"1 {facing}\n1\n{holdFrames} E\n2");
            var velocity = bomb.GetComponent<Rigidbody2D>().velocity;
            var thrown = Math.Atan2(velocity.y + 9.81 / 60, velocity.x) * 180 / Math.PI;
            Assert.Equal(angle, thrown, 1);
        }

        [Fact]
        public void APlayerInTheAirCannotJumpAgainUntilItLands()
        {
            var game = Game.InPlayWithoutGenerator();

            // A second press 10 frames into the jump plays no sound, so the jump was refused.
            // After landing, a new press is accepted again.
            game.Play("1 Space\n10\n1 Space\n1");
            Assert.Single(game.Times("Audio plays Jump"));
            game.Play("120\n1 Space\n1");
            Assert.Equal(2, game.Times("Audio plays Jump").Length);
        }

        [Fact]
        public void NothingMovesBeforeTheCountdownEnds()
        {
            // The countdown is still running here, so 60 frames of held movement and jump keys
            // change neither position and play no jump sound.
            var game = new Game().Play("2\n1 Space\n1");
            var player1 = Game.Find<Transform>("Player1").position;
            var player2 = Game.Find<Transform>("Player2").position;

            game.Play("60 D Space RightArrow L");
            Assert.Equal(player1, Game.Find<Transform>("Player1").position);
            Assert.Equal(player2, Game.Find<Transform>("Player2").position);
            Assert.Empty(game.Times("Audio plays Jump"));
        }
    }
}
