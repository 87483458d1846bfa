namespace Hockey_Legacy_2.Enumerable
{
    /// <summary>
    /// Player archetypes for forwards and defensemen. HYB matches both SNP and TWF, Null means
    /// none, and PWF is kept only while older references remain.
    /// </summary>
    public enum PlayerType
    {
        /// <summary>
        /// TWF = Two Way Forward
        /// </summary>
        TWF,

        /// <summary>
        /// SNP = Sniper / Power Forward (replacing PWF to support TWD as separate enum)
        /// </summary>
        SNP,

        /// <summary>
        /// PLM = Playmaker
        /// </summary>
        PLM,

        /// <summary>
        /// ENF = Enforcer
        /// </summary>
        ENF,

        /// <summary>
        /// TWD = Two Way Defenseman
        /// </summary>
        TWD,

        /// <summary>
        /// OFD = Offensive Defenseman
        /// </summary>
        OFD,

        /// <summary>
        /// DFD = Defensive Defenseman
        /// </summary>
        DFD,

        /// <summary>
        /// depracated. To be removed once no longer references in the code
        /// </summary>
        PWF,

        Null,

        /// <summary>
        /// use to check for SNP and TWF
        /// </summary>
        HYB
    }
}
