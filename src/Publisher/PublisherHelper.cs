namespace Renrebex.ColorSwitch.Publisher
{
    public class PublisherHelper
    {
    }
}
