/*
 * Block colours; the name ends a block's dump, as in BoxOfRockets2Red.
 */
namespace Renrebex.ColorSwitch.GameLogic.Block
{
	public enum ColorType
	{
		Red,
		Green,
		Blue
	}
}
