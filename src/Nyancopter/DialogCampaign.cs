/*
 * Drives the campaign dialog. Start shows the campaign text. ClickClose destroys the dialog and
 * then runs an optional close callback. ClickEntry builds an entry message from the current field,
 * the stage number and a shortened Lobi UID, posts it through SNS.PostTwitter, and reports a
 * missing account or missing app through Alert.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Belravio;

namespace Nyancopter
{
	public class DialogCampaign : MonoBehaviour
	{
		public GameObject TextMessage;
		public GameObject ButtonEntry;
		private Action callbackClose;

		// Use this for initialization
		void Start()
		{
			TextMessage.GetComponent<Text>().text = CampaignManager.Instance.GetCampaignText();
		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void ClickClose()
		{
			SoundManager.Instance.PlaySE("se_select_button");
			// Unity defers Destroy to the end of the frame, so the callback below still runs after
			// this call.
			Destroy(gameObject);
			if (callbackClose != null)
			{
				callbackClose();
			}
		}

		/// <summary>
		/// キャンペーンに応募する
		/// </summary>
		public void ClickEntry()
		{
			SoundManager.Instance.PlaySE("se_select_button");

			// 応募処理実行
			var lobiUID = PlayerPrefsManager.LobiUID;
			// Only the first five characters of the UID go into the tag. An empty or shorter UID
			// is used as is, so an empty one gives the tag "[_Android]".
			if (!string.IsNullOrEmpty(lobiUID) && lobiUID.Length > 5)
			{
				lobiUID = lobiUID.Substring(0, 5);
			}
			string fullName;
			// Maps the current field to its display name. Any other stage value throws before
			// anything is posted.
			switch (GameManager.Instance.PlayFieldStage)
			{
				case FieldStage.Forest:
					fullName = "もり";
					break;
				case FieldStage.Snow:
					fullName = "ゆきやま";
					break;
				case FieldStage.Volcano:
					fullName = "かざん";
					break;
				default:
					throw new UnityException("Invalid Stage Filed");
			}

			string share = "https://twitter.com/sample_campaign/status/100000000000000000/photo/1";
			// {1} is GameManager.Instance.PlayStageNumber, and {2}_{3} joins the shortened UID
			// with the platform name.
			string message = String.Format("激ムズ！にゃんコプター {0}のステージ{1}をクリア！ギフト券GETキャンペーンに参加中！[{2}_{3}] #にゃんコプター #にゃんコプターキャンペーン {4}", fullName, GameManager.Instance.PlayStageNumber, lobiUID, "Android", share);
			Log.D("応募メッセージ: {0}", message);

			// Of the results, Done and Cancelled are only logged; the missing-account and
			// missing-app results also show an alert to the player.
			SNS.PostTwitter(message, "http://links.example/app", (SNSResult result) =>
			{
				switch (result) {
					case SNSResult.Done:
						// 応募完了
						Log.D("キャンペーン応募-完了");
						break;
					case SNSResult.Cancelled:
						// キャンセル
						Log.D("キャンペーン応募-キャンセル");
						break;
					case SNSResult.NotAccount:
						// アカウント未設定
						Log.D("キャンペーン応募-Twitterアカウント未設定");
						Alert.Show(null, "端末のTwitterアカウントが設定されていません。設定アプリより設定してください。", "OK", true);
						break;
					case SNSResult.NoIntentApp:
						// アプリがない。基本Androidのみ
						Log.D("キャンペーン応募-Twitterアプリなし");
						Alert.Show(null, "対応するアプリがインストールされていません", "OK", true);
						break;
				}
			});
		}

		/// <summary>
		/// 応募ボタンの有効/無効を設定する
		/// </summary>
		/// <param name="enable">true=有効、false=無効</param>
		public void SetEnableEntry(bool enable)
		{
			ButtonEntry.SetActive(enable);
		}

		public void setCallbackClose(Action callback)
		{
			this.callbackClose = callback;
		}
	}
}
