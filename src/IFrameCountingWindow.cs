/// <summary>
/// A window that remembers the frames it was opened and closed on.
/// </summary>
public interface IFrameCountingWindow
{
    int OpeningFrameNumber { get; }

    int ClosingFrameNumber { get; }
}
