/*
 * Computes three exponential parameters from mi, a GSI value and a factor d, and lists three named
 * methods for rock mass modulus, each with a display description.
 */
using System;
using System.ComponentModel;

namespace BelnoRel.GSI
{
	public static class GSIOperations
	{
		public static double computeMB(double mi, double gsi, double d)
		{
			return mi * Math.Exp((gsi - 100.0) / (28.0 - 14.0 * d));
		}

        public static double computeS(double mi, double gsi, double d)
		{
			return Math.Exp((gsi - 100.0) / (9.0 - 3.0 * d));
		}

        public static double computeA(double mi, double gsi, double d)
		{
			// With gsi 100 both exponentials equal e^(-20/3), so the result is exactly 0.5.
			return 0.5 + 1.0 / 6.0 * (Math.Exp(-gsi / 15.0) - Math.Exp(-20.0 / 3.0));
		}
	}

	/// <summary>
	/// Methods to Calculate Rock Mass Elastic Modulus from GSI
	/// </summary>
	public enum RockMassElasticModulusMethod
	{
		[Description("Generalized Hoek Diederichs")]
		GENERALIZED_HOEK_DIEDERICHS,

		[Description("Simplified Hoek Diederichs")]
		SIMPLIFIED_HOEK_DIEDERICHS,

		[Description("Hoek, Carranza-Torres, Corkum")]
		HOEK_CARRANZA_TORRES_CORKUM
	}
}
