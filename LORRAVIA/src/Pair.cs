namespace LORRAVIA
{
    /// <summary>
    /// Class for simple pairs of items without defined getter and setter names
    /// </summary>
    public class Pair<T1, T2>
    {
        /// <summary>
        /// Blank construction requires item properties to be set
        /// </summary>
        public Pair()
        {
        }

        /// <summary>
        /// Full constructor for simple data with already known values
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public Pair(T1 t1, T2 t2)
        {
            // Both items are public settable properties, so a pair can be changed after it is
            // made.
            this.Item1 = t1;
            this.Item2 = t2;
        }

        /// <summary>
        /// First item in the pair
        /// </summary>
        public T1 Item1 { get; set; }
        /// <summary>
        /// Second item in the pair
        /// </summary>
        public T2 Item2 { get; set; }
    }
}
