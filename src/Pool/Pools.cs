namespace Renrebex.ColorSwitch.Pool
{
    public class Pools
    {
    }
}
