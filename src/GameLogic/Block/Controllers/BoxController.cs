/*
 * Shows a stack of box graphics over a block and plays the burst animation that strips one layer
 * per hit. InitBox picks the toughness, shows the matching box renderer and hides the block
 * graphic. BurstBox plays the shared burst sequence with a bool parameter named after the current
 * toughness. The end handler then clears that parameter, runs the caller's callback and lowers
 * Toughness. When the object goes back to its pool, OnPoolPush clears every sequence parameter and
 * callback and resets all box renderers.
 */
using System;
using System.Collections.Generic;
using Renrebex.ColorSwitch.GameLogic.Board;
using Renrebex.ColorSwitch.Pool;
using Renrebex.ColorSwitch.Utils;
using Renrebex.Unity;
using Renrebex.Util;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.GameLogic.Block.Controllers
{
	public class BoxController : CSPoolObject
	{
		private const string BlockRendererActorName = "gpBlock";

		[SerializeField] private RavenSequence BoxBurstSequence;
		[SerializeField] private List<BlockRenderer> BoxRenderers;
		[SerializeField] public BlockRenderer GlowRenderer;

		private int Toughness;

		private Action<RavenSequence> OnBoxBurstEndAction;

		/// <summary>
		/// Returns the runtime type name, so a subclass reports its own name unless it overrides
		/// this.
		/// </summary>
		public virtual string Tag
		{
			get
			{
				return GetType().Name;
			}
		}

		/// <summary>
		/// Toughness starts at 1, so toughness 1 maps to BoxRenderers[0].
		/// </summary>
		private int BoxIndex { get { return Toughness - 1; } }
		public BlockRenderer CurrentBoxRenderer { get { return BoxRenderers[BoxIndex]; } }
		/// <summary>
		/// Builds names such as "Box2" for toughness 2; these must match the bool parameters
		/// defined on BoxBurstSequence.
		/// </summary>
		private string CurrentBoxParameterName
		{
			get
			{
				return "Box" + Toughness;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Renderer i receives level i + 1, so the list order must match toughness order.
			for (int i = 0; i < BoxRenderers.Count; i++)
			{
				BoxRenderers[i].RenderBox(i + 1);
			}
		}

		public void InitBox(int toughness, GameObject blockGraphic)
		{
			// Toughness must fall in 1..BoxRenderers.Count; with three renderers, 1, 2 and 3 pass
			// and 0 or 4 fail.
			Assert.IsTrue(toughness >= 1 && toughness < BoxRenderers.Count + 1, "Box toughness {0} not supported!", toughness);

			Toughness = toughness;
			GlowRenderer.RenderBox(1, true);

			CurrentBoxRenderer.gameObject.SetActive(true);
			blockGraphic.SetActive(false);

			// The block's own graphic is handed to the sequence as an actor, so the burst can
			// animate it even while it is hidden here.
			BoxBurstSequence.SetActorParameter(BlockRendererActorName, blockGraphic);
		}

		public void BurstBox(Action<RavenSequence> onEnd = null)
		{
			if (BoxBurstSequence.Playing)
			{
				BoxBurstSequence.Play(false, true);
			}

			// This parameter selects the branch for the current layer, and it is read before
			// Toughness is lowered.
			BoxBurstSequence.SetBoolParameter(CurrentBoxParameterName, true);
			OnBoxBurstEndAction = onEnd;
			BoxBurstSequence.e_OnEndDelegate += OnBurstBoxSequenceEnd;
			BoxBurstSequence.Play(true);
		}

		private void OnBurstBoxSequenceEnd(RavenSequence sequence)
		{
			// The parameter must be cleared before Toughness-- below, because its name comes from
			// Toughness. The callback also sees the old Toughness.
			BoxBurstSequence.SetBoolParameter(CurrentBoxParameterName, false);
			BoxBurstSequence.e_OnEndDelegate -= OnBurstBoxSequenceEnd;

			if (OnBoxBurstEndAction != null)
			{
				OnBoxBurstEndAction(BoxBurstSequence);
			}
			Toughness--;
		}

		internal override void OnPoolPush()
		{
			ResetSequence();
			ResetBoxGraphics();
			base.OnPoolPush();
		}

		private void ResetSequence()
		{
			// Assigning null drops every subscriber, including an OnBurstBoxSequenceEnd still
			// attached from an unfinished burst.
			BoxBurstSequence.e_OnEndDelegate = null;
			OnBoxBurstEndAction = null;
			for (int i = 0; i < BoxRenderers.Count; i++)
			{
				BoxBurstSequence.SetBoolParameter("Box" + (i + 1), false);
			}
		}

		private void ResetBoxGraphics()
		{
			if (BoxRenderers == null)
			{
				return;
			}

			for (int i = 0; i < BoxRenderers.Count; i++)
			{
				BoxRenderers[i].gameObject.SetActive(false);
				BoxRenderers[i].gameObject.layer = UtilsUI.LayerBoard;
				Transform boxTransform = BoxRenderers[i].transform;
				// Z is used as depth, so it is kept for sorting reasons.
				boxTransform.localPosition = new Vector3(0, 0, boxTransform.localPosition.z); // Z is using as depth, so we need to keep it for sorting reasons.
				boxTransform.localRotation = Quaternion.identity;
				boxTransform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Reports the ClearBoxes goal to GameManager at once, unlike the delayed updates made by
		/// BoxableBlockController.
		/// </summary>
		public void UpdateUIGoalSEQ()
		{
			GameManager.Instance.UpdateGoal(GoalType.ClearBoxes);
		}
	}
}
