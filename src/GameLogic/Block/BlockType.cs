/*
 * Block kinds; the name follows the pin mark in a block's dump text.
 */
namespace Renrebex.ColorSwitch.GameLogic.Block
{
	public enum BlockType
	{
		BoxOfRockets,
		Button
	}
}
