/*
 * Extra block sprites; RenderExtraSprite uses the name as the sprite.
 */
namespace Renrebex.ColorSwitch.GameLogic.Block
{
	public enum ExtraSpriteType
	{
		BoxOfRocketsFront,
		BoxOfRocketsSingleRocket
	}
}
