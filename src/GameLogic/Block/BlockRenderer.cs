using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Block
{
	/// <summary>
	/// Draws one sprite of a block; SpriteName is the sprite it shows.
	/// </summary>
	public class BlockRenderer : MonoBehaviour
	{
		public string SpriteName { get; private set; }

		public void RenderBox(int toughness, bool glow = false)
		{
			SpriteName = "Box" + toughness + (glow ? "Glow" : "");
		}

		public void RenderExtraSprite(ExtraSpriteType type)
		{
			SpriteName = type.ToString();
		}
	}
}
