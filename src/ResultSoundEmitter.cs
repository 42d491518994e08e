using UnityEngine;

namespace GGJ2019.Scripts
{
    /// <summary>
    /// Plays the result jingle once when the scene starts.
    /// </summary>
    public class ResultSoundEmitter : MonoBehaviour
    {
        [SerializeField]
        private AudioSource resultJingle;

        // Start is called before the first frame update
        void Start()
        {
            resultJingle.PlayOneShot(resultJingle.clip);
        }
    }
}
