using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GGJ2019.Example
{
    /// <summary>
    /// The start: plays the part of the Unity host. It registers the scenes, loads TitleScene and
    /// runs one frame per input frame read from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            Host.Start("TitleScene");
            Play(Console.In);
            Host.Quit();
        }

        /// <summary>
        /// Each line "N KEY... X,Y" holds those keys for N frames; X,Y sets the mouse position in
        /// screen pixels.
        /// </summary>
        public static void Play(TextReader input)
        {
            var mouse = Vector3.zero;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    var keys = new List<KeyCode>();
                    foreach (var word in words.Skip(1))
                    {
                        var xy = word.Split(',');
                        if (xy.Length == 2) mouse = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                        else keys.Add(Input.Parse(word));
                    }
                    for (var i = int.Parse(words[0]); i > 0; i--) Host.Frame(keys, mouse);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException)
                {
                    Console.WriteLine("Input line not understood: " + line);
                }
            }
        }
    }
}
