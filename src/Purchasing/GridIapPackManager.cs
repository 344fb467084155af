namespace Renrebex.ColorSwitch.Purchasing
{
    public class GridIapPackManager
    {
    }
}
