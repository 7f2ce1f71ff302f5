namespace LORRAVIA
{
    /// <summary>
    /// Allows an instance to issue an event which is fired just before the collection 
    /// </summary>
    public interface IFinalizableCollection
    {
        /// <summary>
        /// Occurs when the collection is finalized. When this event has fired the collection cannot be changed.
        /// </summary>
        event NotifyCollectionFinalized CollectionFinalized;
    }
}
