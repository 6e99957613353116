/*
 * Controls the title screen. Awake asks CampaignManager to load campaign data, and when its
 * callback reports an active campaign, it swaps the start button to the campaign sprite. Start
 * plays the menu BGM and matches the sound button to the saved setting. The Click* handlers log
 * analytics and play a button sound, then load the field map, toggle sound, open the how-to
 * dialog, or pass control to recording, ranking, Twitter or the store page. For those external
 * ones, popup ads are disabled first.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace Nyancopter
{
    public class TopGUIController : MonoBehaviour
    {
        public GameObject ButtonSound;
        public GameObject ButtonStart;
        public Sprite SpriteSoundOn;
        public Sprite SpriteSoundOff;
        public Sprite SpriteStartCampaign;
        public GameObject DialogHowToPlay;

        void Awake()
        {
            // The sprite swap waits for this callback, so it takes effect only once loading has
            // finished.
            CampaignManager.Instance.LoadCampaign(() =>
            {
                Log.D("キャンペーンデータ取得完了");
                if (CampaignManager.Instance.IsDuringCampaign())
                {
                    Log.D("キャンペーン期間中");
                    Log.D(CampaignManager.Instance.GetCampaignText());
                    ButtonStart.GetComponent<Image>().sprite = SpriteStartCampaign;
                }
                else
                {
                    Log.D("キャンペーン期間外");
                }
            }, false);
        }

        void Start()
        {
            NativePlugin.SendAnalyticsScreen("トップ");
            /* サウンド */
            SoundManager.Instance.PlayBGM("bgm_others");
            /* サウンド有効化の設定反映 */
            SetButtonSoundState();
        }

        public void ClickStart()
        {
            Log.D("Click Start");
            /* ロード */
            SoundManager.Instance.PlaySE("se_select_button");
            // Loaded asynchronously through GameManager, unlike the Application.LoadLevel calls on
            // the other screens.
            GameManager.Instance.LoadSceneAsync("FieldMap");
        }

        /* サウンドボタン押下 */
        public void ClickSound()
        {
            Log.D("Click Sound");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "音量");
            SoundManager.Instance.PlaySE("se_select_button");
            /* OnOff切替え */
            PlayerPrefsManager.SoundEnable = !PlayerPrefsManager.SoundEnable;
            /* ボタンの画像切替え */
            SetButtonSoundState();
            /* 音の状態切替え */
            if (PlayerPrefsManager.SoundEnable)
            {
                // Reached only when the toggle above has just turned sound on; the flag was
                // flipped and saved before this check.
                SoundManager.Instance.PlayBGM("bgm_others");
            }
            else
            {
                SoundManager.Instance.StopBGM();
            }
        }

        public void ClickMovie()
        {
            Log.D("Click Sound");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "プレイ動画");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.DisablePopupAd();

            Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPlay();
        }

        public void ClickRanking()
        {
            Log.D("Click Sound");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "ランキング");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.DisablePopupAd();

            Kayac.Lobi.SDK.LobiRankingBridge.PresentRanking();
        }

        public void ClickTweet()
        {
            Log.D("Click Sound");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "Twitter");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.DisablePopupAd();

            string message = "激ムズ！にゃんコプターハマる！シッポを回して空を飛ぶ！ #にゃんコプター "
                + "https://twitter.com/sample_event/status/697994651957997568/photo/1";
            // Same result handling as the stage-clear share: only a missing account or a missing
            // app shows an alert.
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

        public void ClickApps()
        {
            Log.D("Click Sound");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "ねこアプリ");
            SoundManager.Instance.PlaySE("se_select_button");
            NativePlugin.DisablePopupAd();

            // Opens the store's developer page outside the game.
            Application.OpenURL("https://play.google.com/store/apps/developer?id=SampleStudio");
        }

        public void ClickHowtoplay()
        {
            Log.D("Click Hot To Play");
            NativePlugin.SendAnalyticsEvent("Top", "Tap", "操作説明");
            SoundManager.Instance.PlaySE("se_select_button");

            DialogHowToPlay.SetActive(true);
        }

        /* サウンドボタンの画像切替え */
        void SetButtonSoundState()
        {
            // Called from Start and after each toggle, so the sprite always follows the saved
            // flag.
            if (PlayerPrefsManager.SoundEnable)
            {
                ButtonSound.GetComponent<Image>().sprite = SpriteSoundOn;
            }
            else
            {
                ButtonSound.GetComponent<Image>().sprite = SpriteSoundOff;
            }
        }
    }
}
