/*
 * Controls a player during PLAYING. Each frame it reads A and D and derives a state string from
 * direction, grounded flag and carrying. It sets matching animator booleans, handles bomb pickup
 * and throwing on E, jumps on Space and moves the transform. Touching a Block-tagged object sets
 * the grounded flag; a fast vertical speed or a jump clears it. A bomb is picked up from the
 * Bomb-tagged trigger the player overlaps. A later hold of E charges a throw whose angle grows
 * with the hold time, up to 0.3 seconds.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class Player : MonoBehaviour
    {
        //PlayerのRigidbody2Dを格納
        private Rigidbody2D rb;
        //プレイヤーの移動スピード
        public Vector2 Speed = new Vector2(0.07f, 0.07f);
        //プレイヤーの向き
        public bool FacingRight {  get; private set;}
        //ジャンプする力
        [SerializeField]
        private float jumpForce = 350f;
        //ジャンプの反映速度
        [SerializeField]
        private float jumpThreshold = 1f;
        //地面に設置しているかどうか
        private bool isGround = true;
        //自身の状態を格納する変数
        private string state;
        //一つ前の状態
        private string prevState;
        //Animatorを格納する
        private Animator animator;
        //プレイヤーの移動座標を格納
        private int key;
        //プレイヤーがボムを持っているか
        public bool isCarry
        {
            // Carrying is worked out only from whether currentCarryingBomb is non-null.
            get
            {
                return currentCarryingBomb != null;
            }
            protected set
            {
                isCarry = value;
            }
        }

        private GameManager gameManager;
        [SerializeField] private AudioSource jumpSE;
        [SerializeField] private AudioSource nageruSE;
        // Start is called before the first frame update

        void Start()
        {
            // Update reads this manager's state every frame, so a GameManager must be in the
            // scene.
            gameManager = FindObjectOfType<GameManager>();
            rb = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();
            // LiftPoint is a child transform with that name; carried bombs are moved to it and
            // parented there.
            liftPoint = transform.Find("LiftPoint");
        }

        // Update is called once per frame
        private void Update()
        {
            // Before the ready countdown ends, the player ignores all input and the animator keeps
            // its last flags.
            if (gameManager.GetGameState() == GameManager.GameState.PLAYING)
            {
                // The state uses this frame's key and the ground flag from before Jump runs, so a
                // jump shows in the animation one frame later.
                GetInputKey();
                ChangeState();
                ChangeAnimation();
                Bomb();
                Jump();
                Move();
            }
        }

        //キー取得
        private void GetInputKey()
        {
            // When A and D are both held, A is checked last and wins, giving -1.
            key = 0;

            if (Input.GetKey(KeyCode.D))
            {
                key = 1;
            }
            if (Input.GetKey(KeyCode.A))
            {
                key = -1;
            }
        }
        //プレイヤーの状態変更
        void ChangeState()
        {
            // Only x of the scale changes; it is set to 1 or -1 to mirror the sprite, and the
            // other axes keep their values.
            Vector2 scale = transform.localScale;

            // A vertical speed of at least jumpThreshold in either direction marks the player as
            // airborne, so falling off a ledge counts; only touching a Block sets the flag back.
            if (Mathf.Abs(rb.velocity.y) >= jumpThreshold)
            {
                isGround = false;
            }

            // A held direction gives a run or carry-run state on the ground and a jump or
            // carry-jump state in the air; with no key, grounded gives IDLE or CARRY.
            if (key > 0)
            {
                scale.x = key;
                FacingRight = true;

                if (isGround && !isCarry)
                {
                    state = "RIGHT_RUN";
                }
                else if (isGround && isCarry)
                {
                    state = "CARRY_RIGHT_RUN";
                }
                else if (isCarry)
                {
                    state = "CARRY_JUMP";
                }
                else
                {
                    state = "JUMP";
                }
            }
            else if (key < 0)
            {
                scale.x = key;
                FacingRight = false;

                if (isGround && !isCarry)
                {
                    state = "LEFT_RUN";
                }
                else if (isGround && isCarry)
                {
                    state = "CARRY_LEFT_RUN";
                }
                else if (isCarry)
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
                if (isGround)
                {
                    if (isCarry)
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
                    if (isCarry)
                    {
                        state = "CARRY_JUMP";
                    }
                    else
                    {
                        state = "JUMP";
                    }
                }
            }
            transform.localScale = scale;
        }

        //プレイヤーのアニメーション切り替え
        void ChangeAnimation()
        {
            // Animator flags change only when the state changes. Each case sets its own flag true
            // and the other seven false, so only one is on.
            if (prevState != state)
            {
                // prevState starts null and ChangeState always assigns a state, so the first
                // PLAYING frame always applies one.
                switch (state)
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

                    // The default covers IDLE, the only other value ChangeState produces.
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
                prevState = state;
            }
        }

        //移動時処理
        void Move()
        {
            // Moves the transform by Speed.x per frame instead of through the rigidbody's
            // velocity; A takes priority over D, as in GetInputKey.
            Vector2 temp = transform.position;

            if (Input.GetKey(KeyCode.A))
            {
                temp.x -= Speed.x;
            }
            //右に移動する処理
            else if (Input.GetKey(KeyCode.D))
            {
                temp.x += Speed.x;
            }
            transform.position = temp;
        }

        void Jump()
        {
            // GetKeyDown is true only on the frame the key is pressed, so holding Space jumps
            // once; isGround is cleared at once so a second jump can't start before the body
            // rises.
            if (isGround && Input.GetKeyDown(KeyCode.Space))
            {
                rb.AddForce(Vector2.up * jumpForce);
                isGround = false;
                jumpSE.PlayOneShot(jumpSE.clip);
            }
        }
        //地面に設置しているかどうか
        private void OnCollisionEnter2D(Collision2D coll)
        {
            // Touching any Block-tagged collider, from any side, counts as landing.
            if (coll.gameObject.CompareTag("Block"))
            {
                isGround = true;
            }
        }

        /// <summary>
        /// Holds the bomb from the last Bomb-tagged trigger the player entered.
        /// </summary>
        private TimeBomb overlappingBomb;

        /// <summary>
        /// The Bomb tag is on a child collider, so the TimeBomb is read from its parent; a newly
        /// entered bomb replaces any earlier one.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D coll)
        {
            //見ているオブジェクトに設定したタグと衝突判定のタグが同じか調べる
            if (coll.gameObject.CompareTag("Bomb"))
            {
                //プレイヤーが直接我々で実装したボムのスクリプト読めないので子に入っているオブジェクトから情報を取る
                overlappingBomb = coll.gameObject.transform.parent.gameObject.GetComponent<TimeBomb>();
            }
        }

        private void OnTriggerExit2D(Collider2D coll)
        {

            if (coll.gameObject.CompareTag("Bomb"))
            {
                // Leaving any Bomb trigger clears the reference, even if another bomb is still
                // overlapping.
                overlappingBomb = null;
            }
        }

        private void Bomb()
        {
            // Pressing E picks up an overlapping bomb when the hands are empty; otherwise,
            // including while carrying, it starts charging a throw.
            if (Input.GetKeyDown(KeyCode.E))
            {
                if(!isCarry && overlappingBomb != null) //持ってないしボムに近づいている
                {
                    TakeOutBomb();
                }
                else
                {
                    ThrowBombReady();
                }
            }

            // Releasing E throws only while carrying. The press that picked up the bomb also
            // cleared readyingThrow, so the release after a pickup throws nothing; the next press
            // and release throws.
            if (Input.GetKeyUp(KeyCode.E))
            {
                if (isCarry)
                {
                    ThrowBomb();
                }
            }
        }

        /// <summary>
        /// Throws the carried bomb with its beThrown, calls Tyakka on it, clears the reference and
        /// plays the throw sound; with empty hands it does nothing.
        /// </summary>
        public void ThrowItem(float angle, float force)
        {
            if (currentCarryingBomb != null)
            {
                currentCarryingBomb.beThrown(angle, force);
                currentCarryingBomb.Tyakka();
                currentCarryingBomb = null;
                nageruSE.PlayOneShot(nageruSE.clip);
            }
        }

        protected TimeBomb currentCarryingBomb;
        protected Transform liftPoint;

        /// <summary>
        /// Moves the overlapping bomb to LiftPoint before parenting it there; overlappingBomb must
        /// be set whenever the hands are empty.
        /// </summary>
        public void TakeOutBomb()
        {
            if (currentCarryingBomb == null)
            {
                //まず爆弾をもっているオブジェクトの座標を修正（親は自分なので自分のところに移動するように修正）
                overlappingBomb.transform.position = liftPoint.transform.position;

                currentCarryingBomb = overlappingBomb;
                currentCarryingBomb.Carrier = liftPoint;
            }

            // Cleared on every pickup attempt so an earlier charge doesn't carry over into the
            // first release.
            readyingThrow = false;
        }

        /// <summary>
        /// Holding E longer than this adds no extra angle.
        /// </summary>
        private float maxReadyingThrowTime = 0.3f;
        bool readyingThrow;
        float readyingThrowTime;

        public void ThrowBombReady()
        {
            // Only a call made while not already charging records the start time.
            if (!readyingThrow)
            {
                readyingThrow = true;
                readyingThrowTime = Time.time;
            }
        }

        public void ThrowBomb()
        {
            if (readyingThrow)
            {
                // Hold time is capped at 0.3 s and scaled to 0 to 1; for example 0.15 s gives rate
                // 0.5, so the angle is 40 degrees, or 140 when facing left.
                var timeToCharge = Time.time - readyingThrowTime;
                if (timeToCharge > maxReadyingThrowTime)
                {
                    timeToCharge = maxReadyingThrowTime;
                }

                //0.0~1.0 割合
                var rate = timeToCharge / maxReadyingThrowTime;

                // A quick tap throws flat at 0 degrees, or 180 facing left; a full charge aims 80
                // degrees up, always with force 800.
                var angle = 80.0f * rate;

                if (this.FacingRight)
                {
                    //angleはそのままでいい
                }
                else
                {
                    angle = 180.0f - angle;//反転させる
                }


                //入力した力の角度でボムを発射させる
                ThrowItem(angle, 800.0f);
            }
        }
    }
}
