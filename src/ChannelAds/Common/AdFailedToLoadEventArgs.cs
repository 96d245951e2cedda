/*
 * Event arguments that carry one settable text Message.
 */
using System;

namespace EvneTix.ChannelAds.Common
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
