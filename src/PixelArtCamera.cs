/*
 * Sizes an orthographic camera so the display area appears at the largest whole-number pixel scale
 * that fits the screen, with a minimum of 1. It recalculates in Awake and whenever Update sees a
 * screen size different from the last one applied. It also runs in edit mode.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    [ExecuteInEditMode]
    public class PixelArtCamera : MonoBehaviour
    {
        public Vector2 displayArea = new Vector2(320,240);
        public float referencePixelsPerUnit = 16;
        
        private Vector2 lastScreenSize;
    
        private void Awake()
        {
            UpdateSize();
        }
    
        private void UpdateSize()
        {
            int areaSizeRateW = (int)(Screen.width / displayArea.x);
            int areaSizeRateH = (int)(Screen.height / displayArea.y);
    
            int sizeRate = 1;
    
            if(areaSizeRateW < areaSizeRateH)
            {
                sizeRate = areaSizeRateW;
    
            }
            else
            {
                sizeRate = areaSizeRateH;
    
            }
            // A screen smaller than the area in either axis still gets a factor of 1.
            if(sizeRate < 1)
            {
                sizeRate = 1;
            }
    
            // This is half the screen height in world units. For 1920x1080 and a 320x240 area, the
            // scales are 6 and 4, so 4 is used and 1080 / (16 * 4 * 2) = 8.4375.
            GetComponent<Camera>().orthographicSize = Screen.height / (referencePixelsPerUnit * sizeRate * 2);
    
            lastScreenSize.x = Screen.width;
            lastScreenSize.y = Screen.height;
        }
    
        private void Update()
        {
            if(Screen.width != lastScreenSize.x || Screen.height != lastScreenSize.y)
            {
                UpdateSize();
            }
        }
    }}
