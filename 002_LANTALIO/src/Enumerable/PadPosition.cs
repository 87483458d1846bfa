namespace LANTALIO.Enumerable
{
    /// <summary>
    /// Directions passed to IGameControllerArray.Pad, as HLMPage reads them.
    /// </summary>
    public enum PadPosition
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3
    }
}
