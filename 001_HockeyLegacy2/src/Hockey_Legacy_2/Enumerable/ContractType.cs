namespace Hockey_Legacy_2.Enumerable
{
    /// <summary>
    /// A player's contract status, including restricted (RFA) and unrestricted (UFA) free agency.
    /// Unsigned covers players who are neither restricted nor unrestricted free agents. Release logic
    /// tests only for UFA.
    /// </summary>
    public enum ContractType
    {
        Unsigned, RFA, UFA
    };
}
