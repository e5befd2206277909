/*
 * Shows the local player's weekly public leaderboard rank from Google Play Games. The label reads
 * "Loading ..." at first. After a half-second delay, one player-centred score is requested, and
 * the callback either writes the rank or clears the label.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class RankUpdater : MonoBehaviour {

  public Text rankText;

  void Start() {
    rankText.text = "Loading ...";
    StartCoroutine(LateStart(0.5f));
  }

  private IEnumerator LateStart(float waitTime)
  {
    yield return new WaitForSeconds(waitTime);

    PlayGamesPlatform.Instance.LoadScores(
          "YOUR_LEADERBOARD_ID",
          LeaderboardStart.PlayerCentered,
          1,
          LeaderboardCollection.Public,
          LeaderboardTimeSpan.Weekly,
          (data) =>
          {
            ProcessResults(data);
          }
      );
  }

  private void ProcessResults(LeaderboardScoreData data)
  {
    if (!data.Valid)
    {
      rankText.text = string.Empty;
      return;
    }

    // Each score overwrites the label, so the last entry decides the result: a rank if that entry
    // is the local user's, otherwise an empty label.
    foreach (IScore score in data.Scores)
    {
      if (score.userID == PlayGamesPlatform.Instance.localUser.id )
      {
        rankText.text = "Your Rank: " + score.rank.ToString();
      }
      else
      {
        rankText.text = string.Empty;
      }
    }
  }


}
