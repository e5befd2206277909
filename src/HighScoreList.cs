using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class HighScoreList : MonoBehaviour
{
    public Text scoresText;

    /// <summary>
    /// Lists the all-time top scores, one "rank. user: score" per line, or nothing if the load fails.
    /// </summary>
    public void ShowHighScores()
    {
        scoresText.text = "Loading ...";
        PlayGamesPlatform.Instance.LoadScores(
            "YOUR_LEADERBOARD_ID",
            LeaderboardStart.TopScores,
            10,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime,
            (data) =>
            {
                scoresText.text = string.Empty;
                if (!data.Valid)
                    return;
                foreach (IScore score in data.Scores)
                    scoresText.text += score.rank + ". " + score.userID + ": " + score.value + "\n";
            });
    }
}
