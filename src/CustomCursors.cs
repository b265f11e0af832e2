/// <summary>
/// Named groups of cursor values that code compares the current cursor against.
/// </summary>
public static class CustomCursors
{
    public static class Types
    {
        /// <summary>
        /// The plain crosshair: no context icon is shown.
        /// </summary>
        public const CustomCursor Normal = CustomCursor.None;
    }
}
