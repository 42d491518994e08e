/*
 * Spawns bomb prefabs from mouse clicks. A click on this object's own collider spawns one at the
 * origin. Any left click also spawns one at the cursor's world position, so a click on the object
 * yields two.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class TestBombGenerator : MonoBehaviour
    {
        [SerializeField]
        private TimeBomb bombPrefab;
        // Start is called before the first frame update
        void Start()
        {
            this.OnMouseDownAsObservable()
                .Subscribe(_ =>
                {
                    Instantiate(bombPrefab, Vector3.zero, Quaternion.identity);
                });
        }

        // Update is called once per frame
        private void Update()
        {
            if(Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Input.mousePosition;
                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);

                // z is forced to 0 so the bomb lies on the 2D plane whatever depth
                // ScreenToWorldPoint returns.
                Instantiate(bombPrefab, new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0), Quaternion.identity);
            }
        }
    }
}
