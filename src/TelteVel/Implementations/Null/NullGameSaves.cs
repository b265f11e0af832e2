/*
 * Answers the game-saves interface with no storage: saving, loading, deleting and listing saves do
 * nothing, and none of the six events is raised, so a caller waiting on LoadGameSaveResult or
 * SaveGameResult gets no answer. Initialize only marks the subsystem as initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    class NullGameSaves : IGameSavesInterface, IGamingPlatformSystem
    {
        #region IGamingPlatformSystem methods

        public event Action<string> ErrorCallback;
        public event Action CreateNewGameSaveRequest;
        public event Action<List<GameSaveDescription>> GameSavesDescriptionsLoaded;
        public event Action<GameSave> LoadGameSaveResult;
        public event Action<bool, string> DeleteGameSaveResult;
        public event Action<bool, string> SaveGameResult;

        public bool Initialized { get; private set; }
        /// <summary>
        /// Fixed at false, so code polling this flag never sees a sync in progress.
        /// </summary>
        public bool Synchronizing { get { return false; } }

        public void Initialize()
        {
            Initialized = true;
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        #endregion

        #region IGameSavesInterface methods

        public void RequestForGameSavesDescriptions()
        {
        }

        public void SaveGame(GameSave gameSave)
        {
        }

        /// <summary>
        /// Forwards to the no-op SaveGame and finishes on its first step, so a coroutine yielding
        /// on it resumes without any save having happened.
        /// </summary>
        public IEnumerator SaveGameCoroutine(GameSave gameSave)
        {
            SaveGame(gameSave);
            yield break;
        }

        public void LoadGame(string title)
        {
        }

        public void DeleteSavedGame(string title)
        {
        }

        public void ShowNativeGameSavesUi(int savesCount)
        {
        }

        #endregion
    }
}
