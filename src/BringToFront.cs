/*
 * Each time this object is enabled, it moves itself to the end of its siblings so a UI hierarchy
 * draws it above them.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class BringToFront : MonoBehaviour
    {
        void OnEnable()
        {
            transform.SetAsLastSibling();
        }
    }}
