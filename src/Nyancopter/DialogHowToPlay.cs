/*
 * Closes the how-to-play panel by deactivating it rather than destroying it, so it can be shown
 * again, then runs the optional CloseCallback.
 */
using UnityEngine;
using Belravio;

namespace Nyancopter
{
    public class DialogHowToPlay : MonoBehaviour
    {

        public System.Action CloseCallback { get; set; }

        public void ClickCloseHowtoplay()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            gameObject.SetActive(false);
            if (CloseCallback != null)
            {
                CloseCallback();
            }
        }
    }
}
