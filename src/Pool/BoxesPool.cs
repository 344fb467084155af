/*
 * Recycles crate controllers on a stack, so Pop returns the most recently pushed crate and builds
 * one only when the stack is empty. New crates are built through EngineLoop from the prefab's
 * BoxController type rather than by instantiating the prefab, and their BoxRenderers list is
 * rebuilt with fresh renderer copies under the new crate.
 */
using System.Collections.Generic;
using System.Linq;
using Renrebex.ColorSwitch.GameLogic.Block;
using Renrebex.ColorSwitch.GameLogic.Block.Controllers;
using UnityEngine;

namespace Renrebex.ColorSwitch.Pool
{
    /// <summary>
    /// Crates: Pop reuses a pushed one, else makes a copy of the crate prefab.
    /// </summary>
    public class BoxesPool
    {
        private readonly GameObject Prefab;
        private readonly Stack<BoxController> Pushed = new Stack<BoxController>();

        public BoxesPool(GameObject prefab)
        {
            Prefab = prefab;
        }

        public BoxController Pop()
        {
            BoxController box = Pushed.Count > 0 ? Pushed.Pop() : Make();
            box.OnPoolPop();
            return box;
        }

        public void Push(BoxController box)
        {
            box.OnPoolPush();
            // Detaching keeps a waiting crate from being moved or destroyed along with its old
            // parent.
            box.transform.SetParent(null, false);
            Pushed.Push(box);
        }

        private BoxController Make()
        {
            BoxController prefab = Prefab.GetComponent<BoxController>();
            List<BlockRenderer> renderers = EngineLoop.Get<List<BlockRenderer>>(prefab, "BoxRenderers");
            return (BoxController)EngineLoop.Create(prefab.GetType(), Prefab.name, null,
                box => EngineLoop.Set(box, "BoxRenderers", renderers.Select(r => Copy(r, box.transform)).ToList()));
        }

        private static BlockRenderer Copy(BlockRenderer original, Transform parent)
        {
            BlockRenderer copy = EngineLoop.Create<BlockRenderer>(original.gameObject.name, parent);
            // Each copy keeps the original renderer's local offset and active flag, so the new
            // crate's layout matches the prefab.
            copy.transform.localPosition = original.transform.localPosition;
            copy.gameObject.SetActive(original.gameObject.activeSelf);
            return copy;
        }
    }
}
