/*
 * Holds five strength parameters, four numbers and a flag, which the constructor sets and
 * properties expose through SetHelper. toXML and fromXML persist them after the base class's part,
 * and PropertyCopyTo copies them through the setters for Clone. GetPlasticProperties packs them
 * into a five-slot array. buildTree groups PhiR, JRC and JCS under a peak node and adds the
 * dilation and residual settings only for plastic materials.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;
using DorraRa;

namespace CalraNix {
	public class BartonBandisStrength : MaterialStrength {
		private double _phiR;
		private double _jrc;
		private double _jcs;
		private double _dilationAngle;
		private bool _residualStrength;

		/// <summary>
		/// The fields are set directly. Only JCS is a pressure, and it is converted from 10000 kPa
		/// into units.
		/// </summary>
		public BartonBandisStrength(Units units) : base(units) {
			_phiR = 30.000000000000000;
			_jrc = 10.000000000000000;
			_jcs = units.convert_pressure(10000.000000000000, ePressureUnits.eKiloPascal);
			_dilationAngle = 0.000000000000000;
			_residualStrength = true;
		}

		/// <summary>
		/// Copies the base part first, then each value through its property setter. destination
		/// must be a BartonBandisStrength, since the as cast gives null for any other type.
		/// </summary>
		protected override void PropertyCopyTo(Object destination) {
			BartonBandisStrength strength = destination as BartonBandisStrength;
			base.PropertyCopyTo(strength);
			strength.PhiR = this.PhiR;
			strength.JRC = this.JRC;
			strength.JCS = this.JCS;
			strength.DilationAngle = this.DilationAngle;
			strength.ResidualStrength = this.ResidualStrength;
		}

		public override Object Clone() {
			BartonBandisStrength rVal = new BartonBandisStrength(PropertyUnits);
			base.CopyTo(rVal);
			return rVal;
		}

		/// <summary>
		/// Index 4 is 0 when ResidualStrength is true and the JRC value otherwise. With the
		/// defaults the array is 30, 10, JCS, 0, 0, and clearing ResidualStrength while JRC is 10
		/// makes the last slot 10.
		/// </summary>
		public override double[] GetPlasticProperties() {
			double[] tables = new double[5];
			tables[0] = PhiR;
			tables[1] = JRC;
			tables[2] = JCS;
			tables[3] = DilationAngle;
			tables[4] = (ResidualStrength) ? 0.000000000000000 : this.JRC;
			return tables;
		}

		public override XObjectElement toXML(XObjectElement xStrength, XDocumentWithMetadata xDoc) {
			base.toXML(xStrength, xDoc);
			xStrength.Item("PhiR", _phiR);
			xStrength.Item("JRC", _jrc);
			xStrength.Item("JCS", _jcs);
			// The DilationAngle value is stored under the key DilationRatio, which fromXML reads
			// back. The key differs from the property name, so changing it on one side only would
			// stop saved values from loading.
			xStrength.Item("DilationRatio", _dilationAngle);
			xStrength.Item("ResidualStrength", _residualStrength);
			return xStrength;
		}

		public override void fromXML(XObjectElement xStrength, XDocumentWithMetadata xDoc) {
			base.fromXML(xStrength, xDoc);
			_phiR = xStrength.Item("PhiR", _phiR);
			_jrc = xStrength.Item("JRC", _jrc);
			_jcs = xStrength.Item("JCS", _jcs);
			_dilationAngle = xStrength.Item("DilationRatio", _dilationAngle);
			_residualStrength = xStrength.Item("ResidualStrength", _residualStrength);
		}

		[DisplayPropertyAttribute("Phi r", "[0,90)", 18, "PhiR")]
		public double PhiR {
			get {
				return _phiR;
			}
			set {
				SetHelper<double>(ref _phiR, value, "PhiR");
			}
		}

		[DisplayPropertyAttribute("JRC", "[0,inf)", 0, "JRC")]
		public double JRC {
			get {
				return _jrc;
			}
			set {
				SetHelper<double>(ref _jrc, value, "JRC");
			}
		}

		[DisplayPropertyAttribute("JCS", "[0,inf)", 3, "JCS")]
		public double JCS {
			get {
				return _jcs;
			}
			set {
				SetHelper<double>(ref _jcs, value, "JCS");
			}
		}

		[DisplayPropertyAttribute("Dilation Angle", "[0,PhiR]", 18, "DilationAngle")]
		public double DilationAngle {
			get {
				return _dilationAngle;
			}
			set {
				SetHelper<double>(ref _dilationAngle, value, "DilationAngle");
			}
		}

		[DisplayPropertyAttribute("Residual Strength", "[0,1]", 0, "ResidualStrength")]
		public bool ResidualStrength {
			get {
				return _residualStrength;
			}
			set {
				SetHelper<bool>(ref _residualStrength, value, "ResidualStrength");
			}
		}

		public override RFCPropertyTree buildTree() {
			RFCPropertyTree theTree = new DorraRa.RFCPropertyTree(this);
			theTree.AddNodeToRoot("IsPlastic", eRFCPropertyTreeFilters.ePropTreeSimple);
			int peak = theTree.AddNodeToRoot("Peak Strength", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "PhiR", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "JRC", eRFCPropertyTreeFilters.ePropTreeSimple);
			theTree.AddNodeAsChild(peak, "JCS", eRFCPropertyTreeFilters.ePropTreeSimple);
			if (this.IsPlastic == MaterialTypes.Plastic) { // only show plastic material properties if plastic
				// DilationAngle and ResidualStrength are left out of the tree for other IsPlastic
				// values, though they are still saved, copied and packed by GetPlasticProperties.
				int plastic = theTree.AddNodeToRoot("Residual Strength", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "DilationAngle", eRFCPropertyTreeFilters.ePropTreeSimple);
				theTree.AddNodeAsChild(plastic, "ResidualStrength", eRFCPropertyTreeFilters.ePropTreeSimple);
			}
			return theTree;
		}
	}
}
