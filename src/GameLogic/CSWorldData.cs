using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic.Board;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// One world of the level data file: its background and its stages, each a list of levels.
    /// </summary>
    public class CSWorldData
    {
        public BackgroundTextureType Background { get; set; }
        public List<List<CSLevelData>> Stages { get; set; }
    }
}
