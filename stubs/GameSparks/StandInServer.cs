// Stand-in for the game's GameSparks server: no server behind it, it answers from what this run sent it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;

namespace GameSparks
{
    /// <summary>
    /// Keeps, per event key, every set of attributes sent in this run (in memory).
    /// - A request with attributes is stored; it answers {"data": those attributes}.
    /// - A request without attributes answers {"data": the latest attributes sent under the same key},
    ///   or fails (HasErrors) when nothing was sent under it.
    /// - LeaderboardEventKey answers ranks worked out from the ScoreEventKey requests (attributes
    ///   "score" (long), optional "userId", "userName"); it fails when no score was sent.
    /// </summary>
    public static class StandInServer
    {
        public const string ScoreEventKey = "postInfinityScore";
        public const string LeaderboardEventKey = "getInfinityLeaderboard";
        /// <summary>
        /// The user a request stands for when it names none.
        /// </summary>
        public const string LocalUserId = "player";

        private static readonly Dictionary<string, List<Dictionary<string, object>>> sent = new Dictionary<string, List<Dictionary<string, object>>>();

        /// <summary>
        /// Forgets everything sent (tests only).
        /// </summary>
        public static void Reset()
        {
            sent.Clear();
        }

        internal static GSData Answer(string eventKey, Dictionary<string, object> attributes)
        {
            if (eventKey == LeaderboardEventKey)
            {
                return Leaderboard(attributes);
            }
            if (attributes.Count > 0)
            {
                if (!sent.ContainsKey(eventKey))
                {
                    sent[eventKey] = new List<Dictionary<string, object>>();
                }
                sent[eventKey].Add(new Dictionary<string, object>(attributes));
            }
            if (!sent.TryGetValue(eventKey, out List<Dictionary<string, object>> held))
            {
                return null;
            }
            return new GSData(new Dictionary<string, object> { { "data", held[held.Count - 1] } });
        }

        /// <summary>
        /// Each user's best score, highest first (earlier first on a tie); the rank is the place in
        /// that order. The answer has the shape the weekly ranking overlay reads: "scoreExist",
        /// "userID", "weekCount", "weekEnd" (JavaScript ms, next Monday 00:00 UTC) and "data" with
        /// either the top three and the asking user's neighbours ("first", "data"), or, for a user
        /// without a score, "top3And100" ("first", "data" = rank 100) and "thousand" ("data" = rank 1000).
        /// </summary>
        private static GSData Leaderboard(Dictionary<string, object> attributes)
        {
            if (!sent.TryGetValue(ScoreEventKey, out List<Dictionary<string, object>> scores))
            {
                return null;
            }
            string userId = UserOf(attributes);
            List<Dictionary<string, object>> ranking = scores
                .GroupBy(UserOf)
                .Select(posts => posts.OrderByDescending(ScoreOf).First())
                .OrderByDescending(ScoreOf)
                .Select((best, i) => new Dictionary<string, object>
                {
                    { "rank", (long)(i + 1) },
                    { "userId", UserOf(best) },
                    { "userName", best.TryGetValue("userName", out object name) ? name : "" },
                    { "score", ScoreOf(best) }
                })
                .ToList();

            List<object> Ranks(Func<long, bool> wanted)
            {
                return ranking.Where(entry => wanted((long)entry["rank"])).Cast<object>().ToList();
            }

            Dictionary<string, object> mine = ranking.Find(entry => (string)entry["userId"] == userId);
            Dictionary<string, object> data;
            if (mine != null)
            {
                long myRank = (long)mine["rank"];
                data = new Dictionary<string, object>
                {
                    { "first", Ranks(rank => rank <= 3) },
                    { "data", Ranks(rank => Math.Abs(rank - myRank) <= 1) }
                };
            }
            else
            {
                data = new Dictionary<string, object>
                {
                    { "top3And100", new Dictionary<string, object> { { "first", Ranks(rank => rank <= 3) }, { "data", Ranks(rank => rank == 100) } } },
                    { "thousand", new Dictionary<string, object> { { "data", Ranks(rank => rank == 1000) } } }
                };
            }

            DateTime now = DateTime.UtcNow;
            DateTime weekEnd = now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7);
            return new GSData(new Dictionary<string, object>
            {
                { "scoreExist", mine != null },
                { "userID", userId },
                { "weekCount", (long)ISOWeek.GetWeekOfYear(now) },
                { "weekEnd", new DateTimeOffset(weekEnd).ToUnixTimeMilliseconds() },
                { "data", data }
            });
        }

        private static string UserOf(Dictionary<string, object> attributes)
        {
            return attributes.TryGetValue("userId", out object id) ? (string)id : LocalUserId;
        }

        private static long ScoreOf(Dictionary<string, object> attributes)
        {
            return Convert.ToInt64(attributes["score"]);
        }
    }
}
