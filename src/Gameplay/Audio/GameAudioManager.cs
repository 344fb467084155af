/*
 * Scene manager that holds the game's music state machine, created with it.
 */
using Renrebex.Logic;

namespace Renrebex.ColorSwitch.Gameplay.Audio
{
    public class GameAudioManager : Manager<GameAudioManager>
    {
        public GameAudioMusicMachine MusicStateMachine { get; } = new GameAudioMusicMachine();
    }
}
