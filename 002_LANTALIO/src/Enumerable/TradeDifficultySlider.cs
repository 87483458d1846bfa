namespace LANTALIO.Enumerable
{
    /// <summary>
    /// Positions of the trade difficulty slider, left to right.
    /// </summary>
    public enum TradeDifficultySlider
    {
        Easy,
        Normal,
        Hard
    }
}
