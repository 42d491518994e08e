/*
 * Shows the game manager's ready countdown in a UI Text: it starts at READY_TIME, updates on each
 * tick and is cleared when the countdown completes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Scripts
{
    public class GameStartCountDownTextView : MonoBehaviour
    {
        [SerializeField] private GameManager gameManager;
        private Text text;
    
        void Start()
        {
            // Text コンポーネントを取得しておく
            text = GetComponent<Text>();
    
            // 今、何秒か今のカウントを表示しておく
            text.text = $"{GameManager.READY_TIME}";
    
            // カウントに合わせて値を更新
            gameManager.GameStartCountDownObservable.Subscribe(time =>
            {
                // Each tick replaces the text, giving 3, then 2, then 1.
                text.text = $"{time}";
            }, () =>
            {
                // OnCompletedは通知が来なくても破棄すれば大丈夫
                text.text = string.Empty;
            });
        }
    }}
