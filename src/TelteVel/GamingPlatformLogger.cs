/*
 * A static logging front end. Every message gets a level prefix, goes to the Unity console, and is
 * then passed to an inner logger. The inner logger is chosen once, when the single instance is
 * built on first use. It is the no-op NullGamingPlatformLogger, so output reaches only the Unity
 * console.
 */
using UnityEngine;

namespace TelteVel
{
    public class NullGamingPlatformLogger : IGamingPlatformLoggerInterface
    {
        public void Log(string text)
        {
        }

        public void LogError(string text)
        {
        }
    }

    public sealed class GamingPlatformLogger
    {
        private static readonly GamingPlatformLogger Instance = new GamingPlatformLogger();

        private readonly IGamingPlatformLoggerInterface _internalImplementation;

        private GamingPlatformLogger()
        {
            _internalImplementation = CreateInternalImplementation();
        }

        public static void Log(string text)
        {
            Instance.InternalLog(text);
        }

        public static void LogError(string text)
        {
            Instance.InternalLogError(text);
        }

        private IGamingPlatformLoggerInterface CreateInternalImplementation()
        {
            return new NullGamingPlatformLogger();
        }

        private void InternalLog(string text)
        {
            // For text "x" this yields "\n <GAMING PLATFORM> INFO: x\n", and the inner logger
            // receives the same prefixed string.
            string completeMessage = "\n <GAMING PLATFORM> INFO: " + text + "\n";
            Debug.Log(completeMessage);
            _internalImplementation.Log(completeMessage);
        }

        private void InternalLogError(string text)
        {
            string errorMessage = "\n <GAMING PLATFORM> ERROR: " + text + "\n";
            Debug.LogError(errorMessage);
            _internalImplementation.LogError(errorMessage);
        }
    }
}
