// Stand-in for Steamworks.SteamUtils (Steamworks.NET): the app id (from steam_appid.txt in the working or program folder, else 0); one image, the blank placeholder avatar (184 x 184 RGBA, the size of Steam's large avatars).
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamUtils
    {
        /// <summary>The handle of the placeholder avatar image.</summary>
        internal const int PlaceholderAvatar = 1;
        const int AvatarSize = 184;

        public static AppId_t GetAppID()
        {
            SteamAPI.TestIfAvailable();
            foreach (string dir in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                string path = Path.Combine(dir, "steam_appid.txt");
                if (File.Exists(path) && uint.TryParse(File.ReadAllText(path).Trim(), out uint id)) return new AppId_t(id);
            }
            return AppId_t.Invalid;
        }

        /// <summary>Copies the image's pixels (4 bytes each, rows from the top) into pubDest; false for an unknown handle or a buffer too small.</summary>
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            SteamAPI.TestIfAvailable();
            int size = AvatarSize * AvatarSize * 4;
            if (iImage != PlaceholderAvatar || pubDest == null || nDestBufferSize < size || pubDest.Length < size) return false;
            Array.Clear(pubDest, 0, size);
            return true;
        }
    }
}
