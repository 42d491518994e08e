/*
 * Runs the match. A published 3-second ready countdown plays a tick sound each second. When it
 * completes, the state becomes PLAYING, the published 99-second game clock starts, the jingle
 * plays, and the battle music follows two seconds later. When the clock ends, the house with more
 * blocks wins, or equal counts draw. Separately, a house whose block count reaches zero hands the
 * win to the other player at once.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GGJ2019.Scripts
{
    public class GameManager : MonoBehaviour
    {
        public enum GameState
        {
            READYING,
            PLAYING
        }

        public const int GAME_TIME = 99;

        [SerializeField] private PlayerHouse player1House;
        [SerializeField] private PlayerHouse player2House;
        [SerializeField] private AudioSource startJingle;
        [SerializeField] private AudioSource battleBgm;
        [SerializeField] private AudioSource countDownSe;

        private GameState gameState;
        private IConnectableObservable<int> gameStartCountDownObservable;
        private IConnectableObservable<int> gameTimeObservable;
        public IObservable<int> GameStartCountDownObservable => gameStartCountDownObservable;
        public IObservable<int> GameTimeObservable => gameTimeObservable;

        public const int READY_TIME = 3;
        public GameState GetGameState()
        {
            return gameState;
        }

        private void Awake()
        {
            // Publish makes each stream hot and shared: nothing ticks until Connect, and every
            // subscriber receives the same values.
            gameStartCountDownObservable = CreateCountDownObservable(READY_TIME).Publish();
            gameTimeObservable = CreateCountDownObservable(GAME_TIME).Publish();
            gameStartCountDownObservable.Subscribe(_ =>
            {
                countDownSe.PlayOneShot(countDownSe.clip);
            },() =>
            {
                // カウントダウン終了時にゲームを開始する
                gameState = GameState.PLAYING;
                // Connecting here starts the 99-second clock only after the ready countdown has
                // completed.
                gameTimeObservable.Connect();

                startJingle.Play();
                // A separate 2-second count (2, 1); when it completes, the BGM starts.
                CreateCountDownObservable(2).Subscribe(_ =>
                {
                },() =>
                {
                    battleBgm.Play();
                });
            });
            gameTimeObservable.Subscribe(_ =>
            {
            }, () =>
            {
                // ゲーム終了
                battleBgm.Stop();
                // Block counts are compared when the clock completes; equal counts give a draw.
                if(player1House.BlockCount() == player2House.BlockCount())
                {
                    // 同数なら引き分け
                    ResultManager.Instance().Draw();
                }
                else if(player1House.BlockCount() > player2House.BlockCount())
                {
                    // 勝負
                    ResultManager.Instance().Player1Win();
                }
                else
                {
                    ResultManager.Instance().Player2Win();
                }
            });
        }

        // Start is called before the first frame update
        void Start()
        {
            // カウントダウン開始
            gameStartCountDownObservable.Connect();
            
            //WHEREという命令は入力条件がtrueの場合、DOを実行する
            player1House.BlockCountAsObservable().Where(count => count == 0).Subscribe(_ =>
            {
                // Player 1's house has reached zero blocks, so player 2 wins immediately, without
                // waiting for the clock.
                battleBgm.Stop();
                ResultManager.Instance().Player2Win();
            });
            player2House.BlockCountAsObservable().Where(count => count == 0).Subscribe(_ =>
            {
                battleBgm.Stop();
                ResultManager.Instance().Player1Win();
            });

        }
        /// <summary>
        /// Emits CountTime, CountTime - 1 and so on down to 1, one value per second starting
        /// immediately, then completes; for READY_TIME 3 that is 3, 2, 1.
        /// </summary>
        private IObservable<int> CreateCountDownObservable(int CountTime)
        {
            return Observable
                .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
                .Select(x => (int)(CountTime - x))
                .TakeWhile(x => x > 0);
        }

    }
}
