using System;
using Renrebex.ColorSwitch.States.Dialogs;
using Renrebex.Logic;

namespace Renrebex.ColorSwitch.States.Scene {
	/// <summary>
	/// The extra-moves offer after a lost game, entered with its GameLostDialogStateData.
	/// </summary>
	public class SaveMeSceneStateController : CommonGameSceneStateController<SaveMeSceneStateUiController, SceneStatePersistentData> {
		protected override void OnStateEnter (Type previousStateType, object userData)
		{
			base.OnStateEnter (previousStateType, userData);
			UiController.SetData ((GameLostDialogStateData)userData);
		}
	}
}
