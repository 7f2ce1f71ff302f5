/*
 * Computes and keeps Sigma3Max, the upper bound used for sigma3, from a chosen application and the
 * material's strength model. Setting the application, unit weight, tunnel depth or slope height
 * stores the value and then recomputes Sigma3Max through UpdateSigmaCalc, which dispatches on the
 * application. General uses a quarter of the intact compressive strength, Tunnels and Slopes use
 * power laws of a strength c0 over unit weight times depth, and Custom keeps the entered value.
 * The constructor seeds unit-dependent defaults, and fromXML, toXML, PropertyCopyTo and Clone
 * carry the same six fields.
 */
using System;

using LORRAVIA;

namespace CalraNix
{
	public class FailureRange : DorraRa.PropertyBase
	{
		/// <summary>
		/// Fixed at construction. Every recomputation reads the strength model from it, and Clone
		/// passes the same reference to the new instance.
		/// </summary>
		private MaterialModel materialModel { get; }

		private RangeApplication _selectedApplication;
		public RangeApplication SelectedApplication
		{
			get { return _selectedApplication; }
			set
			{
				// The value is stored before UpdateSigmaCalc runs, so the recomputation sees it.
				// Both steps happen within one SuppressionHelper scope, which is disposed when the
				// block ends.
				using (var dummy = new DorraRa.SuppressionHelper(this))
				{
					SetHelper(ref _selectedApplication, value, "SelectedApplication");
					UpdateSigmaCalc();
				}
			}
		}


		/// <summary>
		/// Only stored, saved and copied; changing it triggers no recomputation.
		/// </summary>
		private int _numPoints = 200;

		public int NumPoints
		{
			get { return _numPoints; }
			set
			{
				SetHelper(ref _numPoints, value, "NumPoints");
			}
		}

		private double _sigma3Max = 7500;

		[LORRAVIA.DisplayPropertyAttribute("Sigma3Max", 3, "Sigma3Max")]
		public double Sigma3Max
		{
			get { return _sigma3Max; }
			set
			{
				// A direct assignment leaves SelectedApplication unchanged. Under any application
				// other than Custom, the next change to unit weight, depth, height or application
				// replaces this value.
				SetHelper(ref _sigma3Max, value, "Sigma3Max");
			}
		}

		private double _unitWeight = 26;

		[LORRAVIA.DisplayPropertyAttribute("Unit Weight", 2, "UnitWeight")]
		public double UnitWeight
		{
			get { return _unitWeight; }
			set
			{
				using (var dummy = new DorraRa.SuppressionHelper(this))
				{
					SetHelper(ref _unitWeight, value, "UnitWeight");
					UpdateSigmaCalc();
				}
			}
		}

		private double _tunnelDepth = 50;

		[LORRAVIA.DisplayPropertyAttribute("Tunnel Depth", 4, "TunnelDepth")]
		public double TunnelDepth
		{
			get { return _tunnelDepth; }
			set
			{
				// Only the Tunnels calculation reads this depth, but a recompute runs whatever the
				// application is.
				using (var dummy = new DorraRa.SuppressionHelper(this))
				{
					SetHelper(ref _tunnelDepth, value, "TunnelDepth");
					UpdateSigmaCalc();
				}
			}
		}

		private double _slopeHeight = 50;

		[LORRAVIA.DisplayPropertyAttribute("Slope Height", 4, "SlopeHeight")]
		public double SlopeHeight
		{
			get { return _slopeHeight; }
			set
			{
				// Only the Slopes calculation reads this height, but a recompute runs whatever the
				// application is.
				using (var dummy = new DorraRa.SuppressionHelper(this))
				{
					SetHelper(ref _slopeHeight, value, "SlopeHeight");
					UpdateSigmaCalc();
				}
			}
		}

		/// <summary>
		/// Unit-based defaults and the Custom application apply only to non-Hoek-Brown materials.
		/// Generalized Hoek-Brown keeps General, 7500, 26 and 50. Metric MPa changes only Sigma3Max.
		/// </summary>
		public FailureRange(MaterialModel _material)
		{
			materialModel = _material;
			// Other materials start in Custom, so Sigma3Max holds the unit-based number below
			// until another application is chosen. Nothing is recomputed here, and these direct
			// field writes bypass SetHelper.
			if (_material.MaterialStrengthType != MaterialStrengthType.GeneralizedHoekBrown)
			{
				_selectedApplication = RangeApplication.Custom;
				switch (_material.PropertyUnits.Unit_System)
				{
					case DorraRa.Units.UnitSystem.RFC_IMPERIAL_KSF:
						{
							_sigma3Max = 10;
							_slopeHeight = 50;
							_tunnelDepth = 50;
							break;
						}
					case DorraRa.Units.UnitSystem.RFC_IMPERIAL_TONS:
						{
							_sigma3Max = 10;
							_slopeHeight = 150;
							_tunnelDepth = 150;
							break;
						}
					case DorraRa.Units.UnitSystem.RFC_METRIC_MPA:
						{
							_sigma3Max = 100;
							break;
						}
					case DorraRa.Units.UnitSystem.RFC_METRIC_KPA:
						{
							_sigma3Max = 200;
							_slopeHeight = 150;
							_tunnelDepth = 150;
							break;
						}
					case DorraRa.Units.UnitSystem.RFC_METRIC_TONNES:
						{
							_sigma3Max = 2000;
							_slopeHeight = 150;
							_tunnelDepth = 150;
							break;
						}
					// Any unit system not listed keeps a depth and height of 50 and only sets
					// Sigma3Max to 20.
					default:
						{
							_sigma3Max = 20;
							break;
						}
				}
			}
		}

		public void UpdateSigmaCalc()
		{
			// Goes through the Sigma3Max setter, so the result passes through SetHelper. Under
			// Custom it assigns the current value back to itself.
			Sigma3Max = GetSigmaCalc(SelectedApplication);
		}

		private double GetSigmaCalc(RangeApplication curApplication)
		{
			switch (curApplication)
			{
				// A null Strength, or any model other than Hoek-Brown, falls through to -1. For
				// Hoek-Brown, an intact compressive strength of 100 gives 25.
				case RangeApplication.General:
					if (materialModel.Strength != null)
						if (materialModel.MaterialStrengthType == MaterialStrengthType.GeneralizedHoekBrown)
						{
							return (materialModel.Strength as GeneralizedHoekBrownStrength).IntactCompressiveStrength * .25;
						}
					return -1;
				case RangeApplication.Tunnels:
					return TunnelSigmaCal();
				case RangeApplication.Slopes:
					return SlopeSigmaCal();
				case RangeApplication.Custom:
					return Sigma3Max;
				// Any application value outside these four yields 0.
				default:
					return 0;
			}
		}

		private double TunnelSigmaCal()
		{
			// With no strength model, or one that is neither Hoek-Brown nor Mohr-Coulomb, the
			// result is just unit weight times depth, for example 26 × 50 = 1300.
			double Height = _tunnelDepth;
			double UnitWeight = _unitWeight;
			double returnValue = UnitWeight * Height;
			double InitStress = UnitWeight;
			double Depth = Height;

			if (materialModel.Strength != null)
			{
				if (materialModel.MaterialStrengthType == MaterialStrengthType.GeneralizedHoekBrown)
				{
					double a = (materialModel.Strength as GeneralizedHoekBrownStrength).AParameter;
					double mb = (materialModel.Strength as GeneralizedHoekBrownStrength).MbParameter;
					double s = (materialModel.Strength as GeneralizedHoekBrownStrength).SParameter;
					double ucs = (materialModel.Strength as GeneralizedHoekBrownStrength).IntactCompressiveStrength;
					// c0 is a strength built from the Hoek-Brown a, mb and s parameters and scaled
					// by the intact compressive strength; it then feeds the same power law as the
					// Mohr-Coulomb branch.
					double c0 = ucs * ((mb + 4.0 * s - a * (mb - 8 * s)) * Math.Pow(mb / 4.0 + s, a - 1.0)) / (2.0 * (1.0 + a) * (2.0 + a));
					// For a positive c0, a zero unit weight or depth makes the ratio infinite and
					// the power 0, so the result is 0.
					returnValue = c0 * 0.470 * Math.Pow(c0 / (InitStress * Depth), -0.94);
				}
				else if (materialModel.MaterialStrengthType == MaterialStrengthType.MohrColoumb)
				{
					double C = (materialModel.Strength as MohrCoulombStrength).Cohesion;
					double F = (materialModel.Strength as MohrCoulombStrength).FrictionAngle;
					double T = (materialModel.Strength as MohrCoulombStrength).TensileStrength;
					// The friction angle is taken in degrees. For example, cohesion 1 and 30° give
					// c0 = 2 × 0.866 / 0.5 ≈ 3.46. With 26 × 50 = 1300 the ratio is about 0.00266,
					// which raised to -0.94 is about 263, so the result is about 0.47 × 3.46 × 263
					// ≈ 428.
					double FR = F * System.Math.PI / 180.0;
					double c0 = 2.0 * C * System.Math.Cos(FR) / (1.0 - System.Math.Sin(FR));
					returnValue = c0 * 0.470 * Math.Pow(c0 / (InitStress * Depth), -0.94);
				}
			}
			return returnValue;
		}

		private double SlopeSigmaCal()
		{
			// Same structure as TunnelSigmaCal, but with the slope height and the constants 0.72
			// and -0.91. With the same example (c0 ≈ 3.46, ratio ≈ 0.00266), the power is about
			// 220 and the result about 0.72 × 3.46 × 220 ≈ 549.
			double Height = _slopeHeight;
			double UnitWeight = _unitWeight;
			double returnValue = UnitWeight * Height;
			double InitStress = UnitWeight;
			double Depth = Height;

			if (materialModel.Strength != null)
			{
				if (materialModel.MaterialStrengthType == MaterialStrengthType.GeneralizedHoekBrown)
				{
					double a = (materialModel.Strength as GeneralizedHoekBrownStrength).AParameter;
					double mb = (materialModel.Strength as GeneralizedHoekBrownStrength).MbParameter;
					double s = (materialModel.Strength as GeneralizedHoekBrownStrength).SParameter;
					double ucs = (materialModel.Strength as GeneralizedHoekBrownStrength).IntactCompressiveStrength;
					double c0 = ucs * ((mb + 4.0 * s - a * (mb - 8 * s)) * Math.Pow(mb / 4.0 + s, a - 1.0)) / (2.0 * (1.0 + a) * (2.0 + a));
					returnValue = c0 * 0.72 * Math.Pow((c0 / (InitStress * Depth)), -0.91);
				}
				else if (materialModel.MaterialStrengthType == MaterialStrengthType.MohrColoumb)
				{
					double C = (materialModel.Strength as MohrCoulombStrength).Cohesion;
					double F = (materialModel.Strength as MohrCoulombStrength).FrictionAngle;
					double T = (materialModel.Strength as MohrCoulombStrength).TensileStrength;
					double FR = F * System.Math.PI / 180.0;
					double c0 = 2.0 * C * System.Math.Cos(FR) / (1.0 - System.Math.Sin(FR));
					returnValue = c0 * 0.72 * Math.Pow((c0 / (InitStress * Depth)), -0.91);
				}
			}
			return returnValue;
		}

		public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
		{

			// Each read passes the field's current value as the second argument, and every input
			// is loaded before SelectedApplication.
			_numPoints = xElement.Item("_numPoints", _numPoints);
			_sigma3Max = xElement.Item("_sigma3Max", _sigma3Max);
			_slopeHeight = xElement.Item("_slopeHeight", _slopeHeight);
			_unitWeight = xElement.Item("_unitWeight", _unitWeight);
			_tunnelDepth = xElement.Item("_tunnelDepth", _tunnelDepth);
			// Assigned through the property, so its setter recomputes Sigma3Max from the loaded
			// inputs. For any application other than Custom, the _sigma3Max just read is replaced
			// by that result.
			SelectedApplication = xElement.Item("SelectedApplication", _selectedApplication);
		}

		public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
		{
			// The keys are the same strings that fromXML reads, so a rename must be made in both
			// methods.
			xElement.Item("_numPoints", _numPoints);
			xElement.Item("_sigma3Max", _sigma3Max);
			xElement.Item("_slopeHeight", _slopeHeight);
			xElement.Item("_unitWeight", _unitWeight);
			xElement.Item("_tunnelDepth", _tunnelDepth);
			xElement.Item("SelectedApplication", _selectedApplication);
			return xElement;
		}
		/// <summary>
		/// Writes fields directly, so the destination gets no SetHelper calls and no recompute;
		/// materialModel and MCTableDirty are not copied.
		/// </summary>
		protected override void PropertyCopyTo(object destination)
		{
			(destination as FailureRange)._numPoints = _numPoints;
			(destination as FailureRange)._sigma3Max = _sigma3Max;
			(destination as FailureRange)._tunnelDepth = TunnelDepth;
			(destination as FailureRange)._slopeHeight = SlopeHeight;
			(destination as FailureRange)._unitWeight = UnitWeight;
			(destination as FailureRange)._selectedApplication = _selectedApplication;
		}

		public override object Clone()
		{
			// The constructor first applies the defaults for the shared material, then CopyTo
			// brings this instance's values across.
			var clone = new FailureRange(materialModel);
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Starts true, so the warning reports Visible until something sets the flag to false.
		/// </summary>
		private bool _MCTableDirty = true;
		
		public bool MCTableDirty {
			get { return _MCTableDirty; }
			set { _MCTableDirty = value; }
		}

		/// <summary>
		/// Returns the string "Visible" while MCTableDirty is true and "Collapsed" once it is
		/// false.
		/// </summary>
		public string MCTableWarningVisibile {
			get {
				if(!MCTableDirty)
					return "Collapsed"; 
				else 
					return "Visible"; 
			}
		}

	}
}
