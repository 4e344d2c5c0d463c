// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service here. Once initialized an ad is
// always ready; showing one prints its zone and finishes at once.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string zone)
        {
            return initialized;
        }

        public static void Show(string zone, ShowOptions options)
        {
            isShowing = true;
            System.Console.WriteLine("Ad shown: " + zone);
            options.resultCallback?.Invoke(ShowResult.Finished);
            isShowing = false;
        }
    }
}
