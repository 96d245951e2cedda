// Stand-in for the channel SDK's Java side (payment, missed orders, privacy, tips, exit), written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.calralor.channelSDK.Android
{
    public class ChannelControl
    {
        // the payment answers unpaid unless a test sets testPays; testLeavesUndelivered keeps a paid order for checkPay;
        // internal: only the tests' assembly reaches them (stubs/UnityEngine.csproj), no start or setting
        internal static bool testPays;
        internal static bool testLeavesUndelivered;
        internal static int bannerSwitch = 1;
        // paid, undelivered orders are kept by the channel, not by the app
        static readonly List<string> undelivered = new List<string>();
        readonly AndroidJavaProxy listener;

        public ChannelControl(object activity, AndroidJavaProxy listener)
        {
            this.listener = listener;
        }

        public void buy(string productId)
        {
            Console.WriteLine("[channel] pay " + productId + (testPays ? " paid" : " unpaid"));
            if (!testPays)
                listener.Invoke("onPurchaseFailed", new object[] { productId + " unpaid" });
            else if (testLeavesUndelivered)
                undelivered.Add(productId);
            else
                listener.Invoke("onPurchaseSuccess", new object[] { productId });
        }

        public void checkPay()
        {
            string[] orders = undelivered.ToArray();
            undelivered.Clear();
            foreach (string productId in orders)
                listener.Invoke("onResumePurchase", new object[] { productId });
        }

        public int getJinKeControlNumber()
        {
            return bannerSwitch;
        }

        public void showPrivacy()
        {
            Console.WriteLine("[channel] privacy policy");
        }

        public void ShowTips(string msg)
        {
            Console.WriteLine("[channel] tip: " + msg);
        }

        public void OnExit()
        {
            Console.WriteLine("[channel] exit dialog: quit");
            Application.Quit();
        }
    }
}
