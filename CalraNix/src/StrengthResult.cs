/*
 * Holds the values of one strength calculation for display: a set of Last* values, the chosen
 * range application, and derived quantities such as cohesion, friction angle and several
 * strengths. Every property raises PropertyChanged with its own name. Most raise it only when the
 * new value differs from the stored one, while ResultValid, TensileStrength and DeformModulus
 * raise it on every set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalraNix
{
	public class StrengthResult : System.ComponentModel.INotifyPropertyChanged
	{
			/// <summary>
			/// Starts true and raises the event on every assignment, even when the value is the
			/// same.
			/// </summary>
			public bool ResultValid {
				get {
					return _resultValid;
				}
				set {
					_resultValid = value;
					OnPropertyChanged("ResultValid");
				}
			}
			private bool _resultValid = true;

			/// <summary>
			/// CallerMemberName would supply the calling property's name, but every caller here
			/// passes the name explicitly. Those strings must match the property names for bindings
			/// to update.
			/// </summary>
			protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

		public event PropertyChangedEventHandler PropertyChanged;

		public double LastUCS
		{
			get { return _lastUCS; }
			set
			{
				// The != test skips notification when the value is equal. NaN never equals itself,
				// so assigning NaN raises the event every time.
				if (_lastUCS != value)
				{
					_lastUCS = value;
					OnPropertyChanged("LastUCS");
				}
			}
		}

		public double LastGSI
		{
			get { return _lastGSI; }
			set
			{
				if (_lastGSI != value)
				{
					_lastGSI = value;
					OnPropertyChanged("LastGSI");
				}
			}
		}

		public Double LastMI
		{
			get { return _lastMI; }
			set
			{
				if (_lastMI != value)
				{
					_lastMI = value;
					OnPropertyChanged("LastMI");
				}
			}
		}

		public Double LastD
		{
			get { return _lastD; }
			set
			{
				if (_lastD != value)
				{
					_lastD = value;
					OnPropertyChanged("LastD");
				}
			}
		}

		public Double LastEI
		{
			get { return _lastEI; }
			set
			{
				if (_lastEI != value)
				{
					_lastEI = value;
					OnPropertyChanged("LastEI");
				}
			}
		}

		public Double LastMB
		{
			get { return _lastmb; }
			set
			{
				if (_lastmb != value)
				{
					_lastmb = value;
					OnPropertyChanged("LastMB");
				}
			}
		}

		public double LastA
		{
			get { return _lasta; }
			set
			{
				if (_lasta != value)
				{
					_lasta = value;
					OnPropertyChanged("LastA");
				}
			}
		}

		public double LastS
		{
			get { return _lasts; }
			set
			{
				if (_lasts != value)
				{
					_lasts = value;
					OnPropertyChanged("LastS");
				}
			}
		}

		public double LastSig3Max
		{
			get { return _lastSig3max; }
			set
			{
				if (_lastSig3max != value)
				{
					_lastSig3max = value;
					OnPropertyChanged("LastSig3Max");
				}
			}
		}


		public RangeApplication SelectedApplication
		{
			get { return _selectedApplication; }
			set
			{
				if (_selectedApplication != value)
				{
					_selectedApplication = value;
					OnPropertyChanged("SelectedApplication");
				}
			}
		}

		public StrengthResult()
		{
		}

		/// <summary>
		/// Every Last* value starts at 2.0, and SelectedApplication starts at the enum's default
		/// value.
		/// </summary>
		private double _lastUCS = 2.0;
		private double _lastGSI = 2.0;
		private double _lastMI = 2.0;
		private double _lastD = 2.0;
		private double _lastEI = 2.0;
		private double _lastmb = 2.0;
		private double _lasta = 2.0;
		private double _lasts = 2.0;
		private double _lastSig3max = 2.0;
		private RangeApplication _selectedApplication;

		private double _cohesion = 2.0;
		/// <summary>
		/// Cohesion starts at 2.0, while the friction angle, the compressive and global strengths
		/// and the deformation modulus start at -1.0.
		/// </summary>
		[LORRAVIA.DisplayProperty("Cohesion", "(0,inf)", 3, "CohesionVal")]
		public double CohesionVal
		{
			get { return _cohesion; }
			set
			{
				if (_cohesion != value)
				{
					_cohesion = value;
					OnPropertyChanged("CohesionVal");
				}
			}
		}

		private double _frictionAngle = -1.0;
		[LORRAVIA.DisplayProperty("Friction Angle", "(0,inf)", 18, "FrictionAngle")]
		public double FrictionAngle
		{
			get { return _frictionAngle; }
			set
			{
				if (_frictionAngle != value)
				{
					_frictionAngle = value;
					OnPropertyChanged("FrictionAngle");
				}
			}
		}

		private double _tensileStrength = 1.0;
		[LORRAVIA.DisplayProperty("Tensile Strength", "(-inf,0)", 3, "TensileStrength")]
		public double TensileStrength
		{
			get { return _tensileStrength; }
			set
			{
				// Has no equality check, so every assignment raises PropertyChanged, unlike the
				// guarded setters.
				_tensileStrength = value;
				OnPropertyChanged("TensileStrength");
			}
		}

		private double _uniaxialCompStrength = -1.0;
		[LORRAVIA.DisplayProperty("Uniaxial Compressive Strength", "(0,inf)", 3, "UniaxialCompStrength")]
		public double UniaxialCompStrength
		{
			get { return _uniaxialCompStrength; }
			set
			{
				if (_uniaxialCompStrength != value)
				{
					_uniaxialCompStrength = value;
					OnPropertyChanged("UniaxialCompStrength");
				}
			}
		}

		private double _globalStrength = -1.0;
		[LORRAVIA.DisplayProperty("Global Strength", "(0,inf)", 3, "GlobalStrength")]
		public double GlobalStrength
		{
			get { return _globalStrength; }
			set
			{
				if (_globalStrength != value)
				{
					_globalStrength = value;
					OnPropertyChanged("GlobalStrength");
				}
			}
		}

		private double _deformModulus = -1.0;
		[LORRAVIA.DisplayProperty("Deformation Modulus", "(0,inf)", 3, "DeformModulus")]

		public double DeformModulus
		{
			get { return _deformModulus; }
			set
			{
				// Like TensileStrength, raises the event on every assignment.
				_deformModulus = value;
				OnPropertyChanged("DeformModulus");
			}
		}
	}
}
