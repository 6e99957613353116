using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Belravio;

namespace Nyancopter
{
    public class GoalGUIController : MonoBehaviour
    {
        public GameObject ObjCanvas;
        public GameObject ObjContent;
        public GameObject ImageCharacter;
        public GameObject TextStageNumber;
        public GameObject TextGoalTime;
        public GameObject TextBestTime;
        public GameObject TextCoin;
        public GameObject TextSumCoin;
        public GameObject TextSumStar;
        public GameObject ImageStars;
        public GameObject ImageStar1;
        public GameObject ImageStar2;
        public GameObject ImageStar3;
        public GameObject ImageCampaignStars;
        public GameObject ImageCampaignStar1;
        public GameObject ImageCampaignStar2;
        public GameObject ImageCampaignStar3;
        public GameObject ButtonNext;
        public GameObject ButtonPostMovie;
        public GameObject ButtonCampaign;
        public GameObject ButtonMovieAD;
        public Sprite SpriteStarOn;
        public Sprite SpriteStarOff;
        public GameObject DialogCharacterSelectPrefab;
        public GameObject DialogCampaignPrefab;
        /// <summary>
        /// Coins awarded by this clear, kept from Start so DoubleCoin can award the same amount a
        /// second time.
        /// </summary>
        private int currentGetCoin;
        /// <summary>
        /// Banner found in the scene during Start; it stays null when none exists, and then
        /// OnDestroy has nothing to re-show.
        /// </summary>
        private NendUnityPlugin.AD.NendAdBanner adBanner;

        /// <summary>
        /// Ad type chosen in Start and reused by ClickMovieAD, so the button plays the same type
        /// whose availability was checked when it was shown.
        /// </summary>
        private int videoAdType;

        void Start()
        {
            NativePlugin.SendAnalyticsScreen("ゲームクリア");

            /* サウンド */
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE("se_result_success");

            // The banner is hidden while this screen is up, and OnDestroy shows it again.
            var adBannerObj = GameObject.Find("NendAdBanner");
            if (adBannerObj != null)
            {
                adBanner = adBannerObj.GetComponent<NendUnityPlugin.AD.NendAdBanner>();
                adBanner.Hide();
            }

            Log.D("Stage: {0}", GameManager.Instance.PlayStageNumber);

            /* キャンペーン表示切替え */
            if (GameManager.Instance.PlayStageNumber == GameParam.MaxStageCount && CampaignManager.Instance.IsDuringCampaign())
            {
                // The campaign layout is used only on the last stage while a campaign runs. The
                // character art and normal star row then give way to the campaign button and
                // campaign star row.
                ImageCharacter.SetActive(false);
                ButtonCampaign.SetActive(true);

                ImageStars.SetActive(false);
                ImageCampaignStars.SetActive(true);
            }
            else
            {
                ImageCharacter.SetActive(true);
                ButtonCampaign.SetActive(false);

                ImageStars.SetActive(true);
                ImageCampaignStars.SetActive(false);
            }

            /* ButtonNextの表示切替え */
            if (GameManager.Instance.PlayStageNumber >= GameParam.MaxStageCount)
            {
                // No stage follows the last one, so Next is hidden from the final stage onward.
                ButtonNext.SetActive(false);
            }
            else
            {
                ButtonNext.SetActive(true);
            }

            if (GameManager.Instance.IsRecMovie)
            {
                // The share-video button appears only when this run was recorded.
                ButtonPostMovie.SetActive(true);
            }
            else
            {
                ButtonPostMovie.SetActive(false);
            }

            /* ステージ数表示 */
            TextStageNumber.GetComponent<Text>().text = GameManager.Instance.PlayStageNumber.ToString();
            /* クリア時間表示 */
            TextGoalTime.GetComponent<Text>().text = string.Format("{0:0.00}", GameManager.Instance.GoalTime);
            /* ベストタイム表示、更新処理 */
            var bestTimes = GetBestTimes();
            // Per-stage arrays are zero-based, so stage 5 reads index 4.
            int position = GameManager.Instance.PlayStageNumber - 1;
            // The comparison is strict, so an equal time leaves the save alone. For example, with
            // 12.50 saved, a run of 11.80 is stored and shown, while a run of 12.50 changes
            // nothing.
            if (GameManager.Instance.GoalTime < bestTimes[position])
            {
                bestTimes[position] = GameManager.Instance.GoalTime;
                UpdateBestTime(bestTimes);
            }
            // Reads the array after the possible update, so a new record is what gets displayed.
            TextBestTime.GetComponent<Text>().text = string.Format("{0:0.00}", bestTimes[position]);

            /* 星、星の枚数更新処理 */
            var starCoinData = StarCoinData.CreateFromStage(GameManager.Instance.PlayFieldStage, GameManager.Instance.PlayStageNumber);
            int currentStar = GetStar(starCoinData);
            // GetStar never returns less than 1, so star one is always lit. The descending >=
            // checks light every star up to the count; for example, 2 lights stars 1 and 2. Both
            // rows are set whichever one is visible.
            if (currentStar >= 3)
            {
                ImageStar3.GetComponent<Image>().sprite = SpriteStarOn;
                ImageCampaignStar3.GetComponent<Image>().sprite = SpriteStarOn;
            }
            if (currentStar >= 2)
            {
                ImageStar2.GetComponent<Image>().sprite = SpriteStarOn;
                ImageCampaignStar2.GetComponent<Image>().sprite = SpriteStarOn;
            }
            if (currentStar >= 1)
            {
                ImageStar1.GetComponent<Image>().sprite = SpriteStarOn;
                ImageCampaignStar1.GetComponent<Image>().sprite = SpriteStarOn;
            }
            var countStars = GetCountStars();
            // Only a higher star count is saved. UpdateCountStars also refreshes the field's star
            // total, which is read below.
            if (countStars[position] < currentStar)
            {
                countStars[position] = currentStar;
                UpdateCountStars(countStars);
            }

            /* コイン更新処理 */
            currentGetCoin = GetCoin(currentStar, starCoinData);
            // The rich-text size tag enlarges only the number.
            TextCoin.GetComponent<Text>().text = string.Format("<size=82>{0}</size>枚GET", currentGetCoin);
            // UpdateCoin adds the coins and applies the 99999 cap before the total is read back on
            // the next line.
            UpdateCoin(currentGetCoin);
            int sumCoin = PlayerPrefsManager.CountCoin;
            TextSumCoin.GetComponent<Text>().text = string.Format("{0:#,0}", sumCoin);

            // Field star sums are read after UpdateCountStars so this run's new stars count toward
            // the total and the volcano check.
            int sumStar = PlayerPrefsManager.SumStarForest
                        + PlayerPrefsManager.SumStarSnow
                        + PlayerPrefsManager.SumStarVolcano;
            // Shown against GameParam.MaxStarCount across all three fields.
            TextSumStar.GetComponent<Text>().text = string.Format("{0}/{1}", sumStar, GameParam.MaxStarCount);

            /* 解放中ステージ数更新処理 */
            UpdateEnableStage();

            /* 休火山解放チェック処理 */
            if (GameParam.CountStarReleaseVolcano <= sumStar)
            {
                // This code only ever sets the flag to true; it never clears it.
                PlayerPrefsManager.ReleasedStageVolcano = true;
            }

            // Sent after all of this run's results have been saved.
            GameManager.Instance.SendRanking();

            // Placed into ObjContent on ObjCanvas. OnDestroy and ClickMap remove it, and the
            // dialogs hide it and show it again.
            NativePlugin.ShowRectangleAD(ObjCanvas, ObjContent);

            videoAdType = VideoAdManager.Instance.GetAdType();
            var count = PlayerPrefsManager.CountMovieAD;
            count++;
            // The saved counter counts clears since the video-ad button last appeared. With a
            // threshold of 3, clears one and two store 1 and 2, and clear three shows the button
            // and stores 0. If no video is available, the count keeps rising, so the button shows
            // on the first later clear where one is.
            if (count >= Constant.CountShowButtonMovieAD && VideoAdManager.Instance.CanShowVideoAd(videoAdType))
            {
                count = 0;
                ButtonMovieAD.SetActive(true);
            }
            else
            {
                ButtonMovieAD.SetActive(false);
            }
            PlayerPrefsManager.CountMovieAD = count;
        }

        /// <summary>
        /// Undoes Start's ad changes when the screen goes away: it removes the rectangle ad and
        /// re-shows the banner if one was found.
        /// </summary>
        void OnDestroy()
        {
            NativePlugin.RemoveRectangleAD();
            if (adBanner != null)
            {
                adBanner.Show();
            }
        }

        public void ClickMap()
        {
            Log.D("Click Map");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "マップへ");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.RemoveRectangleAD();
            // The rectangle ad is removed before the field map loads.
            Application.LoadLevel("FieldMap");
        }

        /// <summary>
        /// Opens character select for the following stage.
        /// </summary>
        public void ClickNext()
        {
            Log.D("Click Next");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "次へ");
            SoundManager.Instance.PlaySE("se_select_button");
            // Hidden rather than removed, so closing the dialog can show it again; starting play
            // removes it instead.
            NativePlugin.HideRectangleAD();
            int stageNumber = GameManager.Instance.PlayStageNumber + 1;
            var countStars = GetCountStars();
            // Index stageNumber - 1 equals the current stage number, which is the next stage's
            // zero-based slot.
            int starCount = countStars[stageNumber - 1];

            var obj = Instantiate(DialogCharacterSelectPrefab);
            var dialog = obj.GetComponent<DialogCharacterSelect>();
            dialog.SetStage(GameManager.Instance.PlayFieldStage, stageNumber, starCount);
            dialog.setCallbackClose(() => {
                NativePlugin.ShowRectangleAD(ObjCanvas, ObjContent);
            });
            dialog.setCallbackStart(NativePlugin.RemoveRectangleAD);
        }

        /// <summary>
        /// Shares a message naming the field and stage number.
        /// </summary>
        public void ClickTweet()
        {
            Log.D("Click Tweet");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "Twitter");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.DisablePopupAd();

            string stageName;
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    stageName = "もり";
                    break;
                case FieldStage.Snow:
                    stageName = "ゆきやま";
                    break;
                case FieldStage.Volcano:
                    stageName = "かざん";
                    break;
                default:
                    // An unknown field throws before anything is posted.
                    throw new UnityException("Invalid Stage Filed");
            }
            string message = string.Format("やった！٩( ‘ω’ )و{0}のステージ{1}をクリア！シッポを回して空を飛ぶ！ #にゃんコプター {2}",
                stageName, GameManager.Instance.PlayStageNumber,
                "https://twitter.com/sample_event/status/697994651957997568/photo/1");
            // The result is only logged, except when there is no account or no app, where an alert
            // tells the player.
            SNS.PostTwitter(message, "http://bit.ly/nyancopter", result =>
            {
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

        public void ClickPostMovie()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "動画共有");
            NativePlugin.DisablePopupAd();

            // Score is the goal time in hundredths, truncated; for example, 12.345 s gives 1234.
            int score = (int)(GameManager.Instance.GoalTime * 100f);
            // Built from the field enum name and the stage number, e.g. Forest_5.
            string category = string.Format("{0}_{1}", GameManager.Instance.PlayFieldStage, GameManager.Instance.PlayStageNumber);
            // Unlike ClickTweet, an unknown field leaves the name empty instead of throwing.
            string stageName = string.Empty;
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    stageName = "もりステージ";
                    break;
                case FieldStage.Snow:
                    stageName = "ゆきやまステージ";
                    break;
                case FieldStage.Volcano:
                    stageName = "かざんステージ";
                    break;
            }
            string title = string.Format("{0}{1}", stageName, GameManager.Instance.PlayStageNumber);

            Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPost(title, string.Empty, score, category);
        }

        public void ClickCampaign()
        {
            Log.D("Click Campaign");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "キャンペーン応募");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.HideRectangleAD();

            var obj = Instantiate(DialogCampaignPrefab);
            var dialog = obj.GetComponent<DialogCampaign>();
            dialog.SetEnableEntry(true);
            dialog.setCallbackClose(() =>
            {
                NativePlugin.ShowRectangleAD(ObjCanvas, ObjContent);
            });
        }

        public void ClickMovieAD()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.SendAnalyticsEvent("GameClear", "Tap", "動画広告");
            NativePlugin.DisablePopupAd();

            // Uses the type picked in Start, so it matches the availability check that showed the
            // button.
            VideoAdManager.Instance.ShowVideoAd(videoAdType);
        }

        /// <summary>
        /// Returns the current field's saved best-time array; an unknown field throws.
        /// </summary>
        float[] GetBestTimes()
        {
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    return PlayerPrefsManager.BestTimeForest;
                case FieldStage.Snow:
                    return PlayerPrefsManager.BestTimeSnow;
                case FieldStage.Volcano:
                    return PlayerPrefsManager.BestTimeVolcano;
                default:
                    throw new UnityException("Invalid Stage Filed");
            }
        }

        /// <summary>
        /// Writes the whole array back under the current field; unknown fields are ignored.
        /// </summary>
        void UpdateBestTime(float[] bestTimes)
        {
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    PlayerPrefsManager.BestTimeForest = bestTimes;
                    break;
                case FieldStage.Snow:
                    PlayerPrefsManager.BestTimeSnow = bestTimes;
                    break;
                case FieldStage.Volcano:
                    PlayerPrefsManager.BestTimeVolcano = bestTimes;
                    break;
            }
        }

        /// <summary>
        /// Tiers are checked from best down: three stars at or under time3, two at or under time2,
        /// otherwise one. With time3 10 and time2 15, a time of 9.8 gives 3, 12.0 gives 2 and 20.0
        /// gives 1.
        /// </summary>
        int GetStar(StarCoinData starCoinData)
        {
            float goalTime = GameManager.Instance.GoalTime;
            if (goalTime <= starCoinData.time3)
            {
                return 3;
            }
            if (goalTime <= starCoinData.time2)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Returns the current field's per-stage star array; an unknown field throws.
        /// </summary>
        int[] GetCountStars()
        {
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

        /// <summary>
        /// Saves the star array together with its sum, so Start can add up the three field totals
        /// without recounting.
        /// </summary>
        void UpdateCountStars(int[] countStars)
        {
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    PlayerPrefsManager.CountStarForest = countStars;
                    PlayerPrefsManager.SumStarForest = countStars.Sum();
                    break;
                case FieldStage.Snow:
                    PlayerPrefsManager.CountStarSnow = countStars;
                    PlayerPrefsManager.SumStarSnow = countStars.Sum();
                    break;
                case FieldStage.Volcano:
                    PlayerPrefsManager.CountStarVolcano = countStars;
                    PlayerPrefsManager.SumStarVolcano = countStars.Sum();
                    break;
            }
        }

        /// <summary>
        /// Any star value other than 3 or 2 falls through to coin1.
        /// </summary>
        int GetCoin(int star, StarCoinData starCoinData)
        {
            if (star == 3)
            {
                return starCoinData.coin3;
            }
            if (star == 2)
            {
                return starCoinData.coin2;
            }
            return starCoinData.coin1;
        }

        /// <summary>
        /// Adds the coins, then clamps the total to 99999; for example, 99990 + 30 gives 99999.
        /// </summary>
        void UpdateCoin(int coin)
        {
            PlayerPrefsManager.CountCoin += coin;
            if (PlayerPrefsManager.CountCoin > 99999)
            {
                PlayerPrefsManager.CountCoin = 99999;
            }
        }

        void UpdateEnableStage()
        {
            // Clearing a stage unlocks up to three stages ahead, e.g. clearing 10 allows 13; past
            // 40 the value stays at 40, and the saved maximum never goes down.
            int number = GameManager.Instance.PlayStageNumber + GameParam.AddingEnableStage;
            // Clamps the value to the last stage.
            if (number > GameParam.MaxStageCount)
            {
                number = GameParam.MaxStageCount;
            }
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest:
                    if (PlayerPrefsManager.MaxEnableStageForest < number)
                    {
                        PlayerPrefsManager.MaxEnableStageForest = number;
                    }
                    break;
                case FieldStage.Snow:
                    if (PlayerPrefsManager.MaxEnableStageSnow < number)
                    {
                        PlayerPrefsManager.MaxEnableStageSnow = number;
                    }
                    break;
                case FieldStage.Volcano:
                    if (PlayerPrefsManager.MaxEnableStageVolcano < number)
                    {
                        PlayerPrefsManager.MaxEnableStageVolcano = number;
                    }
                    break;
            }
        }

        /// <summary>
        /// Awards this clear's coins a second time through UpdateCoin, so the cap still applies,
        /// and hides the video-ad button.
        /// </summary>
        void DoubleCoin()
        {
            ButtonMovieAD.SetActive(false);
            UpdateCoin(currentGetCoin);
            // The label shows twice the award even when the cap trimmed the stored total.
            TextCoin.GetComponent<Text>().text = string.Format("<size=82>{0}</size>枚GET", currentGetCoin * 2);
            int sumCoin = PlayerPrefsManager.CountCoin;
            TextSumCoin.GetComponent<Text>().text = string.Format("{0:#,0}", sumCoin);
        }
    }
}
