/*
 * Bridges C# to the Android channel control object for store setup, product lookup, purchases and
 * a few UI calls. The constructor creates the Java object with the current Unity activity and
 * passes itself as the listener. The Java side then calls the lowercase on... methods by name, and
 * each of those wraps its string in a PurchaseResultEventArgs and raises the matching C# event.
 * Outbound methods forward straight to the Java object by method name with no checking, so the
 * names must match the Java side exactly.
 */
using System;
using UnityEngine;

namespace EvneTix.ChannelSDK.Common
{
    public class ChannelClient : AndroidJavaProxy
    {
        /// <summary>
        /// Java-side control object, created once in the constructor and used by every outbound
        /// call.
        /// </summary>
        private AndroidJavaObject channelClient;

        /// <summary>
        /// This interface name must match the listener the Java control expects, because
        /// AndroidJavaProxy routes calls on that interface to public methods here with the same
        /// names.
        /// </summary>
        public ChannelClient() : base("com.calralor.channelSDK.Common.IChannelControlListener")
        {
            // currentActivity is read once here, so the control object stays bound to the activity
            // that was current when this client was built.
            AndroidJavaObject unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            channelClient = new AndroidJavaObject("com.calralor.channelSDK.Android.ChannelControl", unityActivity, this);
        }

        public void OnExit()
        {
            channelClient.Call("OnExit");
        }
        public void InitStoreClient()
        {
            channelClient.Call("InitStoreClient");
        }

        public void ConstructItem(ProductInfo _infoID)
        {
            channelClient.Call("ConstructItem", _infoID);
        }

        public void ConstructItem(ProductInfo[] _info)
        {
            channelClient.Call("ConstructItem", _info);
        }

        public ProductInfo GetProductInfo(string _itemID)
        {
            return channelClient.Call<ProductInfo>("GetProductInfo", _itemID);
        }
        public ProductInfo[] GetProductInfos()
        {
            return channelClient.Call<ProductInfo[]>("GetProductInfos");
        }

        public void InitiatePurchase(String ID)
        {
            channelClient.Call("InitiatePurchase", ID);
        }

        public void InitiatePurchase(ProductInfo product)
        {
            // Rebuilds the product as a Java object through the Java ConstructProductInfo, passing
            // its four strings in the order id, name, description, price, then purchases with that
            // Java object instead of the C# instance.
            AndroidJavaObject mProductInfo = channelClient.Call<AndroidJavaObject>("ConstructProductInfo", product.getProductID(), product.getProductName(), product.getProductDes(), product.getProductPrice());
            channelClient.Call("InitiatePurchase", mProductInfo);
        }

        public event EventHandler<PurchaseResultEventArgs> OnInitializeFailed;

        public event EventHandler<PurchaseResultEventArgs> OnPurchaseFailed;

        public event EventHandler<PurchaseResultEventArgs> OnPurchaseSuccess;

        /// <summary>
        /// Called from Java through the proxy; with no handler attached, only the log line runs and
        /// the error text is dropped.
        /// </summary>
        public void onInitializeFailed(string error)
        {
            Debug.Log("onInitializeFailed");
            if (OnInitializeFailed != null)
            {
                PurchaseResultEventArgs args = new PurchaseResultEventArgs
                {
                    Message = error
                };
                OnInitializeFailed(this, args);
            }
        }

        /// <summary>
        /// Whatever the parameter name says, the string is passed on unchanged as Message, and the
        /// manager hands that value to BuyItemSuccess.
        /// </summary>
        public void onPurchaseSuccess(string error)
        {
            if (OnPurchaseSuccess != null)
            {
                PurchaseResultEventArgs args = new PurchaseResultEventArgs
                {
                    Message = error
                };
                OnPurchaseSuccess(this, args);
            }
            Debug.Log("onPurchaseSuccess");
        }

        public void onPurchaseFailed(string error)
        {
            Debug.Log("onPurchaseFailed");
            if (OnPurchaseFailed != null)
            {
                PurchaseResultEventArgs args = new PurchaseResultEventArgs
                {
                    Message = error
                };
                OnPurchaseFailed(this, args);
            }
        }

        /// <summary>
        /// Generic path for Java methods that have no dedicated wrapper: the array's elements
        /// become the Java arguments, and the result is converted to T.
        /// </summary>
        public T Call<T>(string _methodName, object[] _content)
        {
            return channelClient.Call<T>(_methodName, _content);
        }

        public void Call(string _methodName, object[] _content)
        {
            channelClient.Call(_methodName, _content);
        }
        /// <summary>
        /// The Java method name is lowercase checkPay, unlike this C# name; the manager calls it
        /// twice after startup from its coroutine.
        /// </summary>
        public void CheckPay()
        {
            channelClient.Call("checkPay");
        }

        /// <summary>
        /// Raises OnResumePurchase with the id reported by Java as Message; the manager delivers it
        /// to the game like a fresh purchase.
        /// </summary>
        public void onResumePurchase(string ProductId)
        {
            Debug.Log("onResumePurchase");
            if (OnResumePurchase != null)
            {
                PurchaseResultEventArgs args = new PurchaseResultEventArgs
                {
                    Message = ProductId
                };
                OnResumePurchase(this, args);
            }
        }

        public event EventHandler<PurchaseResultEventArgs> OnResumePurchase;
        /// <summary>
        /// Integer flag read from Java; the manager treats 0 as banners off and any other value as
        /// banners on.
        /// </summary>
        public int getJinKeControlNumber()
        {
            return channelClient.Call<int>("getJinKeControlNumber");
        }

        public void ShowPrivacy()
        {
            channelClient.Call("showPrivacy");
        }
        /// <summary>
        /// Forwards the three strings to Java aliFee in this order; the price travels as text, not
        /// as a number.
        /// </summary>
        public void AliFeePay(string product_id, string prices, string des)
        {
            channelClient.Call("aliFee", product_id, prices, des);
        }
        public void ShowTips(string msg)
        {
            channelClient.Call("ShowTips", msg);
        }
        /// <summary>
        /// Starts a purchase through Java buy using the product id alone; the manager clears its
        /// busy flag only when onPurchaseSuccess or onPurchaseFailed comes back.
        /// </summary>
        public void Pay(string product_id)
        {
            channelClient.Call("buy", product_id);
        }
    }
}
