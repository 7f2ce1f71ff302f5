/*
 * Declares the shared constants and enumerations for the test setup: test kinds, drainage, loading
 * direction and place, strain kind, a stress-or-strain choice for each of the six tensor
 * components, and the result quantities. Most members carry a LORRAVIA attribute with two strings,
 * a display text and a file label. GetDescription is an extension method that turns any enum value
 * into a string through reflection, falling back to the member name.
 */
using System;
using System.Linq;


namespace CalraNix
{
	public static class Definitions
	{
		/// <summary>
		/// Equals the number of TestTypes members after None, UniaxialTest through GeneralTest,
		/// which take the values 1 to 6.
		/// </summary>
		public const int NUM_TESTS = 6;

		/// <summary>
		/// Stored in a byte, with Drained as 0 and Undrained as 1.
		/// </summary>
		public enum SeepageConditions : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Drained", "Drained")]
			Drained = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Undrained", "Undrained")]
			Undrained
		}

		public enum TestTypes : byte
		{
			/// <summary>
			/// None is 0, so a field left at its default value reads as no test chosen; the tests
			/// follow as 1 to 6 in declared order.
			/// </summary>
			None = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Uniaxial Test", "UniaxialTest")]
			UniaxialTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Triaxial Test", "TriaxialTest")]
			TriaxialTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Biaxial Test", "BiaxialTest")]
			BiaxialTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Simple Shear Test", "SimpleShearTest")]
			SimpleShearTest,
			/// <summary>
			/// Browsable(false) hides the oedometer test from any consumer that honors that
			/// attribute; the value itself is still a valid member.
			/// </summary>
			[System.ComponentModel.Browsable(false)]
			[LORRAVIA.DescriptionWithFileLabelAttribute("Oedometer Test", "OedometerTest")]
			OedometerTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("General Test", "GeneralTest")]
			GeneralTest
		};

		/// <summary>
		/// Has the same names and order as TestTypes, so each member has the same number, None 0
		/// through GeneralTest 6. It differs in three ways: it is backed by int, uniaxial, biaxial
		/// and oedometer are marked Browsable(false), and SimpleShearTest shows as Direct Shear
		/// Test while keeping the SimpleShearTest file label.
		/// </summary>
		public enum TestTypesFailureStateSet
		{
			None = 0x0,
			[System.ComponentModel.Browsable(false)]
			[LORRAVIA.DescriptionWithFileLabelAttribute("Uniaxial Test", "UniaxialTest")]
			UniaxialTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Triaxial Test", "TriaxialTest")]
			TriaxialTest,
			[System.ComponentModel.Browsable(false)]
			[LORRAVIA.DescriptionWithFileLabelAttribute("Biaxial Test", "BiaxialTest")]
			BiaxialTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Direct Shear Test", "SimpleShearTest")]
			SimpleShearTest,
			[System.ComponentModel.Browsable(false)]
			[LORRAVIA.DescriptionWithFileLabelAttribute("Oedometer Test", "OedometerTest")]
			OedometerTest,
			[LORRAVIA.DescriptionWithFileLabelAttribute("General Test", "GeneralTest")]
			GeneralTest
		};


		public enum LoadingDirections : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Compression", "Compression")]
			Compression = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Extension", "Extension")]
			Extension,
		}

		public enum LoadingPlaces : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("None", "None")]
			None = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Axial", "Axial")]
			Axial,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Lateral", "Lateral")]
			Lateral,
		}

		public enum StrainTypes : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("None", "None")]
			None = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Volumatric", "Volumatric")]
			Volumatric,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Lateral", "Lateral")]
			Lateral,
		}

		/// <summary>
		/// Each Increment enum chooses, for one component, whether the increment is given as stress
		/// (0) or as strain (1). XX, YY and ZZ pair Sigma with Epsilon, and the shear components
		/// pair Tau with Gamma.
		/// </summary>
		public enum IncrementXX : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma XX", "SigmaXX")]
			SigmaXX = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Epsilon XX", "EpsilonXX")]
			EpsilonXX
		}

		public enum IncrementYY : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma YY", "SigmaYY")]
			SigmaYY = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Epsilon YY", "EpsilonYY")]
			EpsilonYY
		}

		public enum IncrementZZ : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma ZZ", "SigmaZZ")]
			SigmaZZ = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Epsilon ZZ", "EpsilonZZ")]
			EpsilonZZ
		}

		public enum IncrementXY : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Tau XY", "TauXY")]
			TauXY = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Gamma XY", "GammaXY")]
			GammaXY
		}

		public enum IncrementYZ : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Tau YZ", "TauYZ")]
			TauYZ = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Gamma XY", "GammaYZ")]
			GammaYZ
		}

		public enum IncrementZX : byte
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("Tau ZX", "TauZX")]
			TauZX = 0x0,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Gamma ZX", "GammaZX")]
			GammaZX
		}

		/// <summary>
		/// Values are numbered from 0 in declared order with no explicit numbers, so inserting or
		/// reordering a member renumbers every later one. The two attribute strings differ for only
		/// a few members; for example, EpsilonZZ shows Axial Strain but keeps EpsilonZZ as its file
		/// label.
		/// </summary>
		public enum eCalraNix_Result_Types
		{
			[LORRAVIA.DescriptionWithFileLabelAttribute("EpsilonXX", "EpsilonXX")]
			EpsilonXX,
			[LORRAVIA.DescriptionWithFileLabelAttribute("EpsilonYY", "EpsilonYY")]
			EpsilonYY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Axial Strain", "EpsilonZZ")]
			EpsilonZZ,
			[LORRAVIA.DescriptionWithFileLabelAttribute("EpsilonXY", "EpsilonXY")]
			EpsilonXY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("EpsilonXZ", "EpsilonXZ")]
			EpsilonXZ,
			[LORRAVIA.DescriptionWithFileLabelAttribute("EpsilonZY", "EpsilonZY")]
			EpsilonZY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaXX", "SigmaXX")]
			SigmaXX,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaYY", "SigmaYY")]
			SigmaYY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Axial Stress", "SigmaZZ")]
			SigmaZZ,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaXY", "SigmaXY")]
			SigmaXY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaXZ", "SigmaXZ")]
			SigmaXZ,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaZY", "SigmaZY")]
			SigmaZY,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Volumetric Strain", "EpsilonV")]
			EpsilonV,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Deviatoric Strain", "EpsilonQ")]
			EpsilonQ,
			[LORRAVIA.DescriptionWithFileLabelAttribute("p", "P")]
			P,
			[LORRAVIA.DescriptionWithFileLabelAttribute("q", "Q")]
			Q,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma1", "Sigma1")]
			Sigma1,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma2", "Sigma2")]
			Sigma2,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma3", "Sigma3")]
			Sigma3,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Pore Water Pressure", "PoreWaterPressure")]
			PoreWaterPressure,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaXX_Total", "SigmaXX_Total")]
			SigmaXX_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaYY_Total", "SigmaYY_Total")]
			SigmaYY_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("SigmaZZ_Total", "SigmaZZ_Total")]
			SigmaZZ_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("P_Total", "P_Total")]
			P_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma1 Total", "Sigma1_Total")]
			Sigma1_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma2 Total", "Sigma2_Total")]
			Sigma2_Total,
			[LORRAVIA.DescriptionWithFileLabelAttribute("Sigma3 Total", "Sigma3_Total")]
			Sigma3_Total
		}

		/// <summary>
		/// Gets the description from enumeration.
		/// </summary>
		/// <typeparam name="T">Generic Type parameter.</typeparam>
		/// <param name="enumerationValue">The enumeration value.</param>
		/// <returns>A string representation of the friendly name</returns>
		public static string GetDescription<T>(this T enumerationValue)
				where T : struct
		{
			// GetType on the boxed struct gives its runtime type. The struct constraint still
			// admits non-enum structs such as int, which is why the check below is needed.
			Type type = enumerationValue.GetType();

			if (!type.IsEnum)
			{
				throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
			}

			//Tries to find a DescriptionAttribute for a potential friendly name
			//for the enum
			System.Reflection.MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());

			// For a defined value, ToString gives the member name, so GetMember finds that field.
			// An undefined value such as (TestTypes)9 formats as "9", no member matches, and the
			// method falls back to returning "9".
			if (memberInfo != null && memberInfo.Length > 0)
			{
				// Looks only for System.ComponentModel.DescriptionAttribute or a type derived from
				// it; the first match found supplies the text.
				object[] attributes = memberInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

				if (attributes != null && attributes.Length > 0)
				{
					//Pull out the description value
					return ((System.ComponentModel.DescriptionAttribute)attributes[0]).Description;
				}
			}

			//If we have no description attribute, just return the ToString of the enum
			return enumerationValue.ToString();
		}

	}
}
