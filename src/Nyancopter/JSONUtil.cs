/*
 * Returns true only when a LitJson value is non-null, is a JSON object that can be cast to
 * IDictionary, and contains the key.
 */
using UnityEngine;
using System.Collections;

namespace Nyancopter
{
	public static class JSONUtil
	{
		public static bool JsonDataContainsKey(LitJson.JsonData json, string key)
		{
			if (json == null)
			{
				return false;
			}
			
			if (!json.IsObject)
			{
				return false;
			}

			System.Collections.IDictionary dict = json as System.Collections.IDictionary;

			if (dict == null)
			{
				return false;
			}

			return dict.Contains(key);
		}
	}
}
