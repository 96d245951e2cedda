/*
 * Names the Java classes of the Android channel and ad bridges, and provides a log helper that
 * adds a fixed tag to each message so channel output can be picked out of the device log.
 */
using UnityEngine;

namespace EvneTix.Channel
{
    public class Utils
    {
        public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
        public const string ChannelClassName = "com.calralor.channelSDK.Android.ChannelControl";
        public const string ChannelListenerName = "com.calralor.channelSDK.Common.IChannelControlListener";
        public const string ChannelAdsListenerName = "com.calralor.channelAds.IChannelAdsListener";
        public const string ChannelAdsClassName = "com.calralor.channelAds.ChannelAdsClient";



        public static void CheckInitialization()
        {

        }

        public static void Log(string _str)
        {
            Debug.Log("Unity_ElriVan—Channer:" + _str);
        }
    }
}
