// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): stats, achievements and leaderboards kept in memory. Every stat name is an int stat starting at 0 and every achievement name exists, locked; they can be read and set once RequestCurrentStats was answered by RunCallbacks. Every call throws before SteamAPI.Init.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        sealed class Board
        {
            public string name;
            public SteamLeaderboard_t handle;
            public readonly Dictionary<ulong, int> scores = new Dictionary<ulong, int>();

            public int RankOf(int score) => 1 + scores.Values.Count(s => s > score);
        }

        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly Dictionary<string, int> storedStats = new Dictionary<string, int>();
        static readonly HashSet<string> achievements = new HashSet<string>();
        static readonly HashSet<string> storedAchievements = new HashSet<string>();
        static readonly List<Board> boards = new List<Board>();
        static readonly Dictionary<ulong, List<LeaderboardEntry_t>> downloads = new Dictionary<ulong, List<LeaderboardEntry_t>>();
        static bool requested, received;
        static ulong nextHandle = 1;

        static SteamUserStats()
        {
            Engine.Resetting += Reset;
        }

        // ---- what tests read

        /// <summary>Stat values as last stored with StoreStats.</summary>
        public static IReadOnlyDictionary<string, int> StoredStats
        {
            get { lock (SteamDispatcher.Sync) return new Dictionary<string, int>(storedStats); }
        }

        /// <summary>Achievements unlocked as last stored with StoreStats.</summary>
        public static IReadOnlyCollection<string> StoredAchievements
        {
            get { lock (SteamDispatcher.Sync) return storedAchievements.ToList(); }
        }

        // ---- stats and achievements

        /// <summary>Asks for the user's stats; UserStatsReceived_t follows at the next RunCallbacks.</summary>
        public static bool RequestCurrentStats()
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                requested = true;
                SteamDispatcher.Post(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() });
                return true;
            }
        }

        internal static void OnRunCallbacks()
        {
            lock (SteamDispatcher.Sync)
                if (requested) received = true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                pData = 0;
                if (!Ready(pchName)) return false;
                stats.TryGetValue(pchName, out pData);
                return true;
            }
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (!Ready(pchName)) return false;
                stats[pchName] = nData;
                return true;
            }
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                pbAchieved = false;
                if (!Ready(pchName)) return false;
                pbAchieved = achievements.Contains(pchName);
                return true;
            }
        }

        public static bool SetAchievement(string pchName)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (!Ready(pchName)) return false;
                achievements.Add(pchName);
                return true;
            }
        }

        public static bool ClearAchievement(string pchName)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (!Ready(pchName)) return false;
                achievements.Remove(pchName);
                return true;
            }
        }

        /// <summary>Stores the changed stats and achievements; UserStatsStored_t and one UserAchievementStored_t per newly unlocked achievement follow at the next RunCallbacks.</summary>
        public static bool StoreStats()
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (!received) return false;
                var newlyUnlocked = achievements.Where(a => !storedAchievements.Contains(a)).ToList();
                storedStats.Clear();
                foreach (var pair in stats) storedStats[pair.Key] = pair.Value;
                storedAchievements.Clear();
                storedAchievements.UnionWith(achievements);
                SteamDispatcher.Post(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
                foreach (var a in newlyUnlocked)
                    SteamDispatcher.Post(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = a });
                return true;
            }
        }

        /// <summary>Sets every stat back to 0 (and locks every achievement when bAchievementsToo), stored at once.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (!received) return false;
                stats.Clear();
                storedStats.Clear();
                if (bAchievementsToo)
                {
                    achievements.Clear();
                    storedAchievements.Clear();
                }
                return true;
            }
        }

        // ---- leaderboards

        /// <summary>Finds the leaderboard of that name, making it when there is none; LeaderboardFindResult_t follows.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                if (string.IsNullOrEmpty(pchLeaderboardName)) return SteamAPICall_t.Invalid;
                var board = boards.FirstOrDefault(b => b.name == pchLeaderboardName);
                // An unknown name makes a board here and always reports it found. In Steamworks,
                // FindLeaderboard answers m_bLeaderboardFound 0 for an unknown name, and only
                // FindOrCreateLeaderboard makes one.
                if (board == null)
                {
                    board = new Board { name = pchLeaderboardName, handle = new SteamLeaderboard_t(nextHandle++) };
                    boards.Add(board);
                }
                return SteamDispatcher.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = board.handle, m_bLeaderboardFound = 1 });
            }
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync) return Find(hSteamLeaderboard)?.name ?? string.Empty;
        }

        /// <summary>Uploads the user's score: KeepBest keeps the higher of old and new, ForceUpdate always replaces; LeaderboardScoreUploaded_t follows.</summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod,
            int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                // pScoreDetails and cScoreDetailsCount are never read, so no score details are
                // kept. Steamworks stores the uploaded details with the score.
                var board = Find(hSteamLeaderboard);
                if (board == null)
                    return SteamDispatcher.Call(new LeaderboardScoreUploaded_t { m_bSuccess = 0, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore });
                ulong user = SteamUser.GetSteamID().m_SteamID;
                bool had = board.scores.TryGetValue(user, out int old);
                int previousRank = had ? board.RankOf(old) : 0;
                bool replace = !had || eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || nScore > old;
                if (replace) board.scores[user] = nScore;
                int now = board.scores[user];
                return SteamDispatcher.Call(new LeaderboardScoreUploaded_t
                {
                    m_bSuccess = 1,
                    m_hSteamLeaderboard = hSteamLeaderboard,
                    m_nScore = nScore,
                    m_bScoreChanged = (byte)(replace && (!had || old != nScore) ? 1 : 0),
                    m_nGlobalRankNew = board.RankOf(now),
                    m_nGlobalRankPrevious = previousRank
                });
            }
        }

        /// <summary>Downloads the entries of the given users (those who have a score); LeaderboardScoresDownloaded_t follows.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                var board = Find(hSteamLeaderboard);
                var entries = new List<LeaderboardEntry_t>();
                if (board != null && prgUsers != null)
                {
                    foreach (var user in prgUsers.Take(cUsers))
                    {
                        if (board.scores.TryGetValue(user.m_SteamID, out int score))
                            entries.Add(new LeaderboardEntry_t { m_steamIDUser = user, m_nScore = score, m_nGlobalRank = board.RankOf(score) });
                    }
                }
                entries.Sort((a, b) => a.m_nGlobalRank.CompareTo(b.m_nGlobalRank));
                ulong entriesHandle = nextHandle++;
                downloads[entriesHandle] = entries;
                return SteamDispatcher.Call(new LeaderboardScoresDownloaded_t
                {
                    m_hSteamLeaderboard = hSteamLeaderboard,
                    m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(entriesHandle),
                    m_cEntryCount = entries.Count
                });
            }
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry,
            int[] pDetails, int cDetailsMax)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync)
            {
                // pDetails and cDetailsMax are never read, so no details are written into
                // pDetails. Steamworks fills pDetails with up to cDetailsMax stored details.
                pLeaderboardEntry = default(LeaderboardEntry_t);
                if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out var entries) || index < 0 || index >= entries.Count)
                    return false;
                pLeaderboardEntry = entries[index];
                return true;
            }
        }

        // ---- helpers

        static ulong GameId => new CGameID(SteamUtils.GetAppID()).m_GameID;

        static bool Ready(string name) => received && !string.IsNullOrEmpty(name);

        static Board Find(SteamLeaderboard_t handle) => boards.FirstOrDefault(b => b.handle == handle);

        static void Reset()
        {
            lock (SteamDispatcher.Sync)
            {
                stats.Clear();
                storedStats.Clear();
                achievements.Clear();
                storedAchievements.Clear();
                boards.Clear();
                downloads.Clear();
                requested = received = false;
                nextHandle = 1;
            }
        }
    }
}
