/*
 * Draws one stage button on the field map and wires its click. SetState resets the star images,
 * then either enables the button with its earned stars and click callback, or disables it and
 * hides its number and stars. While a campaign runs, the last stage uses separate campaign
 * visuals. Finally the button is resized to its background sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace Nyancopter
{
    public class StageButton : MonoBehaviour
    {
        public GameObject TextStageNumber;
        public GameObject ImageStar1;
        public GameObject ImageStar2;
        public GameObject ImageStar3;
        public GameObject Stars;
        public Sprite SpriteBackgroundEnable;
        public Sprite SpriteBackgroundDisable;
        public Sprite SpriteStarOn;
        public Sprite SpriteStarOff;

        public GameObject CampaignStars;
        public GameObject ImageCampaignStar1;
        public GameObject ImageCampaignStar2;
        public GameObject ImageCampaignStar3;
        public GameObject TextCampaignStageNumber;
        public Sprite SpriteCampaignEnable;
        public Sprite SpriteCampaignDisable;

        /// <summary>
        /// star is the earned count (0 to 3) and maxEnableStage the highest playable stage, so
        /// stage 5 with maxEnableStage 4 is drawn locked.
        /// </summary>
        public void SetState(int stageNumber, int star, int maxEnableStage, System.Action clickCallback)
        {
            TextStageNumber.GetComponent<Text>().text = stageNumber.ToString();
            // Reset to off first because each field switch calls SetState again on the same
            // buttons.
            ImageStar1.GetComponent<Image>().sprite = SpriteStarOff;
            ImageStar2.GetComponent<Image>().sprite = SpriteStarOff;
            ImageStar3.GetComponent<Image>().sprite = SpriteStarOff;

            if (stageNumber <= maxEnableStage)
            {
                GetComponent<Button>().interactable = true;
                GetComponent<Image>().sprite = SpriteBackgroundEnable;
                TextStageNumber.SetActive(true);
                Stars.SetActive(true);
                // Stars light cumulatively: star 2 lights the first and second images.
                if (star > 0)
                {
                    ImageStar1.GetComponent<Image>().sprite = SpriteStarOn;
                }
                if (star > 1)
                {
                    ImageStar2.GetComponent<Image>().sprite = SpriteStarOn;
                }
                if (star > 2)
                {
                    ImageStar3.GetComponent<Image>().sprite = SpriteStarOn;
                }

                // Removing earlier listeners keeps repeated SetState calls from stacking
                // callbacks, so a click runs only the latest one.
                GetComponent<Button>().onClick.RemoveAllListeners();
                GetComponent<Button>().onClick.AddListener(() => {
                    clickCallback();
                });

                // For the last stage during a campaign, the normal number and stars are hidden and
                // the campaign set shows the same star count instead.
                if (stageNumber == GameParam.MaxStageCount && CampaignManager.Instance.IsDuringCampaign())
                {
                    TextStageNumber.SetActive(false);
                    Stars.SetActive(false);

                    if (star > 0)
                    {
                        ImageCampaignStar1.GetComponent<Image>().sprite = SpriteStarOn;
                    }
                    if (star > 1)
                    {
                        ImageCampaignStar2.GetComponent<Image>().sprite = SpriteStarOn;
                    }
                    if (star > 2)
                    {
                        ImageCampaignStar3.GetComponent<Image>().sprite = SpriteStarOn;
                    }
                    TextCampaignStageNumber.GetComponent<Text>().text = stageNumber.ToString();

                    TextCampaignStageNumber.SetActive(true);
                    CampaignStars.SetActive(true);
                    GetComponent<Image>().sprite = SpriteCampaignEnable;
                }
            }
            else
            {
                // Locked stages are non-interactable and show only a background: the campaign
                // variant for the last stage during a campaign, the normal disabled one otherwise.
                GetComponent<Button>().interactable = false;
                TextStageNumber.SetActive(false);
                Stars.SetActive(false);

                if (stageNumber == GameParam.MaxStageCount && CampaignManager.Instance.IsDuringCampaign())
                {
                    GetComponent<Image>().sprite = SpriteCampaignDisable;
                }
                else
                {
                    GetComponent<Image>().sprite = SpriteBackgroundDisable;
                }
            }

            // Sizes the button to the pixel size of whichever background sprite was chosen above.
            GetComponent<Image>().SetNativeSize();
        }
    }
}
