/*
 * Builds the game-over screen. On start it stops the music, plays a failure sound and hides a
 * scene banner if one named "NendAdBanner" exists. It then fills the stage, best-time, coin and
 * star texts from GameManager and PlayerPrefsManager and shows the rectangle ad over the canvas.
 * Each button handler plays the button sound and then shows, hides or removes an ad before acting.
 * The stage lookups switch on the current field and index per-stage arrays with PlayStageNumber -
 * 1, so stage numbers are 1-based. OnDestroy removes the rectangle ad and shows again the banner
 * that Start hid.
 */
using UnityEngine;
using NendUnityPlugin.AD;
using UnityEngine.UI;
using Belravio;
using Kayac.Lobi.SDK;

namespace Nyancopter
{
    public class GameOverGUIController : MonoBehaviour
    {
        public GameObject ObjCanvas;
        public GameObject ObjContent;
        public GameObject TextStageNumber;
        public GameObject TextBestTime;
        public GameObject TextCoin;
        public GameObject TextStar;
        public GameObject DialogCharacterSelectPrefab;

        /// <summary>
        /// Set only when Start finds the banner object; otherwise it stays null, which OnDestroy
        /// checks before calling Show.
        /// </summary>
        private NendAdBanner adBanner;

        void Start()
        {
            NativePlugin.SendAnalyticsScreen("ゲームオーバー");
            // BGMを流さない
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE("se_result_failure");

            // If no active object has this name, the banner step is skipped and nothing is shown
            // again on destroy.
            GameObject obj = GameObject.Find("NendAdBanner");
            if (obj != null)
            {
                this.adBanner = obj.GetComponent<NendAdBanner>();
                adBanner.Hide();
            }

            // ステージ
            TextStageNumber.GetComponent<Text>().text = GameManager.Instance.PlayStageNumber.ToString();

            // A stage counts as cleared when at least one star is stored for it; an uncleared
            // stage shows 0.00 instead of its stored time.
            if (IsCleared()) {
                // "{0:0.00}" keeps two decimals, so a best time of 12.345 shows as "12.35".
                TextBestTime.GetComponent<Text>().text = string.Format("{0:0.00}", GetBestTime());
            } else {
                TextBestTime.GetComponent<Text>().text = "0.00";
            }

            // 獲得金額
            int coin = PlayerPrefsManager.CountCoin;
            // "{0:#,0}" groups thousands: 1234567 shows as "1,234,567", and 0 still shows "0".
            TextCoin.GetComponent<Text>().text = string.Format("{0:#,0}", coin);

            // 星
            int starCount = PlayerPrefsManager.SumStarForest + PlayerPrefsManager.SumStarSnow + PlayerPrefsManager.SumStarVolcano;
            // The numerator adds the three fields' star sums; with 5, 7 and 3 stars it reads "15/"
            // followed by GameParam.MaxStarCount.
            TextStar.GetComponent<Text>().text = string.Format("{0}/{1}", starCount, GameParam.MaxStarCount);

            NativePlugin.ShowRectangleAD(ObjCanvas, ObjContent);
        }

        /// <summary>
        /// Runs when the scene unloads, including after ClickMap and the Escape handler load
        /// FieldMap. The banner is shown again only if Start found it.
        /// </summary>
        void OnDestroy() {
            NativePlugin.RemoveRectangleAD();
            if(this.adBanner != null) {
                adBanner.Show();
            }
        }

        public void ClickRetry()
        {
            Log.D("Click Retry");
            SoundManager.Instance.PlaySE("se_select_button");

            // Hidden rather than removed, so the dialog's close callback can show it again; the
            // start callback removes it instead.
            NativePlugin.HideRectangleAD();

            int[] count = GetCountStars();
            // Stage 1 reads count[0]; a stage number larger than the array length throws
            // IndexOutOfRangeException before the dialog is created.
            int starCount = count[GameManager.Instance.PlayStageNumber - 1];

            GameObject popupObject = Instantiate(DialogCharacterSelectPrefab);
            DialogCharacterSelect popup = popupObject.GetComponent<DialogCharacterSelect>();
            popup.SetStage(
                GameManager.Instance.PlayFieldStage,
                GameManager.Instance.PlayStageNumber,
                starCount
            );
            popup.setCallbackClose(() => {
                NativePlugin.ShowRectangleAD(ObjCanvas, ObjContent);
            });
            popup.setCallbackStart(NativePlugin.RemoveRectangleAD);
        }

        public void ClickMap()
        {
            Log.D("Click Map");
            SoundManager.Instance.PlaySE("se_select_button");

            // Removed before the scene switch; OnDestroy then calls RemoveRectangleAD a second
            // time as this scene unloads.
            NativePlugin.RemoveRectangleAD();
            Application.LoadLevel("FieldMap");
        }

        public void ClickTweet()
        {
            Log.D("Click Tweet");
            SoundManager.Instance.PlaySE("se_select_button");

            NativePlugin.DisablePopupAd();

            var stageString = "";
            // Maps the field to the stage name placed in the tweet; any other field value throws
            // UnityException before anything is posted.
            switch (GameManager.Instance.PlayFieldStage)
            {
            case FieldStage.Forest:
                stageString = "もり";
                break;
            case FieldStage.Snow:
                stageString = "ゆきやま";
                break;
            case FieldStage.Volcano:
                stageString = "かざん";
                break;
            default:
                throw new UnityException("Invalid Stage Filed");
            }
            // {0} is the field name, {1} the stage number and {2} a fixed link appended to the
            // text.
            var tweetString = string.Format("ムズい。。ↀωↀ …{0}のステージ{1}をクリア失敗！ あんなにシッポを回したのに・・・ #にゃんコプター {2}", stageString, GameManager.Instance.PlayStageNumber, "https://social.example/status/photo/1");

            // Done and Cancelled are only logged; NotAccount and NoIntentApp also show an alert.
            // Any other result matches no case and does nothing.
            SNS.PostTwitter(tweetString, "http://app.example/", (SNSResult result) => {
                switch (result)
                {
                    case SNSResult.Done:
                    Log.D("Twitter完了");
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

        public void ClickMovie()
        {
            Log.D("Click Movie");
            SoundManager.Instance.PlaySE("se_select_button");

            NativePlugin.DisablePopupAd();

            // An enum formats as its name, so Forest stage 3 gives the id "Forest_3".
            string playId = string.Format("{0}_{1}", GameManager.Instance.PlayFieldStage, GameManager.Instance.PlayStageNumber);
            LobiRecBridge.PresentLobiPlay("", playId, false, "");
        }

        // 該当ステージの獲得した星の数を取得
        private int[] GetCountStars()
        {
            // Returns the current field's star array, which callers index by stage number minus
            // one; an unknown field throws UnityException.
            switch (GameManager.Instance.PlayFieldStage)
            {
            case FieldStage.Forest:
                return PlayerPrefsManager.CountStarForest;
            case FieldStage.Snow:
                return PlayerPrefsManager.CountStarSnow;
            case FieldStage.Volcano:
                return PlayerPrefsManager.CountStarVolcano;
            default:
                throw new UnityException("Invalid Stage Filed");
            }
        }

        // 該当ステージをクリア済みかどうか
        private bool IsCleared()
        {
            int[] count = GetCountStars();
            // True when the stage has at least one star; a stage number of 0 would read index -1
            // and throw.
            return count[GameManager.Instance.PlayStageNumber - 1] > 0;
        }

        // 該当ステージのベストタイムを取得
        private float GetBestTime()
        {
            float[] bestTimes;
            switch (GameManager.Instance.PlayFieldStage)
            {
            case FieldStage.Forest:
                bestTimes = PlayerPrefsManager.BestTimeForest;
                break;
            case FieldStage.Snow:
                bestTimes = PlayerPrefsManager.BestTimeSnow;
                break;
            case FieldStage.Volcano:
                bestTimes = PlayerPrefsManager.BestTimeVolcano;
                break;
            default:
                throw new UnityException("Invalid Stage Filed");
            }
            // Stage 1 reads bestTimes[0]. Start calls this only after IsCleared, so a stage
            // without stars never shows its stored time.
            return bestTimes[GameManager.Instance.PlayStageNumber-1];
        }

    }
}
