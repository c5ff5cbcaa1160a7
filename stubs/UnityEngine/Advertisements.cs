// A stand-in for Unity's ads service, not the service: no ad is fetched; a shown ad is printed and
// answers with the result that a test set (Finished unless set).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        // Ads run on the mobile players only.
        public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string id, bool test)
        {
            gameId = id;
            testMode = test;
            isInitialized = true;
            Console.WriteLine("ads initialized: " + id + (test ? " (test mode)" : ""));
        }

        public static bool IsReady() { return isInitialized; }
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show() { Console.WriteLine("ad shown"); }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad shown: " + placementId + ", " + result);
            options?.resultCallback?.Invoke(result);
        }

        internal static void reset() { result = ShowResult.Finished; isInitialized = testMode = false; gameId = null; }
    }
}
