/*
 * Sends scores to, and opens, one fixed leaderboard through PlayGamesPlatform.Instance; the
 * report's result is only logged.
 */
using GooglePlayGames;
using UnityEngine;

public static class PlayGamesScript {
  public static void SaveScore(int score) {
    PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (success) => {
      Debug.Log("Score reported: " + success);
    });
  }

  public static void ShowLeaderBoardUI() {
    PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
  }
}
