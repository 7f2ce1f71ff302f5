namespace LORRAVIA
{
    /// <summary>
    /// This only exists for simulations which have access to a complete stress state.
    /// </summary>
    public abstract class Stress
    {
        /// <summary>
        /// 3D versions return 6 numbers, 2D get 3 and 1D gets 1.
        /// [Voigt notation](https://en.wikipedia.org/wiki/Voigt_notation) is used to reduce the number of returned components.
        /// </summary>
        public abstract double[] GetStressVoigt(int numComponents = 3);

        /// <summary>
        /// The array is expected in the same Voigt ordering that GetStressVoigt returns.
        /// </summary>
        public abstract void SetStress(double[] voigtStress);
    }
}
