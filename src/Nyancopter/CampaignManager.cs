using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using LitJson;

namespace Nyancopter
{
	/// <summary>
	/// キャンペーンマネージャー
	/// The campaign definition is a JSON object {"start","end","text"}; start and end are local
	/// times such as "2026-12-01T00:00:00".
	/// </summary>
	public class CampaignManager : Belravio.Singleton<CampaignManager>
	{
		private const string CampaignURL = "https://campaign.example/campaign/campaign_android.json";
		private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

		private bool loaded;
		private DateTime start;
		private DateTime end;
		private string text = string.Empty;

		/// <summary>
		/// キャンペーンデータを取得する
		/// </summary>
		/// <param name="onLoaded">取得完了時の処理（失敗した場合も呼ばれる）</param>
		/// <param name="reload">取得済みでも取得し直す場合はtrue</param>
		public void LoadCampaign(Action onLoaded, bool reload)
		{
			if (loaded && !reload)
			{
				if (onLoaded != null)
				{
					onLoaded();
				}
				return;
			}
			StartCoroutine(Load(onLoaded));
		}

		private IEnumerator Load(Action onLoaded)
		{
			WWW www = new WWW(CampaignURL);
			yield return www;
			// A failed download or a definition that can't be read leaves no campaign.
			loaded = false;
			text = string.Empty;
			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					var json = JsonMapper.ToObject(www.text);
					start = DateTime.ParseExact((string)json["start"], DateFormat, CultureInfo.InvariantCulture);
					end = DateTime.ParseExact((string)json["end"], DateFormat, CultureInfo.InvariantCulture);
					text = (string)json["text"];
					loaded = true;
				}
				catch (Exception e)
				{
					Belravio.Log.W("Campaign not loaded: " + e.Message);
				}
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// キャンペーン期間中かどうか
		/// </summary>
		/// <returns>キャンペーンを取得済みで、現在が開始から終了までの間ならtrue</returns>
		public bool IsDuringCampaign()
		{
			var now = DateTime.Now;
			return loaded && start <= now && now <= end;
		}

		/// <summary>
		/// キャンペーンの文章を取得する
		/// </summary>
		/// <returns>キャンペーンの文章（キャンペーンがない場合は空文字）</returns>
		public string GetCampaignText()
		{
			return text;
		}
	}
}
