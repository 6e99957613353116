/*
 * Presents the unlock offer for the snow field and unlocks it when the player shares the app.
 * Start fills in the message and hides the review button. Twitter and Facebook posts unlock only
 * on a Done result; cancelled, missing-account and missing-app results leave the field locked, and
 * the last two show an alert. ReleaseSnowStage saves the unlock, removes the dialog and asks the
 * field map controller to redraw its field buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace Nyancopter
{
    public class DialogReleaseSnow : MonoBehaviour
    {
        public Text TextMessage;
        public GameObject ButtonReview;

        void Start()
        {
            TextMessage.text = "本アプリを<color=red>SNSでご紹介</color>していただくと、フィールドが解放されます。\n今後も無料でアプリを提供できるよう、1人でも多くの方にご紹介いただけると幸いです。";
            ButtonReview.SetActive(false);
        }

        /// <summary>
        /// Opens the store review and unlocks at once, without waiting for any result from the
        /// review screen.
        /// </summary>
        public void ClickReview()
        {
            Log.D("Click Review");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.ReviewApp();

            ReleaseSnowStage();
        }

        public void ClickTwitter()
        {
            Log.D("Click Twitter");
            SoundManager.Instance.PlaySE("se_select_button");
            // The callback receives the post result; only Done unlocks the field, so after a
            // cancelled or failed post the dialog stays open for another try.
            SNS.PostTwitter("激ムズ！にゃんコプターハマる！シッポを回して空を飛ぶ！ゆきやまに挑戦！ #にゃんコプター https://media.example/status/photo/1", "http://link.example/game", result => {
                switch (result)
                {
                    case SNSResult.Done:
                        ReleaseSnowStage();
                        break;
                    case SNSResult.Cancelled:
                        Log.D("Twitterキャンセル");
                        break;
                    case SNSResult.NotAccount:
                        Log.D("Twitterアカウント未設定");
                        Alert.Show(null, "端末のTwitterアカウントが設定されていません。設定アプリより設定してください。", "OK", true);
                        break;
                    case SNSResult.NoIntentApp:
                        Log.D("Twitterアプリなし");
                        Alert.Show(null, "対応するアプリがインストールされていません", "OK", true);
                        break;
                }
            });
        }

        public void ClickFacebook()
        {
            Log.D("Click Facebook");
            SoundManager.Instance.PlaySE("se_select_button");
            SNS.PostFacebook("激ムズ！にゃんコプターハマる！シッポを回して空を飛ぶ！ゆきやまに挑戦！ #にゃんコプター", "http://link.example/game", result => {
                switch (result)
                {
                    case SNSResult.Done:
                        ReleaseSnowStage();
                        break;
                    case SNSResult.Cancelled:
                        Log.D("Facebookキャンセル");
                        break;
                    case SNSResult.NotAccount:
                        Log.D("Facebookアカウント未設定");
                        Alert.Show(null, "端末のFacebookアカウントが設定されていません。設定アプリより設定してください。", "OK", true);
                        break;
                    case SNSResult.NoIntentApp:
                        Log.D("Facebook");
                        Alert.Show(null, "Facebookアプリがインストールされていません", "OK", true);
                        break;
                }
            });
        }

        /// <summary>
        /// Finds the controller by the scene object name FieldMapGUIController; the flag is saved
        /// first so SetFieldButtonState sees snow as released and drops the lock sprite.
        /// </summary>
        void ReleaseSnowStage()
        {
            PlayerPrefsManager.ReleasedStageSnow = true;
            Destroy(gameObject);
            var fieldMapGUIController = GameObject.Find("FieldMapGUIController").GetComponent<FieldMapGUIController>();
            fieldMapGUIController.SetFieldButtonState();
        }
    }
}
