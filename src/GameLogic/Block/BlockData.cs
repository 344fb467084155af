namespace Renrebex.ColorSwitch.GameLogic.Block
{
	/// <summary>
	/// One block of the board: its type, colour, whether it is pinned, and its power (crate layers).
	/// </summary>
	public class BlockData
	{
		public BlockType BlockType { get; set; }
		public ColorType ColorType { get; set; }
		public bool Pin { get; set; }
		public int Power { get; set; }

		public void DecreasePower()
		{
			Power--;
		}

		/// <summary>
		/// The block as text for a board dump, for example "*BoxOfRockets2Red" for a pinned one at stage 2.
		/// </summary>
		public static string AsciiArt(BlockType type, bool pin, int stage, ColorType color)
		{
			return (pin ? "*" : "") + type + stage + color;
		}
	}
}
