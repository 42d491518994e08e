/*
 * Drives a keyboard-controlled 2D character, and only while the GameManager reports PLAYING. Each
 * frame it reads the arrow keys, chooses a state string from the direction, ground contact and
 * whether a bomb is held, and mirrors the sprite to match. It then pushes that state into Animator
 * bools, handles bomb pick-up and charged throws on P, jumps on L, and shifts the transform
 * sideways. The ground flag is shared: a jump or enough vertical speed clears it, and touching a
 * Block sets it. Trigger events on Bomb-tagged colliders record the nearby bomb that a pick-up
 * takes. A throw hands the bomb an angle and a force, then starts its fuse.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace GGJ2019.Scripts
{
    public class Player2 : MonoBehaviour
    {
        private Rigidbody2D rb;
        private Animator animator;
        /// <summary>
        /// Found once in Start and read every Update, so a GameManager has to be in the scene by
        /// then.
        /// </summary>
        private GameManager gameManager;
        [SerializeField]
        private AudioSource jumpSE;
        [SerializeField]
        private AudioSource nageruSE;
        /// <summary>
        /// Holds -1, 0 or 1; reset and refilled each frame by GetInputKey, then read by
        /// ChangeState.
        /// </summary>
        private int key = 0;
        /// <summary>
        /// Set by ChangeState to one of eight state strings; ChangeAnimation compares it with
        /// prevState, which starts null so the first frame always writes the Animator.
        /// </summary>
        private string state;
        private string prevState;
        /// <summary>
        /// The bomb whose Bomb-tagged trigger the player is inside; it is the only source for
        /// TakeOutBomb.
        /// </summary>
        private TimeBomb overlappingBomb;
        /// <summary>
        /// Non-null exactly while a bomb is held; isCarry is derived from it.
        /// </summary>
        protected TimeBomb currentCarryingBomb;
        protected Transform liftPoint;
        /// <summary>
        /// Set by a P press, cleared by a pick-up, and read by ThrowBomb on release;
        /// readyingThrowTime holds the Time.time of the press that started the charge.
        /// </summary>
        private bool readyingThrow;
        private float readyingThrowTime;

        /// <summary>
        /// Only x is used: Move adds it once per frame with no frame-time scaling, so at 60 frames
        /// per second 0.07 moves 4.2 units a second.
        /// </summary>
        public Vector2 Speed = new Vector2(0.07f, 0.07f);
        /// <summary>
        /// Passed once to AddForce in Jump with the default force mode, so the height reached also
        /// depends on the body's mass and the physics step.
        /// </summary>
        [SerializeField]
        private float jumpForce = 350f;
        [SerializeField]
        private float jumpThreshold = 1f; // 接地と判定する閾値

        /// <summary>
        /// Starts true; cleared by jumping or by vertical speed reaching jumpThreshold, and set
        /// again only by a collision with a Block.
        /// </summary>
        private bool isGround = true;
        public bool isCarry
        {
            get { return currentCarryingBomb != null; }
            // Assignments are ignored; the value always follows currentCarryingBomb.
            protected set {}
        }

        // 右向きならtrue、左向きならfalse
        public bool FacingRight { get; private set; }

        private float maxReadyingThrowTime = 0.3f; // 力チャージの最大時間

        // Use this for initialization
        void Start()
        {
            gameManager = FindObjectOfType<GameManager>();
            rb = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();
            // transform.Find searches direct children by name only; the carried bomb is snapped to
            // this point.
            liftPoint = transform.Find("LiftPoint");
        }

        // Update is called once per frame
        void Update()
        {
            if(gameManager.GetGameState() == GameManager.GameState.PLAYING)
            {
                // Order matters: the input is read before ChangeState uses it, and ChangeState
                // runs before Jump, so the jump state shows from the next frame.
                GetInputKey();
                ChangeState();
                ChangeAnimation();
                Bomb();
                Jump();
                Move();
            }
        }

        /// <summary>
        /// 入力された方向キーを取得
        /// </summary>
        private void GetInputKey()
        {
            key = 0;

            if(Input.GetKey("right"))
            {
                key = 1;
            }
            // Checked after right, so holding both arrows gives -1; Move also favours left, so
            // facing and movement agree.
            if(Input.GetKey("left"))
            {
                key = -1;
            }
        }

        /// <summary>
        /// 現在の状態の変更処理
        /// </summary>
        private void ChangeState()
        {
            // Copied, changed only when a key is held, and written back at the end.
            Vector2 localScale = transform.localScale;

            // y方向のスピードが存在するか
            if (Mathf.Abs(rb.velocity.y) >= jumpThreshold)
            {
                // 現在地上にいない
                isGround = false;
            }

            // 右方向の矢印キー入力があるか
            // 右向き
            if (key > 0)
            {
                // Forces the x scale to exactly 1, mirroring the sprite; any other x scale is
                // replaced.
                localScale.x = key;
                FacingRight = true;
                // Ground and empty hands gives RIGHT_RUN, ground and carrying gives
                // CARRY_RIGHT_RUN, and in the air it is CARRY_JUMP or JUMP depending on the load.
                if(isGround && !isCarry)
                {
                    state = "RIGHT_RUN";
                }
                else if(isGround && isCarry)
                {
                    state = "CARRY_RIGHT_RUN";
                }
                else if(isCarry)
                {
                    state = "CARRY_JUMP";
                }
                else
                {
                    state = "JUMP";
                }
            }
            // 左方向の矢印キー入力があるか
            // 左向き
            else if (key < 0)
            {
                localScale.x = key;
                FacingRight = false;
                if(isGround && !isCarry)
                {
                    state = "LEFT_RUN";
                }
                else if(isGround && isCarry)
                {
                    state = "CARRY_LEFT_RUN";
                }
                else if(isCarry)
                {
                    state = "CARRY_JUMP";
                }
                else
                {
                    state = "JUMP";
                }
            }
            else
            {
                // 地面に接地しているか
                if (isGround)
                {
                    // With no key held, the result is CARRY or IDLE on the ground and CARRY_JUMP
                    // or JUMP in the air.
                    if(isCarry)
                    {
                        state = "CARRY";
                    }
                    else
                    {
                        state = "IDLE";
                    }
                }
                else
                {
                    if(isCarry)
                    {
                        state = "CARRY_JUMP";
                    }
                    else
                    {
                        state = "JUMP";
                    }
                }
            }
            transform.localScale = localScale;
        }

        /// <summary>
        /// アニメーションの変更
        /// </summary>
        private void ChangeAnimation()
        {
            // Runs only on a state change, so the Animator is not rewritten every frame.
            if(prevState != state)
            {
                // Each case sets its own bool true and the other seven false, so exactly one of
                // the eight Animator bools is true afterwards.
                switch(state)
                {
                    case "JUMP":
                        animator.SetBool("isJump", true);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isIdle", false);
                        break;
    
                    case "LEFT_RUN":
                        animator.SetBool("isLeftRunning", true);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
    
                    case "RIGHT_RUN":
                        animator.SetBool("isRightRunning", true);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
                    
                    case "CARRY":
                        animator.SetBool("isCarry", true);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
    
                    case "CARRY_LEFT_RUN":
                        animator.SetBool("isCarryLeftRunning", true);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
                    
                    case "CARRY_RIGHT_RUN":
                        animator.SetBool("isCarryRightRunning", true);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
                    
                    case "CARRY_JUMP":
                        animator.SetBool("isCarryJump", true);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isLeftRunning", false);
                        animator.SetBool("isJump", false);
                        animator.SetBool("isIdle", false);
                        break;
    
                    // Covers IDLE, the only state string without its own case.
                    default:
                        animator.SetBool("isIdle", true);
                        animator.SetBool("isCarryJump", false);
                        animator.SetBool("isCarryRightRunning", false);
                        animator.SetBool("isCarryLeftRunning", false);
                        animator.SetBool("isCarry", false);
                        animator.SetBool("isRightRunning", false);
                        animator.SetBool("isLeftRunning", false);  
                        animator.SetBool("isJump", false);
                        break;
    
                }

                // Remembered so the next frame skips the switch unless the state changes.
                prevState = state;
            }
        }

        /// <summary>
        /// 移動処理
        /// </summary>
        private void Move()
        {
            Vector2 position = transform.position;

            // 左方向の処理
            if (Input.GetKey("left"))
            {
                // Moves the transform directly, outside the Rigidbody2D, while gravity and jump
                // forces still act on y.
                position.x -= Speed.x;
            }
            // 右方向の処理
            else if (Input.GetKey("right"))
            {
                position.x += Speed.x;
            }
            transform.position = position;
        }

        /// <summary>
        /// ジャンプの処理
        /// </summary>
        private void Jump()
        {
            // 接地しているかつ、Lキーが押されたか
            if (isGround && Input.GetKeyDown(KeyCode.L))
            {
                // 縦方向に力をかけてプレイヤーのリジッドボディを動かす
                rb.AddForce(Vector2.up * jumpForce);
                // Cleared at once so a second L press before landing on a Block cannot jump again.
                isGround = false;
                jumpSE.PlayOneShot(jumpSE.clip);
            }
        }

        /// <summary>
        /// Any contact with a Block-tagged object counts as grounding, whatever the contact
        /// direction.
        /// </summary>
        void OnCollisionEnter2D(Collision2D coll)
        {
            // タグが「Block」なら接地している
            if (coll.gameObject.CompareTag("Block"))
            {
                isGround = true;
            }
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.gameObject.CompareTag("Bomb"))
            {
                // The tagged collider is a child, so the TimeBomb is taken from its parent.
                overlappingBomb = coll.gameObject.transform.parent.gameObject.GetComponent<TimeBomb>();
            }
        }

        private void OnTriggerExit2D(Collider2D coll)
        {
            if (coll.gameObject.CompareTag("Bomb"))
            {
                // Cleared on leaving any Bomb-tagged trigger.
                overlappingBomb = null;
            }
        }

        /// <summary>
        /// 爆弾の処理
        /// </summary>
        private void Bomb()
        {
            // Pキーを押した
            if(Input.GetKeyDown(KeyCode.P))
            {
                // 爆弾を持っていなかったら持つ
                if(!isCarry && overlappingBomb != null)
                {
                    // The pick-up press does not start a charge, since TakeOutBomb clears
                    // readyingThrow; a later press starts the charge and its release throws.
                    TakeOutBomb();
                }
                // 爆弾を持っていたら投げる準備をする
                else
                {
                    // Also runs with nothing held and no bomb near; that flag is later cleared by
                    // a pick-up.
                    ThrowBombReady();
                }
            }

            // Pキーを離した
            if(Input.GetKeyUp(KeyCode.P))
            {
                // Throws only if a charge was started by an earlier press while holding the bomb.
                if(isCarry)
                {
                    ThrowBomb();
                }
            }
        }

        /// <summary>
        /// 物を投げる時に呼ぶ
        /// </summary>
        /// <param name="angle">投げたときの角度</param>
        /// <param name="force">投げたときの力</param>
        public void ThrowItem(float angle, float force)
        {
            if(currentCarryingBomb != null)
            {
                currentCarryingBomb.beThrown(angle, force);
                // Tyakka starts the bomb's animation and its fuse countdown, so a bomb starts its
                // fuse only once it has been thrown.
                currentCarryingBomb.Tyakka();
                // Cleared so isCarry becomes false and the next P press can pick up another bomb.
                currentCarryingBomb = null;
                nageruSE.PlayOneShot(nageruSE.clip);
            }
        }

        /// <summary>
        /// 爆弾を持つ時に呼ぶ
        /// </summary>
        public void TakeOutBomb()
        {
            // While already carrying, the move is skipped, but the charge flag is still reset.
            if(currentCarryingBomb == null)
            {
                overlappingBomb.transform.position = liftPoint.transform.position;
                currentCarryingBomb = overlappingBomb;
                // Passes the lift point to the bomb as its Carrier.
                currentCarryingBomb.Carrier = liftPoint;
            }

            readyingThrow = false;
        }

        /// <summary>
        /// 爆弾を投げる準備の時に呼ぶ
        /// </summary>
        public void ThrowBombReady()
        {
            // Only the first press records the start time, so holding P keeps the original
            // timestamp.
            if(!readyingThrow)
            {
                readyingThrow = true;
                readyingThrowTime = Time.time;
            }
        }

        /// <summary>
        /// 爆弾を投げる時に呼ぶ
        /// </summary>
        public void ThrowBomb()
        {
            if(readyingThrow)
            {
                // Example: holding P for 0.15 s gives rate 0.5 and an angle of 40 degrees, or 140
                // facing left; 0.3 s or longer caps at 80 or 100; a quick tap gives about 0 or
                // 180, a flat throw. The force is always 800.
                float timeToCharge = Time.time - readyingThrowTime;
                if(timeToCharge > maxReadyingThrowTime)
                {
                    timeToCharge = maxReadyingThrowTime;
                }

                float rate = timeToCharge / maxReadyingThrowTime;
                float throwAngle = 80 * rate;
                if(!FacingRight)
                {
                    throwAngle = 180 - throwAngle;
                }
                ThrowItem(throwAngle, 800f);
            }
        }
    }
}
