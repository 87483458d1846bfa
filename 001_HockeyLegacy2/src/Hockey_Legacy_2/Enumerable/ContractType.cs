namespace Hockey_Legacy_2.Enumerable
{
    /// <summary>
    /// A player's contract status, including restricted (RFA) and unrestricted (UFA) free agency.
    /// </summary>
    public enum ContractType
    {
        Unsigned, RFA, UFA
    };
}
