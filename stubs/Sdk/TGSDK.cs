// Stand-in for the Yomob ad SDK (Together.TGSDK). An ad is always ready; showing one ends at once and
// reports it watched to the end (AwardVideoCompletedCallback) and closed (AdCloseCallback) through the SDK's static callback delegates.
using System;

namespace Together
{
    public class TGSDK
    {
        public static Action<string> AwardVideoCompletedCallback;
        public static Action<string> AdCloseCallback;

        public static bool CouldShowAd(string sceneID) { return true; }

        public static void ShowAd(string sceneID)
        {
            AwardVideoCompletedCallback?.Invoke(sceneID);
            AdCloseCallback?.Invoke(sceneID);
        }

        // 测试广告与正式广告一样走完
        public static void ShowTestView(string sceneID) { ShowAd(sceneID); }

        // 没有交叉推广图片
        public static string GetCPImagePath(string sceneID) { return null; }
        public static void ShowCPView(string sceneID) { }
        public static void ReportCPClose(string sceneID) { }
    }
}
