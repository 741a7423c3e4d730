// Stand-ins for the ad SDKs (StartApp and Chartboost): no ad is ever shown; each call prints one line.
using System;

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() => Console.WriteLine("Ad: StartApp init");
        public static void loadAd() => Console.WriteLine("Ad: StartApp load ad");
        public static void showAd() => Console.WriteLine("Ad: StartApp show ad");

        /// <summary>No ad is ever shown, so the back key is never taken.</summary>
        public static bool onBackPressed(string gameObjectName)
        {
            Console.WriteLine("Ad: StartApp back pressed (" + gameObjectName + "), not taken");
            return false;
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        private readonly string _name;
        private CBLocation(string name) { _name = name; }
        public override string ToString() => _name;
    }

    public static class Chartboost
    {
        public static void showInterstitial(CBLocation location) => Console.WriteLine("Ad: Chartboost interstitial at " + location);
    }
}
