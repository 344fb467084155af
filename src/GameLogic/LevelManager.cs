using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Renrebex.ColorSwitch.GameLogic.Board;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic
{
    /// <summary>
    /// The map's levels, read from the level data file (Resources/Levels/levels.json), and the player's
    /// progress: the highest unlocked level, saved, counted from 1 across worlds and stages.
    /// </summary>
    public class LevelManager
    {
        public const string UnlockedLevelKey = "LevelManager.UnlockedLevel";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

        private CompleteLevelInfo LastCompleteLevelInfo = new CompleteLevelInfo();

        public List<CSWorldData> Worlds { get; private set; }
        public int CurrentScrollWorldIndex { get; set; }

        public LevelManager()
        {
            Worlds = JsonSerializer.Deserialize<List<CSWorldData>>(Resources.Load<TextAsset>("Levels/levels").text, JsonOptions);
        }

        public int NrWorlds()
        {
            return Worlds.Count;
        }

        public int NrLevels()
        {
            int count = 0;
            foreach (CSWorldData world in Worlds)
            {
                foreach (List<CSLevelData> stage in world.Stages)
                {
                    count += stage.Count;
                }
            }
            return count;
        }

        public CSLevelData Level(int worldIndex, int stageIndex, int levelIndex)
        {
            return Worlds[worldIndex].Stages[stageIndex][levelIndex];
        }

        public BackgroundTextureType GetLevelBackground(int worldIndex)
        {
            return Worlds[worldIndex].Background;
        }

        /// <summary>
        /// The level data holds one variant of each level, the default one.
        /// </summary>
        public void SetDefaultTestVariant()
        {
        }

        public int UnlockedLevel
        {
            get { return Math.Min(Math.Max(1, PlayerPrefs.GetInt(UnlockedLevelKey, 1)), NrLevels()); }
        }

        public GameData CurrentLevel
        {
            get { return LevelAt(UnlockedLevel); }
        }

        /// <summary>
        /// The level before the current one (the first level when none is before it), and what the last
        /// completed level did.
        /// </summary>
        public GameData GetPreviousLevel(out CompleteLevelInfo completeLevelInfo)
        {
            completeLevelInfo = LastCompleteLevelInfo;
            return LevelAt(Math.Max(1, UnlockedLevel - 1));
        }

        /// <summary>
        /// A won level: winning the current level unlocks the next one.
        /// </summary>
        public CompleteLevelInfo CompleteLevel(GameData gameData)
        {
            CompleteLevelInfo info = new CompleteLevelInfo();
            if (gameData.DisplayLevel == UnlockedLevel && UnlockedLevel < NrLevels())
            {
                PlayerPrefs.SetInt(UnlockedLevelKey, UnlockedLevel + 1);
                info.LevelUp = true;
                info.WorldUp = CurrentLevel.WorldIndex != gameData.WorldIndex;
            }
            LastCompleteLevelInfo = info;
            return info;
        }

        public GameData LevelAt(int displayLevel)
        {
            int number = 0;
            for (int w = 0; w < Worlds.Count; w++)
            {
                for (int s = 0; s < Worlds[w].Stages.Count; s++)
                {
                    for (int l = 0; l < Worlds[w].Stages[s].Count; l++)
                    {
                        number++;
                        if (number == displayLevel)
                        {
                            return new GameData(Level(w, s, l), w, s, l, number, GetLevelBackground(w));
                        }
                    }
                }
            }
            throw new ArgumentOutOfRangeException("displayLevel", displayLevel, "No such level");
        }
    }
}
