/*
 * Pairs a save's raw bytes with the description that identifies it.
 */
namespace TelteVel.Interface
{
    public class GameSave
    {
        public byte[] Data;
        public GameSaveDescription SaveDescription;
    }
}
