using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GGJ2019.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GGJ2019.Tests
{
    /// <summary>
    /// Drives the game as the start does: the scenes it registers, frames read from input lines,
    /// and the lines it prints, each a game time and what happened.
    /// </summary>
    public class Game
    {
        private readonly StringWriter output = new StringWriter();

        public Game()
        {
            Console.SetOut(output);
            Scenes.Register();
            Host.Start("TitleScene");
        }

        /// <summary>
        /// Loads GameScene from the title and plays on until the countdown has ended.
        /// </summary>
        public static Game InPlay()
        {
            return new Game().Play("2\n1 Space\n200");
        }

        /// <summary>
        /// As InPlay, with the bomb generator removed so that only the test's own bombs are about.
        /// </summary>
        public static Game InPlayWithoutGenerator()
        {
            var game = InPlay();
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<GGJ2019.Scripts.BombGenerator>().gameObject);
            return game.Play("1");
        }

        public Game Play(string input)
        {
            Program.Play(new StringReader(input));
            return this;
        }

        public List<(float time, string what)> Lines
        {
            get
            {
                return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
                    .Select(line => line.Trim().Split(' ', 2))
                    .Select(parts => (float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), parts[1]))
                    .ToList();
            }
        }

        public float[] Times(string what)
        {
            return Lines.Where(line => line.what == what).Select(line => line.time).ToArray();
        }

        public float Time(string what)
        {
            return Assert.Single(Times(what));
        }

        public static T Find<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
        }

        /// <summary>
        /// Destroys every block of a house.
        /// </summary>
        public Game EmptyHouse(string house)
        {
            var blocks = UnityEngine.Object.FindObjectsOfType<GGJ2019.Scripts.HouseBlock>();
            foreach (var block in blocks.Where(b => b.transform.parent == Find<Transform>(house))) UnityEngine.Object.Destroy(block.gameObject);
            return this;
        }

        /// <summary>
        /// A left click on the screen pixel under a world point (64 pixels a unit, origin at the centre).
        /// </summary>
        public Game Click(float x, float y)
        {
            return Play($"1 Mouse0 {640 + x * 64},{480 + y * 64}\n1");
        }
    }
}
