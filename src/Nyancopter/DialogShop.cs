/*
 * Confirms leaving for the shop: OK loads the Shop scene, while Cancel hides this dialog and
 * reactivates the background that Start hid.
 */
using UnityEngine;
using Belravio;

namespace Nyancopter
{
    public class DialogShop : MonoBehaviour
    {
        public GameObject Background;

        void Start()
        {
            Background.SetActive(false);
        }

        public void ClickOK()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            Application.LoadLevel("Shop");
        }

        public void ClickCancel()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            Background.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
