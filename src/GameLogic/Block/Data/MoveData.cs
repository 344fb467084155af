namespace Renrebex.ColorSwitch.GameLogic.Block.Data
{
	/// <summary>
	/// How a block moves to its new cell: the move's duration and whether it lands with the landing animation.
	/// </summary>
	public class MoveData
	{
		public float Duration { get; private set; }
		public bool Landing { get; private set; }

		public MoveData(float duration, bool landing)
		{
			Duration = duration;
			Landing = landing;
		}

		public MoveData(MoveData moveData, bool landing) : this(moveData.Duration, landing)
		{
		}
	}
}
