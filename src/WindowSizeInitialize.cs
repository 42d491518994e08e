/*
 * Sets a 1280 by 960 windowed resolution at 60 Hz once at startup, without any scene object.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class WindowSizeInitialize : MonoBehaviour
    {
        [RuntimeInitializeOnLoadMethod]
        private static void OnRuntimeMethodLoad()
        {
            Screen.SetResolution(1280, 960, false, 60);
        }
    }
}
