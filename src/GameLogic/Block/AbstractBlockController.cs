using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic.Board.Events;
using Renrebex.ColorSwitch.Pool;
using Renrebex.ColorSwitch.Utils;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Block
{
	/// <summary>
	/// A block on the board: its data, its pop (intro) and burst, and the render layer it draws on.
	/// </summary>
	public abstract class AbstractBlockController : CSPoolObject
	{
		protected readonly List<GameObject> FireTouchActorList = new List<GameObject>();

		public BlockData Data { get; private set; }

		public abstract BlockType BlockType { get; }

		/// <summary>
		/// When the running pop animation ends; the block cannot burst before.
		/// </summary>
		public float AnimEndTimestamp { get; protected set; }

		public virtual string AsciiArt
		{
			get
			{
				return BlockData.AsciiArt(BlockType, Data.Pin, Data.Power, Data.ColorType);
			}
		}

		public void SetData(BlockData data)
		{
			Data = data;
			OnDataUpdate();
		}

		public virtual void OnDataUpdate()
		{
		}

		public virtual void Pop(float duration, bool playWithDelay = false)
		{
			AnimEndTimestamp = Time.time + duration;
		}

		protected virtual void OnPopSequenceEnd(RavenSequence sequence)
		{
			sequence.e_OnEndDelegate -= OnPopSequenceEnd;
		}

		public abstract void Burst(BurstEventData burstInfo, bool soundOn);

		protected bool CanBurst(BurstEventData burstInfo)
		{
			return Time.time >= AnimEndTimestamp;
		}

		protected void FinishPlayingSequence(RavenSequence sequence)
		{
			if (sequence.Playing)
			{
				sequence.Play(false, true);
			}
		}

		protected void SetLayerToOverlay()
		{
			gameObject.layer = UtilsUI.LayerOverlay;
		}

		protected void SetLayerToBoard()
		{
			gameObject.layer = UtilsUI.LayerBoard;
		}

		/// <summary>
		/// Fills FireTouchActorList with the objects that the fire-touched sequence animates.
		/// </summary>
		public virtual void SetFireTouchedSequenceActors()
		{
			FireTouchActorList.Clear();
		}
	}
}
