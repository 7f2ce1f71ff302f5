namespace Ebay_last_minute
{
    /// <summary>
    /// An item the program watches and bids on.
    /// </summary>
    public interface IBidderItem
    {
    }
}
