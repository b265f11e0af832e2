/*
 * A Steam game-save subsystem whose methods all have empty bodies: no save is read, written or
 * deleted, and no event is raised. Initialized keeps its default false because nothing assigns it,
 * and Synchronizing always reports false.
 */
using System;
using System.Collections.Generic;
using TelteVel.Interface;

namespace TelteVel.Implementations.Steam
{
    internal class SteamGameSaves : IGameSavesInterface
    {
        #region Properties

        public bool Initialized { get; private set; }
        public bool Synchronizing { get { return false; } }

        #endregion

        #region Events

        public event Action<string> ErrorCallback;
        public event Action CreateNewGameSaveRequest;
        public event Action<List<GameSaveDescription>> GameSavesDescriptionsLoaded;
        public event Action<GameSave> LoadGameSaveResult;
        public event Action<bool, string> DeleteGameSaveResult;
        public event Action<bool, string> SaveGameResult;

        #endregion
        
        #region Public methods

        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        #region Load

        public void RequestForGameSavesDescriptions()
        {
        }

        #endregion

        #region Save

        /// <summary>
        /// The GameSave passed in is ignored, and SaveGameResult is not raised.
        /// </summary>
        public void SaveGame(GameSave gameSave)
        {
        }

        #endregion

        #region Load

        /// <summary>
        /// Load requests produce no LoadGameSaveResult, so code waiting on that event gets no
        /// reply.
        /// </summary>
        public void LoadGame(string title)
        {
        }

        #endregion

        #region Delete

        public void DeleteSavedGame(string title)
        {
        }

        #endregion

        #region Shows

        public void ShowNativeGameSavesUi(int savesCount)
        {
        }

        #endregion
        #endregion
    }
}
