namespace LORRAVIA
{
    /// <summary>
    /// How many decimals a displayed value shows (DisplayPropertyAttribute.displayDigits).
    /// </summary>
    public enum eProperty_DisplayDigits
    {
        NoDecimals,
        TripleFixedPoint
    }
}
