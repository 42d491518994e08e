/*
 * Base for carriable physics items. Setting Carrier to a transform parents the item to it and
 * makes the body kinematic. beThrown detaches the item and queues a force, which the next
 * FixedUpdate applies once after making the body dynamic again. FixedUpdate also damps sideways
 * sliding whenever vertical velocity is zero.
 */
using UnityEngine;

namespace GGJ2019.Scripts
{
    [RequireComponent(typeof(Rigidbody2D))]
    public abstract class LiftableItem : MonoBehaviour
    {
        private Rigidbody2D rigidbody2d;
        /// <summary>
        /// Set by beThrown and cleared once the force is applied, or when the item is picked up.
        /// </summary>
        private bool hasBeenThrown;
        private Vector2 throwingForce;
    
        /// <summary>
        /// Write-only. A non-null transform parents and freezes the item; null only unparents it
        /// and leaves isKinematic unchanged.
        /// </summary>
        public Transform Carrier
        {
            set
            {
                //アイテムを持つときの処理
                if(value != null)
                {
                    transform.parent = value.transform;
                    //子になったアイテムが物理演算してしまうのを防ぐ
                    rigidbody2d.isKinematic = true;
    
                    //発射されてる途中で持たれると空中で止まるためキャンセルする
                    hasBeenThrown = false;
                }
                else
                {
                    transform.parent = null;
                }
            }
        }
    
        protected virtual void Awake()
        {
            rigidbody2d = GetComponent<Rigidbody2D>();
        }
    
        private void FixedUpdate()
        {
            if (hasBeenThrown)
            {
                hasBeenThrown = false;
    
                rigidbody2d.isKinematic = false;
                rigidbody2d.AddForce(throwingForce);
            }

            // Each physics step with exactly zero vertical velocity keeps 75% of horizontal speed,
            // so 4 becomes 3.
            if (rigidbody2d.velocity.y == 0f)
            {
                if(Mathf.Abs(rigidbody2d.velocity.x) > 0f)
                {
                    //投げたときにぐにゅっと移動するのを防ぐ
                    rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x * 0.75f, rigidbody2d.velocity.y);
                }
            }
        }
        public void beThrown(float angle, float force)
        {
            if (!hasBeenThrown)
            {
                var theta = Mathf.Deg2Rad * angle;
                this.Carrier = null;
    
                hasBeenThrown = true;
                throwingForce = new Vector2(Mathf.Cos(theta) * force, Mathf.Sin(theta) * force); //引数は角度をラジアンに変換するためMathf.Deg2Radをかける
                
            }
        }
    }}
