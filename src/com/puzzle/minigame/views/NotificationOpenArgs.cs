using System;

namespace com.puzzle.minigame.views
{
    /// <summary>
    /// What EventManager.OpenNotify needs to open the notification view: the kind of notice, the
    /// callback to run once when the view closes, and the coins a GetCoin notice grants.
    /// </summary>
    public class NotificationOpenArgs
    {
        public NotificationViewOpenType type;

        /// <summary>
        /// Handed to the view's OnCloseView; it may stay null.
        /// </summary>
        public Action OnClose;

        /// <summary>
        /// Only read for NotificationViewOpenType.GetCoin.
        /// </summary>
        public int Coin;

        public NotificationOpenArgs(NotificationViewOpenType type)
        {
            this.type = type;
        }
    }
}
