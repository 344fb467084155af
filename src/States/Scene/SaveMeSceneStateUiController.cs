/*
 * Drives the extra-moves offer screen shown after a lost game. On entry it hides the top-panel
 * Angela and shows only the third extra-moves button. SetData fills in the move count and coin
 * price from the offer's purchase pack. PrepareAngelaAnimation freezes the Angela clip at its
 * start, and writing AngelaAnimationSample then scrubs it to a chosen point.
 */
using System;
using Renrebex.Audio;
using Renrebex.ColorSwitch.GameLogic;
using Renrebex.UI;
using Renrebex.ColorSwitch.States.Dialogs;
using Renrebex.ColorSwitch.Purchasing;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.ColorSwitch.States.Scene {
	// Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
	using Text = UnityEngine.UI.Text;

	public class SaveMeSceneStateUiController : StateSequencerUiBehaviour {

		/// <summary>
		/// Name of the clip state; every Angela animation call looks it up by this key.
		/// </summary>
		const string AngelaAnimationName = "Take 001";

		[SerializeField] private Text ExtraMovesAtlasText;
		[SerializeField] private Text ExtraMovesPriceLabel;
		[SerializeField] private Text ExtraMovesPriceLabel3;
		[SerializeField] private AudioEventObject CoinsSpentAudio;
		[SerializeField] private Animation AngelaAnimation;

		[SerializeField] private GameObject BtnExtraMoves;
		[SerializeField] private GameObject BtnExtraMoves2;
		[SerializeField] private GameObject BtnExtraMoves3;

		public float AngelaAnimationSample {
			get {
				return 0;
			}

			// Moves the clip to the given normalized time, where 0 is the start and 1 is the end,
			// then samples so the pose updates without playing.
			set {
				AngelaAnimation [AngelaAnimationName].normalizedTime = value;
				AngelaAnimation.Sample ();
			}
		}

		public override SequenceMode GetEnterSequenceMode (Type previousStateType)
		{
			return SequenceMode.Transition;
		}

		public override SequenceMode GetExitSequenceMode (Type nextStateType)
		{
			return SequenceMode.Transition;
		}

		public override void OnStateEnter (Type previousStateType, object userData)
		{
			gameObject.SetActive (true);
			GameUiController.Instance.TopPanelController.HideAngela ();

            // Only the third extra-moves button is shown on entry.
            BtnExtraMoves3.SetActive(true);
            BtnExtraMoves.SetActive(false);
            BtnExtraMoves2.SetActive(false);
            base.OnStateEnter (previousStateType, userData);
		}

		public override void OnStateExit (Type nextStateType)
		{
			base.OnStateExit (nextStateType);
			gameObject.SetActive (false);
		}

		public void SetData (GameLostDialogStateData dialogData)
		{
			// The move count and the coin price both come from the same grid pack.
			int movesAmount = CsPurchaseHelper.GetMovesAmount (dialogData.PurchasePack.GridPack);
			int price = CsPurchaseHelper.GetPriceInCoins (dialogData.PurchasePack.GridPack);
			ExtraMovesAtlasText.text = string.Format ("+{0}", movesAmount);
			ExtraMovesPriceLabel.text = string.Format ("[0]{0}", price);
			// The same price is written to both price labels.
			ExtraMovesPriceLabel3.text = string.Format ("[0]{0}", price);
		}

		public void PlayCoinsSpentAudio ()
		{
			if (CoinsSpentAudio != null) {
				CoinsSpentAudio.Play ();
			}
		}

		public void PrepareAngelaAnimation ()
		{
			AngelaAnimation.clip = AngelaAnimation [AngelaAnimationName].clip;
			AngelaAnimation [AngelaAnimationName].blendMode = AnimationBlendMode.Blend;
			// Speed 0 and time 0 keep the clip frozen at its first frame while it plays.
			AngelaAnimation [AngelaAnimationName].speed = 0;
			AngelaAnimation [AngelaAnimationName].time = 0;
			AngelaAnimation.Play ();
			// Applies that first-frame pose at once.
			AngelaAnimation.Sample ();
		}
	}
}
