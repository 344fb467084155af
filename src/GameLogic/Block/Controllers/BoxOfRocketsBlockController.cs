/*
 * Drives a box-of-rockets block that fires three rockets at other board cells. Each accepted Burst
 * plays the activation sequence with a "StageN" bool set. When that sequence ends, the bool is
 * cleared and Stage advances, cycling 1, 2, 3, 1. RocketsFlyout reads three child epicenters from
 * the event, stores a relative target, curve tangents and a spin direction on each rocket's
 * sequence, then plays the activation sequence with "ROCKETS_FLYOUT". While a sequence plays, the
 * block is moved to the overlay layer; the end handlers move it back to the board layer.
 */
using Renrebex.ColorSwitch.GameLogic.Board.Events;
using Renrebex.Util;
using Starlite.Raven;
using UnityEngine;
using System.Collections.Generic;
using Renrebex.ColorSwitch.Pool;

namespace Renrebex.ColorSwitch.GameLogic.Block.Controllers
{
	public class BoxOfRocketsBlockController : AbstractBlockController
	{
		[Header("Box of rockets Graphics")]
		[SerializeField] private BlockRenderer FrontFaceRenderer;
		[SerializeField] private List<BlockRenderer> RocketRenderers;

		[Header("Sequences")]
		[SerializeField] private RavenSequence BoxActivationSequence;
		[SerializeField] private RavenSequence Rocket1BurstSequence;
		[SerializeField] private RavenSequence Rocket2BurstSequence;
		[SerializeField] private RavenSequence Rocket3BurstSequence;
		[SerializeField] private RavenSequence BoxIntroSequence;

		/// <summary>
		/// Stage ranges over 1..3 and is reset to 1 by Init on every data update. It also feeds the
		/// AsciiArt text.
		/// </summary>
		private int Stage = 1;

		private string CurrentStageParameterName
		{
			get
			{
				return "Stage" + Stage;
			}
		}

		public override BlockType BlockType
		{
			get { return BlockType.BoxOfRockets; }
		}

		protected override void Awake()
		{
			base.Awake();

			// BoxIntroSequence is not asserted because Pop falls back to the base pop animation
			// when it is null.
			Assert.NotNull(BoxActivationSequence, "BoxActivationSequence");
			Assert.NotNull(Rocket1BurstSequence, "Rocket1BurstSequence");
			Assert.NotNull(Rocket2BurstSequence, "Rocket2BurstSequence");
			Assert.NotNull(Rocket3BurstSequence, "Rocket3BurstSequence");

			FrontFaceRenderer.RenderExtraSprite(ExtraSpriteType.BoxOfRocketsFront);
			for (int i = 0; i < RocketRenderers.Count; i++)
			{
				RocketRenderers[i].RenderExtraSprite(ExtraSpriteType.BoxOfRocketsSingleRocket);
			}
		}

		public override void OnDataUpdate()
		{
			base.OnDataUpdate();

			Init();
		}

		/// <summary>
		/// Rocket renderers start hidden, and Stage restarts at 1 whenever the block data changes.
		/// </summary>
		private void Init()
		{
			Stage = 1;
			for (int i = 0; i < RocketRenderers.Count; i++)
			{
				RocketRenderers[i].gameObject.SetActive(false);
			}
		}

		public override void Pop(float duration, bool playWithDelay = false)
		{
			if (BoxIntroSequence == null)
			{
				base.Pop(duration, playWithDelay);
				return;
			}

			// The block stays on the overlay layer until OnPopSequenceEnd moves it back to the
			// board layer.
			SetLayerToOverlay();
			BoxIntroSequence.e_OnEndDelegate += OnPopSequenceEnd;
			if (playWithDelay)
			{
				BoxIntroSequence.Play(true);
			}
			else
			{
				BoxIntroSequence.Play("NO_DELAY");
			}
			// AnimEndTimestamp comes from the caller's duration, not from the intro sequence's
			// real length.
			AnimEndTimestamp = Time.time + duration;
		}

		protected override void OnPopSequenceEnd(RavenSequence sequence)
		{
			base.OnPopSequenceEnd(sequence);
			SetLayerToBoard();
		}

		public override void Burst(BurstEventData burstInfo, bool soundOn)
		{
			if (!CanBurst(burstInfo))
			{
				return;
			}

			// Any activation still playing is finished first, so its end handler clears the old
			// stage flag before a new one is set.
			FinishPlayingSequence(BoxActivationSequence);

			BoxActivationSequence.SetBoolParameter(CurrentStageParameterName, true);

			SetLayerToOverlay();
			BoxActivationSequence.e_OnEndDelegate += OnBoxActivationSequenceEnd;
			BoxActivationSequence.Play(true);
		}

		public void RocketsFlyout(RocketFlyOutEventData flyoutInfo)
		{
			Assert.NotNull(flyoutInfo.ChildEpicenter, "BoxOfRockets FlyOutEvent needs child epicenters");

			// Rocket srcPosition != Box srcPosition, because of the rocket start graphic offset (smaller display).
			PositionIndex srcPosition = flyoutInfo.Index;
			// ChildEpicenter must hold at least three entries; indexes 0, 1 and 2 feed rockets 1,
			// 2 and 3.
			PositionIndex dstPosition = flyoutInfo.ChildEpicenter[0].Index;
			SetRocketTargetRelativePosition(dstPosition, srcPosition, Rocket1BurstSequence);
			SetRocketSequenceTangents(dstPosition, srcPosition, Rocket1BurstSequence);
			SetRocketSequenceRotationParameter(dstPosition, srcPosition, Rocket1BurstSequence);

			dstPosition = flyoutInfo.ChildEpicenter[1].Index;
			SetRocketTargetRelativePosition(dstPosition, srcPosition, Rocket2BurstSequence);
			SetRocketSequenceTangents(dstPosition, srcPosition, Rocket2BurstSequence);
			SetRocketSequenceRotationParameter(dstPosition, srcPosition, Rocket2BurstSequence);

			dstPosition = flyoutInfo.ChildEpicenter[2].Index;
			SetRocketTargetRelativePosition(dstPosition, srcPosition, Rocket3BurstSequence);
			SetRocketSequenceTangents(dstPosition, srcPosition, Rocket3BurstSequence);
			SetRocketSequenceRotationParameter(dstPosition, srcPosition, Rocket3BurstSequence);

			 // All three rocket sequences are configured before the activation sequence plays with
			 // "ROCKETS_FLYOUT".
			 BoxActivationSequence.Play("ROCKETS_FLYOUT");
		}

		/// <summary>
		/// From source (row 2, col 3) to destination (row 5, col 1), Target becomes (-2, 2.75, -1).
		/// </summary>
		private void SetRocketTargetRelativePosition(PositionIndex dstPosition, PositionIndex srcPosition, RavenSequence sequence)
		{
			// Because of the rocket start graphic offset (smaller display), for calculation reasons we subtract 0.25f on Y axis.
			Vector4 targetParam = Vector4.zero;
			targetParam.x = dstPosition.Column - srcPosition.Column;
			targetParam.y = dstPosition.Row - srcPosition.Row - 0.25f;
			targetParam.z = -1;
			// Y is reduced by 0.25 to allow for the offset of the rocket's start graphic.
			sequence.SetVectorParameter("Target", targetParam);
		}

		private void SetRocketSequenceTangents(PositionIndex dstPosition, PositionIndex srcPosition, RavenSequence sequence)
		{
			Vector4 startTangentParam = Vector4.zero;
			Vector4 endTangentParam = Vector4.zero;
			float xDiff = dstPosition.Column - srcPosition.Column;
			float yDiff = dstPosition.Row - srcPosition.Row;
			float verticalOffset = 5f;

			// A zero xDiff is handled like a leftward target, giving start X 0.5 and end X -1.
			startTangentParam.x = xDiff > 0 ? -0.5f : 0.5f;
			// Both branches give 5 + |yDiff|; for yDiff = -2, |5 - (-2)| = 7, and for yDiff = 2, 5
			// + 2 = 7.
			startTangentParam.y = yDiff < 0 ? Mathf.Abs(verticalOffset - yDiff) : verticalOffset + Mathf.Abs(yDiff);
			endTangentParam.x = xDiff > 0 ? 1 : -1;
			endTangentParam.y = 3;

			sequence.SetVectorParameter("StartTangent", startTangentParam);
			sequence.SetVectorParameter("EndTangent", endTangentParam);
		}

		private void SetRocketSequenceRotationParameter(PositionIndex dstPosition, PositionIndex srcPosition, RavenSequence sequence)
		{
			Vector4 rotationParam = Vector4.zero;
			float xDiff = dstPosition.Column - srcPosition.Column;
			// The spin sign follows the horizontal direction: a target to the right gives -360,
			// and any other target gives 360.
			rotationParam.z = xDiff > 0 ? -360 : 360;
			sequence.SetVectorParameter("Rotation", rotationParam);
		}

		private void OnBoxActivationSequenceEnd(RavenSequence sequence)
		{
			SetLayerToBoard();
			BoxActivationSequence.SetBoolParameter(CurrentStageParameterName, false);
			BoxActivationSequence.e_OnEndDelegate -= OnBoxActivationSequenceEnd;
			
			// Stage wraps after 3, so bursts use Stage1, Stage2, Stage3, then Stage1 again.
			Stage = Stage >= 3 ? 1 : Stage + 1;
		}

		/// <summary>
		/// The front face and all rocket renderers are added as actors for the fire-touched
		/// sequence, after the base list is built.
		/// </summary>
		public override void SetFireTouchedSequenceActors()
		{
			base.SetFireTouchedSequenceActors();
			if (FrontFaceRenderer != null)
			{
				FireTouchActorList.Add(FrontFaceRenderer.gameObject);
			}
			if (RocketRenderers != null)
			{
				for (int i = 0; i < RocketRenderers.Count; i++)
				{
					FireTouchActorList.Add(RocketRenderers[i].gameObject);
				}
			}
		}

		internal override void OnPoolPush()
		{
			// Finishing the activation sequence before pooling lets its end handler unsubscribe
			// and clear the stage flag.
			FinishPlayingSequence(BoxActivationSequence);
			base.OnPoolPush();
		}

		public override string AsciiArt
		{
			get
			{
				return BlockData.AsciiArt(BlockType, Data.Pin, Stage, Data.ColorType);
			}
		}
	}
}
