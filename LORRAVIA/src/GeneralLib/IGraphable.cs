namespace GeneralLib
{
    /// <summary>
    /// Describes the boolean combination function with which to combine a collection of boolean values.
    /// </summary>
    public enum BooleanCombininatorType
    {
        /// <summary>
        /// Combinination is true IFF all items are true.
        /// </summary>
        [System.ComponentModel.Description("All")]
        All = 1,
        /// <summary>
        /// Combinination is true IFF any one item is true.
        /// </summary>
        [System.ComponentModel.Description("Any")]
        Any = 2                                       
    }

    public interface INearEqualityComparer<in T>
    {
        public abstract bool NearlyEquals(T x, T y);
    }
}
