namespace LORRAVIA.RTree
{
    /// <summary>
    /// An axis-aligned box given by its lowest and highest corner (one value per dimension).
    /// </summary>
    public class Rectangle
    {
        internal readonly double[] min;
        internal readonly double[] max;

        public Rectangle(double[] min, double[] max)
        {
            this.min = (double[])min.Clone();
            this.max = (double[])max.Clone();
        }
    }
}
