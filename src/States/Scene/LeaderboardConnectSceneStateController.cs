using System.Collections.Generic;
using Renrebex.Common;

namespace Renrebex.ColorSwitch.States.Scene
{
    public class LeaderboardConnectSceneStateController<T, D> : CommonGameSceneStateController<T, D> where T : PrePostSceneStateUiController where D : Logic.SceneStatePersistentData, new()
    {
        protected GameLogic.GameData GameData;

        protected override void OnStateEnter(System.Type previousStateType, object userData)
        {
            base.OnStateEnter(previousStateType, userData);

            Logic.Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.FacebookLoginSucceeded, RefreshFacebookUi);
            Logic.Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.GridIapRefreshBalance, RefreshFacebookUi);
            Logic.Manager<Main>.Instance.EventBus.AddListener((int)CsEventType.SocialFriendsLoaded, TryToPopulateUserList);

            bool facebookAvailable = Logic.Manager<Main>.Instance.FacebookHelper.Available;
            InitGetGoldLabel(facebookAvailable);
            InitInviteFriends(facebookAvailable);
        }

        private void InitGetGoldLabel(bool facebookAvailable)
        {
            if (!facebookAvailable)
            {
                return;
            }

            bool facebookLoginRewarded = Logic.Manager<Main>.Instance.CurrencyManager.CurrencyState.FacebookLoginRewarded;
            UiController.SetGoldLabelVisibility(!facebookLoginRewarded);

            if (facebookLoginRewarded)
            {
                return;
            }

            Grid.Iap.GridIapPack pack = Logic.Manager<Main>.Instance.GridIapPackManager.GetPack(Purchasing.IapPacks.FacebookLogin.Id);
            int facebookAmount = Purchasing.CsPurchaseHelper.GetCurrencyAmount(Purchasing.IapPacks.FacebookLogin, pack);
            UiController.SetGoldLabelText(facebookAmount);
        }

        private void InitInviteFriends(bool facebookAvailable)
        {
            if (!facebookAvailable)
            {
                return;
            }

            bool showInviteButton = Logic.Manager<Main>.Instance.SocialNetwork.SocialHelper.NativeInviteSupport;
            UiController.SetVisibilityForInviteFriends(showInviteButton);
        }

        protected override void OnStateExit(System.Type nextStateType)
        {
            base.OnStateExit(nextStateType);

            Logic.Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.FacebookLoginSucceeded, RefreshFacebookUi);
            Logic.Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.GridIapRefreshBalance, RefreshFacebookUi);
            Logic.Manager<Main>.Instance.EventBus.RemoveListener((int)CsEventType.SocialFriendsLoaded, TryToPopulateUserList);
        }

        public override bool OnMessageEvent(Logic.MessageEvent msgEvent)
        {
            switch (msgEvent.EventId)
            {
                case (int)CsMessageEventId.LEADERBOARD_CONNECT_SCENE_LOGIN_BUTTON_CLICKED:
                {
                    if (!OpenNoConnectionDialogIfNeeded())
                    {
                        return true;
                    }

                    Logic.Manager<Main>.Instance.FacebookHelper.LogIn();
                    return true;
                }
                case (int)CsMessageEventId.LEADERBOARD_CONNECT_SCENE_INVITE_BUTTON_CLICKED:
                {
                    if (!OpenNoConnectionDialogIfNeeded())
                    {
                        return true;
                    }

                    if (Logic.Manager<Main>.Instance.SocialNetwork.SocialHelper.NativeInviteSupport)
                    {
                        Logic.Manager<Main>.Instance.SocialNetwork.SocialHelper.InviteFriends();
                    }
                    return true;
                }
            }

            return base.OnMessageEvent(msgEvent);
        }

        protected void RefreshFacebookUi(object eventData)
        {
            bool showFacebookPanel = GameData.DisplayLevel >= 6;
            #if KOREA_VERSION_INGAME_PURCHASE_FORBIDDEN
            showFacebookPanel = false;
            #endif
            if (showFacebookPanel)
            {
                bool facebookAvailable = Logic.Manager<Main>.Instance.FacebookHelper.Available;
                bool facebookLogin = Logic.Manager<Main>.Instance.FacebookHelper.LoggedIn;

                UiController.SetVisibilityForFbButton(!facebookLogin && facebookAvailable);

                bool populatedUserList = PopulateUserList();
                UiController.SetContentOffset(facebookAvailable && (!facebookLogin || populatedUserList));
            }
            else
            {
                UiController.SetContentOffset(false);
            }

            UiController.SetVisibilityForFacebookPanel(showFacebookPanel);
            UiController.ApplyContentOffset();
        }

        private bool OpenNoConnectionDialogIfNeeded()
        {
            bool networkAvailable = AppPlugin.IsNetworkAvailable;
            if (!networkAvailable)
            {
                States.Dialogs.NotificationDialogStateData notificationDialogData = new States.Dialogs.NotificationDialogStateData(States.Dialogs.NotificationDialogStateData.NotificationDialogType.NoInternetConnection, this);
                Logic.Manager<Logic.SceneStateManager>.Instance.SetParameterIntTrigger((int)ParameterUtil.NOTIFICATION, (int)ParameterUtil.NOTIFICATION_DIALOG_TYPE, notificationDialogData);
            }
            return networkAvailable;
        }

        private void TryToPopulateUserList(object eventData)
        {
            PopulateUserList();
        }

        private bool PopulateUserList()
        {
            // retrieve friends by gameLevel
            List<Social.CsSocialUser> friendsByLevel = Logic.Manager<Main>.Instance.SocialUserManager.PrepareFriendsForLevel(GameData.WorldIndex, GameData.StageIndex, GameData.LevelIndex);

            // populate social user - this user
            Renrebex.Social.Network.SocialFriend thisSocialUser = Logic.Manager<Main>.Instance.SocialNetwork.SocialHelper.User;
            if (thisSocialUser == null)
            {
                UiController.SetVisibilityForLeaderboard(false);
                return false;
            }

            Social.CsSocialUser user = new Social.CsSocialUser(thisSocialUser.Id, GameData.WorldIndex, GameData.StageIndex, GameData.LevelIndex, "fakeId", null, null, thisSocialUser, null);
            friendsByLevel.Add(user);

            // create cell data class list by score and sort it
            List<Ui.Cell.LeaderboardCellData> cellDatas = CreateAndSortLeaderboardCells(friendsByLevel, thisSocialUser, GameData);

            // set visibility for leaderboard and populate them with list
            UiController.SetVisibilityForLeaderboard(true);
            UiController.SetLeaderboardFriends(cellDatas);

            return true;
        }

        private List<Ui.Cell.LeaderboardCellData> CreateAndSortLeaderboardCells(List<Social.CsSocialUser> friendsByLevel, Renrebex.Social.Network.SocialFriend thisSocialUser, GameLogic.GameData gameData)
        {
            List<Ui.Cell.LeaderboardCellData> cellDatas = new List<Ui.Cell.LeaderboardCellData>();
            Social.CsSocialUserManager socialUserManager = Logic.Manager<Main>.Instance.SocialUserManager;
            for (int i = 0; i < friendsByLevel.Count; i++)
            {
                Social.CsSocialUser user = friendsByLevel[i];
                bool thisUser = thisSocialUser == user.SocialFriend;
                int friendScore = socialUserManager.GetFriendScoreForLevel(user, gameData.WorldIndex, gameData.StageIndex, gameData.LevelIndex);
                if (friendScore > 0)
                {
                    cellDatas.Add(new Ui.Cell.LeaderboardCellData(thisUser, user, friendScore));
                }
            }

            cellDatas.Sort(delegate (Ui.Cell.LeaderboardCellData x, Ui.Cell.LeaderboardCellData y)
            {
                return y.FriendScore.CompareTo(x.FriendScore);
            });

            return cellDatas;
        }
    }
}
