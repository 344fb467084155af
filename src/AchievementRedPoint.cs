using UnityEngine;

/// <summary>
/// The menu's red point: on while achievements are reached and not yet claimed (saved by the achievement
/// form).
/// </summary>
public static class AchievementRedPoint
{
    public const string UnclaimedKey = "Achievement.Unclaimed";

    public static bool JudgeAchievement()
    {
        return PlayerPrefs.GetInt(UnclaimedKey) > 0;
    }
}
