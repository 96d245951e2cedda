/*
 * Event payload carrying the single string a Java purchase callback reports.
 */
using System;
using UnityEngine;

namespace EvneTix.ChannelSDK.Common
{
    public class PurchaseResultEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
