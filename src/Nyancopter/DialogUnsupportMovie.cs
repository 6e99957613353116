/*
 * Dismisses the unsupported-recording notice by deactivating it, so it can be shown again.
 */
using UnityEngine;
using Belravio;

namespace Nyancopter
{
    public class DialogUnsupportMovie : MonoBehaviour
    {
        public void ClickOK()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            gameObject.SetActive(false);
        }
    }
}
