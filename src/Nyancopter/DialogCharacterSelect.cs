/*
 * Drives the pre-game dialog for one stage. SetStage fills in the stage number, earned stars, star
 * time conditions and saved best time. Start applies the initial character and the saved recording
 * preference. ClickStart copies the chosen stage, character and recording flag into GameManager,
 * then loads the Game scene. The recording flag lives in isRec: ClickMovie toggles it,
 * SetButtonRecState mirrors it onto the button, and it is saved only when play starts. ClickBack
 * destroys the dialog and fires the close callback, while ClickStart fires the start callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;
using Kayac.Lobi.SDK;

namespace Nyancopter
{
    public class DialogCharacterSelect : MonoBehaviour
    {
        public GameObject TextStage;
        public GameObject ImageStar1;
        public GameObject ImageStar2;
        public GameObject ImageStar3;
        public GameObject TextBestTime;
        public GameObject TextStarCondition3;
        public GameObject TextStarCondition2;
        public GameObject TextStarCondition1;
        /// <summary>
        /// Character shown and assigned to GameManager when the dialog starts; ClickStart reads
        /// GameManager's PlayerConfig, not this field, so any later change there wins.
        /// </summary>
        public CharacterConfig InitialSelectConfig;
        public GameObject ImageSelected;
        public GameObject TextSelectedDescription;
        public GameObject ButtonMovie;
        public GameObject ButtonMovieImage;
        public GameObject ButtonMovieText;
        public GameObject DialogUnsupportMovie;
        public Sprite SpriteStarOn;
        public Sprite SpriteStarOff;
        public Sprite SpriteButtonMovieOn;
        public Sprite SpriteButtonMovieOff;
        public Sprite SpriteRecOn;
        public Sprite SpriteRecOff;

        /// <summary>
        /// Recording choice for the next play; it starts from the saved preference and is forced
        /// false when recording is unsupported on the device.
        /// </summary>
        bool isRec;
        FieldStage fieldStage;
        int stageNumber;

        System.Action callbackClose;
        System.Action callbackStart;

        void Start()
        {
            ImageSelected.GetComponent<Image>().sprite = InitialSelectConfig.SelectedImage;
            TextSelectedDescription.GetComponent<Text>().text = InitialSelectConfig.Description;
            // Assigning here makes the initial character the one ClickStart uses even if the
            // player never picks another.
            GameManager.Instance.PlayerConfig = InitialSelectConfig;

            isRec = PlayerPrefsManager.RecState;
            // Forcing false keeps a saved On state from carrying over on a device that cannot
            // record; ClickStart then saves false back.
            if (!LobiRecBridge.IsSupported())
            {
                isRec = false;
            }
            SetButtonRecState();
        }

        /// <summary>
        /// countStar is the number of stars already earned on this stage (0 to 3) and stageNumber
        /// is 1-based; both field and number are kept for ClickStart.
        /// </summary>
        public void SetStage(FieldStage fieldStage, int stageNumber, int countStar)
        {
            this.fieldStage = fieldStage;
            this.stageNumber = stageNumber;

            var starCoinData = StarCoinData.CreateFromStage(fieldStage, stageNumber);

            TextStage.GetComponent<Text>().text = stageNumber.ToString();

            // Stars light cumulatively: with countStar 2 the second and first images switch on and
            // the third keeps its current sprite.
            if (countStar >= 3)
            {
                ImageStar3.GetComponent<Image>().sprite = SpriteStarOn;
            }
            if (countStar >= 2)
            {
                ImageStar2.GetComponent<Image>().sprite = SpriteStarOn;
            }
            if (countStar >= 1)
            {
                ImageStar1.GetComponent<Image>().sprite = SpriteStarOn;
            }

            // The {0:0.00} format shows two decimals, so a time3 of 12.5 displays as 12.50.
            TextStarCondition3.GetComponent<Text>().text = string.Format("{0:0.00}秒以内にクリア", starCoinData.time3);
            TextStarCondition2.GetComponent<Text>().text = string.Format("{0:0.00}秒以内にクリア", starCoinData.time2);
            TextStarCondition1.GetComponent<Text>().text = "クリア";

            float[] bestTimes;
            switch (fieldStage)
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
                    // Any field other than the three handled ones stops the setup with an
                    // exception.
                    throw new UnityException("Invalid Stage Filed");
            }
            // bestTimes is indexed by stage number minus one, so stage 1 reads element 0; a stage
            // with no stars shows 0.00 instead of the stored value.
            if (countStar > 0)
            {
                TextBestTime.GetComponent<Text>().text = string.Format("{0:0.00}", bestTimes[stageNumber - 1]);
            }
            else
            {
                TextBestTime.GetComponent<Text>().text = "0.00";
            }
        }

        public void setCallbackClose(System.Action callback)
        {
            callbackClose = callback;
        }

        public void setCallbackStart(System.Action callback)
        {
            callbackStart = callback;
        }

        /// <summary>
        /// GameManager and the saved preference are set before the callback and analytics run, and
        /// the scene load comes last, so every value is in place when the Game scene reads it.
        /// </summary>
        public void ClickStart()
        {
            Log.D("Click Start");
            SoundManager.Instance.PlaySE("se_select_gamestart");

            GameManager.Instance.PlayFieldStage = fieldStage;
            GameManager.Instance.PlayStageNumber = stageNumber;
            GameManager.Instance.IsRecMovie = isRec;
            PlayerPrefsManager.RecState = isRec;

            // Character 1 is never consumed; any other character uses up one of its possessed
            // count, so a count of 3 becomes 2.
            if (GameManager.Instance.PlayerConfig.Id != 1)
            {
                var count = PlayerPrefsManager.GetCountPossessionChar(GameManager.Instance.PlayerConfig.Id);
                PlayerPrefsManager.SetCountPossessionChar(GameManager.Instance.PlayerConfig.Id, count - 1);
            }

            if (callbackStart != null)
            {
                callbackStart();
            }

            // Analytics labels are sent only for character ids 1 to 5 and the three fields; other
            // values send nothing.
            switch(GameManager.Instance.PlayerConfig.Id)
            {
                case 1: NativePlugin.SendAnalyticsEvent("CharacterSelect", "Tap", "にゃんぷー"); break;
                case 2: NativePlugin.SendAnalyticsEvent("CharacterSelect", "Tap", "デブねこ"); break;
                case 3: NativePlugin.SendAnalyticsEvent("CharacterSelect", "Tap", "マッチョねこ"); break;
                case 4: NativePlugin.SendAnalyticsEvent("CharacterSelect", "Tap", "赤ちゃんねこ"); break;
                case 5: NativePlugin.SendAnalyticsEvent("CharacterSelect", "Tap", "ロボねこ"); break;
            }
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Forest: NativePlugin.SendAnalyticsEvent("StageSelect", "Tap", string.Format("もり_{0}", GameManager.Instance.PlayStageNumber)); break;
                case FieldStage.Snow: NativePlugin.SendAnalyticsEvent("StageSelect", "Tap", string.Format("ゆきやま_{0}", GameManager.Instance.PlayStageNumber)); break;
                case FieldStage.Volcano: NativePlugin.SendAnalyticsEvent("StageSelect", "Tap", string.Format("かざん_{0}", GameManager.Instance.PlayStageNumber)); break;
            }

            GameManager.Instance.LoadSceneAsync("Game");
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the close callback still runs after
        /// destruction is requested.
        /// </summary>
        public void ClickBack()
        {
            Log.D("Click Back");
            SoundManager.Instance.PlaySE("se_select_button");
            Destroy(gameObject);
            if (callbackClose != null)
            {
                callbackClose();
            }
        }

        public void ClickMovie()
        {
            SoundManager.Instance.PlaySE("se_select_button");

            // On unsupported devices the toggle never changes and the unsupported-movie dialog is
            // shown instead.
            if (!LobiRecBridge.IsSupported())
            {
                DialogUnsupportMovie.SetActive(true);
                return;
            }

            isRec = !isRec;
            SetButtonRecState();
        }

        /// <summary>
        /// Swaps the button background, icon and label together so all three reflect isRec; the
        /// label uses rich-text size markup for the On/Off line.
        /// </summary>
        void SetButtonRecState()
        {
            if (isRec)
            {
                ButtonMovie.GetComponent<Image>().sprite = SpriteButtonMovieOn;
                ButtonMovieImage.GetComponent<Image>().sprite = SpriteRecOn;
                ButtonMovieText.GetComponent<Text>().text = "録画\n<size=32>On</size>";
            }
            else
            {
                ButtonMovie.GetComponent<Image>().sprite = SpriteButtonMovieOff;
                ButtonMovieImage.GetComponent<Image>().sprite = SpriteRecOff;
                ButtonMovieText.GetComponent<Text>().text = "録画\n<size=32>Off</size>";
            }
        }
    }
}
