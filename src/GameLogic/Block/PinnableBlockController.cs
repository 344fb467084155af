namespace Renrebex.ColorSwitch.GameLogic.Block
{
	/// <summary>
	/// Moveable block that can be pinned to its cell (Data.Pin).
	/// </summary>
	public abstract class PinnableBlockController : MoveableBlockController
	{
	}
}
