/*
 * Quits the application when Escape is pressed on the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Nyancopter
{
    public class TopInputController : MonoBehaviour
    {
        void Update()
        {
            // Escapeでアプリ終了
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
