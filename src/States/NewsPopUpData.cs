using Renrebex.Promo.News.Manual;

namespace Renrebex.ColorSwitch.States
{
    /// <summary>
    /// How the news pop-up opens: by itself or by the news button, and where it is placed.
    /// </summary>
    public class NewsPopUpData
    {
        public NewsPopUpData(NewsPopUpMode mode, ManualNewsPlacementType placement)
        {
        }
    }
}
