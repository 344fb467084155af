using Renrebex.UI;
using UnityEngine;

namespace Renrebex.ColorSwitch.Ui.Cell
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    /// <summary>
    /// Leaderboard row: position, name and score, with the player's own row highlighted.
    /// </summary>
    public class LeaderboardCellController : AbstractCellController
    {
        [SerializeField]
        private Text PositionText;
        [SerializeField]
        private Text NameText;
        [SerializeField]
        private Text ScoreText;
        [SerializeField]
        private GameObject CurrentUserHighlight;

        public override void UpdateCell(AbstractCellData data)
        {
            LeaderboardCellData cellData = (LeaderboardCellData)data;
            PositionText.text = cellData.FriendPosition.ToString();
            NameText.text = cellData.FriendData.SocialFriend.DisplayName;
            ScoreText.text = StringFormatHelper.FormatWithHairSpace(cellData.FriendScore);
            CurrentUserHighlight.SetActive(cellData.IsCurrentUser);
        }
    }
}
