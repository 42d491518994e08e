/*
 * Shows the game clock in a UI Text: it starts at GAME_TIME, updates every second and is cleared
 * when the clock completes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Scripts
{
    public class GameTimeTextView : MonoBehaviour
    {
        [SerializeField] private GameManager gameManager;
        private Text text;
    
        void Start()
        {
            // Text コンポーネントを取得しておく
            text = GetComponent<Text>();
    
            // 今、何秒か今のカウントを表示しておく
            text.text = $"{GameManager.GAME_TIME}";
    
            // カウントに合わせて値を更新
            gameManager.GameTimeObservable.Subscribe(time =>
            {
                // Values run from 99 down to 1; 0 is never shown because the stream completes
                // first.
                text.text = $"{time}";
            }, () =>
            {
                // OnCompletedは通知が来なくても破棄すれば大丈夫
                text.text = string.Empty;
            });
        }
    }}
