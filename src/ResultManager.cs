/*
 * Shows one of three result panels when Player1Win, Player2Win or Draw is called. Three per-frame
 * watchers then wait for Escape while their panel is active. On Escape, that panel is hidden and
 * the title scene is loaded. A static lookup finds the scene's ResultManager.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GGJ2019.Scripts
{
    public class ResultManager : MonoBehaviour
    {
        [SerializeField] private GameObject player1WinPanelObject;      // Player1勝者時に表示されるPanelのObject情報
        [SerializeField] private GameObject player2WinPanelObject;      // Player2勝者時に表示されるPanelのObject情報
        [SerializeField] private GameObject drawPanelObject;            // 引き分け時に表示されるPanelのObject情報

        static ResultManager inst;

        void Start()
        {
            // 更新時の監視
            this.UpdateAsObservable()
                .Where(_ => player1WinPanelObject != null)    // nullでなければ
                .Where(_ => player1WinPanelObject.activeSelf) // アクティブであれば
                .Where(_ => Input.anyKeyDown)
                .Where(_ => Input.GetKeyDown(KeyCode.Escape)) // 押下されたキーが　Escキーであれば
                .Subscribe(_ =>
                {
                    player1WinPanelObject.SetActive(false);   // Panelは非アクティブにして、
                    SceneManager.LoadScene("TitleScene"); // Scene遷移させる
                })
                .AddTo(gameObject); // リソースの破棄をしてくれる

            // 更新時の監視
            this.UpdateAsObservable()
                .Where(_ => player2WinPanelObject != null)    // nullでなければ
                .Where(_ => player2WinPanelObject.activeSelf) // アクティブであれば
                .Where(_ => Input.GetKeyDown(KeyCode.Escape)) // 押下されたキーが　Escキーであれば
                .Subscribe(_ =>
                {
                    player2WinPanelObject.SetActive(false);   // Panelは非アクティブにして、
                    SceneManager.LoadScene("TitleScene"); // Scene遷移させる
                })
                .AddTo(gameObject); // リソースの破棄をしてくれる

            // 更新時の監視
            this.UpdateAsObservable()
                .Where(_ => drawPanelObject != null)    // nullでなければ
                .Where(_ => drawPanelObject.activeSelf) // アクティブであれば
                .Where(_ => Input.GetKeyDown(KeyCode.Escape)) // 押下されたキーが　Escキーであれば
                .Subscribe(_ =>
                {
                    drawPanelObject.SetActive(false);         // Panelは非アクティブにして、
                    SceneManager.LoadScene("TitleScene"); // Scene遷移させる
                })
                .AddTo(gameObject); // リソースの破棄をしてくれる
        }

        /// <summary>
        /// Lazy lookup cached in a static field; Unity's overloaded null check makes a destroyed
        /// instance count as missing, so it is searched for again. If none is found, an error is
        /// logged and null is returned.
        /// </summary>
        public static ResultManager Instance()
        {
            if (!inst)
            {
                inst = FindObjectOfType(typeof(ResultManager)) as ResultManager;

                if (!inst)
                {
                    Debug.LogError("There needs to be one active ErrorNotificationPanel script on a GameObject in your scene.");
                }
            }
            return inst;
        }

        public void Player1Win()
        {
            // Activating the panel is what arms the matching Escape watcher in Start.
            player1WinPanelObject.SetActive(true);
        }

        public void Player2Win()
        {
            player2WinPanelObject.SetActive(true);
        }

        public void Draw()
        {
            drawPanelObject.SetActive(true);
        }

    }
}
