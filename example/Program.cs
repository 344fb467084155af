/*
 * Saves a player at level 8 with three lives and coins, then builds the managers and every screen
 * and ties each screen to a SCENE parameter value. It then walks map, level 8's pre-game screen, a
 * won result and the map again, printing what each screen shows. All clock reads go through the
 * fixed `now`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renrebex.ColorSwitch;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Gameplay.Audio;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.States.Scene;
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.ColorSwitch.UI;
using Renrebex.ColorSwitch.UI.Controller.Boosters;
using Renrebex.ColorSwitch.UI.Controller.Currency;
using Renrebex.ColorSwitch.UI.Controller.Energy;
using Renrebex.ColorSwitch.UI.Controller.Stars;
using Renrebex.Logic;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

// The engine's and the scene's part for the whole game: a saved player, the scene's objects and states,
// then a player's walk from the level map through a level's pre-game screen to its won screen and back
// to the map, which animates the level unlocked.
EngineLoop.Reset();
// Read once and reused as the lives clock, so the printed timer is repeatable.
DateTime now = DateTime.UtcNow;
PlayerPrefs.SetInt(LevelManager.UnlockedLevelKey, 8);
PlayerPrefs.SetInt(MainGameLogic.LivesKey, 3);
// With 3 lives and the refill started 12 minutes ago, no 30-minute interval has passed. Lives
// stays 3 and the next life is 30 - 12 = 18 minutes away.
PlayerPrefs.SetString(MainGameLogic.RefillStartKey, now.AddMinutes(-12).ToString("o"));
PlayerPrefs.SetInt("MidenoSaveData.LevelScore.8", 6500);

SceneStateManager states = EngineLoop.Create<SceneStateManager>();
Main main = EngineLoop.Create<Main>();
// Set before any screen reads lives, so every refill calculation uses the fixed `now`, not wall
// time.
main.MainGameLogic.UtcNow = () => now;
// AddCoins adds to the saved balance and raises CURRENCY_UPDATED with the new total.
main.CurrencyManager.AddCoins(12500);
EngineLoop.Create<TutorialManager>();
EngineLoop.Create<GameAudioManager>();
EngineLoop.Create<GameUiController>();
// The callback turns on runtime updates of the lives count on the new controller.
EnergyTextController lives = EngineLoop.Create<EnergyTextController>("Lives", null, e => e.ShouldUpdateNumberOfLivesInRuntime = true);
CurrencyDisplayController coins = EngineLoop.Create<CurrencyDisplayController>("Coins");

LevelTreeSceneStateController map = EngineLoop.Create<LevelTreeSceneStateController>("LevelMap");
// The boosters unlock at levels 7, 9 and 12, one below and two above the played level 8.
PreGameSceneStateController preGame = EngineLoop.Create<PreGameSceneStateController>("PreGame", null, s =>
{
    EngineLoop.Set(s, "Boosters", new List<BoosterData>
    {
        new BoosterData { Amount = 2, TextureName = "Hammer", UnlockLevel = 7, TutorialPrefKey = "Tutorial.Hammer", IsInPregame = true },
        new BoosterData { Amount = 0, TextureName = "Bomb", UnlockLevel = 9, TutorialPrefKey = "Tutorial.Bomb", IsInPregame = true },
        new BoosterData { Amount = 1, TextureName = "Rainbow", UnlockLevel = 12, TutorialPrefKey = "Tutorial.Rainbow", IsInPregame = true }
    });
    EngineLoop.Set(s.UiController, "StarsWonStars", new[] { new GameObject("Star1"), new GameObject("Star2"), new GameObject("Star3") });
    EngineLoop.Get<ContentSizeFitter>(s.UiController, "BottomPanelContentFitter").gameObject.AddComponent<VerticalLayoutGroup>();
});
// The post-game screen gets the pre-game screen's UI controller, so the won screen's texts are
// read from `prePost` below.
PostGameSceneStateController postGame = EngineLoop.Create<PostGameSceneStateController>("PostGame", null, s => EngineLoop.Set(s, "m_UiController", preGame.UiController));
// Each screen is registered under its ParameterUtil value for the SCENE parameter. GAME_WON and
// GAME_LOST share one controller.
void Register(ParameterUtil value, SceneStateBehaviour state) => states.Register((int)ParameterUtil.SCENE, (int)value, (int)ParameterUtil.SCENE, state);
Register(ParameterUtil.MAP, map);
Register(ParameterUtil.GAME, preGame);
Register(ParameterUtil.GAME_WON, postGame);
Register(ParameterUtil.GAME_LOST, postGame);
Register(ParameterUtil.SAVE_ME, EngineLoop.Create<SaveMeSceneStateController>("SaveMe"));
Register(ParameterUtil.LEGAL_TERMS, EngineLoop.Create<LegalTermsSceneStateController>("LegalTerms"));
Register(ParameterUtil.SETTINGS, EngineLoop.Create<SettingsSceneStateController>("Settings"));

// The text a Localizer currently shows.
string Shown(Localizer localizer) => localizer.GetText().text;
PrePostSceneStateUiController prePost = preGame.UiController;
// Reads a named member of a component through EngineLoop.
T Field<T>(object owner, string name) => EngineLoop.Get<T>(owner, name);
string Goals()
{
    GoalUiController[] goals = { Field<GoalUiController>(prePost, "Goal1UiController"), Field<GoalUiController>(prePost, "Goal2UiController") };
    // Only active goal controllers are listed, each as its sprite name, " x" and its amount text.
    return string.Join(", ", goals.Where(g => g.gameObject.activeSelf).Select(g => Field<AtlasImage>(g, "GoalImage").SpriteName + " x" + Field<Text>(g, "AmountText").text));
}
// Counts how many objects of an owner's "Stars" array are active.
int Stars(object owner) => Field<GameObject[]>(owner, "Stars").Count(s => s.activeSelf);

Console.WriteLine("Level map");
states.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.MAP, new LevelTreeSceneStateControllerData { CurrentLevelPlayed = true });
// Lets three frames run before the map is read.
EngineLoop.Frames(3);
ScrollViewController worlds = Field<ScrollViewController>(map.UiController, "ScrollViewController");
// TargetIndex counts worlds from 0, so one is added for display.
Console.WriteLine("  worlds: " + worlds.Count + ", centred on world " + (worlds.TargetIndex + 1) + ", current level " + map.UiController.CurrentDisplayLevel);
Console.WriteLine("  lives: " + Field<Text>(lives, "EnergyNumText").text + ", next life in " + Shown(Field<Localizer>(lives, "EnergyTimerText")));
Console.WriteLine("  coins: " + Field<Text>(coins, "currencyText").text);

Console.WriteLine("Clicked level 8");
// Clicks the button of level 8 on the map, which should open its pre-game screen.
map.UiController.GetLevelTransform(8).GetComponent<SequenceMessageEventActionButton>().Click();
Console.WriteLine("  screen: " + states.GetActiveStateBehaviour((int)ParameterUtil.SCENE).GetType().Name);
Console.WriteLine("  " + Shown(Field<Localizer>(prePost, "LevelText")) + ", goals: " + Goals() + ", stars: " + Stars(Field<StarsElementController>(prePost, "StarsElementController")));
PreGameBoosterController[] boosters = Field<PreGameBoosterController[]>(prePost, "Boosters");
Console.WriteLine("  boosters: " + string.Join(", ", boosters.Select(b => b.BoosterData.TextureName + " " + (Field<GameObject>(b, "LockImage").activeSelf ? "locked" : Field<Text>(b, "BoosterAmount").text))));
EngineLoop.Frames(30);

Console.WriteLine("Level 8 won with 12345 points");
// LevelAt counts levels from 1 across every world and stage until it reaches 8.
GameData played = main.LevelManager.LevelAt(8);
// A score of 12345 with both goals reached.
GameDialogSceneStateData result = new GameDialogSceneStateData(played, 12345) { IsGoal1Achieved = GoalStatus.Achieved, IsGoal2Achieved = GoalStatus.Achieved };
states.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.GAME_WON, result);
Console.WriteLine("  " + Shown(Field<Localizer>(prePost, "ScoreLabel")) + ", " + Field<Text>(prePost, "RandText").text + ", stars: " + Field<GameObject[]>(prePost, "StarsWonStars").Count(s => s.activeSelf));
Console.WriteLine("  unlocked level now: " + main.LevelManager.UnlockedLevel);
EngineLoop.Frames(30);

Console.WriteLine("Back on the level map");
// Only the out value is used: the CompleteLevelInfo stored by the last CompleteLevel, or an empty
// one if none ran.
main.LevelManager.GetPreviousLevel(out CompleteLevelInfo completed);
// Passes the completion info and the played level so the map can show the unlock from it.
states.SetParameterIntTrigger((int)ParameterUtil.SCENE, (int)ParameterUtil.MAP, new LevelTreeSceneStateControllerData { CompleteLevelInfo = completed, PreviousGameData = played });
// Taken before the frames run, so its PlayCount can be read afterwards.
RavenSequence unlock = Field<RavenSequence>(map.UiController, "LevelUnlockSequence");
EngineLoop.Frames(40);
Console.WriteLine("  unlock animation played " + unlock.PlayCount + " time, from level " + map.UiController.PreviousLevelButton.Data.DisplayLevel
    + " to level " + map.UiController.CurrentLevelButton.Data.DisplayLevel + "; level-up over: " + !completed.LevelUp);
Console.WriteLine("Frames run: " + EngineLoop.FrameCount + ", game time " + Time.time.ToString("0.00") + " s");
