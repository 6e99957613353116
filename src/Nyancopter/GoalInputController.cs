/*
 * Lets Escape leave the clear screen for the field map, removing the rectangle ad first as
 * ClickMap does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Nyancopter
{
    public class GoalInputController : MonoBehaviour
    {
        void Update()
        {
            // Escapeでゲームに戻ってくるボタン
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NativePlugin.RemoveRectangleAD();
                /* シーン遷移 */
                Application.LoadLevel("FieldMap");
            }
        }
    }
}
