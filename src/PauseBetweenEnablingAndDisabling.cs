/*
 * Freezes game time by setting timeScale to 0 while this object is enabled, and sets it back to 1
 * when the object is disabled.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class PauseBetweenEnablingAndDisabling : MonoBehaviour
    {
        void OnEnable()
        {
            Time.timeScale = 0f;
        }
    
        void OnDisable()
        {
            Time.timeScale = 1f;
        }
    }}
