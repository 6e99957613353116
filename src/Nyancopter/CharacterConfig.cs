/*
 * Asset holding one character's settings: id, icons, name, coin amount, description and player
 * prefab.
 */
using UnityEngine;

namespace Nyancopter
{
	public class CharacterConfig : ScriptableObject
	{
		public int Id;
		public Sprite ShopIcon;
		public Sprite SelectIcon;
		public Sprite SelectedImage;
		public string CharaName;
		public int Coin;
		[Multiline ()]
		public string Description;
		public GameObject PlayerPrefab;
	}
}
