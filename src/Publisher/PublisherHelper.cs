namespace Renrebex.ColorSwitch.Publisher
{
    /// <summary>
    /// The publisher's side: its game wall is offered while the publisher's settings enable it.
    /// </summary>
    public class PublisherHelper
    {
        public bool GameWallEnabled;

        public bool CheckGameWallConditions()
        {
            return GameWallEnabled;
        }
    }
}
