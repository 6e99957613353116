/*
 * Shows progress toward unlocking the volcano field as the saved stars of all three fields over
 * the required count, for example 14 / 30 with 14 stars earned if 30 were required.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Nyancopter
{
    public class DialogReleaseVolcano : MonoBehaviour
    {
        public Text TextCountStar;

        void Start()
        {
            var starForest = PlayerPrefsManager.SumStarForest;
            var starSnow = PlayerPrefsManager.SumStarSnow;
            var starVolcano = PlayerPrefsManager.SumStarVolcano;
            TextCountStar.text = string.Format("{0} / {1}", starForest + starSnow + starVolcano, GameParam.CountStarReleaseVolcano);
        }
    }
}
