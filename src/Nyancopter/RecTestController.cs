/*
 * Test controls for Lobi screen recording. ClickStart logs whether recording and face capture are
 * supported, sets game sound volume to 1.0 and capture per frame to 2, then starts capturing.
 * ClickStop stops it, and PresentLobiPost opens the post screen with fixed sample values.
 */
using UnityEngine;
using Kayac.Lobi.SDK;

namespace Nyancopter
{
    public class RecTestController : MonoBehaviour
    {
        public void ClickStart()
        {
            if (LobiRecBridge.IsSupported()) Debug.Log("Support!");
            else Debug.Log("not Support XD");

            LobiRecBridge.SetGameSoundVolume(1.0f);
            LobiRecBridge.SetCapturePerFrame(2);
            if (LobiRecBridge.IsFaceCaptureSupported()) Debug.Log("IsFaceCaptureSupported Support!");
            else Debug.Log("IsFaceCaptureSupported not Support XD");

            // The support checks above only log, so capturing starts either way.
            LobiRecBridge.StartCapturing();
        }

        public void ClickStop()
        {
            Debug.Log("Stop!");
            LobiRecBridge.StopCapturing();
        }

        public void PresentLobiPost()
        {
            LobiRecBridge.PresentLobiPost("sample title", "sample description", 12312, "play");
        }
    }
}
