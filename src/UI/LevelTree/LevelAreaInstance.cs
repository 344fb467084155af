using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.States.Scene;
using Renrebex.UI;
using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// One world's area of the map: a button for each of its levels (those up to the current level can be
    /// clicked) and its character, which wears a piece for each completed stage. It is loaded hidden under
    /// the dumpster and shown in a cell's world container; the first areas are built at once, later ones
    /// one stage each Update. Its instance is destroyed at once, or by CleanupUpdate for an area let go; a
    /// destroyed instance is built again when the area is shown.
    /// </summary>
    public class LevelAreaInstance
    {
        private readonly List<LevelButtonController> Buttons = new List<LevelButtonController>();
        private LevelTreeCellData Data;
        private Transform Dumpster;
        private GameObject Instance;
        private CharacterUiController Character;
        private int FirstLevel;
        private int LevelCount;
        private int StagesBuilt;

        public bool IsShown { get; private set; }
        public bool IsLoading { get; private set; }
        public bool IsClean { get; private set; }

        private List<List<CSLevelData>> Stages
        {
            get { return Main.Instance.LevelManager.Worlds[Data.WorldIndex].Stages; }
        }

        private int CurrentLevel
        {
            get { return Data.UiController.CurrentLevelGameData.DisplayLevel; }
        }

        public void SetData(LevelTreeCellData data)
        {
            Data = data;
        }

        public void Load(LevelTreeCellData data, Transform dumpster, bool initial)
        {
            Dumpster = dumpster;
            Instance = new GameObject("World" + data.WorldIndex);
            Instance.SetActive(false);
            Instance.transform.SetParent(dumpster, false);
            Character = new GameObject("Character").AddComponent<CharacterUiController>();
            Character.transform.SetParent(Instance.transform, false);

            List<CSWorldData> worlds = Main.Instance.LevelManager.Worlds;
            FirstLevel = 1;
            LevelCount = 0;
            for (int w = 0; w <= data.WorldIndex; w++)
            {
                foreach (List<CSLevelData> stage in worlds[w].Stages)
                {
                    if (w < data.WorldIndex)
                    {
                        FirstLevel += stage.Count;
                    }
                    else
                    {
                        LevelCount += stage.Count;
                    }
                }
            }

            StagesBuilt = 0;
            IsLoading = true;
            while (initial && IsLoading)
            {
                Update();
            }
        }

        public void Update()
        {
            if (!IsLoading)
            {
                return;
            }
            for (int l = 0; l < Stages[StagesBuilt].Count; l++)
            {
                LevelButtonData data = new LevelButtonData { WorldIndex = Data.WorldIndex, StageIndex = StagesBuilt, LevelIndex = l, DisplayLevel = FirstLevel + Buttons.Count };
                data.EmbeddedButtonPosition.Time = Buttons.Count / (LevelCount - 1f);

                LevelButtonController button = EngineLoop.Create<LevelButtonController>("Level" + data.DisplayLevel, Instance.transform, b => b.Data = data);
                SequenceMessageEventActionButton click = button.gameObject.AddComponent<SequenceMessageEventActionButton>();
                click.EventId = (int)CsMessageEventId.LEVEL_TREE_LEVEL_BUTTON_CLICKED;
                click.UserActionData = data;
                click.interactable = data.DisplayLevel <= CurrentLevel;
                Buttons.Add(button);
                BindLevelUp(button);
            }
            StagesBuilt++;
            IsLoading = StagesBuilt < Stages.Count;
            if (!IsLoading)
            {
                UnlockStage();
            }
        }

        /// <summary>
        /// After a level up, the buttons of the won level and of the new current level are handed to the
        /// map's unlock sequence; once both are there, the player shows on the won level and the sequence
        /// plays, with a piece won when the new level opens a stage. That piece waits for the sequence's end.
        /// </summary>
        private void BindLevelUp(LevelButtonController button)
        {
            LevelTreeSceneStateUiController ui = Data.UiController;
            if (ui.AnimatePreviousButton && button.Data.DisplayLevel == ui.PreviousDisplayLevel)
            {
                ui.PreviousLevelButton = button;
                ui.UnlockStage = ui.CurrentLevelGameData.LevelIndex != 0;
            }
            else if (ui.AnimateCurrentButton && button.Data.DisplayLevel == ui.CurrentDisplayLevel)
            {
                ui.CurrentLevelButton = button;
            }
            else
            {
                return;
            }
            if (ui.PreviousLevelButton?.Data.DisplayLevel == ui.PreviousDisplayLevel && ui.CurrentLevelButton?.Data.DisplayLevel == ui.CurrentDisplayLevel)
            {
                ui.ShowPlayerOnCurrentLevel();
                ui.PlayLevelUnlocked(!ui.UnlockStage);
            }
        }

        public void Show(Transform parent)
        {
            if (Instance == null)
            {
                Load(Data, Dumpster, true);
            }
            Instance.transform.SetParent(parent, false);
            Instance.SetActive(true);
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
            if (Instance != null)
            {
                Instance.SetActive(false);
                Instance.transform.SetParent(Dumpster, false);
            }
        }

        public void DestroyInstance(bool immediate)
        {
            IsShown = false;
            IsLoading = false;
            if (immediate)
            {
                CleanupUpdate();
            }
        }

        public void CleanupUpdate()
        {
            if (Instance != null)
            {
                Object.Destroy(Instance);
            }
            Instance = null;
            Character = null;
            Buttons.Clear();
            IsClean = true;
        }

        /// <summary>
        /// How far the world's path is drawn as completed; the path is the world prefab's art, which is not
        /// part of these scripts.
        /// </summary>
        public void UpdateCompletedCurveTime(float time)
        {
        }

        /// <summary>
        /// The character wears a piece for each stage whose levels are all below the current level; while
        /// the map holds the stage back, below the won level.
        /// </summary>
        public void UnlockStage()
        {
            if (Character == null)
            {
                return;
            }
            int reached = Data.UiController.UnlockStage ? CurrentLevel : Data.UiController.PreviousDisplayLevel;
            int lastLevel = FirstLevel - 1;
            Character.Pieces = 0;
            foreach (List<CSLevelData> stage in Stages)
            {
                lastLevel += stage.Count;
                if (lastLevel < reached)
                {
                    Character.Pieces++;
                }
            }
        }

        public void ResetCharacterPieces()
        {
            Character.Pieces = 0;
        }

        public CharacterUiController GetCharacterUiController()
        {
            return Character;
        }

        public Vector3 GetEmojiPosition()
        {
            return Character.transform.position;
        }

        public Transform GetLevelTransform(int displayLevel)
        {
            foreach (LevelButtonController button in Buttons)
            {
                if (button.Data.DisplayLevel == displayLevel)
                {
                    return button.transform;
                }
            }
            return null;
        }
    }
}
