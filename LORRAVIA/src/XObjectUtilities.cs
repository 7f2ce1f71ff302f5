namespace LORRAVIA
{
    /// <summary>
    /// Imported with "using static" by the Plaxis strength models of CalraNix, which call none of
    /// its members, so it holds none.
    /// </summary>
    public static class XObjectUtilities
    {
    }
}
