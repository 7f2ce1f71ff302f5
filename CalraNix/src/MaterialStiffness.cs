/*
 * Serves as the abstract base for material stiffness entries and ties each one to a units object
 * and a generalized Hoek-Brown strength object. The constructor stores both and calls
 * OnGSICommandNoView on the strength's material model when a strength object is given. It repeats
 * that call whenever the units report a Unit_System change. The GSI-related properties keep no
 * state of their own: they read and write GsiParameters on the strength object and then call
 * OnGSICommandNoView, and three of the five setters do so inside a SuppressionHelper. Only the
 * unloading flag and type are owned, serialized and copied here. StiffnessData is a separate
 * abstract base carrying a loading or unloading label.
 */
using System;
using DorraRa;
using LORRAVIA;
using System.Runtime.Serialization.Formatters.Binary;
using GSIOperations;
using System.Windows.Input;
namespace CalraNix
{
    public abstract class MaterialStiffness : PropertyBase, IXMLConvertible, IRFCProperty, ILockableProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="units"></param>
        protected MaterialStiffness(Units units, GeneralizedHoekBrownStrength ghb)
        {
            // ghbStrength is assigned before the null check below and before the units handler is
            // attached, so both see it.
            ghbStrength = ghb;
            PropertyUnits = units;
            Locker = new PropertyLocker();
            if (ghb != null)
            {
                // A null strength object skips this call but is still stored. Several properties
                // below then dereference it without a check.
                ghbStrength.materialModel.OnGSICommandNoView();
            }
            // The handler reads ghbStrength when the event fires, so it follows later assignments
            // to that settable property. The handler captures this, so the units object keeps
            // every stiffness built on it reachable while subscribed. Each constructor call,
            // including each Clone, adds one more handler.
            PropertyUnits.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(PropertyUnits.Unit_System) && ghbStrength != null)
                {
                    ghbStrength.materialModel.OnGSICommandNoView();
                }
            };
        }

        #region Properties
        /// <summary>
        /// This property is get-only, so the units object is fixed at construction. Each subclass's
        /// Clone passes it to the new instance.
        /// </summary>
        public DorraRa.Units PropertyUnits { get; }


        /// <summary>
        /// PropertyCopyTo replaces this with a clone, so a copy does not share its source's locker.
        /// </summary>
        public PropertyLocker Locker { get; set; }

        /// <summary>
        /// Held by reference. Clones receive the same strength object, so GSI edits made through
        /// one stiffness are visible through the other.
        /// </summary>
        public GeneralizedHoekBrownStrength ghbStrength{ get; set; }
 

        #region Use Unloading Condition

        protected bool _useUnloading;
        [DisplayProperty("Use Unloading Condition", "UseUnloading")]
        [ResettingProperty()]
        public bool UseUnloading
        {
            get { return _useUnloading; }
            set
            {
                // Raises a notification only on an actual change. PropertyCopyTo and
                // CovertToFromXML write _useUnloading directly and raise nothing.
                if (_useUnloading != value)
                {
                    bool oldValue = _useUnloading;
                    _useUnloading = value;
                    OnPropertyChanged("UseUnloading");
                }
            }
        }

        /// <summary>
        /// Supplies the two choices for the UsingMR combo, even though that property itself is a
        /// bool.
        /// </summary>
        public enum UseType
        {
            [DescriptionWithFileLabel("Ei", "EI")]
            EI,
            [DescriptionWithFileLabel("MR", "MR")]
            MR
        }

        #endregion

        #region UnloadingStiffness

        /// <summary>
        /// Not initialized here, so it starts at the enum's zero value unless a copy or XML read
        /// sets it.
        /// </summary>
        protected UnloadingStiffnessType _unloadingStiffness;

        [DisplayProperty("Unloading Condition", "UnloadingStiffness")]
        [ComboProperty(typeof(UnloadingStiffnessType))]
        public UnloadingStiffnessType UnloadingStiffness
        {
            get { return _unloadingStiffness; }
            set
            {
                if (_unloadingStiffness != value)
                {
                    // Same change-only pattern as UseUnloading; direct field writes elsewhere
                    // bypass this notification.
                    UnloadingStiffnessType oldValue = _unloadingStiffness;
                    _unloadingStiffness = value;
                    OnPropertyChanged("UnloadingStiffness");
                }
            }
        }

        #endregion

        #region Strength Type

        /// <summary>
        /// A plain auto-property: it is not serialized, not copied by PropertyCopyTo, and raises no
        /// change notification.
        /// </summary>
        public MaterialStrengthType StrengthType { get; set; }

        #endregion

        #endregion

        #region Generalized HB Specific Implementations
        [DisplayProperty("Compute Rock Elastic Modulus", "ComputeModulus")]
        [ResettingProperty()]
        public bool ComputeModulus
        {
            get
            {
                // There is no null check, so this getter throws when ghbStrength is null.
                return ghbStrength.GsiParameters.ComputeRockMassElasticModulus;
            }

            // Unlike UsingMR, ElasticMethod and EIVAL, this setter has no SuppressionHelper scope
            // and no null check.
            set
            {
                ghbStrength.GsiParameters.ComputeRockMassElasticModulus = value;
                ghbStrength.materialModel.OnGSICommandNoView();
            }
        }

        [DisplayProperty("Define by", "UsingMR")]
        [ComboProperty(typeof(UseType))]
        [ResettingProperty()]
        public bool UsingMR
        {
            get
            {               
                // The stored flag has the opposite sense. GHD_UseEiNotMR true gives UsingMR false,
                // and setting UsingMR to true stores false.
                return !ghbStrength.GsiParameters.GHD_UseEiNotMR;
            }

            set
            {
                // The suppression scope covers both the flag write and the OnGSICommandNoView
                // call. It is disposed at the end of the using block even if either one throws.
                using (new SuppressionHelper(ghbStrength.materialModel))
                {
                    ghbStrength.GsiParameters.GHD_UseEiNotMR = !value;
                    ghbStrength.materialModel.OnGSICommandNoView();
                }
            }
        }

        [DisplayProperty("Modulus Estimation Method", "ElasticMethod")]
        [ComboProperty(typeof(GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod))]
        [ResettingProperty()]
        public GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod ElasticMethod
        {
            get
            {                    
                return ghbStrength.GsiParameters.ERMMethod;
            }
        

            set
            {
                // The setter ignores the value when there is no strength object, while the getter
                // above has no such check.
                if (ghbStrength!= null)
                {
                    using (new SuppressionHelper(ghbStrength.materialModel))
                    {
                        ghbStrength.GsiParameters.ERMMethod = value;
                        ghbStrength.materialModel.OnGSICommandNoView();
                    }
                }
            }
        }

        [DisplayProperty("EI", "(0,inf)", eProperty_DisplayDigits.TripleFixedPoint, "EIVAL" )]
        public double EIVAL
        {
            get
            {               
                // Any exception, including a NullReferenceException from a missing strength
                // object, becomes NaN, so callers get NaN instead of an exception.
                try
                {
                    return ghbStrength.GsiParameters.GHD_Ei;
                }                    
                catch
                {
                    return double.NaN;
                }
            }

            set
            {
                // With no strength object the assignment is silently dropped.
                if (ghbStrength != null)
                {
                    using (new SuppressionHelper(ghbStrength.materialModel))
                    {
                        ghbStrength.GsiParameters.GHD_Ei = value;
                        ghbStrength.materialModel.OnGSICommandNoView();
                        
                    }
                }
            }
        }

        [DisplayProperty("MR", "(0,inf)", eProperty_DisplayDigits.NoDecimals, "MRVAL")]
        [ResettingProperty()]
        public double MRVAL
        {
            get
            {
                // Same NaN fallback as EIVAL for any failure while reading GHD_MR.
                try
                {
                    return ghbStrength.GsiParameters.GHD_MR;
                }
                catch
                {
                    return double.NaN;
                }
            }

            set
            {
                // There is no SuppressionHelper here. This setter raises its own MRVAL
                // notification after the OnGSICommandNoView call. When ghbStrength is null,
                // nothing happens at all.
                if (ghbStrength != null)
                {
                    ghbStrength.GsiParameters.GHD_MR = value;
                    ghbStrength.materialModel.OnGSICommandNoView();
                    OnPropertyChanged("MRVAL");
                }
            }
        }

        /// <summary>
        /// Forwards the command from the strength object's material model, and throws when
        /// ghbStrength is null.
        /// </summary>
        public ICommand MRPickerCommand { get { return ghbStrength.materialModel.CommandProvider.MRPickerCommand; } }
        
        #endregion

        /// <summary>
        /// Implementing Abstract Property Elastic Parameters
        /// </summary>
        public abstract double[] GetElasticProperties();
        /// <summary>
        /// CamClayStiffness, ChSoilStiffness and CySoilDoubleYieldStiffness each return a new
        /// one-element array holding 0.0 from both methods.
        /// </summary>
        public abstract double[] GetElasticUnloadingProperties();

        /// <summary>
        /// Direct field writes, so no change events fire on the destination. Units and strength are
        /// not copied because each subclass's Clone passes them to the constructor. destination
        /// must be a MaterialStiffness, or the cast yields null and this throws.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            (destination as MaterialStiffness)._useUnloading = _useUnloading;
            (destination as MaterialStiffness)._unloadingStiffness = _unloadingStiffness;
            (destination as MaterialStiffness).Locker = Locker.Clone() as PropertyLocker;
        }

        #region Serialization/Deserialization

        public virtual void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Reading and writing share one helper, so the same two keys are handled in both
            // directions.
            CovertToFromXML(xElement, xDoc);
        }

        public virtual XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {

            CovertToFromXML(xElement, xDoc);
            return xElement;
        }

        #endregion
        /// <summary>
        /// Each line passes the field's current value to Item and stores the result back into the
        /// field, whether it is reached from toXML or from fromXML.
        /// </summary>
        private XObjectElement CovertToFromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _useUnloading= xElement.Item("UseUnloading", _useUnloading);
            _unloadingStiffness = xElement.Item("UnloadingStiffness", _unloadingStiffness);
            return xElement;
        }

        /// <summary>
        /// Implement buildTree
        /// </summary>
        public abstract RFCPropertyTree buildTree();
    }
    /// <summary>
    /// Abstract base for stiffness data sets. A flag fixed at construction chooses the
    /// LoadingString label, and subclasses supply XML conversion and a flat array of doubles.
    /// </summary>
    public abstract class StiffnessData : PropertyBase, IXMLConvertible, ILockableProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected StiffnessData(bool isUnloading)
        {
            // Nothing in this class changes the flag after construction.
            _isUnloading = isUnloading;
            Locker = new PropertyLocker();
        }

        #region Properties
        protected bool _isUnloading;
        #endregion
        public PropertyLocker Locker { get; set; }

        public string LoadingString
        {
            get
            {
                // Returns "Unloading" when constructed with true and "Loading" otherwise.
                return _isUnloading ? "Unloading" : "Loading";
            }
        }

        #region ICloneableSupport Support

        /// <summary>
        /// Only the locker is copied here. _isUnloading is not, so a copy keeps whatever flag its
        /// own constructor received.
        /// </summary>
        protected override  void PropertyCopyTo( object destination )
        {
            (destination as StiffnessData).Locker = this.Locker.Clone() as PropertyLocker;
        }
        #endregion

        #region Abstract Methods

        public abstract void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc);
        public abstract XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc);

        /// <summary>
        /// Get array of double 
        /// </summary>
        /// <returns></returns>
        public abstract double[] GetStiffnessData();
        #endregion

    }
}
