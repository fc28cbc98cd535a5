// Stand-in for IGAWorks' Adbrix analytics plug-in (IgaworksUnityAOS): every call prints what it was asked.
using UnityEngine;

namespace IgaworksUnityAOS
{
    public class IgaworksUnityPluginAOS
    {
        public class Adbrix
        {
            public enum Currency { KR_KRW }

            public static void retention(string activityName)
            {
                Debug.Log("Adbrix: retention " + activityName);
            }

            public static void retention(string activityName, string subActivityName)
            {
                Debug.Log("Adbrix: retention " + activityName + " " + subActivityName);
            }

            /// <summary>
            /// Only productId, price, currency and quantity are printed; orderId, productName and
            /// category go unused here.
            /// </summary>
            public static void purchase(string orderId, string productId, string productName, double price, int quantity, Currency currency, string category)
            {
                Debug.Log("Adbrix: purchase " + productId + " " + price + " " + currency + " x" + quantity);
            }
        }
    }
}
