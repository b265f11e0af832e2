/*
 * Serializable metadata for a save: its title, text, cover image link, played time and
 * modification time.
 */
using System;

namespace TelteVel.Interface
{
    [Serializable]
    public class GameSaveDescription
    {
        public string Title;
        public string TextDescription;
        public string CoverImageUrl;
        public long TotalPlayedTime;
        public long LastModifiedTimestamp;
    }
}
