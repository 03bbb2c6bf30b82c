// Stand-in for Obberel.AppLogger, the analytics: logs each event through Debug.Log.
using UnityEngine;

namespace Obberel
{
    public static class AppLogger
    {
        public static void onBuy(string channel, string productId, int amount, int price, string level)
        {
            Debug.Log("AppLogger.onBuy " + channel + " " + productId + " x" + amount + " price " + price + " " + level);
        }

        public static void onUse(string item, int amount, string level)
        {
            Debug.Log("AppLogger.onUse " + item + " x" + amount + " " + level);
        }
    }
}
