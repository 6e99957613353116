/*
 * Chooses and shows rewarded video ads. On the path ShowVideoAd takes, type 0 is Unity Ads and
 * type 1 is Chartboost. Start initialises both, caches a Chartboost video and downloads a JSON
 * list of per-network ratios, which is then sorted largest first. GetAdType draws a type from that
 * list, CanShowVideoAd checks readiness, and ShowVideoAd plays the ad. A completed video on either
 * network sends DoubleCoin to a GameObject named GoalGUIController, if one exists.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using Chartboost = ChartboostSDK.Chartboost;
using CBLocation = ChartboostSDK.CBLocation;
using Debug = UnityEngine.Debug;
using LitJson;
using System;

namespace Nyancopter
{
	/// <summary>
	/// One entry of the downloaded ratio list; each JSON object must carry name as a string and
	/// type and ratio as integers.
	/// </summary>
	internal struct VideoAdRatio
	{
		public VideoAdRatio(JsonData json)
		{
			name = (string)json["name"];
			type = (int)json["type"];
			ratio = (int)json["ratio"];
		}
		public string name { get; private set; }
		public int type { get; private set; }
		public int ratio { get; private set; }
	}

	/// <summary>
	/// 動画広告マネージャー
	/// </summary>
	public class VideoAdManager : Belravio.Singleton<VideoAdManager>
	{
		/// <summary>
		/// 動画広告の表示割合をサーバーから取得するのに失敗した場合の種類
		/// 0 = Unity Ads
		/// 1 = Chartboost
		/// </summary>
		private const int defaultType = 0;
		private List<VideoAdRatio> ratios;
		private System.Random random;

		private void Start()
		{
			if (Advertisement.isSupported)
			{
				if (Debug.isDebugBuild)
				{
					// The second argument turns on Unity Ads test mode for debug builds.
					Advertisement.Initialize("UNITY_ADS_GAME_ID", true);
				}
				else
				{
					Advertisement.Initialize("UNITY_ADS_GAME_ID");
				}
			}
			else
			{
				Belravio.Log.D("Platform not supported");
			}

			Chartboost.didCompleteRewardedVideo += (CBLocation location, int reward) =>
			{
				var controller = GameObject.Find("GoalGUIController");
				if (controller != null)
				{
					controller.SendMessage("DoubleCoin");
				}
			};
			// Caching at start lets hasRewardedVideo report true once a video has loaded.
			Chartboost.cacheRewardedVideo(CBLocation.Default);

			ratios = new List<VideoAdRatio>();
			random = new System.Random();

			StartCoroutine(LoadRatio());
		}

		private IEnumerator LoadRatio()
		{
			WWW www = new WWW("https://adconfig.example/ad-ratio/video_ad_ratio_android.json");
			yield return www;
			var json = JsonMapper.ToObject(www.text);
			for (int i = 0; i < json.Count; i++)
			{
				var data = json[i];
				var ratio = new VideoAdRatio(data);
				ratios.Add(ratio);
			}
			// Sorts by ratio, descending, so ratios 30 and 70 are kept as [70, 30].
			ratios.Sort((VideoAdRatio a, VideoAdRatio b) => b.ratio - a.ratio);
		}

		/// <summary>
		/// 広告の割合から次に表示する広告を選択して返す
		/// サーバーから取得したデータに問題があり、割合が不正な場合は
		/// defaultTypeに設定されている種類に固定で返す
		/// </summary>
		/// <returns>広告の種類</returns>
		public int GetAdType()
		{
			// defaultType is returned until LoadRatio has filled the list, or for as long as it
			// stays empty.
			if (ratios.Count == 0)
			{
				return defaultType;
			}

			// とりあえず100固定で
			int total = 100;
			// value runs from 1 to 100. With sorted ratios 70 for type 1 and 30 for type 0, draws
			// 1 to 70 return type 1 and draws 71 to 100 return type 0.
			int value = random.Next(total) + 1;
			int sub = 0;
			foreach (var ratio in ratios)
			{
				var sum = ratio.ratio + sub;
				if (value <= sum)
				{
					return ratio.type;
				}
				sub = sum;
			}

			// Reached when the ratios add up to less than the draw; with ratios summing to 80, a
			// draw of 91 lands here.
			return defaultType;
		}

		/// <summary>
		/// 動画広告の表示が可能かどうか
		/// </summary>
		/// <param name="type">動画広告の種類</param>
		/// <returns>表示可能の場合はtrue</returns>
		public bool CanShowVideoAd(int type)
		{
			if (type == 0)
			{
				return Advertisement.IsReady();
			}
			else if (type == 1)
			{
				return Chartboost.hasRewardedVideo(CBLocation.Default);
			}
			// Any type other than 0 or 1 is reported as not ready.
			return false;
		}

		/// <summary>
		/// 動画広告を表示する
		/// </summary>
		/// <param name="type">動画広告の種類</param>
		public void ShowVideoAd(int type)
		{
			ShowVideoAdAndroid(type);
		}

		/// <summary>
		/// 動画広告を表示する - Android
		/// </summary>
		/// <param name="type">動画広告の種類</param>
		private void ShowVideoAdAndroid(int type)
		{
			if (type == 0)
			{
				ShowUnityAds();
			}
			else if (type == 1)
			{
				// Chartboost shows only when a video is cached, otherwise nothing happens, whereas
				// type 0 always calls Advertisement.Show.
				if (Chartboost.hasRewardedVideo(CBLocation.Default))
				{
					Chartboost.showRewardedVideo(CBLocation.Default);
				}
			}
		}

		/// <summary>
		/// 動画広告を表示する - iOS
		/// </summary>
		/// <param name="type">動画広告の種類</param>
		private void ShowVideoAdIOS(int type)
		{
			if (type == 0)
			{
				if (Maio.CanShow())
				{
					Maio.Show();
				}
			}
			else if (type == 1)
			{
				ShowUnityAds();
			}
		}

		/// <summary>
		/// Unity Ads を表示する
		/// </summary>
		public void ShowUnityAds()
		{
			var options = new ShowOptions
			{
				resultCallback = (ShowResult result) =>
				{
					// Only a fully finished view grants the reward; skipped or failed results do
					// nothing.
					if (result == ShowResult.Finished)
					{
						var controller = GameObject.Find("GoalGUIController");
						if (controller != null)
						{
							controller.SendMessage("DoubleCoin");
						}
					}
				}
			};
			Advertisement.Show(null, options);
		}
	}
}
