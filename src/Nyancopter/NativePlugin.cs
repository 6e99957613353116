/*
 * Forwards app review, screen resolution, rectangle and interstitial ads, analytics and the
 * popup-ad switch to a native Java class through Unity's AndroidJavaClass. Each public method
 * opens that class by name, calls one static method on it and disposes the handle when its using
 * block ends, so no state carries over between calls. The iOS region declares matching native
 * functions imported from "__Internal", the library name Unity uses for code linked statically
 * into the app.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;


namespace Nyancopter
{
    public class NativePlugin
    {
        /// <summary>
        /// Every call resolves this fully qualified Java class, and each name passed to CallStatic
        /// must exist there as a static method.
        /// </summary>
        private const string JavaClassName = "com.taldanor.nyancopter.lib.NativePlugin";

        #region iOS
        [DllImport("__Internal")]
        private static extern void _reviewApp();

        [DllImport("__Internal")]
        private static extern float _getScreenResolution();

        [DllImport("__Internal")]
        private static extern void _createRectangleAD();

        /// <summary>
        /// Takes the same canvas width and content size that ShowRectangleAD passes on Android.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _showRectangleAD(float canvasWidth, float width, float height);

        [DllImport("__Internal")]
        private static extern void _hideRectangleAD();

        [DllImport("__Internal")]
        private static extern void _removeRectangleAD();

        [DllImport("__Internal")]
        private static extern void _showInterstitial();

        [DllImport("__Internal")]
        private static extern void _sendAnalyticsScreen(string screenName);

        [DllImport("__Internal")]
        private static extern void _sendAnalyticsEvent(string category, string action, string label);
        #endregion

        public static void ReviewApp()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("reviewApp");
            }
        }

        public static float GetScreenResolution()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                // The generic CallStatic converts the Java return value into a C# float.
                return ajc.CallStatic<float>("getScreenResolution");
            }
        }

        public static void CreateRectangleAD()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("createRectangleAD");
            }
        }

        public static void ShowRectangleAD(GameObject canvas, GameObject content)
        {
            // Both GetComponent lookups expect the component to be present, because a null result
            // would throw when its property is read.
            Rect rect = content.GetComponent<RectTransform>().rect;

            // This sends the CanvasScaler reference width, not the canvas's current on-screen
            // width.
            float canvasWidth = canvas.GetComponent<CanvasScaler>().referenceResolution.x;

			using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("showRectangleAD", canvasWidth, rect.width, rect.height);
            }
        }

        public static void HideRectangleAD()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("hideRectangleAD");
            }
        }

        public static void RemoveRectangleAD()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("removeRectangleAD");
            }
        }

        public static void ShowInterstitial()
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("showInterstitial");
            }
        }

        public static void SendAnalyticsScreen(string screenName)
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
                // The Java method called here is "sendAnalytics", so the native class must expose
                // that name, not one matching this C# method.
                ajc.CallStatic("sendAnalytics", screenName);
            }
        }

        public static void SendAnalyticsEvent(string category, string action, string label)
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
            {
				// The strings are passed by position, so their order must match the Java method's
				// parameters.
				ajc.CallStatic("sendAnalyticsEvent", category, action, label);
            }
        }

		public static void DisablePopupAd()
		{
			using (AndroidJavaClass ajc = new AndroidJavaClass(JavaClassName))
			{
				ajc.CallStatic("disablePopupAd");
			}
		}
	}
}
