namespace Renrebex.ColorSwitch.News
{
    /// <summary>
    /// News that the news service has for the player (HasAutoNews) opens once by itself.
    /// </summary>
    public class AutoNewsManager
    {
        public bool HasAutoNews;

        public bool CanOpenAutoNews()
        {
            bool open = HasAutoNews;
            HasAutoNews = false;
            return open;
        }
    }
}
