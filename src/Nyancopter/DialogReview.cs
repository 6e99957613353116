/*
 * Handles the three answers to the review prompt by writing the saved counter that the field map
 * checks. Reviewing or declining for good sets it to the never-show value, so the prompt stops.
 * Choosing later resets it to 0, so counting starts over. Each choice then destroys the dialog.
 */
using UnityEngine;
using Belravio;

namespace Nyancopter
{
    public class DialogReview : MonoBehaviour
    {
        public void ClickReview()
        {
            Log.D("Click Review");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.ReviewApp();
            PlayerPrefsManager.CountReviewDialog = Constant.CountNeverShowReviewDialog;
            Destroy(gameObject);
        }

        public void ClickNeverShow()
        {
            Log.D("Click Never Show");
            SoundManager.Instance.PlaySE("se_select_button");
            PlayerPrefsManager.CountReviewDialog = Constant.CountNeverShowReviewDialog;
            Destroy(gameObject);
        }

        public void ClickAfter()
        {
            Log.D("Click After");
            SoundManager.Instance.PlaySE("se_select_button");
            PlayerPrefsManager.CountReviewDialog = 0;
            Destroy(gameObject);
        }
    }
}
