/*
 * Adds an optional pooled box overlay to a moveable block, with Data.Power as the number of box
 * layers. OnDataUpdate takes a BoxController from the shared pool if none is held, then
 * initialises it with the current power. Each Burst while power is above zero removes one layer
 * and decreases power, instead of bursting the block. When the last layer's sequence ends, the box
 * goes back to the pool and the particles are shown again. Returning the block to its own pool
 * also returns any box and re-shows the block renderer.
 */
using Renrebex.ColorSwitch.GameLogic.Board;
using Renrebex.ColorSwitch.GameLogic.Block.Data;
using Renrebex.ColorSwitch.GameLogic.Board.Events;
using Renrebex.ColorSwitch.Pool;
using Renrebex.Logic;
using Renrebex.Util;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Block.Controllers
{
	public abstract class BoxableBlockController : MoveableBlockController
	{
		private BoxesPool BoxesPool;
		protected BoxController BoxController;

		protected override void Awake()
		{
			base.Awake();
			// The pool is fetched once, so every box pop and push goes through the same BoxesPool.
			BoxesPool = Manager<Main>.Instance.Pools.BoxesPool;
		}

		public override void OnDataUpdate()
		{
			base.OnDataUpdate();

			if (Data.Power == 0)
			{
				return;
			}

			// A box is popped only when none is held, so later data updates reuse it and only call
			// InitBox again.
			if (BoxController == null)
			{
				BoxController = BoxesPool.Pop();
				BoxController.transform.SetParent(GraphicsHolder.transform, false);
				Assert.NotNull(BoxController, "BoxController");
			}

			SetParticlesVisibility(false);
			// InitBox hides BlockRenderer's object; OnPoolPush and InstantlyRemoveBox show it
			// again.
			BoxController.InitBox(Data.Power, BlockRenderer.gameObject);
		}

		protected bool BurstBox()
		{
			if (Data.Power == 0)
			{
				return false;
			}

			// A block still landing is fast-forwarded before the box burst plays.
			if (IsLanding)
			{
				FastForward();
			}

			BoxController.BurstBox(OnBurstBoxSequenceEnd);
			Data.DecreasePower();
			UpdateName(LastPositionIndex);
			GameManager.Instance.UpdateGoalDelayed(GoalType.ClearBoxes);
			// True means the hit was taken by the box, so Burst skips the base burst.
			return true;
		}

		public override void Burst(BurstEventData burstInfo, bool soundOn)
		{
			if (BurstBox())
			{
				return;
			}
			base.Burst(burstInfo, soundOn);
		}

		protected void OnBurstBoxSequenceEnd(RavenSequence sequence)
		{
			// Power is already decreased when this runs, so zero means the last layer just burst.
			if (Data.Power == 0)
			{
				RemoveBoxPrefab();
				SetParticlesVisibility(true);
			}
		}

		protected override void SetLandingActor(RavenSequence sequence)
		{
			if (Data.Power > 0)
			{
				// While boxed, the landing sequence animates the visible box renderer instead of
				// the block graphic.
				sequence.SetActorParameter(BlockRendererActorName, BoxController.CurrentBoxRenderer.gameObject);
			}
			else
			{
				base.SetLandingActor(sequence);
			}
		}

		public override void SetFireTouchedSequenceActors()
		{
			base.SetFireTouchedSequenceActors();
			if (BoxController != null)
			{
				FireTouchActorList.Add(BoxController.CurrentBoxRenderer.gameObject);
			}
		}

		internal override void OnPoolPop()
		{
			base.OnPoolPop();
			SetParticlesVisibility(true);
		}

		internal override void OnPoolPush()
		{
			RemoveBoxPrefab();

			if (BlockRenderer != null)
			{
				BlockRenderer.gameObject.SetActive(true);
			}

			base.OnPoolPush();
		}

		private void RemoveBoxPrefab()
		{
			if (BoxController == null)
			{
				return;
			}

			// The reference is cleared so the next OnDataUpdate pops a fresh box.
			BoxesPool.Push(BoxController);
			BoxController = null;
		}

		/// <summary>
		/// Drops all box layers at once, without burst sequences, and restores the block's normal
		/// visuals.
		/// </summary>
		public void InstantlyRemoveBox()
		{
			while (Data.Power > 0)
			{
				Data.DecreasePower();
			}

			UpdateName(LastPositionIndex);
			RemoveBoxPrefab();
			SetParticlesVisibility(true);

			if (BlockRenderer != null)
			{
				BlockRenderer.gameObject.SetActive(true);
			}
			GameManager.Instance.UpdateGoalDelayed(GoalType.ClearBoxes);
		}

		protected override void OnDisappearSequenceEnd(RavenSequence sequence)
		{
			base.OnDisappearSequenceEnd(sequence);
			GameManager.Instance.UpdateGoalDelayed(GoalType.ClearBoxes);
		}
	}
}
