/*
 * Moves a block by playing MoveSequence, then optionally LandingSequence, and snaps it to the
 * exact cell at the end. A burst plays DisappearSequence, which deactivates the object when it
 * ends. Move and fly-out replace the sequence's end delegate and clear it when it fires. The
 * disappear handler is added and removed with += and -=. Each move renames the object after its
 * dump text and cell and keeps that cell in LastPositionIndex.
 */
using System;
using Renrebex.Audio;
using Renrebex.ColorSwitch.GameLogic.Block.Data;
using Renrebex.ColorSwitch.GameLogic.Board.Events;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Block
{
	/// <summary>
	/// Block that moves between cells, lands, disappears when it bursts and can fly out of the board.
	/// </summary>
	public abstract class MoveableBlockController : AbstractBlockController
	{
		protected const string BlockRendererActorName = "gpBlock";

		[SerializeField] protected BlockRenderer BlockRenderer;
		[SerializeField] protected GameObject GraphicsHolder;
		[SerializeField] private GameObject Particles;
		[SerializeField] private RavenSequence MoveSequence;
		[SerializeField] private RavenSequence LandingSequence;
		[SerializeField] private RavenSequence DisappearSequence;
		[SerializeField] private RavenSequence FlyOutSequence;
		[SerializeField] private AudioEventObject BurstSound;

		public PositionIndex LastPositionIndex { get; private set; }

		public bool IsLanding
		{
			get { return LandingSequence.Playing; }
		}

		public void FastForward()
		{
			FinishPlayingSequence(LandingSequence);
		}

		protected void UpdateName(PositionIndex index)
		{
			LastPositionIndex = index;
			// For a pinned red stage-2 box of rockets at row 3, column 4, the name becomes
			// "*BoxOfRockets2Red 3,4".
			gameObject.name = AsciiArt + " " + index.Row + "," + index.Column;
		}

		protected void SetParticlesVisibility(bool visible)
		{
			Particles.SetActive(visible);
		}

		protected virtual void SetLandingActor(RavenSequence sequence)
		{
			// Binds the renderer's object to the actor name, so the landing animates the sprite.
			sequence.SetActorParameter(BlockRendererActorName, BlockRenderer.gameObject);
		}

		/// <summary>
		/// Moves the block to newPosition after delay; onEnd runs when it is there.
		/// </summary>
		public void MoveBlock(MoveData moveData, PositionIndex newPosition, Action onEnd, float delay)
		{
			UpdateName(newPosition);
			// Column is x and row is y, matching the localPosition set when the move ends.
			MoveSequence.SetVectorParameter("Target", new Vector4(newPosition.Column, newPosition.Row));
			MoveSequence.SetFloatParameter("Duration", moveData.Duration);
			MoveSequence.SetFloatParameter("Delay", delay);
			MoveSequence.e_OnEndDelegate = sequence =>
			{
				// Cleared first so a later play of this sequence does not rerun this move's
				// callback.
				sequence.e_OnEndDelegate = null;
				// Snaps to the exact cell and keeps the current depth.
				transform.localPosition = new Vector3(newPosition.Column, newPosition.Row, transform.localPosition.z);
				if (moveData.Landing)
				{
					SetLandingActor(LandingSequence);
					LandingSequence.Play(true);
				}
				if (onEnd != null)
				{
					onEnd();
				}
			};
			MoveSequence.Play(true);
		}

		public override void Burst(BurstEventData burstInfo, bool soundOn)
		{
			// A burst while the pop animation still runs is ignored, with no sound and no
			// disappear.
			if (!CanBurst(burstInfo))
			{
				return;
			}
			if (soundOn)
			{
				BurstSound.Play();
			}
			DisappearSequence.e_OnEndDelegate += OnDisappearSequenceEnd;
			DisappearSequence.Play(true);
		}

		protected virtual void OnDisappearSequenceEnd(RavenSequence sequence)
		{
			sequence.e_OnEndDelegate -= OnDisappearSequenceEnd;
			// The block is deactivated, not destroyed.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Flies the block out of the board to the goal of its type; OnFlyOutLandedSEQ runs when it lands.
		/// </summary>
		public void FlyOut(BlockType type)
		{
			FlyOutSequence.SetIntParameter("BlockType", (int)type);
			FlyOutSequence.e_OnEndDelegate = sequence =>
			{
				sequence.e_OnEndDelegate = null;
				OnFlyOutLandedSEQ();
			};
			FlyOutSequence.Play(true);
		}

		public virtual void OnFlyOutLandedSEQ()
		{
		}
	}
}
