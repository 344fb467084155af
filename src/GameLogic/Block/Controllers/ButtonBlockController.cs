/*
 * Button block that can drop off the board on the overlay layer and then fly out; when the fly-out
 * lands, it updates the Buttons goal.
 */
using Renrebex.ColorSwitch.GameLogic.Board;
using Renrebex.ColorSwitch.GameLogic.Block.Data;

namespace Renrebex.ColorSwitch.GameLogic.Block.Controllers
{
	public class ButtonBlockController : PinnableBlockController
	{
		public override BlockType BlockType
		{
			get { return BlockType.Button; }
		}

		public void FallDownOutOfBoard(MoveData moveData, PositionIndex newPosition)
		{
			SetLayerToOverlay();
			MoveBlock(new MoveData(moveData, false), newPosition, () =>
			{
				// FlyOut starts only after the move finishes, so the fall plays before the
				// fly-out.
				FlyOut(Data.BlockType);
			}, 0f);
		}

		public override void OnFlyOutLandedSEQ()
		{
			GameManager.Instance.UpdateGoal(GoalType.Buttons);
		}
	}
}
