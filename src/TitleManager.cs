/*
 * Loads GameScene on the first key press seen on any frame after the title scene starts.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GGJ2019.Scripts
{
    public class TitleManager : MonoBehaviour
    {
        void Start()
        {
            this.UpdateAsObservable()
                .Where(_ => Input.anyKeyDown)
                .Subscribe(_ =>
                {
                    SceneManager.LoadScene("GameScene");
                });
        }
    }
}
