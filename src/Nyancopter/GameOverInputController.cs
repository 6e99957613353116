/*
 * Returns to the field map, removing the rectangle ad first, when Escape (the Android back button)
 * is pressed.
 */
using UnityEngine;

namespace Nyancopter
{
    public class GameOverInputController : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NativePlugin.RemoveRectangleAD();
                Application.LoadLevel("FieldMap");
            }
        }
    }
}
