/*
 * Manages Steam leaderboards keyed by name. Initialize wires three call results and starts a
 * background thread that looks up each leaderboard name from the settings asset, one at a time,
 * filling a name-to-handle map. SubmitScore uploads a plain score as keep-best; for a delta, it
 * first downloads the user's entry, and OnDownloadScore adds the summed delta and force-uploads
 * the total. RequestForLeaderboards uses the same download with scoreDelta at zero, which
 * OnDownloadScore treats as a read and answers through RequestedLeaderboard. Results arrive only
 * when SteamAPI.RunCallbacks runs, as it does in SteamGamingPlatform.FixedUpdate.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TelteVel.Interface;
using System.Threading;

namespace TelteVel.Implementations.Steam
{
    internal class SteamLeaderboards : ILeaderboardInterface
    {
        Dictionary<string, SteamLeaderboard_t> leaderboards;

        /// <summary>
        /// Each CallResult tracks one pending call, and calling Set with a new call replaces the
        /// one still waiting.
        /// </summary>
        private CallResult<LeaderboardFindResult_t> findLeaderboardCallResult;
        private CallResult<LeaderboardScoresDownloaded_t> downloadScoreCallResult;
        private CallResult<LeaderboardScoreUploaded_t> uploadScoreCallResult;

        string currentType;
        /// <summary>
        /// SubmitScore, RequestForLeaderboards and OnDownloadScore all share this value: nonzero
        /// selects the delta-submit path and zero selects the read path.
        /// </summary>
        int scoreDelta;
        bool storeStats = false;

        /// <summary>
        /// A handshake between the loader thread and OnFindLeaderBoard: the thread sets it and the
        /// callback clears it.
        /// </summary>
        bool go = true;

        public event Action<Leaderboard> RequestedLeaderboard;
        public event Action<bool, string> SubmitScoreResult;

        public void Initialize()
        {
            findLeaderboardCallResult = CallResult<LeaderboardFindResult_t>.Create(OnFindLeaderBoard);
            downloadScoreCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloadScore);
            uploadScoreCallResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploadScore);

            if (GamingPlatformSettings.Instance != null)
            {
            }

            LoadLeaderboards();
        }
        public void LoadLeaderboards()
        {
            // The map is replaced before the thread starts, and SubmitScore and
            // RequestForLeaderboards ignore a name until its lookup has succeeded.
            leaderboards = new Dictionary<string, SteamLeaderboard_t>();
            Thread t = new Thread(LoadLeaderboardsThread);
            t.Start();
        }

        private void LoadLeaderboardsThread()
        {
            foreach (string leaderboardType in GamingPlatformSettings.Instance.leaderboards)
            {
                currentType = leaderboardType;

                go = true;

                // The thread spins until OnFindLeaderBoard clears go, so only one lookup is
                // pending on the single CallResult, and the thread stays on this name until the
                // callback runs.
                findLeaderboardCallResult.Set(SteamUserStats.FindLeaderboard(leaderboardType));
                while (go) { }
            }
        }

        private void OnFindLeaderBoard(LeaderboardFindResult_t callback, bool failure)
        {
            if (!failure)
            {
                // The name read back from the handle is the key, and a name already present is not
                // added again.
                if (!leaderboards.ContainsKey(SteamUserStats.GetLeaderboardName(callback.m_hSteamLeaderboard)))
                {
                    leaderboards.Add(SteamUserStats.GetLeaderboardName(callback.m_hSteamLeaderboard), callback.m_hSteamLeaderboard);
                }
            }
            // Cleared on failure as well, so a failed lookup only skips that name.
            go = false;
        }

        private void OnDownloadScore(LeaderboardScoresDownloaded_t callback, bool failure)
        {
            if (!failure)
            {
                LeaderboardEntry_t entry = new LeaderboardEntry_t();

                // A nonzero delta means SubmitScore made this download in delta mode.
                if (scoreDelta != 0)
                {
                    if (callback.m_cEntryCount > 0)
                    {
                        if (SteamUserStats.GetDownloadedLeaderboardEntry(callback.m_hSteamLeaderboardEntries, 0, out entry, null, 0))
                        {
                            // For example, stored 10 with delta -50 gives -40, clamped to 0.
                            // Stored 2147483600 with delta 100 wraps to a negative value and
                            // becomes 2147483646.
                            int newScore = entry.m_nScore + scoreDelta;

                            if (newScore < 0)
                            {
                                if (entry.m_nScore > 0 && scoreDelta > 0)
                                {
                                    // DIRTY SOLUTION
                                    // We loose points if we matching limit of highest integer.
                                    // We try to solve this matching an integer is getting value of zero but only in limit case.
                                    // This case means that we want to increase score but inte limit is reached.

                                    newScore = Int32.MaxValue - 1;
                                }
                                else
                                    newScore = 0;
                            }

                            // ForceUpdate writes the total even when it is lower than the stored
                            // score, which a negative delta needs.
                            uploadScoreCallResult.Set(SteamUserStats.UploadLeaderboardScore(callback.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, newScore, null, 0));
                            // Cleared so the next download counts as a read unless SubmitScore
                            // adds more.
                            scoreDelta = 0;
                            storeStats = true;
                        }
                    }
                    else
                    {
                        // With no entry yet, the summed delta itself becomes the score: delta 5
                        // uploads 5, and a negative delta is uploaded without clamping.
                        uploadScoreCallResult.Set(SteamUserStats.UploadLeaderboardScore(callback.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, scoreDelta, null, 0));
                        scoreDelta = 0;
                        storeStats = true;
                    }
                }
                else
                {
                    // THIS IS GetLeaderboard
                    if (callback.m_cEntryCount > 0)
                    {
                        if (SteamUserStats.GetDownloadedLeaderboardEntry(callback.m_hSteamLeaderboardEntries, 0, out entry, null, 0))
                        {
                            if (RequestedLeaderboard != null)
                            {
                                Leaderboard leaderboard = new Leaderboard();

                                string leaderboardName = String.Empty;
                                // Finds the name from the handle, leaving an empty string if the
                                // handle is not in the map.
                                foreach (var l in leaderboards)
                                {
                                    if (l.Value == callback.m_hSteamLeaderboard)
                                    {
                                        leaderboardName = l.Key;
                                        break;
                                    }
                                }

                                leaderboard.Id = leaderboardName;
                                leaderboard.Name = leaderboardName;
                                leaderboard.Scores = new List<LeaderboardScore>();

                                // The result holds only the current user's entry, with Steam's
                                // global rank.
                                LeaderboardScore leaderboardUser = new LeaderboardScore { PlayerId = entry.m_steamIDUser.ToString(), Rank = entry.m_nGlobalRank, Score = entry.m_nScore };
                                leaderboard.Scores.Add(leaderboardUser);

                                RequestedLeaderboard.Invoke(leaderboard);
                            }
                        }
                    }
                }
            }
        }

        private void OnUploadScore(LeaderboardScoreUploaded_t callback, bool failure)
        {
        }

        public void RequestForLeaderboards(string leaderboardId, LeaderboardColectionType collectionType, LeaderboardTimeSpan timeSpan)
        {
            if (leaderboards != null && leaderboards.ContainsKey(leaderboardId))
            {
                // Zero forces the read path in OnDownloadScore and drops any delta not yet
                // applied.
                scoreDelta = 0;

                downloadScoreCallResult.Set(SteamUserStats.DownloadLeaderboardEntriesForUsers(leaderboards[leaderboardId], new CSteamID[] { SteamUser.GetSteamID() }, 1));
            }
        }

        public void ShowNativeAllLeaderboardsUi()
        {
            // Opens the Steam overlay on its stats page.
            SteamFriends.ActivateGameOverlay("stats");
        }

        public void ShowNativeLeaderboradUi(string leaderboardId)
        {
        }

        public void SubmitScore(string leaderboardType, int score, bool delta = false)
        {
            // Ignores names that are unknown or not yet loaded, as well as a score equal to
            // Int32.MaxValue.
            if (leaderboards != null && leaderboards.ContainsKey(leaderboardType) && score != Int32.MaxValue)
            {
                if (delta)
                {
                    // Deltas add up until the download result arrives, so two calls of 5 before
                    // then apply 10 once.
                    scoreDelta += score;

                    downloadScoreCallResult.Set(SteamUserStats.DownloadLeaderboardEntriesForUsers(leaderboards[leaderboardType], new CSteamID[] { SteamUser.GetSteamID() }, 1));
                }
                else
                {
                    // With KeepBest, Steam keeps the existing score if it ranks better.
                    uploadScoreCallResult.Set(SteamUserStats.UploadLeaderboardScore(leaderboards[leaderboardType], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
                    storeStats = true;
                }
            }
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
            // Retried on each call until StoreStats succeeds.
            if (GamingPlatformManager.Initialized && storeStats) storeStats = !SteamUserStats.StoreStats();
        }
    }
}
