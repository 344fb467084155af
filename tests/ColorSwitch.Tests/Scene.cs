using Renrebex.ColorSwitch;
using Renrebex.Logic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ColorSwitch.Tests
{
    /// <summary>
    /// The host's part for a test: a fresh engine run with the game's Main and the state manager awake.
    /// </summary>
    public static class Scene
    {
        public static Main Start()
        {
            EngineLoop.Reset();
            EngineLoop.Create<SceneStateManager>();
            return EngineLoop.Create<Main>();
        }
    }
}
