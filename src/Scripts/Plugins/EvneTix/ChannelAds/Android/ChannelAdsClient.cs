/*
 * Wraps one Android ad object per instance and relays its lifecycle back as C# events. The
 * constructor builds the Java ad client with the current Unity activity and this proxy as its
 * listener. The Java side then calls the lowercase on... methods by name, and each raises the
 * matching event only if a handler is attached. Outbound calls to create, load, show, hide and
 * destroy go straight to the Java object by method name. Callers create an instance, attach
 * handlers, then call CreateChannelAds with a slot id before showing.
 */
using System;
using UnityEngine;

namespace EvneTix.ChannelAds.Common
{
    public class ChannelAdsClient : AndroidJavaProxy
    {
        /// <summary>
        /// Java ad object owned by this wrapper, and the target of every outbound call.
        /// </summary>
        AndroidJavaObject AdsView;

        /// <summary>
        /// This interface name must match the Java listener so AndroidJavaProxy can route its
        /// callbacks to the same-named methods below.
        /// </summary>
        public ChannelAdsClient() : base("com.calralor.channelAds.IChannelAdsListener")
        {
            AndroidJavaObject unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AdsView = new AndroidJavaObject("com.calralor.channelAds.ChannelAdsClient", unityActivity, this);
        }

        /// <summary>
        /// Wraps the single id in an array, and overload resolution picks the object[] version
        /// because it is more specific; the manager passes ids as strings such as "3".
        /// </summary>
        public void CreateChannelAds(object adUnitId)
        {
            CreateChannelAds(new object[] { adUnitId });
        }

        /// <summary>
        /// The array is used as the params argument list, so each element becomes one Java argument
        /// rather than a single array argument.
        /// </summary>
        public void CreateChannelAds(object[] adUnitId)
        {
            AdsView.Call("CreateChannelAds", adUnitId);
        }

        public void LoadChannelAds()
        {
            AdsView.Call("LoadChannelAds");
        }

        public bool IsLoaded()
        {
            return AdsView.Call<bool>("IsLoaded");
        }

        public void ShowChannelAds()
        {
            AdsView.Call("ShowChannelAds");
        }

        public void HideChannelAds()
        {
            AdsView.Call("HideChannelAds");
        }

        public void DestroyChannelAds()
        {
            AdsView.Call("DestroyChannelAds");
        }

        public String MediationAdapterClassName()
        {
            return AdsView.Call<string>("MediationAdapterClassName");
        }

        // Ad event fired when the ad is loaded.
        public event EventHandler<EventArgs> OnAdLoaded;

        // Ad event fired when the ad fails to load.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Ad event fired when the ad is displayed.
        public event EventHandler<EventArgs> OnAdOpening;

        // Ad event fired when the ad is started.
        public event EventHandler<EventArgs> OnAdStarted;

        // Ad event fired when the ad grants a reward.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdRewarded;

        // Ad event fired when the ad is click.
        public event EventHandler<EventArgs> OnAdClick;

        // Ad event fired when the ad is closed.
        public event EventHandler<EventArgs> OnAdClosed;

        // Ad event fired when the ad click caused the user to leave the application.
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // Ad event fired when the video is closed after it completed.
        public event EventHandler<EventArgs> OnVideoCloseAfterComplete;

        // Ad event fired when the ad frequency limit is hit.
        public event EventHandler<EventArgs> OnFrequency;

        // Ad event fired when a network error occurs.
        public event EventHandler<AdFailedToLoadEventArgs> OnNetError;

        //广告加载成功
        public void onAdLoaded()
        {
            // Proxy callbacks run on the Java thread that invoked them, which need not be Unity's
            // main thread, so handlers run there too.
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        //广告加载失败
        public void onAdFailedToLoad(string errorReason)
        {
            if (OnAdFailedToLoad != null)
            {
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs
                {
                    Message = errorReason
                };
                OnAdFailedToLoad(this, args);
            }
        }
        //广告展示
        public void onAdOpening()
        {
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
        }

        public void onAdStarted()
        {
            if (OnAdStarted != null)
            {
                OnAdStarted(this, EventArgs.Empty);
            }
        }

        public void onAdClick()
        {
            if (OnAdClick != null)
            {
                OnAdClick(this, EventArgs.Empty);
            }
        }

        public void onAdClosed()
        {
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reuses AdFailedToLoadEventArgs to carry the reward type string, so here Message holds
        /// that type rather than an error.
        /// </summary>
        public void onAdRewarded(string type)
        {
            if (OnAdRewarded != null)
            {
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs
                {
                    Message = type
                };
                OnAdRewarded(this, args);
            }
        }

        /// <summary>
        /// Java calls this onAdLeftApplication while the C# event is OnAdLeavingApplication; the
        /// method name must stay as it is for the proxy to find it.
        /// </summary>
        public void onAdLeftApplication()
        {
            if (OnAdLeavingApplication != null)
            {
                OnAdLeavingApplication(this, EventArgs.Empty);
            }
        }

        public void onVideoCloseAfterComplete()
        {
            if (OnVideoCloseAfterComplete != null)
            {
                OnVideoCloseAfterComplete(this, EventArgs.Empty);
            }
        }

        public void onFrequency()
        {
            if (OnFrequency != null)
            {
                OnFrequency(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Also reuses AdFailedToLoadEventArgs, with the Java network error text as Message.
        /// </summary>
        public void onNetError(string type)
        {
            if (OnNetError != null)
            {
                AdFailedToLoadEventArgs args = new AdFailedToLoadEventArgs
                {
                    Message = type
                };
                OnNetError(this, args);
            }
        }

        /// <summary>
        /// An empty argument array is the same as calling the Java method with no arguments.
        /// </summary>
        public T Call<T>(string _methodName)
        {
            return this.Call<T>(_methodName, new object[0]);
        }

        /// <summary>
        /// Generic path for Java methods without a dedicated wrapper; the elements become the Java
        /// arguments and the result is converted to T.
        /// </summary>
        public T Call<T>(string _methodName, object[] _content)
        {
            return AdsView.Call<T>(_methodName, _content);
        }

        public void Call(string _methodName)
        {
            this.Call(_methodName, new object[0]);
        }

        public void Call(string _methodName, object[] _content)
        {
            AdsView.Call(_methodName, _content);
        }

        /// <summary>
        /// Passes the node index as one string argument, which selects the Java ShowChannelAds that
        /// takes a string, while the parameterless version above passes none.
        /// </summary>
        public void ShowChannelAds(string nodeIndex)
        {
            AdsView.Call("ShowChannelAds", new object[] { nodeIndex });
        }
    }
}
