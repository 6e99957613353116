/*
 * Runs the field map screen. Awake adjusts the three scroll views and caches each field's saved
 * stars and highest playable stage. Start shows the coin and star totals, opens the field last
 * played, and removes the review and unlock dialogs that are not needed. ChangeForest, ChangeSnow
 * and ChangeVolcano set the shared fieldStage, mirror it into GameManager, redraw the field
 * buttons and rebuild that field's stage buttons, each of which opens a character select dialog.
 * The cached values are read once, so later saves show only after the scene reloads.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace Nyancopter
{
    public class FieldMapGUIController : MonoBehaviour
    {
        public GameObject ScrollViewFrest;
        public GameObject ScrollViewSnow;
        public GameObject ScrollViewVolcano;
        public GameObject CountCoin;
        public GameObject CountStar;
        public GameObject MapForest;
        public GameObject MapSnow;
        public GameObject MapVolcano;
        public GameObject[] StageButtonsForest;
        public GameObject[] StageButtonsSnow;
        public GameObject[] StageButtonsVolcano;
        public GameObject DialogReleaseSnow;
        public GameObject DialogReleaseVolcano;
        public GameObject DialogReview;
        public GameObject ButtonCampaign;

        public GameObject ButtonForest;
        public GameObject ButtonSnow;
        public GameObject ButtonVolcano;

        public Sprite SpriteButtonForestOff;
        public Sprite SpriteButtonForestOn;
        public Sprite SpriteButtonSnowLockOff;
        public Sprite SpriteButtonSnowLockOn;
        public Sprite SpriteButtonSnowOff;
        public Sprite SpriteButtonSnowOn;
        public Sprite SpriteButtonVolcanoLockOff;
        public Sprite SpriteButtonVolcanoLockOn;
        public Sprite SpriteButtonVolcanoOff;
        public Sprite SpriteButtonVolcanoOn;

        public GameObject DialogCharacterSelectPrefab;
        public GameObject DialogCampaignPrefab;

        /// <summary>
        /// Per-stage star counts for each field, index 0 being stage 1; passed to the stage
        /// buttons.
        /// </summary>
        int[] countStarForest;
        int[] countStarSnow;
        int[] countStarVolcano;

        /// <summary>
        /// Total stars per field; added together in Start for the header count.
        /// </summary>
        int sumStarForest;
        int sumStarSnow;
        int sumStarVolcano;

        /// <summary>
        /// Highest stage number the player may enter in each field; stages above it are drawn
        /// locked.
        /// </summary>
        int maxEnableStageForest;
        int maxEnableStageSnow;
        int maxEnableStageVolcano;

        /// <summary>
        /// Field currently shown; SetFieldButtonState and the stage button click callbacks read it.
        /// </summary>
        FieldStage fieldStage;

        void Awake()
        {
            var resolution = NativePlugin.GetScreenResolution();
            // For example, a resolution of 2 on a 640-pixel-wide screen gives 150 * (2 * 320 /
            // 640) = 150.
            var margin = 150f * (resolution * 320f / Screen.width); // 領域の拡張(縦幅320を基準として、150pxタップできるようにマージン)
            var rect = ScrollViewFrest.GetComponent<RectTransform>();
            // Each view is raised by half the margin and made the margin shorter through
            // sizeDelta, so with a centred pivot its top edge stays put and its bottom edge rises
            // by the whole margin.
            rect.transform.localPosition = new Vector2(0, margin / 2);
            rect.sizeDelta = new Vector2(0, -margin);
            var rect2 = ScrollViewSnow.GetComponent<RectTransform>();
            rect2.transform.localPosition = new Vector2(0, margin / 2);
            rect2.sizeDelta = new Vector2(0, -margin);
            var rect3 = ScrollViewVolcano.GetComponent<RectTransform>();
            rect3.transform.localPosition = new Vector2(0, margin / 2);
            rect3.sizeDelta = new Vector2(0, -margin);

            // Read here, before Start opens any field, because the Change methods pass these
            // values to the stage buttons.
            countStarForest = PlayerPrefsManager.CountStarForest;
            countStarSnow = PlayerPrefsManager.CountStarSnow;
            countStarVolcano = PlayerPrefsManager.CountStarVolcano;

            sumStarForest = PlayerPrefsManager.SumStarForest;
            sumStarSnow = PlayerPrefsManager.SumStarSnow;
            sumStarVolcano = PlayerPrefsManager.SumStarVolcano;

            maxEnableStageForest = PlayerPrefsManager.MaxEnableStageForest;
            maxEnableStageSnow = PlayerPrefsManager.MaxEnableStageSnow;
            maxEnableStageVolcano = PlayerPrefsManager.MaxEnableStageVolcano;

            Log.D("★合計 もり: {0}, ゆきやま: {1}, かざん:{2}", sumStarForest, sumStarSnow, sumStarVolcano);
            Log.D("プレイ可能最大ステージ もり: {0}, ゆきやま: {1}, かざん:{2}", maxEnableStageForest, maxEnableStageSnow, maxEnableStageVolcano);
        }

        void Start()
        {
            NativePlugin.SendAnalyticsScreen("フィールドマップ");

            // The campaign button is visible only while a campaign is running.
            ButtonCampaign.SetActive(CampaignManager.Instance.IsDuringCampaign());

            var coinCount = PlayerPrefsManager.CountCoin;
            Log.D("コイン枚数: {0:#,0}", coinCount);
            // The #,0 format adds group separators, so 12345 coins show as 12,345.
            CountCoin.GetComponent<Text>().text = string.Format("{0:#,0}", coinCount);

            var starCount = sumStarForest + sumStarSnow + sumStarVolcano;
            Log.D("★数: {0}", starCount);
            CountStar.GetComponent<Text>().text = string.Format("{0}/{1}", starCount, GameParam.MaxStarCount);

            // Reopens the field last played; any value other than Snow or Volcano falls back to
            // Forest, which also writes Forest into GameManager.
            switch (GameManager.Instance.PlayFieldStage)
            {
                case FieldStage.Snow:
                    ChangeSnow();
                    break;
                case FieldStage.Volcano:
                    ChangeVolcano();
                    break;
                default:
                    ChangeForest();
                    break;
            }

            // ShowReviewDialogIfNeed activates the dialog when due; otherwise the dialog object is
            // destroyed so it cannot appear on this visit.
            if (!ShowReviewDialogIfNeed())
            {
                Destroy(this.DialogReview);
            }

            // The snow unlock dialog survives only while snow is not saved as released and
            // ReleaseState.IsReleased() is true; SetFieldButtonState uses the same test for the
            // lock sprite.
            if (PlayerPrefsManager.ReleasedStageSnow || !ReleaseState.IsReleased())
            {
                Destroy(this.DialogReleaseSnow);
            }

            // The volcano dialog is removed once the volcano field is saved as released.
            if (PlayerPrefsManager.ReleasedStageVolcano)
            {
                Destroy(this.DialogReleaseVolcano);
            }
        }

        public void ClickMapForest()
        {
            Log.D("Click Map Forest");
            SoundManager.Instance.PlaySE("se_select_button");
            ChangeForest();
        }

        public void ClickMapSnow()
        {
            Log.D("Click Map Snow");
            SoundManager.Instance.PlaySE("se_select_button");
            ChangeSnow();
        }

        public void ClickMapVolcano()
        {
            Log.D("Click Map Volcano");
            SoundManager.Instance.PlaySE("se_select_button");
            ChangeVolcano();
        }

        /// <summary>
        /// Loads the Top scene and requests an interstitial; FieldMapInputController does the same
        /// on Escape.
        /// </summary>
        public void ClickHome()
        {
            Log.D("Click Home");
            SoundManager.Instance.PlaySE("se_select_button");
            Application.LoadLevel("Top");
            NativePlugin.ShowInterstitial();
        }

        public void ClickShop()
        {
            Log.D("Click Shop");
            SoundManager.Instance.PlaySE("se_select_button");
            Application.LoadLevel("Shop");
        }

        public void ClickCampaign()
        {
            Log.D("Click Campaign");
            SoundManager.Instance.PlaySE("se_select_button");
            // The campaign dialog is created fresh from the prefab with SetEnableEntry(false).
            var dialog = Instantiate(DialogCampaignPrefab);
            dialog.GetComponent<DialogCampaign>().SetEnableEntry(false);
        }

        /// <summary>
        /// The selected field gets an On sprite and the others Off, with lock variants for snow and
        /// volcano while locked. Snow counts as unlocked when saved as released or when
        /// ReleaseState.IsReleased() is false. Called by the Change methods and by
        /// DialogReleaseSnow after it saves the unlock.
        /// </summary>
        public void SetFieldButtonState()
        {
            switch (fieldStage)
            {
                case FieldStage.Forest:
                    ButtonForest.GetComponent<Image>().sprite = SpriteButtonForestOn;
                    if (PlayerPrefsManager.ReleasedStageSnow || !ReleaseState.IsReleased())
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowOff;
                    }
                    else
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowLockOff;
                    }
                    if (PlayerPrefsManager.ReleasedStageVolcano)
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoOff;
                    }
                    else
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoLockOff;
                    }
                    break;


                case FieldStage.Snow:
                    ButtonForest.GetComponent<Image>().sprite = SpriteButtonForestOff;
                    if (PlayerPrefsManager.ReleasedStageSnow || !ReleaseState.IsReleased())
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowOn;
                    }
                    else
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowLockOn;
                    }
                    if (PlayerPrefsManager.ReleasedStageVolcano)
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoOff;
                    }
                    else
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoLockOff;
                    }
                    break;


                case FieldStage.Volcano:
                    ButtonForest.GetComponent<Image>().sprite = SpriteButtonForestOff;
                    if (PlayerPrefsManager.ReleasedStageSnow || !ReleaseState.IsReleased())
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowOff;
                    }
                    else
                    {
                        ButtonSnow.GetComponent<Image>().sprite = SpriteButtonSnowLockOff;
                    }
                    if (PlayerPrefsManager.ReleasedStageVolcano)
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoOn;
                    }
                    else
                    {
                        ButtonVolcano.GetComponent<Image>().sprite = SpriteButtonVolcanoLockOn;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each Change method sets fieldStage before SetFieldButtonState and SetStageButtonState,
        /// because both read it.
        /// </summary>
        void ChangeForest()
        {
            SoundManager.Instance.PlayBGM("bgm_field_forest");
            fieldStage = FieldStage.Forest;
            GameManager.Instance.PlayFieldStage = fieldStage;
            SetFieldButtonState();
            MapForest.SetActive(true);
            MapSnow.SetActive(false);
            MapVolcano.SetActive(false);

            SetStageButtonState(StageButtonsForest, countStarForest, maxEnableStageForest);
        }

        void ChangeSnow()
        {
            SoundManager.Instance.PlayBGM("bgm_field_snow");
            fieldStage = FieldStage.Snow;
            GameManager.Instance.PlayFieldStage = fieldStage;
            SetFieldButtonState();
            MapForest.SetActive(false);
            MapSnow.SetActive(true);
            MapVolcano.SetActive(false);

            SetStageButtonState(StageButtonsSnow, countStarSnow, maxEnableStageSnow);
        }

        void ChangeVolcano()
        {
            SoundManager.Instance.PlayBGM("bgm_field_volcano");
            fieldStage = FieldStage.Volcano;
            GameManager.Instance.PlayFieldStage = fieldStage;
            SetFieldButtonState();
            MapForest.SetActive(false);
            MapSnow.SetActive(false);
            MapVolcano.SetActive(true);

            SetStageButtonState(StageButtonsVolcano, countStarVolcano, maxEnableStageVolcano);
        }

        /// <summary>
        /// Returns true only when it activated the review dialog. At the never-show value counting
        /// stops for good. Otherwise the count rises by one per visit and is saved, but once it
        /// reaches the threshold the dialog shows without saving, leaving DialogReview to store
        /// never-show or 0. For example, with a saved 2 and a threshold of 3, the count becomes 3
        /// and the dialog appears.
        /// </summary>
        bool ShowReviewDialogIfNeed()
        {
            var countReview = PlayerPrefsManager.CountReviewDialog;
            Log.D("レビューダイアログのカウント（加算前）: {0}", countReview);
            if (countReview == Constant.CountNeverShowReviewDialog)
            {
                return false;
            }

            countReview++;
            if (countReview >= Constant.CountShowReviewDialog)
            {
                DialogReview.SetActive(true);
                return true;
            }
            else
            {
                PlayerPrefsManager.CountReviewDialog = countReview;
                return false;
            }
        }

        /// <summary>
        /// buttons and countStars are matched by index, index i meaning stage i + 1, so countStars
        /// needs at least as many entries as buttons. number and count are declared inside the
        /// loop, so each closure keeps its own stage.
        /// </summary>
        void SetStageButtonState(GameObject[] buttons, int[] countStars, int maxEnableStage)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = buttons[i];
                var count = countStars[i];
                var number = i + 1;

                var behaviour = button.GetComponent<StageButton>();
                // A click creates a new character select dialog for this stage; fieldStage is read
                // at click time, not when the button is built.
                behaviour.SetState(number, count, maxEnableStage, () => {

                    SoundManager.Instance.PlaySE("se_select_button");
                    var dialogInstance = Instantiate(DialogCharacterSelectPrefab);
                    var dialog = dialogInstance.GetComponent<DialogCharacterSelect>();
                    dialog.SetStage(fieldStage, number, count);
                });
            }
        }
    }
}
