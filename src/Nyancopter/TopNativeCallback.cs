/*
 * Receives a release-complete callback and only logs it, ignoring the string passed in.
 */
using UnityEngine;
using Belravio;

namespace Nyancopter
{
    public class TopNativeCallback : MonoBehaviour
    {
        /* リリース通知完了 */
        void CompleteRelease(string str)
        {
            Log.D("iOSリリース済み");
        }
    }
}
