using System;
using Renrebex.ColorSwitch.Social;
using Renrebex.UI;

namespace Renrebex.ColorSwitch.Ui.Cell
{
    /// <summary>
    /// One row of the friends leaderboard: the friend (or the player), their score on the level and
    /// their position in the ranking.
    /// </summary>
    public class LeaderboardCellData : AbstractCellData
    {
        public LeaderboardCellData(bool isCurrentUser, CsSocialUser friendData, int friendScore)
        {
            IsCurrentUser = isCurrentUser;
            FriendData = friendData;
            FriendScore = friendScore;
        }

        public bool IsCurrentUser { get; private set; }
        public CsSocialUser FriendData { get; private set; }
        public int FriendScore { get; private set; }
        public int FriendPosition { get; set; }

        public override Type CellControllerType
        {
            get { return typeof(LeaderboardCellController); }
        }
    }
}
