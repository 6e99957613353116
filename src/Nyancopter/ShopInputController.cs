/*
 * Sends the player back to the field map when Escape is pressed on the shop screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Nyancopter
{
    public class ShopInputController : MonoBehaviour
    {
        void Update()
        {
            // Escapeでマップに戻るボタン
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.LoadLevel("FieldMap");
            }
        }
    }
}
