/*
 * Sets up one character button from its CharacterConfig and, on click, either makes that character
 * the player's choice or opens the shop dialog. Start picks the click handler once, from the
 * stored possession count, so a later change in that count does not switch the handler until Start
 * runs again. SelectCharacter hides the sibling frames, shows its own, fills the shared preview
 * and description, and writes Config to GameManager.Instance.PlayerConfig.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Nyancopter
{
	public class CharacterSelect : MonoBehaviour
	{
		public CharacterConfig Config;
		public GameObject ButtonSelect;
		public GameObject TextPossession;
		public GameObject ImageSelectedFrame;
		/// <summary>
		/// Frames of the other buttons; SelectCharacter turns every one off before turning its own
		/// frame on.
		/// </summary>
		public GameObject[] ImageSelectedFrameAnother;
		public GameObject ImageSelected;
		public GameObject TextSelectedDescription;
		public GameObject DialogShop;

		// Use this for initialization
		void Start()
		{
			// 選択用の画像をセット
			ButtonSelect.GetComponent<Image>().sprite = Config.SelectIcon;

			// タマゴの場合は所持数を表示しない
			bool possessionEnable = true;
			// Id 1 never reads a count, so possessionEnable stays true and its button always
			// selects. Any other id with a stored count of 0 sends the click to the shop instead.
			if (Config.Id != 1)
			{
				int possessionCount = PlayerPrefsManager.GetCountPossessionChar(Config.Id);
				TextPossession.GetComponent<Text>().text = string.Format("x{0}", possessionCount);
				if (possessionCount == 0)
				{
					possessionEnable = false;
				}
			}
			if (possessionEnable)
			{
				ButtonSelect.GetComponent<Button>().onClick.AddListener(this.SelectCharacter);
			}
			else
			{
				ButtonSelect.GetComponent<Button>().onClick.AddListener(this.VisitShop);
			}
		}

		/// <summary>
		/// キャラクターの選択状態
		/// </summary>
		private void SelectCharacter()
		{
			Belravio.Log.D("Click Character: {0}", Config.CharaName);
			SoundManager.Instance.PlaySE("se_select_button");

			// 自分以外の選択フレームを非表示に
			foreach(GameObject obj in ImageSelectedFrameAnother)
			{
				obj.SetActive(false);
			}

			// 自分の選択フレームを表示
			ImageSelectedFrame.SetActive(true);
			ImageSelected.GetComponent<Image>().sprite = Config.SelectedImage;
			TextSelectedDescription.GetComponent<Text>().text = Config.Description;
			GameManager.Instance.PlayerConfig = Config;
		}

		private void VisitShop()
		{
			SoundManager.Instance.PlaySE("se_select_button");
			this.DialogShop.SetActive(true);
		}
	}
}
