/*
 * Holds two values of independent types, set by the constructor; nothing else in the class changes
 * them.
 */
namespace Renrebex.ColorSwitch.Utils
{
    public class Pair<TFirst, TSecond>
    {
        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }
    }
}
