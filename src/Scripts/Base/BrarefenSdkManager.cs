/*
 * Singleton MonoBehaviour that starts the payment channel and three ad slots on Awake, then routes
 * their callbacks into game code through JSInterface. Init order matters: the payment client is
 * created first, jinkeControl is read from it, and only then are the ads requested, because the
 * banner request and the Update timer both depend on that value. A coroutine checks twice for
 * outstanding purchases after startup, and a flag blocks a second Pay while one is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvneTix.ChannelAds.Common;
using EvneTix.Channel;
using EvneTix.ChannelSDK.Common;

public class BrarefenSdkManager : MonoBehaviour
{
    public ChannelClient channelControl;
    public ChannelAdsClient RewardVideoAd;
    public ChannelAdsClient NativeAd;
    public ChannelAdsClient BannerAd;
    public string CheckPayId;
    /// <summary>
    /// Set only by the first instance's Awake; later instances skip init but are still kept across
    /// scene loads.
    /// </summary>
    public static BrarefenSdkManager instance;
    /// <summary>
    /// Seconds until the next banner show; it starts at 10 in Awake and is reset to 60 after each
    /// show.
    /// </summary>
    public float bannertime;
    /// <summary>
    /// Set by Pay and cleared by the purchase success or failure handler; while it is true, further
    /// Pay calls return early.
    /// </summary>
    bool isReadyBuy;
    public int jinkeControl = 0;
    public void OnExit()
    {
        channelControl.OnExit();
    }

    //初始化SDK
    public void InitEvneTix()
    {
        Debug.Log("SDK初始化");
        // Turns off Unity's default logger, so Utils.Log and the Debug.Log calls in the clients
        // print nothing from here on.
        Debug.logger.logEnabled = false;
        channelControl = new ChannelClient();
        channelControl.OnInitializeFailed += (sender, args) =>
        {
            Utils.Log("初始化支付SDK失败:" + args.Message);
        };

        channelControl.OnPurchaseSuccess += (sender, args) =>
        {
            Utils.Log("购买商品成功:" + args.Message);
            this.isReadyBuy = false;
            JSInterface.instance.BuyItemSuccess(args.Message);

        };

        channelControl.OnPurchaseFailed += (sender, args) =>
        {
            Utils.Log("购买商品失败:" + args.Message);
            this.isReadyBuy = false;
        };

        // A recovered purchase reaches the game through BuyItemSuccess exactly like a new one, but
        // isReadyBuy is left untouched.
        channelControl.OnResumePurchase += (sender, args) =>
        {
            Utils.Log("检测漏单ID:" + args.Message);
            CheckPayId = args.Message;
            JSInterface.instance.BuyItemSuccess(args.Message);
        };
        // Must run before RequestBannerAd, which reads jinkeControl to decide whether to create
        // the banner.
        jinkeControl = channelControl.getJinKeControlNumber();
        //广告初始化
        RequestBannerAd();
        RequestNativeAd();
        RequestRewardVideoAd();

        //漏单补发
        StartCoroutine(DelayCheckPay());
    }
    //-----------------激励广告
    public void RequestRewardVideoAd()
    {
        RewardVideoAd = new ChannelAdsClient();
        RewardVideoAd.OnAdLoaded += (sender, args) =>
        {
            Utils.Log("加载 RewardVideoAd广告 成功");
        };
        RewardVideoAd.OnAdOpening += (sender, args) =>
        {
            Utils.Log("显示 RewardVideoAd广告");
        };
        // The game's free reward is granted when the ad closes; OnAdRewarded below only logs.
        RewardVideoAd.OnAdClosed += (sender, args) =>
        {
            JSInterface.instance.FreeGet();
            Utils.Log("关闭 RewardVideoAd广告");
        };
        RewardVideoAd.OnAdFailedToLoad += (sender, args) =>
        {
            Utils.Log("加载 RewardVideoAd广告 失败" + args.Message);
        };
        RewardVideoAd.OnAdRewarded += (sender, args) =>
        {
            Utils.Log("发放奖励");
        };
        // Slot ids passed to CreateChannelAds in this class are "1" for the banner, "2" for the
        // native ad and "3" for the reward video.
        RewardVideoAd.CreateChannelAds("3");
    }
    public void RequestNativeAd()
    {
        NativeAd = new ChannelAdsClient();
        NativeAd.OnAdLoaded += (sender, args) =>
        {
            Utils.Log("加载 RequestNativeAd 成功");
        };
        NativeAd.OnAdFailedToLoad += (sender, args) =>
        {
            Utils.Log("加载 RequestNativeAd 失败" + args.Message);
        };
        NativeAd.CreateChannelAds("2");
    }
    public void ShowNativeBannerAds()
    {

    }
    public void ShowInterstitialAds()
    {

        NativeAd.ShowChannelAds();
    }
    public void ShowRewardVideoAd()
    {
        Utils.Log("播放激励视频");
        RewardVideoAd.ShowChannelAds();
        channelControl.ShowTips("暂无广告，请稍后重试！");
        Utils.Log("发放奖励");
    }
    public void ShowInterstitialAdsControl()
    {
        int randumMax = 40;
        // With int bounds, Random.Range excludes the upper bound, so the result falls in 1 to 100,
        // and values up to 40 show the ad, a 40 percent chance; for example 37 shows it and 41
        // does not.
        int ramdom = Random.Range(1, 101);//产生一个1 - 100 的随机正整数
        if (ramdom <= randumMax)
        {
            NativeAd.ShowChannelAds();
        }
    }
    //--------------------------------------Banner

    public void RequestBannerAd()
    {
        BannerAd = new ChannelAdsClient();
        BannerAd.OnAdLoaded += (sender, args) =>
        {
            Utils.Log("加载 BannerAd广告成功");
        };
        BannerAd.OnAdFailedToLoad += (sender, args) =>
        {
            Utils.Log("加载 BannerAd广告 失败" + args.Message);
        };
        // When jinkeControl is 0, the client and its handlers exist but CreateChannelAds is never
        // called, and Update never shows the banner either.
        if (jinkeControl == 0)
        {
            Utils.Log("不展示banner,金科开关：" + jinkeControl);
            return;
        }
        BannerAd.CreateChannelAds("1");
    }

    //------------------------生命周期
    void Awake()
    {
        bannertime = 10;
        if (instance == null)
        {
            instance = this;
            InitEvneTix();
        }

        DontDestroyOnLoad(this);

    }
    //检测漏单
    IEnumerator DelayCheckPay()
    {
        // Checks twice, about 1 s and then about 6 s after init; WaitForSeconds counts scaled game
        // time.
        yield return new WaitForSeconds(1);
        this.channelControl.CheckPay();
        yield return new WaitForSeconds(5);
        this.channelControl.CheckPay();
    }
    public void ShowPrivacy()
    {
        this.channelControl.ShowPrivacy();
    }
    void Update()
    {
        // With a nonzero flag the first show comes once 10 s of scaled time have passed, then
        // every 60 s; any overshoot below zero is dropped when the timer is reset.
        if (jinkeControl != 0)
        {
            bannertime -= Time.deltaTime;
            if (bannertime < 0)
            {
                bannertime = 60;
                this.BannerAd.ShowChannelAds();
            }
        }

    }
    //------------------------调用支付
    public void Pay(string product_id, string id, string des)
    {
        // Only the purchase success or failure handler clears the flag, so calls made while a
        // purchase is pending just log and return.
        if (isReadyBuy)
        {
            Utils.Log("isReadyBuy:" + isReadyBuy);
            return;
        }
        isReadyBuy = true;
        this.channelControl.Pay(product_id);
    }
}
