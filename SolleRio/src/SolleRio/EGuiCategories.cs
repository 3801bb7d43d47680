namespace SolleRio
{
    /// <summary>
    /// The spot list's categories when approved and public spots come first.
    /// </summary>
    internal enum EGuiCategories
    {
        Preferred,
        Public,
        Other
    }
}
