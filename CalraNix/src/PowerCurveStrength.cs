/*
 * Holds two parallel sets of five curve parameters, one for peak strength and one for residual
 * strength, plus a dilation ratio, as eleven properties that store through SetHelper. The
 * constructor sets defaults and converts the c and d values of both sets through units. toXML and
 * fromXML persist all eleven after the base part, and PropertyCopyTo copies them through the
 * setters for Clone. GetPlasticProperties flattens them into a twelve-slot array in its own order,
 * and buildTree shows the residual set and the dilation ratio only for plastic materials.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;
using DorraRa;

namespace CalraNix {
	public class PowerCurveStrength : MaterialStrength {
		private double _aParameter;
		private double _bParameter;
		private double _cParameter;
		private double _dParameter;
		private double _waviness;
		/// <summary>
		/// Residual counterparts of the five fields above, in the same a, b, c, d, waviness order.
		/// GetPlasticProperties places them at indexes 6 to 10.
		/// </summary>
		private double _aParameterResidual;
		private double _bParameterResidual;
		private double _cParameterResidual;
		private double _dParameterResidual;
		private double _wavinessResidual;
		/// <summary>
		/// Stored under the XML key DialationRatio rather than under the property name.
		/// </summary>
		private double _dilationRatio;

		/// <summary>
		/// The peak and residual sets start identical: a is 0.7, b is 1, c and d are zero
		/// kilopascals converted into units, and waviness is 0. The dilation ratio starts at 0.5.
		/// </summary>
		public PowerCurveStrength(Units units) : base(units) {
			_aParameter = 0.7;
			_bParameter = 1.0000000000000000;
			_cParameter = units.convert_pressure(0.0000000000000000, ePressureUnits.eKiloPascal);
			_dParameter = units.convert_pressure(0.0000000000000000, ePressureUnits.eKiloPascal);
			_waviness = 0.0000000000000000;
			_aParameterResidual = 0.7;
			_bParameterResidual = 1.0000000000000000;
			_cParameterResidual = units.convert_pressure(0.0000000000000000, ePressureUnits.eKiloPascal);
			_dParameterResidual = units.convert_pressure(0.0000000000000000, ePressureUnits.eKiloPascal);
			_wavinessResidual = 0.0000000000000000;
			_dilationRatio = 0.50000000000000000;
		}

		/// <summary>
		/// The peak parameters are always shown under one group. The residual group, which also
		/// carries DilationRatio, is added only when IsPlastic is Plastic, so a tree built for any
		/// other type shows neither.
		/// </summary>
		public override RFCPropertyTree buildTree() {
			RFCPropertyTree theTree = new DorraRa.RFCPropertyTree(this);
			theTree.AddNodeToRoot("IsPlastic", eRFCPropertyTreeFilters.ePropTreeSimple);
			int peak = theTree.AddNodeToRoot("Peak Strength", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "AParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "BParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "CParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "DParameter", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "Waviness", eRFCPropertyTreeFilters.ePropTreeSimple);
			if (this.IsPlastic == MaterialTypes.Plastic) { // only show plastic material properties if plastic
				int plastic = theTree.AddNodeToRoot("Residual Strength", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "AParameterResidual", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "BParameterResidual", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "CParameterResidual", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "DParameterResidual", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "WavinessResidual", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "DilationRatio", eRFCPropertyTreeFilters.ePropTreeSimple);
			}
			return theTree;
		}

		/// <summary>
		/// Copies the base part first, then every value through its setter. destination must be a
		/// PowerCurveStrength, since the as cast yields null for any other type.
		/// </summary>
		protected override void PropertyCopyTo(object destination) {
			PowerCurveStrength strength = destination as PowerCurveStrength;
			base.PropertyCopyTo(strength);
			strength.AParameter = this.AParameter;
			strength.BParameter = this.BParameter;
			strength.CParameter = this.CParameter;
			strength.DParameter = this.DParameter;
			strength.Waviness = this.Waviness;
			strength.AParameterResidual = this.AParameterResidual;
			strength.BParameterResidual = this.BParameterResidual;
			strength.CParameterResidual = this.CParameterResidual;
			strength.DParameterResidual = this.DParameterResidual;
			strength.WavinessResidual = this.WavinessResidual;
			strength.DilationRatio = this.DilationRatio;
		}

		/// <summary>
		/// The copy is built in this instance's PropertyUnits and already holds the constructor's
		/// defaults when it is handed to base.CopyTo.
		/// </summary>
		public override object Clone() {
			PowerCurveStrength rVal = new PowerCurveStrength(PropertyUnits);
			base.CopyTo(rVal);
			return rVal;
		}

		/// <summary>
		/// Slot order differs from field order. DilationRatio sits at index 5, between the peak set
		/// at indexes 0 to 4 and the residual set at 6 to 10, and index 11 is always 0. With the
		/// defaults the array is 0.7, 1, c, d, 0, 0.5, 0.7, 1, c, d, 0, 0.
		/// </summary>
		public override double[] GetPlasticProperties() {
			double[] tables = new double[12];
			tables[0] = AParameter;
			tables[1] = BParameter;
			tables[2] = CParameter;
			tables[3] = DParameter;
			tables[4] = Waviness;
			tables[5] = DilationRatio;
			tables[6] = AParameterResidual;
			tables[7] = BParameterResidual;
			tables[8] = CParameterResidual;
			tables[9] = DParameterResidual;
			tables[10] = WavinessResidual;
			tables[11] = 0;
			return tables;
		}

		/// <summary>
		/// Writes the base part first, then one item per field. The keys match fromXML exactly,
		/// including DialationRatio, which differs from the DilationRatio property, so changing
		/// either spelling on one side only stops that value from round-tripping.
		/// </summary>
		public override XObjectElement toXML(XObjectElement xStrength, XDocumentWithMetadata xDoc) {
			base.toXML(xStrength, xDoc);
			xStrength.Item("AParameter", _aParameter);
			xStrength.Item("BParameter", _bParameter);
			xStrength.Item("CParameter", _cParameter);
			xStrength.Item("DParameter", _dParameter);
			xStrength.Item("Waviness", _waviness);
			xStrength.Item("AParameterResidual", _aParameterResidual);
			xStrength.Item("BParameterResidual", _bParameterResidual);
			xStrength.Item("CParameterResidual", _cParameterResidual);
			xStrength.Item("DParameterResidual", _dParameterResidual);
			xStrength.Item("WavinessResidual", _wavinessResidual);
			xStrength.Item("DialationRatio", _dilationRatio);
			return xStrength;
		}

		/// <summary>
		/// Reads the same keys in the same order as toXML. Each read passes the field's current
		/// value, which after construction is its default.
		/// </summary>
		public override void fromXML(XObjectElement xStrength, XDocumentWithMetadata xDoc) {
			base.fromXML(xStrength, xDoc);
			_aParameter = xStrength.Item("AParameter", _aParameter);
			_bParameter = xStrength.Item("BParameter", _bParameter);
			_cParameter = xStrength.Item("CParameter", _cParameter);
			_dParameter = xStrength.Item("DParameter", _dParameter);
			_waviness = xStrength.Item("Waviness", _waviness);
			_aParameterResidual = xStrength.Item("AParameterResidual", _aParameterResidual);
			_bParameterResidual = xStrength.Item("BParameterResidual", _bParameterResidual);
			_cParameterResidual = xStrength.Item("CParameterResidual", _cParameterResidual);
			_dParameterResidual = xStrength.Item("DParameterResidual", _dParameterResidual);
			_wavinessResidual = xStrength.Item("WavinessResidual", _wavinessResidual);
			_dilationRatio = xStrength.Item("DialationRatio", _dilationRatio);
		}

		/// <summary>
		/// Each property assigns its backing field through SetHelper under its own name. The same
		/// name is used as its DisplayPropertyAttribute key and its buildTree node name.
		/// </summary>
		[DisplayPropertyAttribute("a Parameter", "(-inf,inf)", 0, "AParameter")]
		public double AParameter {
			get {
				return _aParameter;
			}
			set {
				SetHelper<double>(ref _aParameter, value, "AParameter");
			}
		}

		[DisplayPropertyAttribute("b Parameter", "(-inf,inf)", 0, "BParameter")]
		public double BParameter {
			get {
				return _bParameter;
			}
			set {
				SetHelper<double>(ref _bParameter, value, "BParameter");
			}
		}

		[DisplayPropertyAttribute("c Parameter", "(-inf,inf)", 3, "CParameter")]
		public double CParameter {
			get {
				return _cParameter;
			}
			set {
				SetHelper<double>(ref _cParameter, value, "CParameter");
			}
		}

		[DisplayPropertyAttribute("d Parameter", "[0,inf)", 3, "DParameter")]
		public double DParameter {
			get {
				return _dParameter;
			}
			set {
				SetHelper<double>(ref _dParameter, value, "DParameter");
			}
		}

		[DisplayPropertyAttribute("Waviness", "[0,90]", 18, "Waviness")]
		public double Waviness {
			get {
				return _waviness;
			}
			set {
				SetHelper<double>(ref _waviness, value, "Waviness");
			}
		}

		[DisplayPropertyAttribute("Residual a Parameter", "(-inf,inf)", 0, "AParameterResidual")]
		public double AParameterResidual {
			get {
				return _aParameterResidual;
			}
			set {
				SetHelper<double>(ref _aParameterResidual, value, "AParameterResidual");
			}
		}

		[DisplayPropertyAttribute("Residual b Parameter", "(-inf,inf)", 0, "BParameterResidual")]
		public double BParameterResidual {
			get {
				return _bParameterResidual;
			}
			set {
				SetHelper<double>(ref _bParameterResidual, value, "BParameterResidual");
			}
		}

		[DisplayPropertyAttribute("Residual c Parameter", "(-inf,inf)", 3, "CParameterResidual")]
		public double CParameterResidual {
			get {
				return _cParameterResidual;
			}
			set {
				SetHelper<double>(ref _cParameterResidual, value, "CParameterResidual");
			}
		}

		[DisplayPropertyAttribute("d parameter", "[0,inf)", 3, "DParameterResidual")]
		public double DParameterResidual {
			get {
				return _dParameterResidual;
			}
			set {
				SetHelper<double>(ref _dParameterResidual, value, "DParameterResidual");
			}
		}

		[DisplayPropertyAttribute("Residual Waviness", "[0,90]", 18, "WavinessResidual")]
		public double WavinessResidual {
			get {
				return _wavinessResidual;
			}
			set {
				SetHelper<double>(ref _wavinessResidual, value, "WavinessResidual");
			}
		}

		/// <summary>
		/// Kept apart from both parameter sets: it is saved under DialationRatio, packed at index
		/// 5, and shown only inside the residual group.
		/// </summary>
		[DisplayPropertyAttribute("Dilation Ratio", "[0,1]", 0, "DilationRatio")]
		public double DilationRatio {
			get {
				return _dilationRatio;
			}
			set {
				SetHelper<double>(ref _dilationRatio, value, "DilationRatio");
			}
		}
	}
}
