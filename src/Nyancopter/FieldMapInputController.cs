/*
 * Treats the Escape key, which Unity also raises for the Android back button, as going home: it
 * loads the Top scene and requests an interstitial, as ClickHome does.
 */
using UnityEngine;

namespace Nyancopter
{
    public class FieldMapInputController : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.LoadLevel("Top");
                NativePlugin.ShowInterstitial();
            }
        }
    }
}
