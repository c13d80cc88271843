using UnityEngine;
using UnityEngine.UI;


namespace PelnoRen
{
    /// <summary>
    /// This is the script attached to the Coins Text /gameObject
    /// Where StoreManager is integrated
    /// </summary>
    public class CoinsStatus : MonoBehaviour
    {

        public Text txt;

        private void OnEnable()
        {
            // Subscribed on enable and removed on disable so a hidden text is not updated.
            StoreManager.coinsUpdatedEvent += updateCoins;


            // Falls back to a child Text when none is assigned in the inspector.
            if (txt == null)
            {
                txt = GetComponentInChildren<Text>();
            }

            txt.text = StoreManager.GetCoins().ToString();
        }


        void updateCoins()
        {
            if (txt)
            {
                txt.text = StoreManager.GetCoins().ToString();
            }
        }


        private void OnDisable()
        {
            StoreManager.coinsUpdatedEvent -= updateCoins;
        }
    }
}
