/*
 * Runs the character shop. A ShopCharacter card shows a character's icon, price, description and
 * owned count, and a tap on it goes to ShopGUIController.PurchaseCharacter. That method shows the
 * shortage dialog when coins are below the price, the over-possession dialog when the owned count
 * is at the cap, and otherwise fills DialogPurchase and shows it. Confirming in DialogPurchase
 * spends the coins, adds one to the owned count, refreshes the coin label and the card, then swaps
 * itself for the completion dialog. Coins and owned counts live in PlayerPrefsManager, and each
 * label reads them again whenever it refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace Nyancopter
{
    /* 購入完了ダイアログの制御 */
    public class DialogCompletePurchase : MonoBehaviour
    {
        /* 完了ダイアログののCloseボタン押下 */
        public void ClickClose()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            // Only deactivates the object, so the same dialog can be shown again.
            gameObject.SetActive(false);
        }
    }

    /* 購入用ダイアログの制御 */
    public class DialogPurchase : MonoBehaviour
    {
        public GameObject ImageChcaracter;
        public GameObject Coin;
        public GameObject Description;
        public GameObject DialogCompletePurchase;
        public GameObject TextMessage;

        /// <summary>
        /// This field and the next two are set by SetCharacterConfig. ClickPurchase relies on them,
        /// so the dialog must be configured before it is shown.
        /// </summary>
        private ShopGUIController controller;
        private ShopCharacter shopCharacter;
        private CharacterConfig characterConfig;

        /* 購入ダイアログのCloseボタン押下 */
        public void ClickClose()
        {
            Log.D("Click Close");
            SoundManager.Instance.PlaySE("se_select_button");
            gameObject.SetActive(false);
        }

        /* 購入ダイアログの購入ボタン押下 */
        public void ClickPurchase()
        {
            Log.D("Click Purchase");
            SoundManager.Instance.PlaySE("se_select_button");
            /* コイン消費 */
            int coin = PlayerPrefsManager.CountCoin;
            // The balance was checked against this price in PurchaseCharacter before the dialog
            // opened.
            PlayerPrefsManager.CountCoin = coin - characterConfig.Coin;
            /* キャラクター追加 */
            int currentPossession = PlayerPrefsManager.GetCountPossessionChar(characterConfig.Id);
            PlayerPrefsManager.SetCountPossessionChar(characterConfig.Id, currentPossession + 1);

            /* 表示更新 */
            controller.UpdateCompletePurchase();
            shopCharacter.UpdateCompletePurchase();

            gameObject.SetActive(false);
            // The purchase dialog hides itself and shows the completion dialog in its place.
            DialogCompletePurchase.SetActive(true);
        }

        /* 購入ダイアログにキャラクター情報設定 */
        public void SetCharacterConfig(ShopGUIController controller, ShopCharacter shopCharacter)
        {
            this.controller = controller;
            this.shopCharacter = shopCharacter;
            this.characterConfig = shopCharacter.characterConfig;
            ImageChcaracter.GetComponent<Image>().sprite = characterConfig.ShopIcon;
            Coin.GetComponent<Text>().text = string.Format("{0:#,0}", characterConfig.Coin);
            Description.GetComponent<Text>().text = characterConfig.Description;
            int currentHold = PlayerPrefsManager.GetCountPossessionChar(characterConfig.Id);
            // Previews the owned count before and after; for example, owning 2 shows x2 to x3.
            TextMessage.GetComponent<Text>().text =
                string.Format("<color=#c27d24>x{0}</color>から<color=#c27d24>x{1}</color>に増えるにゃ", currentHold, currentHold + 1);
        }
    }

    /* コイン足りないダイアログの制御 */
    public class DialogShortage : MonoBehaviour
    {
        /* コイン足りないダイアログのCloseボタン押下 */
        public void ClickClose()
        {
            SoundManager.Instance.PlaySE("se_select_button");
            gameObject.SetActive(false);
        }
    }

    /* 購入画面のキャラクター制御 */
    public class ShopCharacter : MonoBehaviour
    {
        public CharacterConfig characterConfig;
        public ShopGUIController Controller;
        public GameObject ImageChcaracter;
        public GameObject Possession;
        public GameObject TextCoin;
        public GameObject Description;

        /* 初期化 */
        void Start()
        {
            // Filled once at start; only the owned count changes later, through
            // UpdateCompletePurchase.
            ImageChcaracter.GetComponent<Image>().sprite = characterConfig.ShopIcon;
            TextCoin.GetComponent<Text>().text = string.Format("{0:#,0}", characterConfig.Coin);
            Description.GetComponent<Text>().text = characterConfig.Description;
            Possession.GetComponent<Text>().text = string.Format("x{0}", PlayerPrefsManager.GetCountPossessionChar(characterConfig.Id));
        }

        /* キャラクターの購入ボタン押下 */
        public void ClickCharacter()
        {
            Log.D("Click Character id:{0}", characterConfig.Id);
            SoundManager.Instance.PlaySE("se_select_button");
            // Passes this card so the controller can check it and hand it on to the purchase
            // dialog.
            Controller.PurchaseCharacter(this);
        }

        /* 購入完了時の表示更新 */
        public void UpdateCompletePurchase()
        {
            Possession.GetComponent<Text>().text = string.Format("x{0}", PlayerPrefsManager.GetCountPossessionChar(characterConfig.Id));
        }
    }

    /* 購入画面GUIの制御 */
    public class ShopGUIController : MonoBehaviour
    {
        public GameObject Coin;
        public GameObject DialogShortage;
        public GameObject DialogPurchase;
        /// <summary>
        /// Shown when the owned count has reached GameParam.MaxPossesionCharacter.
        /// </summary>
        public GameObject DialogOverPossesion;

        /* 初期化 */
        void Start()
        {
            NativePlugin.SendAnalyticsScreen("ショップ");
            /* サウンド */
            SoundManager.Instance.PlayBGM("bgm_others");
            int coin = PlayerPrefsManager.CountCoin;
            Coin.GetComponent<Text>().text = string.Format("{0:#,0}", coin);
        }

        /* Backボタンの押下 */
        public void ClickBack()
        {
            Log.D("Click Back");
            SoundManager.Instance.PlaySE("se_select_button");
            Application.LoadLevel("FieldMap");
        }

        /* キャラクターの購入 */
        public void PurchaseCharacter(ShopCharacter shopCharacter)
        {
            CharacterConfig characterConfig = shopCharacter.characterConfig;
            int coin = PlayerPrefsManager.CountCoin;
            int hold = PlayerPrefsManager.GetCountPossessionChar(characterConfig.Id);
            // Coins are checked before the cap, so a player who is both short and at the cap sees
            // the shortage dialog. For example, 500 coins against a price of 800 stops here.
            if (coin < characterConfig.Coin)
            {
                DialogShortage.SetActive(true);
                return;
            }
            if (hold >= GameParam.MaxPossesionCharacter)
            {
                DialogOverPossesion.SetActive(true);
                return;
            }
            /* 購入ダイアログ */
            DialogPurchase.GetComponent<DialogPurchase>().SetCharacterConfig(this, shopCharacter);
            DialogPurchase.SetActive(true);
        }

        /* 購入完了時の表示更新 */
        public void UpdateCompletePurchase()
        {
            // Reads the balance saved by ClickPurchase.
            int coin = PlayerPrefsManager.CountCoin;
            Coin.GetComponent<Text>().text = string.Format("{0:#,0}", coin);
        }
    }
}
