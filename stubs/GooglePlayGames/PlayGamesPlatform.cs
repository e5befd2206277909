// Stand-in for Google Play Games (a sign-in and leaderboard service): not the service. A local user is
// signed in; reported scores are kept, best per user, for the run, and leaderboards are answered from them.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : ILocalUser
    {
        public string id { get; set; }
    }

    public class PlayGamesScore : IScore
    {
        public string userID { get; set; }
        public int rank { get; set; }
        public long value { get; set; }
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        public ILocalUser localUser { get; } = new PlayGamesUserProfile { id = "local_player" };

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.TryGetValue(board, out var scores))
                boards[board] = scores = new Dictionary<string, long>();
            if (!scores.TryGetValue(localUser.id, out var best) || score > best)
                scores[localUser.id] = score;
            // The callback always gets true here, while the real plugin passes false when the
            // score could not be submitted.
            callback?.Invoke(true);
        }

        /// <summary>A board that has no score yet answers as invalid, as a failed load would.</summary>
        public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var ranked = boards.TryGetValue(board, out var scores)
                ? scores.OrderByDescending(s => s.Value).Select((s, i) => (IScore)new PlayGamesScore { userID = s.Key, value = s.Value, rank = i + 1 }).ToList()
                : null;
            var first = start == LeaderboardStart.PlayerCentered && ranked != null ? Math.Max(0, ranked.FindIndex(s => s.userID == localUser.id) - (rowCount - 1) / 2) : 0;
            callback(new LeaderboardScoreData { Valid = ranked != null, Scores = ranked?.Skip(first).Take(rowCount).ToArray() ?? new IScore[0] });
        }

        /// <summary>
        /// Nothing is shown in this stub: the top ten scores are logged, whereas the real plugin
        /// opens its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string board) =>
            LoadScores(board, LeaderboardStart.TopScores, 10, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data =>
            {
                foreach (var score in data.Scores)
                    Debug.Log("Leaderboard " + score.rank + ". " + score.userID + " " + score.value);
            });
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public }
    public enum LeaderboardTimeSpan { Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public bool Valid { get; set; }
        public IScore[] Scores { get; set; }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata { }
}
