/*
 * Shows the house's block count as text padded to at least two digits, for example 7 as "07" and
 * 123 as "123", refreshed on each change.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2019.Scripts
{
    public class PlayerNokoriBlockCountView : MonoBehaviour
    {
        [SerializeField]
        private PlayerHouse house;

        private Text text;

        // Start is called before the first frame update
        void Start()
        {
            text = GetComponent<Text>();
            text.text = string.Format("{0:00}", house.BlockCount());

            // A ReactiveProperty also emits its current value on subscription, so the text is
            // written again right away.
            house.BlockCountAsObservable()
                .Subscribe(count =>
                {
                    text.text = string.Format("{0:00}", count);
                });
        }
    }
}
