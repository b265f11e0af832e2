/*
 * Sets out the platform's cloud-save contract on top of IGamingPlatformSystem. Every request
 * method returns void, so a caller learns outcomes and errors through the events, and can check
 * Initialized and Synchronizing before asking.
 */
using System;
using System.Collections.Generic;

namespace TelteVel.Interface
{
    /// <summary>
    /// Cloud saves of the gaming platform.
    /// </summary>
    public interface IGameSavesInterface : IGamingPlatformSystem
    {
        event Action<string> ErrorCallback;
        event Action CreateNewGameSaveRequest;
        event Action<List<GameSaveDescription>> GameSavesDescriptionsLoaded;
        event Action<GameSave> LoadGameSaveResult;
        event Action<bool, string> DeleteGameSaveResult;
        event Action<bool, string> SaveGameResult;

        bool Initialized { get; }
        bool Synchronizing { get; }

        void RequestForGameSavesDescriptions();

        void SaveGame(GameSave gameSave);

        void LoadGame(string title);

        void DeleteSavedGame(string title);

        void ShowNativeGameSavesUi(int savesCount);
    }
}
