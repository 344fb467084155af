using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Renrebex.ColorSwitch;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.ColorSwitch.GameLogic.Block;
using Renrebex.ColorSwitch.GameLogic.Block.Controllers;
using Renrebex.ColorSwitch.GameLogic.Block.Data;
using Renrebex.ColorSwitch.GameLogic.Board;
using Renrebex.ColorSwitch.GameLogic.Board.Events;
using Renrebex.ColorSwitch.Pool;
using Renrebex.ColorSwitch.Utils;
using Starlite.Raven;
using UnityEngine;
using Xunit;
using AssertionException = Renrebex.Util.AssertionException;

namespace ColorSwitch.Tests
{
    public class BoardTests
    {
        public class CrateBlock : BoxableBlockController
        {
            public override BlockType BlockType { get { return BlockType.Button; } }
        }

        // The scene: Main gets a crate prefab of three hidden layers.
        static BoxesPool Start()
        {
            EngineLoop.Reset();
            BoxController prefab = EngineLoop.Create<BoxController>("Crate", null, c =>
            {
                List<BlockRenderer> layers = Enumerable.Range(1, 3).Select(i => EngineLoop.Create<BlockRenderer>("Box" + i, c.transform)).ToList();
                layers.ForEach(r => r.gameObject.SetActive(false));
                EngineLoop.Set(c, "BoxRenderers", layers);
            });
            Main main = EngineLoop.Create<Main>(setup: m => EngineLoop.Set(m, "BoxPrefab", prefab.gameObject));
            EngineLoop.Create<GameManager>();
            return main.Pools.BoxesPool;
        }

        static T Get<T>(object obj, string field) { return EngineLoop.Get<T>(obj, field); }
        static RavenSequence Seq(object obj, string field) { return Get<RavenSequence>(obj, field); }
        static GameObject Graphic(object block) { return Get<BlockRenderer>(block, "BlockRenderer").gameObject; }
        static bool Particles(object block) { return Get<GameObject>(block, "Particles").activeSelf; }
        static List<BlockRenderer> Layers(BoxController box) { return Get<List<BlockRenderer>>(box, "BoxRenderers"); }
        static BoxController Crate(CrateBlock block) { return Get<BoxController>(block, "BoxController"); }
        static int Goal(GoalType type) { return GameManager.Instance.GetGoalProgress(type); }
        static void Hit(AbstractBlockController block) { block.Burst(new BurstEventData(), true); }

        static CrateBlock Block(int power)
        {
            CrateBlock block = EngineLoop.Create<CrateBlock>();
            block.SetData(new BlockData { Power = power });
            return block;
        }

        static BoxOfRocketsBlockController Rockets()
        {
            BoxOfRocketsBlockController box = EngineLoop.Create<BoxOfRocketsBlockController>(setup: b => EngineLoop.Set(b, "RocketRenderers",
                Enumerable.Range(1, 3).Select(i => EngineLoop.Create<BlockRenderer>("Rocket" + i, b.transform)).ToList()));
            box.SetData(new BlockData { BlockType = BlockType.BoxOfRockets, ColorType = ColorType.Blue });
            return box;
        }

        [Fact]
        public void CrateShowsItsLayerBurstsItAndIsResetWhenPushed()
        {
            BoxesPool pool = Start();
            BoxController box = pool.Pop();
            List<BlockRenderer> layers = Layers(box);
            GameObject graphic = new GameObject();
            box.InitBox(2, graphic);
            Assert.True(layers[1].gameObject.activeSelf && !layers[0].gameObject.activeSelf && !graphic.activeSelf);
            RavenSequence burst = Seq(box, "BoxBurstSequence");
            Assert.Same(graphic, burst.Parameters["gpBlock"]);

            BlockRenderer seen = null;
            box.BurstBox(s => seen = box.CurrentBoxRenderer);
            Assert.Equal(true, burst.Parameters["Box2"]);
            EngineLoop.Frame(0.5f);
            Assert.Same(layers[1], seen);
            Assert.Same(layers[0], box.CurrentBoxRenderer);

            box.BurstBox();
            layers[0].gameObject.layer = UtilsUI.LayerOverlay;
            layers[0].transform.localPosition = new Vector3(1, 2, 3);
            pool.Push(box);
            Assert.Null(burst.e_OnEndDelegate);
            Assert.Equal(false, burst.Parameters["Box1"]);
            Assert.All(layers, l => Assert.False(l.gameObject.activeSelf));
            Assert.Equal(UtilsUI.LayerBoard, layers[0].gameObject.layer);
            Assert.Equal(new Vector3(0, 0, 3), layers[0].transform.localPosition);
            Assert.False(box.gameObject.activeSelf);

            box.UpdateUIGoalSEQ();
            Assert.Equal(1, Goal(GoalType.ClearBoxes));
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        [InlineData(3, true)]
        [InlineData(4, false)]
        public void CrateTakesOnlyAToughnessItHasALayerFor(int toughness, bool taken)
        {
            BoxController box = Start().Pop();
            Exception error = Record.Exception(() => box.InitBox(toughness, new GameObject()));
            Assert.Equal(taken ? null : typeof(AssertionException), error?.GetType());
        }

        [Fact]
        public void LayersBurstTopDownAndAHitDuringABurstFinishesItFirst()
        {
            BoxController box = Start().Pop();
            box.InitBox(3, new GameObject());
            List<BlockRenderer> seen = new List<BlockRenderer>();
            for (int i = 0; i < 3; i++)
            {
                box.BurstBox(s => seen.Add(box.CurrentBoxRenderer));
            }
            Assert.Equal(true, Seq(box, "BoxBurstSequence").Parameters["Box1"]);
            EngineLoop.Frame(0.5f);
            Assert.Equal(Layers(box).AsEnumerable().Reverse(), seen);
        }

        [Fact]
        public void BoxedBlockLosesALayerPerHitAndReturnsItsCrateAfterTheLast()
        {
            BoxesPool pool = Start();
            CrateBlock block = Block(2);
            BoxController box = Crate(block);
            Assert.Same(Get<GameObject>(block, "GraphicsHolder").transform, box.transform.parent);
            Assert.False(Graphic(block).activeSelf || Particles(block));
            block.SetData(new BlockData { Power = 2 });
            Assert.Same(box, Crate(block));

            Hit(block);
            Assert.Equal(1, block.Data.Power);
            Assert.False(Seq(block, "DisappearSequence").Playing);
            EngineLoop.Frame(0.5f);
            Assert.Equal(1, Goal(GoalType.ClearBoxes));
            Assert.Equal(0, Goal(GoalType.CleanInk));

            Hit(block);
            Assert.Same(box, Crate(block));
            EngineLoop.Frame(0.5f);
            Assert.True(Crate(block) == null && !box.gameObject.activeSelf && Particles(block));
            Assert.Same(box, pool.Pop());
        }

        [Theory]
        [InlineData(2)]
        [InlineData(0)]
        public void LandingAnimatesTheCrateLayerWhileCratedAndAHitFinishesItOrBurstsTheBlock(int power)
        {
            Start();
            CrateBlock block = Block(power);
            block.MoveBlock(new MoveData(0.3f, true), new PositionIndex(4, 2), null, 0f);
            EngineLoop.Frame(0.5f);
            Assert.Equal(new Vector3(2, 4, 0), block.transform.localPosition);
            Assert.True(block.IsLanding);
            GameObject actor = power > 0 ? Crate(block).CurrentBoxRenderer.gameObject : Graphic(block);
            Assert.Same(actor, Seq(block, "LandingSequence").Parameters["gpBlock"]);
            Hit(block);
            Assert.Equal(power == 0, block.IsLanding);
            Assert.Equal(power == 0, Seq(block, "DisappearSequence").Playing);
            EngineLoop.Frame(0.5f);
            Assert.Equal(power > 0, block.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RemovingTheCrateAtOnceOrPoolingTheBlockReturnsTheCrateAndShowsTheBlock(bool pooled)
        {
            BoxesPool pool = Start();
            CrateBlock block = Block(3);
            BoxController box = Crate(block);
            if (pooled)
            {
                typeof(CSPoolObject).GetMethod("OnPoolPush", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(block, null);
            }
            else
            {
                block.InstantlyRemoveBox();
            }
            Assert.True(Crate(block) == null && !box.gameObject.activeSelf && Graphic(block).activeSelf);
            Assert.Equal(pooled ? 3 : 0, block.Data.Power);
            Assert.Equal(!pooled, block.gameObject.activeSelf && Particles(block));
            Assert.Same(box, pool.Pop());
            Assert.Equal(0, Goal(GoalType.ClearBoxes));
            EngineLoop.Frame();
            Assert.Equal(pooled ? 0 : 1, Goal(GoalType.ClearBoxes));
        }

        [Fact]
        public void BoxOfRocketsShowsItsSpritesAndPlaysTheStageOfEachActivation()
        {
            Start();
            BoxOfRocketsBlockController box = Rockets();
            Assert.Equal("BoxOfRocketsFront", Get<BlockRenderer>(box, "FrontFaceRenderer").SpriteName);
            Assert.All(Get<List<BlockRenderer>>(box, "RocketRenderers"), r => Assert.False(r.gameObject.activeSelf || r.SpriteName != "BoxOfRocketsSingleRocket"));
            RavenSequence activation = Seq(box, "BoxActivationSequence");
            Hit(box);
            Assert.Equal(true, activation.Parameters["Stage1"]);
            Assert.Equal(UtilsUI.LayerOverlay, box.gameObject.layer);
            EngineLoop.Frame(0.5f);
            Assert.Equal(UtilsUI.LayerBoard, box.gameObject.layer);
        }

        [Fact]
        public void StageCyclesOneTwoThreeOneAndADataUpdateRestartsIt()
        {
            Start();
            BoxOfRocketsBlockController box = Rockets();
            List<string> stages = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                Hit(box);
                stages.Add(box.AsciiArt);
            }
            Assert.Equal(new[] { "BoxOfRockets1Blue", "BoxOfRockets2Blue", "BoxOfRockets3Blue", "BoxOfRockets1Blue" }, stages);
            box.SetData(box.Data);
            Assert.Equal("BoxOfRockets1Blue", box.AsciiArt);
        }

        [Fact]
        public void IntroPopDrawsAboveTheBoardAndTheBoxCannotBurstUntilItEnds()
        {
            Start();
            BoxOfRocketsBlockController box = Rockets();
            RavenSequence intro = Seq(box, "BoxIntroSequence");
            box.Pop(1f);
            Assert.Equal("NO_DELAY", intro.LastLabel);
            Assert.Equal(UtilsUI.LayerOverlay, box.gameObject.layer);
            EngineLoop.Frame(0.5f);
            Assert.Equal(UtilsUI.LayerBoard, box.gameObject.layer);
            Hit(box);
            Assert.False(Seq(box, "BoxActivationSequence").Playing);
            EngineLoop.Frame(0.5f);
            Hit(box);
            Assert.True(Seq(box, "BoxActivationSequence").Playing);
        }

        [Fact]
        public void RocketsFlyToTheirEpicentersCurvingAgainstTheirDirection()
        {
            Start();
            BoxOfRocketsBlockController box = Rockets();
            Assert.Throws<AssertionException>(() => box.RocketsFlyout(new RocketFlyOutEventData()));
            BurstEventData At(int row, int column) { return new BurstEventData { Index = new PositionIndex(row, column) }; }
            box.RocketsFlyout(new RocketFlyOutEventData { Index = new PositionIndex(4, 2), ChildEpicenter = new[] { At(1, 5), At(6, 0), At(1, 2) } });
            Vector4[][] expected =
            {
                new[] { new Vector4(3, -3.25f, -1), new Vector4(-0.5f, 8), new Vector4(1, 3), new Vector4(0, 0, -360) },
                new[] { new Vector4(-2, 1.75f, -1), new Vector4(0.5f, 7), new Vector4(-1, 3), new Vector4(0, 0, 360) },
                new[] { new Vector4(0, -3.25f, -1), new Vector4(0.5f, 8), new Vector4(-1, 3), new Vector4(0, 0, 360) },
            };
            for (int i = 0; i < 3; i++)
            {
                Dictionary<string, object> rocket = Seq(box, "Rocket" + (i + 1) + "BurstSequence").Parameters;
                Assert.Equal(expected[i], new[] { "Target", "StartTangent", "EndTangent", "Rotation" }.Select(p => (Vector4)rocket[p]));
            }
            Assert.Equal("ROCKETS_FLYOUT", Seq(box, "BoxActivationSequence").LastLabel);
        }

        [Fact]
        public void ButtonFallsAboveTheBoardThenFliesOutAndCountsWhenItLands()
        {
            Start();
            ButtonBlockController button = EngineLoop.Create<ButtonBlockController>();
            button.SetData(new BlockData { BlockType = BlockType.Button });
            button.FallDownOutOfBoard(new MoveData(0.4f, true), new PositionIndex(-1, 3));
            Assert.Equal(UtilsUI.LayerOverlay, button.gameObject.layer);
            EngineLoop.Frame(0.5f);
            Assert.Equal(new Vector3(3, -1, 0), button.transform.localPosition);
            Assert.Equal((int)BlockType.Button, Seq(button, "FlyOutSequence").Parameters["BlockType"]);
            Assert.Equal(0, Goal(GoalType.Buttons));
            EngineLoop.Frame(0.5f);
            Assert.Equal(1, Goal(GoalType.Buttons));
        }
    }
}
