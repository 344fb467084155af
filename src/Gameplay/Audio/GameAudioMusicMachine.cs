using System.Collections.Generic;

namespace Renrebex.ColorSwitch.Gameplay.Audio
{
    /// <summary>
    /// The music's state machine: the game mode parameter picks the music; the last value of each
    /// parameter is kept.
    /// </summary>
    public class GameAudioMusicMachine
    {
        public enum Parameter
        {
            INT_GAME_MODE = 4,
            VALUE_GAME_MODE_LEVELTREE = 1
        }

        private readonly Dictionary<int, int> Values = new Dictionary<int, int>();

        public void SetIntTriggerParameter(int parameter, int value)
        {
            Values[parameter] = value;
        }

        public int GetIntParameter(int parameter)
        {
            return Values.TryGetValue(parameter, out int value) ? value : 0;
        }
    }
}
