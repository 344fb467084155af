using System.Collections.Generic;
using System.Text.Json;
using Renrebex.Grid.Iap;
using UnityEngine;

namespace Renrebex.ColorSwitch.Purchasing
{
    /// <summary>
    /// The offer packs, read from the packs file (Resources/Iap/packs.json).
    /// </summary>
    public class GridIapPackManager
    {
        private readonly List<GridIapPack> Packs = JsonSerializer.Deserialize<List<GridIapPack>>(Resources.Load<TextAsset>("Iap/packs").text, new JsonSerializerOptions { IncludeFields = true });

        /// <summary>
        /// The pack with the id, or null.
        /// </summary>
        public GridIapPack GetPack(string id)
        {
            return Packs.Find(pack => pack.Id == id);
        }
    }
}
