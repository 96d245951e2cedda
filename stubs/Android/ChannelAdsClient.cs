// Stand-in for the channel SDK's Java side (ads), written from its callers: callbacks are synchronous.
using System;
using UnityEngine;

namespace com.calralor.channelAds
{
    public class ChannelAdsClient
    {
        readonly AndroidJavaProxy listener;
        string unitId;

        public ChannelAdsClient(object activity, AndroidJavaProxy listener)
        {
            this.listener = listener;
        }

        public void CreateChannelAds(string unitId)
        {
            this.unitId = unitId;
            listener.Invoke("onAdLoaded", new object[0]);
        }

        public void ShowChannelAds()
        {
            Console.WriteLine("[channel] ad " + unitId + " shown");
            listener.Invoke("onAdOpening", new object[0]);
            if (unitId == "3")
                listener.Invoke("onAdRewarded", new object[] { unitId });
            listener.Invoke("onAdClosed", new object[0]);
        }
    }
}
