// Stand-in for Steamworks.SteamUtils (Steamworks.NET): the app id (from steam_appid.txt in the working or program folder, else 0); no images.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            foreach (string dir in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                string path = Path.Combine(dir, "steam_appid.txt");
                if (File.Exists(path) && uint.TryParse(File.ReadAllText(path).Trim(), out uint id)) return new AppId_t(id);
            }
            return AppId_t.Invalid;
        }

        /// <summary>No image data is held: always false.</summary>
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) => false;
    }
}
