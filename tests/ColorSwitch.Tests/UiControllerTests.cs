/*
 * Exercises the game's UI controllers inside a fresh engine run per test, reading their private
 * serialized fields by name to check what they show. Boosters and powerups are driven through
 * their booster data and state calls, the currency display through the currency manager's coin
 * updates, and the energy display through a fake clock plus stored lives prefs. Message cells are
 * built through a scroll view and fed pictures served by the web image manager. Clock and prefs
 * are set before a controller is created because its first display already reflects them.
 */
using System;
using Renrebex.Audio;
using Renrebex.ColorSwitch;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.Messaging;
using Renrebex.ColorSwitch.Model;
using Renrebex.ColorSwitch.Social;
using Renrebex.ColorSwitch.Tutorial;
using Renrebex.ColorSwitch.UI.Controller.Boosters;
using Renrebex.ColorSwitch.UI.Controller.Currency;
using Renrebex.ColorSwitch.UI.Controller.Energy;
using Renrebex.ColorSwitch.Ui.Cell;
using Renrebex.Social.Network;
using Renrebex.UI;
using Starlite.Raven;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = Renrebex.UI.SequenceMessageEventActionButton;

namespace ColorSwitch.Tests;

public class UiControllerTests
{
    /// <summary>
    /// Mutable test clock: Energy installs a lambda reading this field, so advancing it and calling
    /// EngineLoop.Frame moves game time forward.
    /// </summary>
    private DateTime Now = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc);

    private static T F<T>(object o, string field) => EngineLoop.Get<T>(o, field);
    private static string Txt(object o, string field) => F<Text>(o, field).text;
    /// <summary>
    /// Fields may hold either a GameObject or a Component; both report activeSelf of the object
    /// itself, not whether it is active in the hierarchy.
    /// </summary>
    private static bool On(object o, string field) => F<object>(o, field) is GameObject g ? g.activeSelf : F<Component>(o, field).gameObject.activeSelf;

    private static string Label(BoosterController b) => Txt(b, "BoosterAmount");

    /// <summary>
    /// Assigning BoosterData is enough to refresh the view, since tests read the label right after
    /// it; the unlock level 5 and pref key are what the locking test works against.
    /// </summary>
    private static T Booster<T>(int amount) where T : BoosterController
    {
        T b = EngineLoop.Create<T>();
        b.BoosterData = new BoosterData { Amount = amount, TextureName = "hammer", UnlockLevel = 5, TutorialPrefKey = "tut" };
        return b;
    }

    [Fact]
    public void BoosterShowsAmountSpritePayloadAndBought()
    {
        Scene.Start();
        BoosterController b = Booster<BoosterController>(2);
        Assert.Equal(("2", 43), (Label(b), F<Text>(b, "BoosterAmount").fontSize));
        Assert.Equal("hammer", b.BoosterImage.SpriteName);
        Assert.Same(b.BoosterData, F<Button>(b, "BoosterButton").UserActionData);
        // Changing Amount alone does not refresh the label; OnBoosterHit plays the bought sequence
        // once and re-reads the data, so the label moves from 2 to 3.
        b.BoosterData.Amount = 3;
        b.OnBoosterHit();
        Assert.Equal((1, "3"), (b.BoosterBoughtSequence.PlayCount, Label(b)));
    }

    /// <summary>
    /// Positive amounts show the number at font 43, while zero shows "+" at 63; equipping takes one
    /// from the shown amount, so 1 equipped becomes 0 and also shows "+".
    /// </summary>
    [Theory]
    [InlineData(1, false, "1", 43)]
    [InlineData(0, false, "+", 63)]
    [InlineData(1, true, "+", 63)]
    public void LabelIsPlusAtZeroOrBelow(int amount, bool equipped, string text, int font)
    {
        Scene.Start();
        PreGameBoosterController b = Booster<PreGameBoosterController>(amount);
        if (equipped)
        {
            b.OnEquippedBooster();
        }
        Assert.Equal((text, font), (Label(b), F<Text>(b, "BoosterAmount").fontSize));
    }

    /// <summary>
    /// Starting from IsReady, only a real change plays a sound: false to true plays the ready event
    /// once, true to false plays the unready event once, and true to true plays neither. Marking it
    /// used on the way to not ready also plays nothing.
    /// </summary>
    [Theory]
    [InlineData(false, true, false, 1, 0, "2")]
    [InlineData(true, false, false, 0, 1, "2")]
    [InlineData(true, true, false, 0, 0, "2")]
    [InlineData(true, false, true, 0, 0, "1")]
    public void PowerupReadySwapsLookAndSoundsOnRealChange(bool start, bool ready, bool used, int readyPlays, int unreadyPlays, string label)
    {
        Scene.Start();
        PowerupController p = Booster<PowerupController>(2);
        // Kept so the not-ready cases can check the image keeps its own material, while ready
        // swaps in RefractiveMaterial at scale 1.15.
        Material original = p.BoosterImage.material;
        p.IsReady = start;
        // Lowered without a refresh, so the label shows whether SetPowerReady re-read the data:
        // only the used case shows 1, the others still show 2.
        p.BoosterData.Amount = 1;
        p.SetPowerReady(ready, used);
        Assert.Same(ready ? F<Material>(p, "RefractiveMaterial") : original, p.BoosterImage.material);
        Assert.Equal(Vector3.one * (ready ? 1.15f : 1f), p.BoosterImage.transform.localScale);
        p.SetEnabled(ready);
        Assert.Equal((ready, ready), (p.IsEnabled, F<CanvasGroup>(p, "CanvasGroup").interactable));
        Assert.Equal(readyPlays, F<AudioEventObject>(p, "PowerupReadyAudioEvent").PlayCount);
        Assert.Equal(unreadyPlays, F<AudioEventObject>(p, "PowerupUnReadyAudioEvent").PlayCount);
        Assert.Equal(label, Label(p));
    }

    [Fact]
    public void EquipFastForwardsUnfinishedSequences()
    {
        Scene.Start();
        PreGameBoosterController b = Booster<PreGameBoosterController>(2);
        RavenSequence equip = F<RavenSequence>(b, "BoosterEquippedSequence");
        RavenSequence unequip = F<RavenSequence>(b, "BoosterUnequippedSequence");
        // Ending either sequence calls the matching booster handler.
        equip.e_OnEndDelegate = s => b.OnEquippedBooster();
        unequip.e_OnEndDelegate = s => b.OnUnequippedBooster();
        Assert.Equal(Vector3.zero, F<AtlasImage>(b, "BoosterUsedImage").transform.localScale);
        b.SetBoosterUsed(true);
        Assert.True(b.IsBoosterUsed() && equip.Playing);
        // Unequipping while the equip sequence still plays stops it and runs its end handler
        // first, so the label already drops from 2 to 1 as unequip starts.
        b.SetBoosterUsed(false);
        Assert.Equal((false, true, "1"), (equip.Playing, unequip.Playing, Label(b)));
        // After 40 frames the unequip sequence has ended and its handler restores the amount and
        // clears the used state.
        EngineLoop.Frames(40);
        Assert.Equal((false, "2"), (b.IsBoosterUsed(), Label(b)));
    }

    /// <summary>
    /// Level 3 is below the unlock level 5 and stays locked unless the tutorial pref is 1; level 5
    /// unlocks on its own. Locked means a transparent image, hidden number, shown lock and a button
    /// that cannot be pressed.
    /// </summary>
    [Theory]
    [InlineData(3, 0, false)]
    [InlineData(5, 0, true)]
    [InlineData(3, 1, true)]
    public void LockedBelowUnlockLevelUnlessTutorialDone(int level, int tutorialDone, bool unlocked)
    {
        Scene.Start();
        // Created and the pref set before the booster so the lock check sees the tutorial state.
        EngineLoop.Create<TutorialManager>();
        PlayerPrefs.SetInt("tut", tutorialDone);
        PreGameBoosterController b = Booster<PreGameBoosterController>(1);
        b.SetBoosterLockedState(level);
        Assert.Equal(unlocked ? 1f : 0f, b.BoosterImage.color.a);
        Assert.Equal((unlocked, !unlocked, unlocked), (On(b, "BoosterNumberImage"), On(b, "LockImage"), F<Button>(b, "BoosterButton").interactable));
    }

    [Fact]
    public void EffectLayerSwitches()
    {
        Scene.Start();
        GameObject[] objects = { new GameObject(), new GameObject() };
        SwitchBoosterEffectLayer s = EngineLoop.Create<SwitchBoosterEffectLayer>(null, null, c => c.AffectedGameObjects = objects);
        s.SwitchToDialogCamera();
        Assert.All(objects, o => Assert.Equal((int)LegacyLayers.CurrencyDialogCamera, o.layer));
        s.SwitchToOverlay();
        Assert.All(objects, o => Assert.Equal((int)LegacyLayers.Overlay, o.layer));
    }

    /// <summary>
    /// Amounts are abbreviated: 12345 becomes 12K and 1000000 becomes 1M, while 9999 is written out
    /// with a hair-space separator; with the icon on, the text carries a "[0] " prefix.
    /// </summary>
    [Theory]
    [InlineData(12345, true, "[0] 12K")]
    [InlineData(9999, false, "9\u200A999")]
    [InlineData(1000000, false, "1M")]
    public void CoinsShownAbbreviatedOnWakeAndEveryUpdateUntilDestroyed(int coins, bool icon, string shown)
    {
        Main main = Scene.Start();
        CurrencyDisplayController c = EngineLoop.Create<CurrencyDisplayController>(null, null, x => EngineLoop.Set(x, "displayIcon", icon));
        // Already correct on wake, so the callback setting displayIcon runs before the
        // controller's first display.
        Assert.Equal(icon ? "[0] 0" : "0", Txt(c, "currencyText"));
        main.CurrencyManager.AddCoins(coins);
        Assert.Equal(shown, Txt(c, "currencyText"));
        UnityEngine.Object.Destroy(c.gameObject);
        // Destroying the display leaves no CURRENCY_UPDATED listener, so it unsubscribes on
        // destroy.
        Assert.Equal(0, main.EventBus.ListenerCount((int)Events.CURRENCY_UPDATED));
    }

    private EnergyTextController Energy(int lives, double refillLeft, bool runtime = true, double unlimitedLeft = 0)
    {
        Scene.Start().MainGameLogic.UtcNow = () => Now;
        PlayerPrefs.SetInt(MainGameLogic.LivesKey, lives);
        // Back-dates the refill start so the current refill finishes refillLeft seconds from Now;
        // an unlimitedLeft of 0 makes unlimited lives end exactly at Now.
        PlayerPrefs.SetString(MainGameLogic.RefillStartKey, (Now.AddSeconds(refillLeft) - MainGameLogic.LifeRefillTime).ToString("o"));
        PlayerPrefs.SetString(MainGameLogic.UnlimitedLivesEndKey, Now.AddSeconds(unlimitedLeft).ToString("o"));
        return EngineLoop.Create<EnergyTextController>(null, null, c => c.ShouldUpdateNumberOfLivesInRuntime = runtime);
    }

    private static (string, string) Shown(EnergyTextController c) => (Txt(c, "EnergyNumText"), F<Localizer>(c, "EnergyTimerText").GetText().text);

    [Fact]
    public void LivesRefillEachFrameUntilFull()
    {
        // 1199.5 seconds left rounds up to 20:00; twenty minutes later that refill is 0.5 s past
        // due, a fourth life is added and the timer restarts at 30:00, and an hour on the count
        // stops at five with the timer reading Full.
        EnergyTextController c = Energy(3, 1199.5);
        Assert.Equal(("3", "20:00"), Shown(c));
        Now = Now.AddMinutes(20);
        EngineLoop.Frame();
        Assert.Equal(("4", "30:00"), Shown(c));
        Now = Now.AddHours(1);
        EngineLoop.Frame();
        Assert.Equal(("5", "Full"), Shown(c));
        Assert.False(On(c, "UnlimitedImage"));
    }

    /// <summary>
    /// Partial seconds round up: 0.2 s shows 00:01, and 90000.2 s shows 25:00:01 with hours not
    /// wrapped at 24.
    /// </summary>
    [Theory]
    [InlineData(false, 0.2, "00:01")]
    [InlineData(true, 90000.2, "25:00:01")]
    public void TimersRoundUp(bool unlimited, double left, string shown)
    {
        EnergyTextController c = unlimited ? Energy(5, 0, true, left) : Energy(4, left);
        Assert.Equal(shown, unlimited ? Txt(c, "UnlimiteEnergyTimerText") : Shown(c).Item2);
    }

    [Fact]
    public void UnlimitedLivesShowIconAndCountdown()
    {
        // 60.5 s of unlimited lives shows 0:01:01 with the timer at x 25.2; 61 s later it has run
        // out, the icon and timer hide, the plus button returns and the timer moves back to x 13.
        EnergyTextController c = Energy(2, 600, true, 60.5);
        Text timer = F<Text>(c, "UnlimiteEnergyTimerText");
        Assert.Equal((true, false, false), (On(c, "UnlimitedImage"), On(c, "EnergyNumText"), On(c, "PlusButton")));
        Assert.Equal((25.2f, "0:01:01"), (timer.rectTransform.anchoredPosition.x, timer.text));
        Now = Now.AddSeconds(61);
        EngineLoop.Frame();
        Assert.Equal((false, false, true), (On(c, "UnlimitedImage"), timer.gameObject.activeSelf, On(c, "PlusButton")));
        Assert.Equal(13f, timer.rectTransform.anchoredPosition.x);
        // Lives stay at 2, and 600 − 61 = 539 s left rounds up to 09:00.
        Assert.Equal(("2", "09:00"), Shown(c));
    }

    /// <summary>
    /// Counts the handlers on the game logic's two private life events, treating an unset event as
    /// zero.
    /// </summary>
    private static (int, int) Handlers(MainGameLogic l) => (F<Action<int>>(l, "OnLifeChange")?.GetInvocationList().Length ?? 0, F<Action>(l, "OnUnlimitedLifeChange")?.GetInvocationList().Length ?? 0);

    [Theory]
    [InlineData(true, "4", 1)]
    [InlineData(false, "3", 0)]
    public void OnlyRuntimeDisplaysRefreshAndSubscribeOnce(bool runtime, string after, int handlers)
    {
        EnergyTextController c = Energy(3, 60, runtime);
        MainGameLogic logic = Main.Instance.MainGameLogic;
        if (runtime)
        {
            // Called again on purpose: the runtime display still holds one handler per event, so
            // subscribing does not stack.
            c.AddEvents();
        }
        Assert.Equal((handlers, handlers), Handlers(logic));
        Now = Now.AddMinutes(2);
        EngineLoop.Frame();
        // A life was due after 60 s, but only the runtime display picks it up on the next frame;
        // the other keeps showing 3.
        Assert.Equal(after, Shown(c).Item1);
        UnityEngine.Object.Destroy(c.gameObject);
        Assert.Equal((0, 0), Handlers(logic));
    }

    private static MessagesCellController Cell(MessagesCellData data)
    {
        ScrollViewController view = EngineLoop.Create<ScrollViewController>();
        view.Add(data);
        view.RefreshView();
        // Refreshing the view creates the cell and links it back through the data's
        // CellControllerRef.
        return (MessagesCellController)data.CellControllerRef;
    }

    private static CsMessage Message(string type, string name = "Ann")
    {
        return new CsMessage(new CsSocialUser("1", 0, 0, 0, "s1", null, "US", new SocialFriend("f1", name, "http://pics/ann"), null), type);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LifeGiftCellShowsFriendIfUrlStillMatchesAndAccepts(bool urlChanged)
    {
        Scene.Start();
        Texture picture = new Texture();
        WebImageManager.Serve("http://pics/ann", picture);
        // The 21-character friend name is cut to its first 20 characters plus "...".
        MessagesCellData data = new MessagesCellData(Message("LIFE_GIVE", "abcdefghijklmnopqrstu"), false);
        MessagesCellController cell = Cell(data);
        if (urlChanged)
        {
            // Changed before the first frame, so when the load for the old URL finishes the cell
            // no longer matches and leaves its loader without the picture.
            data.UserMessageData.User.SocialFriend.ImageUrl = "http://pics/new";
        }
        EngineLoop.Frame();
        WebImageManager.Serve("http://pics/ann", null);
        WebImageManager.UnloadTextures();
        CommonImageLoader loader = F<CommonImageLoader>(cell, "ProfilePicLoader");
        Assert.Same(urlChanged ? null : picture, loader.Texture);
        Assert.Equal(("abcdefghijklmnopqrst...", "sent you a life!"), (Txt(cell, "FriendName"), F<Localizer>(cell, "Description").GetText().text));
        Assert.Same(data, F<Button>(cell, "AcceptButton").UserActionData);
        Assert.True(F<Button>(cell, "AcceptButton").interactable);
        Assert.Same(F<Material>(cell, "RegularButtonMaterial"), F<Image>(cell, "AcceptButtonImage").material);
        bool ended = false;
        // The end callback runs before any frame passes; the accept and send buttons become
        // non-interactable.
        cell.PlayAcceptAnimation(s => ended = true, true);
        cell.PlaySendAnimation(null, false);
        Assert.Equal((true, false, false), (ended, F<Button>(cell, "AcceptButton").interactable, F<Button>(cell, "SendButton").interactable));
    }

    /// <summary>
    /// Gift and video-ad messages show the accept button with its image, a request shows the send
    /// button instead, and each type has its own description.
    /// </summary>
    [Theory]
    [InlineData("LIFE_GIVE", true, "sent you a life!")]
    [InlineData("LIFE_NEEDS", false, "asked you for a life!")]
    [InlineData("VideoAd_Message", true, "Watch a video for a free life!")]
    public void TypeChoosesButtonAndDescription(string type, bool accept, string description)
    {
        Scene.Start();
        MessagesCellController cell = Cell(new MessagesCellData(Message(type), false));
        Assert.Equal((accept, accept), (On(cell, "AcceptButton"), On(cell, "AcceptButtonImage")));
        Assert.Equal((!accept, !accept), (On(cell, "SendButton"), On(cell, "SendButtonImage")));
        Assert.Equal(description, F<Localizer>(cell, "Description").GetText().text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AcceptRefusedWhileLivesFullUnlessNoUser(bool hasUser)
    {
        Scene.Start();
        // The cell is first bound to a friend's gift and then rebound to this data, so the
        // assertions show what UpdateCell changes.
        MessagesCellData data = new MessagesCellData(hasUser ? Message("LIFE_GIVE") : new CsMessage(null, "VideoAd_Message"), true);
        // A picture is served only in the video-ad case, so the built-in texture expected below
        // shows the rebound cell ignores the friend's picture.
        WebImageManager.Serve("http://pics/ann", hasUser ? null : new Texture());
        MessagesCellController cell = Cell(new MessagesCellData(Message("LIFE_GIVE"), true));
        Color grey = new Color(0.5f, 0.5f, 0.5f);
        // Injected so the grey text colour can be told apart from white.
        EngineLoop.Set(cell, "GreyAcceptTextColor", grey);
        cell.UpdateCell(data);
        EngineLoop.Frame();
        WebImageManager.Serve("http://pics/ann", null);
        WebImageManager.UnloadTextures();
        // With a user, accept is refused with the grey material and text while send stays
        // interactable; the user-less video ad keeps accept interactable, regular and white.
        Assert.Equal((!hasUser, hasUser), (F<Button>(cell, "AcceptButton").interactable, F<Button>(cell, "SendButton").interactable));
        Assert.Same(F<Material>(cell, hasUser ? "GreyButtonMaterial" : "RegularButtonMaterial"), F<Image>(cell, "AcceptButtonImage").material);
        Assert.Equal(hasUser ? grey : Color.white, F<Text>(cell, "AcceptText").color);
        if (!hasUser)
        {
            Assert.Equal("ProfileSystem_TEX_RGB", F<CommonImageLoader>(cell, "ProfilePicLoader").Texture.name);
            Assert.NotEmpty(Txt(cell, "FriendName"));
        }
    }
}
