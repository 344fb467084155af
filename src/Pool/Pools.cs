/*
 * Groups the game's object pools; the crate pool is built from the prefab passed in.
 */
using UnityEngine;

namespace Renrebex.ColorSwitch.Pool
{
    public class Pools
    {
        public BoxesPool BoxesPool { get; private set; }

        public Pools(GameObject boxPrefab)
        {
            BoxesPool = new BoxesPool(boxPrefab);
        }
    }
}
