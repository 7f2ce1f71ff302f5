/*
 * Holds the parameters of a soil strength model as seventeen private fields, each exposed through
 * a property whose setter calls SetHelper with the property's own name. The constructor fills
 * every field through restoreDefaults, converting the pressure-valued ones into the supplied unit
 * system. toXML and fromXML write and read the same seventeen keys after the base class's part,
 * and PropertyCopyTo copies the fields for Clone. buildTree lists the parameters for display and
 * uses two of them to decide which nodes appear. GetPlasticProperties returns a single zero, not
 * the parameter values.
 */
using LORRAVIA;
using DorraRa;
using System;
using System.Collections.Generic;
namespace CalraNix {
	public class BarcelonaBasicStrength : MaterialStrength {
		private double _slopeCritStateLines;
		private Boolean _includeLodesAngle;
		private double _lambda;
		private double _kappa;
		private double _specificVolAtUnitPressure;
		/// <summary>
		/// Selects which consolidation input is shown: buildTree adds OverConsolidationratio when
		/// this is OVERCONSOLIDATION_RATIO_OCR and PreConsolidationPressure for any other value.
		/// Both fields are still stored, copied and serialized either way.
		/// </summary>
		private CamClayStrength.InitialStateOfConsolidationType _initialStateOfConsolidation;
		private double _overConsolidationRatio;
		/// <summary>
		/// Holds a pressure, as do _minBulkModulus, _refMeanStress and _atmosphericPressure.
		/// restoreDefaults converts its default into the constructor's units, but a value set later
		/// through the property is stored as given, with no conversion.
		/// </summary>
		private double _preConsolidationPressure;
		/// <summary>
		/// When true, buildTree leaves out AlfaFactor. _alfaFactor keeps its value either way and
		/// is still saved and copied.
		/// </summary>
		private Boolean _autoCalcAlfaFactor;
		private double _alfaFactor;
		private double _minBulkModulus;
		private double _kTensionSuction;
		private double _kappaSuction;
		private double _rParameter;
		private double _betaParameter;
		private double _refMeanStress;
		private double _atmosphericPressure;

		/// <summary>
		/// Every field is assigned before the constructor returns, so a new instance, including the
		/// one Clone builds, never starts with zeroed parameters.
		/// </summary>
		public BarcelonaBasicStrength(Units units) : base(units) {
			restoreDefaults(units);
		}


		/// <summary>
		/// Assigns the backing fields directly, so SetHelper runs for none of them. The destination
		/// must be a BarcelonaBasicStrength, because for any other type the as cast yields null and
		/// the first assignment throws NullReferenceException.
		/// </summary>
		protected override void PropertyCopyTo(object destination) {
			(destination as BarcelonaBasicStrength)._slopeCritStateLines = _slopeCritStateLines;
			(destination as BarcelonaBasicStrength)._includeLodesAngle = _includeLodesAngle;
			(destination as BarcelonaBasicStrength)._lambda = _lambda;
			(destination as BarcelonaBasicStrength)._kappa = _kappa;
			(destination as BarcelonaBasicStrength)._specificVolAtUnitPressure = _specificVolAtUnitPressure;
			(destination as BarcelonaBasicStrength)._initialStateOfConsolidation = _initialStateOfConsolidation;
			(destination as BarcelonaBasicStrength)._overConsolidationRatio = _overConsolidationRatio;
			(destination as BarcelonaBasicStrength)._preConsolidationPressure = _preConsolidationPressure;
			(destination as BarcelonaBasicStrength)._autoCalcAlfaFactor = _autoCalcAlfaFactor;
			(destination as BarcelonaBasicStrength)._alfaFactor = _alfaFactor;
			(destination as BarcelonaBasicStrength)._minBulkModulus = _minBulkModulus;
			(destination as BarcelonaBasicStrength)._kTensionSuction = _kTensionSuction;
			(destination as BarcelonaBasicStrength)._kappaSuction = _kappaSuction;
			(destination as BarcelonaBasicStrength)._rParameter = _rParameter;
			(destination as BarcelonaBasicStrength)._betaParameter = _betaParameter;
			(destination as BarcelonaBasicStrength)._refMeanStress = _refMeanStress;
			(destination as BarcelonaBasicStrength)._atmosphericPressure = _atmosphericPressure;
		}

		/// <summary>
		/// The new instance is built in this instance's PropertyUnits and already holds the
		/// restoreDefaults values before it is passed to base.CopyTo.
		/// </summary>
		public override object Clone() {
			BarcelonaBasicStrength rVal = new BarcelonaBasicStrength(PropertyUnits);
			base.CopyTo(rVal);
			return rVal;
		}


		/// <summary>
		/// Returns a one-element array holding 0.0, and none of this class's parameters are placed
		/// in it. The float literal 0.0f widens to exactly 0.0.
		/// </summary>
		public override double[] GetPlasticProperties() {
			double[] tempVal = new double[1];
			tempVal[0] = 0.0f;
			return tempVal;
		}


		/// <summary>
		/// Public, so it can also reset an existing instance, and every value goes through its
		/// property setter. Pressures are given in kilopascals or pascals and converted into units,
		/// while the other values are set as they are. For example, PreConsolidationPressure
		/// becomes 0.2 kPa expressed in whatever pressure unit units uses.
		/// </summary>
		public void restoreDefaults(Units units)
		{
			SlopeCritStateLines = 1.2;
			IncludeLodesAngle = false;
			Lambda = 0.066;
			Kappa = 0.0077;
			SpecificVolAtUnitPressure = 1.788;
			// With OCR selected here and AutoCalcAlfaFactor true below, a default tree shows
			// OverConsolidationratio but neither PreConsolidationPressure nor AlfaFactor, which
			// gives 15 of the 17 parameters.
			InitialStateOfConsolidation = CamClayStrength.InitialStateOfConsolidationType.OVERCONSOLIDATION_RATIO_OCR;
			OverConsolidationratio = 1.0;
			// Set even though the OCR default hides it, so switching InitialStateOfConsolidation
			// later shows a defined value.
			PreConsolidationPressure = units.convert_pressure(0.2, ePressureUnits.eKiloPascal);
			AutoCalcAlfaFactor = true;
			AlfaFactor = 1.0;
			MinBulkModulus = units.convert_pressure(0.01, ePressureUnits.eKiloPascal);
			KTensionSuction = 0.6;
			KappaSuction = 0.0012;
			RParameter = 0.911;
			BetaParameter = 0.00575;
			// Given in pascals, unlike the other pressures here, which are given in kilopascals.
			RefMeanStress = units.convert_pressure(6.54e-06, ePressureUnits.ePascals);
			AtmosphericPressure = units.convert_pressure(0.1, ePressureUnits.eKiloPascal);
		}

		/// <summary>
		/// Writes the base class's part first, then one item per field under a fixed key. fromXML
		/// reads the same keys, so a key renamed on one side only would stop that value from
		/// round-tripping.
		/// </summary>
		public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
		{
			base.toXML(xElement, xDoc);
			xElement.Item("SlopeCritStateLines", _slopeCritStateLines);
			xElement.Item("IncludeLodesAngle", _includeLodesAngle);
			xElement.Item("Lambda", _lambda);
			xElement.Item("Kappa", _kappa);
			xElement.Item("SpecificVolAtUnitPressure", _specificVolAtUnitPressure);
			xElement.Item("InitialStateOfConsolidation", _initialStateOfConsolidation);
			// The key keeps the lowercase r of the property name OverConsolidationratio, and
			// fromXML uses the identical spelling.
			xElement.Item("OverConsolidationratio", _overConsolidationRatio);
			xElement.Item("PreConsolidationPressure", _preConsolidationPressure);
			xElement.Item("AutoCalcAlfaFactor", _autoCalcAlfaFactor);
			xElement.Item("AlfaFactor", _alfaFactor);
			xElement.Item("MinBulkModulus", _minBulkModulus);
			xElement.Item("KTensionSuction", _kTensionSuction);
			xElement.Item("KappaSuction", _kappaSuction);
			xElement.Item("RParameter", _rParameter);
			xElement.Item("BetaParameter", _betaParameter);
			xElement.Item("RefMeanStress", _refMeanStress);
			xElement.Item("AtmosphericPressure", _atmosphericPressure);
			return xElement;
		}
		/// <summary>
		/// Mirrors toXML: the base part comes first, then each field is read from the key it was
		/// written under. Each read also passes the field's current value, which after construction
		/// is the restoreDefaults value.
		/// </summary>
		public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc) {
			base.fromXML(xElement, xDoc);
			_slopeCritStateLines = xElement.Item("SlopeCritStateLines", _slopeCritStateLines);
			_includeLodesAngle = xElement.Item("IncludeLodesAngle", _includeLodesAngle);
			_lambda = xElement.Item("Lambda", _lambda);
			_kappa = xElement.Item("Kappa", _kappa);
			_specificVolAtUnitPressure = xElement.Item("SpecificVolAtUnitPressure", _specificVolAtUnitPressure);
			_initialStateOfConsolidation = xElement.Item("InitialStateOfConsolidation", _initialStateOfConsolidation);
			_overConsolidationRatio = xElement.Item("OverConsolidationratio", _overConsolidationRatio);
			_preConsolidationPressure = xElement.Item("PreConsolidationPressure", _preConsolidationPressure);
			_autoCalcAlfaFactor = xElement.Item("AutoCalcAlfaFactor", _autoCalcAlfaFactor);
			_alfaFactor = xElement.Item("AlfaFactor", _alfaFactor);
			_minBulkModulus = xElement.Item("MinBulkModulus", _minBulkModulus);
			_kTensionSuction = xElement.Item("KTensionSuction", _kTensionSuction);
			_kappaSuction = xElement.Item("KappaSuction", _kappaSuction);
			_rParameter = xElement.Item("RParameter", _rParameter);
			_betaParameter = xElement.Item("BetaParameter", _betaParameter);
			_refMeanStress = xElement.Item("RefMeanStress", _refMeanStress);
			_atmosphericPressure = xElement.Item("AtmosphericPressure", _atmosphericPressure);
		}
		/// <summary>
		/// Each property below stores into its backing field through SetHelper under its own name.
		/// That name is also its DisplayPropertyAttribute key, its XML key and its buildTree node
		/// name.
		/// </summary>
		[DisplayPropertyAttribute("Slope of Critical State Lines", "(-inf,inf)", 0, "SlopeCritStateLines") ]
		public double SlopeCritStateLines {
			get {
				return _slopeCritStateLines;
			}
			set {
				SetHelper<double>(ref _slopeCritStateLines, value, "SlopeCritStateLines");
			}
		}
		[DisplayPropertyAttribute("Include the Effect of Lode's Angle", "[0,inf)", 18, "IncludeLodesAngle") ]
		public Boolean IncludeLodesAngle {
			get {
				return _includeLodesAngle;
			}
			set {
				SetHelper<Boolean>(ref _includeLodesAngle, value, "IncludeLodesAngle");
			}
		}
		[DisplayPropertyAttribute("Lambda", "(-inf,inf)", 0, "Lambda") ]
		public double Lambda {
			get {
				return _lambda;
			}
			set {
				SetHelper<double>(ref _lambda, value, "Lambda");
			}
		}
		[DisplayPropertyAttribute("Kappa", "(-inf,inf)", 0, "Kappa") ]
		public double Kappa {
			get {
				return _kappa;
			}
			set {
				SetHelper<double>(ref _kappa, value, "Kappa");
			}
		}
		[DisplayPropertyAttribute("Specific Volume at Unit Pressure", "(-inf,inf)", 0, "SpecificVolAtUnitPressure") ]
		public double SpecificVolAtUnitPressure {
			get {
				return _specificVolAtUnitPressure;
			}
			set {
				SetHelper<double>(ref _specificVolAtUnitPressure, value, "SpecificVolAtUnitPressure");
			}
		}
		/// <summary>
		/// ResettingPropertyAttribute appears only here and on AutoCalcAlfaFactor, the two
		/// properties whose values change which nodes buildTree adds.
		/// </summary>
		[DisplayPropertyAttribute("Initial State of Consolidation", "InitialStateOfConsolidation") ]
		[ComboPropertyAttribute(typeof(CamClayStrength.InitialStateOfConsolidationType))]
		[ResettingPropertyAttribute]
		public CamClayStrength.InitialStateOfConsolidationType InitialStateOfConsolidation {
			get {
				return _initialStateOfConsolidation;
			}
			set {
				SetHelper<CamClayStrength.InitialStateOfConsolidationType>(ref _initialStateOfConsolidation, value, "InitialStateOfConsolidation");
			}
		}
		[DisplayPropertyAttribute("Over Consolidation Ratio", "(-inf,inf)", 0, "OverConsolidationratio") ]
		public double OverConsolidationratio {
			get {
				return _overConsolidationRatio;
			}
			set {
				SetHelper<double>(ref _overConsolidationRatio, value, "OverConsolidationratio");
			}
		}
		[DisplayPropertyAttribute("Preconsolidation Pressure", "(-inf,inf)", 3, "PreConsolidationPressure") ]
		public double PreConsolidationPressure {
			get {
				return _preConsolidationPressure;
			}
			set {
				SetHelper<double>(ref _preConsolidationPressure, value, "PreConsolidationPressure");
			}
		}
		/// <summary>
		/// Marked resetting, like InitialStateOfConsolidation. Its value decides whether buildTree
		/// adds the AlfaFactor node.
		/// </summary>
		[DisplayPropertyAttribute("Automatically Calculate Alfa Factor", "[0,inf)", 0, "AutoCalcAlfaFactor") ]
		[ResettingPropertyAttribute]
		public Boolean AutoCalcAlfaFactor {
			get {
				return _autoCalcAlfaFactor;
			}
			set {
				SetHelper<Boolean>(ref _autoCalcAlfaFactor, value, "AutoCalcAlfaFactor");
			}
		}
		[DisplayPropertyAttribute("Alfa Factor", "(-inf,inf)", 0, "AlfaFactor") ]
		public double AlfaFactor {
			get {
				return _alfaFactor;
			}
			set {
				SetHelper<double>(ref _alfaFactor, value, "AlfaFactor");
			}
		}
		[DisplayPropertyAttribute("Minimum Bulk Modulus", "(-inf,inf)", 3, "MinBulkModulus") ]
		public double MinBulkModulus {
			get {
				return _minBulkModulus;
			}
			set {
				SetHelper<double>(ref _minBulkModulus, value, "MinBulkModulus");
			}
		}
		[DisplayPropertyAttribute("K Tension Suction", "(-inf,inf)", 0, "KTensionSuction") ]
		public double KTensionSuction {
			get {
				return _kTensionSuction;
			}
			set {
				SetHelper<double>(ref _kTensionSuction, value, "KTensionSuction");
			}
		}
		[DisplayPropertyAttribute("Kappa Suction", "(-inf,inf)", 0, "KappaSuction") ]
		public double KappaSuction {
			get {
				return _kappaSuction;
			}
			set {
				SetHelper<double>(ref _kappaSuction, value, "KappaSuction");
			}
		}
		[DisplayPropertyAttribute("r Parameter", "(-inf,inf)", 0, "RParameter") ]
		public double RParameter {
			get {
				return _rParameter;
			}
			set {
				SetHelper<double>(ref _rParameter, value, "RParameter");
			}
		}
		[DisplayPropertyAttribute("Beta Parameter", "(-inf,inf)", 0, "BetaParameter") ]
		public double BetaParameter {
			get {
				return _betaParameter;
			}
			set {
				SetHelper<double>(ref _betaParameter, value, "BetaParameter");
			}
		}
		[DisplayPropertyAttribute("Reference Mean Stress", "(-inf,inf)", 3, "RefMeanStress") ]
		public double RefMeanStress {
			get {
				return _refMeanStress;
			}
			set {
				SetHelper<double>(ref _refMeanStress, value, "RefMeanStress");
			}
		}
		[DisplayPropertyAttribute("Atmospheric Pressure", "(-inf,inf)", 3, "AtmosphericPressure") ]
		public double AtmosphericPressure {
			get {
				return _atmosphericPressure;
			}
			set {
				SetHelper<double>(ref _atmosphericPressure, value, "AtmosphericPressure");
			}
		}
		/// <summary>
		/// Builds a flat tree in which every node goes to the root, in field order, and two nodes
		/// are chosen at build time. The tree reflects the two flags as they stood when it was
		/// built.
		/// </summary>
		public override RFCPropertyTree buildTree()
		{
			RFCPropertyTree theTree = new DorraRa.RFCPropertyTree(this);
			theTree.AddNodeToRoot("SlopeCritStateLines", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("IncludeLodesAngle", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("Lambda", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("Kappa", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("SpecificVolAtUnitPressure", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("InitialStateOfConsolidation", eRFCPropertyTreeFilters.ePropTreeSimple);
			// Exactly one of the two consolidation inputs is shown, and any value other than
			// OVERCONSOLIDATION_RATIO_OCR selects PreConsolidationPressure.
			if (InitialStateOfConsolidation == CamClayStrength.InitialStateOfConsolidationType.OVERCONSOLIDATION_RATIO_OCR)
				theTree.AddNodeToRoot("OverConsolidationratio", eRFCPropertyTreeFilters.ePropTreeSimple);
			else
				theTree.AddNodeToRoot("PreConsolidationPressure", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("AutoCalcAlfaFactor", eRFCPropertyTreeFilters.ePropTreeSimple);
			// AlfaFactor is editable only when automatic calculation is off, so with the default
			// of true it is left out.
			if (!AutoCalcAlfaFactor)
				theTree.AddNodeToRoot("AlfaFactor", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("MinBulkModulus", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("KTensionSuction", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("KappaSuction", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("RParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("BetaParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("RefMeanStress", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeToRoot("AtmosphericPressure", eRFCPropertyTreeFilters.ePropTreeSimple);
			return theTree;
		}
	}
}
