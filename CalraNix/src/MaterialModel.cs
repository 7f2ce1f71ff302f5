/*
 * Holds a material's strength and stiffness models: one instance of every type is built up front
 * and kept in two dictionaries, and the selected strength type and stiffness type pick the active
 * pair. The two type setters keep that pair consistent through fixed association tables, then
 * refresh the range applications and editability flags bound by the view. Serialization and
 * copying walk every stored model, not just the active one, so inactive settings survive. The Get
 * methods turn the active pair into integer codes and flat double arrays, and the GSI routine
 * derives Generalized Hoek-Brown parameters and pushes the rock mass modulus into the stiffness.
 */
using LORRAVIA;
using DorraRa;
using BelnoRel.GSI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace CalraNix
{
    /// <summary>
    /// Both dictionaries are filled once in the constructor and never re-keyed afterwards. Later
    /// code only mutates the existing instances, through fromXML, CopyTo and direct edits, so a
    /// reference taken from Strength or Stiffness stays tied to this model.
    /// </summary>
    public class MaterialModel : Property, ILockableProperty, IModelWithCommandProvider<IMaterialModelCommands>, IRFCProperty
    {
        /// <summary>
        /// Raised only through RaiseCalibratedEvent; the class itself never raises it from a
        /// setter.
        /// </summary>
        public event Calibrated HasBeenCalibrated;

        /// <summary>
        /// The null-conditional invoke makes the call do nothing when no handler is attached.
        /// </summary>
        public void RaiseCalibratedEvent()
        {
            HasBeenCalibrated?.Invoke();
        }

        /// <summary>
        /// Application list offered only while the strength type is Generalized Hoek-Brown; it is
        /// the only list that contains General.
        /// </summary>
        private readonly List<RangeApplication> _generalizedHoekAvailableApplications = new List<RangeApplication>()
        {
            RangeApplication.General, RangeApplication.Tunnels, RangeApplication.Slopes, RangeApplication.Custom
        };



        /// <summary>
        /// Application list for every other strength type. It lacks General, which is why the
        /// strength setter moves an unsupported selection to Custom.
        /// </summary>
        private readonly List<RangeApplication> _otherwiseAvailableApplications = new List<RangeApplication>()
        {
            RangeApplication.Tunnels, RangeApplication.Slopes, RangeApplication.Custom
        };

        public MaterialModel UpperLimit { get; set; }
        public MaterialModel LowerLimit { get; set; }

        /// <summary>
        /// One strength instance per registered type. MaterialStrengthType.None has no entry, so
        /// Strength returns null while None is selected.
        /// </summary>
        private readonly Dictionary<MaterialStrengthType, MaterialStrength> _strengths =
            new Dictionary<MaterialStrengthType, MaterialStrength>();

        /// <summary>
        /// Strength types that dictate their stiffness type. While one of these is selected, the
        /// Stiffness getter ignores the stored stiffness type and IsStiffnessEditable is false.
        /// Several strengths can share a stiffness: CamClay, ModifiedCamClay and BarcelonaBasic all
        /// map to the CamClay stiffness.
        /// </summary>
        private readonly Dictionary<MaterialStrengthType, MaterialStiffnessType> _ascociatedStrengthsToStiffness =
            new Dictionary<MaterialStrengthType, MaterialStiffnessType>
            {
                { MaterialStrengthType.CamClay, MaterialStiffnessType.CamClay },
                { MaterialStrengthType.ModifiedCamClay, MaterialStiffnessType.CamClay },
                { MaterialStrengthType.BarcelonaBasic, MaterialStiffnessType.CamClay },
                { MaterialStrengthType.Norsand, MaterialStiffnessType.Norsand },
                { MaterialStrengthType.HardeningSoil, MaterialStiffnessType.HardeningSoil },
                { MaterialStrengthType.HardeningSoilSmallStrain, MaterialStiffnessType.HardeningSoilWithSmallStrain },
                { MaterialStrengthType.SoftSoil, MaterialStiffnessType.SoftSoil },
                { MaterialStrengthType.SoftSoilCreep, MaterialStiffnessType.SoftSoil },
                { MaterialStrengthType.SwellingRock, MaterialStiffnessType.SwellingRock },
                { MaterialStrengthType.ChSoil, MaterialStiffnessType.ChSoil },
                { MaterialStrengthType.CySoil, MaterialStiffnessType.CySoilDoubleYield },
                { MaterialStrengthType.DoubleYield, MaterialStiffnessType.CySoilDoubleYield }
            };

        /// <summary>
        /// One stiffness instance per registered stiffness type, keyed the same way as the
        /// serialized StiffnessType entries.
        /// </summary>
        private readonly Dictionary<MaterialStiffnessType, MaterialStiffness> _stiffnesses =
            new Dictionary<MaterialStiffnessType, MaterialStiffness>();

        /// <summary>
        /// Reverse association: choosing the Duncan-Chang hyperbolic stiffness forces Mohr-Coulomb
        /// strength, and that stiffness is the only one that makes IsStrengthEditable false.
        /// </summary>
        private readonly Dictionary<MaterialStiffnessType, MaterialStrengthType> _ascociatedStiffnessToStrength =
            new Dictionary<MaterialStiffnessType, MaterialStrengthType>
            {
                {MaterialStiffnessType.DuncanChangHyperbolic, MaterialStrengthType.MohrColoumb}
            };

        /// <summary>
        /// Copied to the destination at the end of CopyDataTo.
        /// </summary>
        public PropertyLocker Locker { get; set; } = new PropertyLocker();

        private bool _isUserDefined = false;
        private UserDefinedMaterialData _userDefinedMaterialData;
        /// <summary>
        /// Holds a reference to one of the two readonly lists above, never a copy of it, so
        /// CopyDataTo hands the same list object to the destination.
        /// </summary>
        private List<RangeApplication> cuRangeApplications;

        /// <summary>
        /// Order matters here. The Generalized Hoek-Brown strength must exist before any stiffness,
        /// because every stiffness constructor receives that instance. FailureRange is created last
        /// because it is given this model.
        /// </summary>
        public MaterialModel(Units units, IMaterialModelCommands commandProvider = null) : base("test", default(Color))
        {
            if (commandProvider != null)
            {
                CommandProvider = commandProvider;
                // Back-reference so the command provider can reach the model it serves; it is set
                // only when a provider is passed.
                commandProvider.Mat = this;
            }

            PropertyUnits = units;

            // The default strength is Mohr-Coulomb, so the non-Hoek-Brown application list applies
            // until the strength type changes.
            cuRangeApplications = _otherwiseAvailableApplications;
            _strengths[MaterialStrengthType.MohrColoumb] = new MohrCoulombStrength(units);
            _strengths[MaterialStrengthType.HoekBrown] = new HoekBrownStrength(units);
            _strengths[MaterialStrengthType.DruckerPrager] = new DruckerPragerStrength(units);
            // The Generalized Hoek-Brown and softening-hardening strengths are the only strengths
            // given a reference to this model.
            _strengths[MaterialStrengthType.GeneralizedHoekBrown] = new GeneralizedHoekBrownStrength(units, this);
            _strengths[MaterialStrengthType.CamClay] = new CamClayStrength(units, false);
            _strengths[MaterialStrengthType.ModifiedCamClay] = new CamClayStrength(units, true);
            _strengths[MaterialStrengthType.SofteningHardening] = new SofteningHardeningStrength(units, this);
            _strengths[MaterialStrengthType.BarcelonaBasic] = new BarcelonaBasicStrength(units);
            _strengths[MaterialStrengthType.Norsand] = new NorsandStrength(units);
            _strengths[MaterialStrengthType.HardeningSoil] = new HardeningSoilStrength(units);
            // Same class as the plain HardeningSoil entry, but a separate instance, so the two
            // strength types keep independent values.
            _strengths[MaterialStrengthType.HardeningSoilSmallStrain] = new HardeningSoilStrength(units);
            _strengths[MaterialStrengthType.SoftSoil] = new SoftSoilStrength(units);
            _strengths[MaterialStrengthType.SoftSoilCreep] = new SoftSoilCreepStrength(units);
            _strengths[MaterialStrengthType.SwellingRock] = new SwellingRockStrength(units);
            _strengths[MaterialStrengthType.ChSoil] = new ChSoilStrength(units);
            _strengths[MaterialStrengthType.CySoil] = new CySoilStrength(units);
            _strengths[MaterialStrengthType.DoubleYield] = new DoubleYieldStrength(units);
            _strengths[MaterialStrengthType.PowerCurve] = new PowerCurveStrength(units);
            _strengths[MaterialStrengthType.BartonBandis] = new BartonBandisStrength(units);
            // All nineteen strength instances are registered as children, not only the selected
            // one, so every stored model is attached to this property.
            RegisterChild(_strengths[MaterialStrengthType.MohrColoumb]);
            RegisterChild(_strengths[MaterialStrengthType.HoekBrown]);
            RegisterChild(_strengths[MaterialStrengthType.DruckerPrager]);
            RegisterChild(_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            RegisterChild(_strengths[MaterialStrengthType.CamClay]);
            RegisterChild(_strengths[MaterialStrengthType.ModifiedCamClay]);
            RegisterChild(_strengths[MaterialStrengthType.SofteningHardening]);
            RegisterChild(_strengths[MaterialStrengthType.BarcelonaBasic]);
            RegisterChild(_strengths[MaterialStrengthType.Norsand]);
            RegisterChild(_strengths[MaterialStrengthType.HardeningSoil]);
            RegisterChild(_strengths[MaterialStrengthType.HardeningSoilSmallStrain]);
            RegisterChild(_strengths[MaterialStrengthType.SoftSoil]);
            RegisterChild(_strengths[MaterialStrengthType.SoftSoilCreep]);
            RegisterChild(_strengths[MaterialStrengthType.SwellingRock]);
            RegisterChild(_strengths[MaterialStrengthType.ChSoil]);
            RegisterChild(_strengths[MaterialStrengthType.CySoil]);
            RegisterChild(_strengths[MaterialStrengthType.DoubleYield]);
            RegisterChild(_strengths[MaterialStrengthType.PowerCurve]);
            RegisterChild(_strengths[MaterialStrengthType.BartonBandis]);


            // Every stiffness receives the single Generalized Hoek-Brown strength instance. The
            // cast cannot fail because that key was filled with a GeneralizedHoekBrownStrength
            // above.
            _stiffnesses[MaterialStiffnessType.LineraIsotropic] =
                new IsotropicStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.TransverselyIsotropic] =
                new TransverselyIsotropicStiffness(units,
                    (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.Orthotropic] =
                new OrthotropicStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.DuncanChangHyperbolic] =
                new DuncanChangHyperbolicStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.NonlinearIsotropic] =
                new NonlinearIsotropicStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.CamClay] =
                new CamClayStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.Norsand] =
                new NorsandStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.HardeningSoil] =
                new HardeningSoilStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.HardeningSoilWithSmallStrain] =
                new HardeningSoilWithSmallStrainStiffness(units,
                    (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.SoftSoil] =
                new SoftSoilStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.SwellingRock] =
                new SwellingRockStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.ChSoil] =
                new ChSoilStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            _stiffnesses[MaterialStiffnessType.CySoilDoubleYield] =
                new CySoilDoubleYieldStiffness(units, (GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]);
            // Registers all thirteen stiffness instances, mirroring the strength registration.
            RegisterChild(_stiffnesses[MaterialStiffnessType.LineraIsotropic]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.TransverselyIsotropic]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.Orthotropic]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.DuncanChangHyperbolic]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.NonlinearIsotropic]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.CamClay]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.Norsand]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.HardeningSoil]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.HardeningSoilWithSmallStrain]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.SoftSoil]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.SwellingRock]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.ChSoil]);
            RegisterChild(_stiffnesses[MaterialStiffnessType.CySoilDoubleYield]);

            // The handler filters on the property name, so only a change to
            // IntactCompressiveStrength of the Hoek-Brown strength makes the failure range
            // recompute through UpdateSigmaCalc; other parameter edits do not.
            FailureEnvelopeRange = new FailureRange(this);
            ((GeneralizedHoekBrownStrength)_strengths[MaterialStrengthType.GeneralizedHoekBrown]).PropertyChanged +=
                (o, e) =>
                {
                    if (e.PropertyName == nameof(GeneralizedHoekBrownStrength.IntactCompressiveStrength))
                    {
                        FailureEnvelopeRange.UpdateSigmaCalc();
                    }
                };

            RegisterChild(FailureEnvelopeRange);

            // Created empty; the handler below marks it invalid after any change to the whole
            // property.
            StrRes = new StrengthResult();

            // Any change reported through EntirePropertyChanged clears ResultValid, so a stored
            // strength result is never treated as current after an edit.
            EntirePropertyChanged += (o, e) => { StrRes.ResultValid = false; };
        }

        public IMaterialModelCommands CommandProvider { get; }

        /// <summary>
        /// On its own this flag changes nothing in the exported data; GetElasticType and
        /// GetElasticProperties switch to user-defined data only when it is true and
        /// UserDefinedMaterialData is also non-null.
        /// </summary>
        public bool IsUserDefined
        {
            get { return _isUserDefined; }
            set { SetHelper(ref _isUserDefined, value); }
        }

        /// <summary>
        /// Compares by reference, so assigning the same object again raises no change notification.
        /// </summary>
        public UserDefinedMaterialData UserDefinedMaterialData
        {
            get { return _userDefinedMaterialData; }
            set
            {
                if (_userDefinedMaterialData != value)
                {
                    _userDefinedMaterialData = value;
                    OnPropertyChanged("UserDefinedMaterialData", true);
                }
            }
        }



        public Units PropertyUnits { get; set; }



        public FailureRange FailureEnvelopeRange { get; }

        public StrengthResult StrRes { get; }

        /// <summary>
        /// Builds a fresh ObservableCollection on every read. Bindings therefore see new contents
        /// only after the strength setter raises a change for this property.
        /// </summary>
        public ObservableCollection<RangeApplication> AvailableApplications
        {
            get { return new ObservableCollection<RangeApplication>(cuRangeApplications); }
        }

        /// <summary>
        /// Returns WPF Visibility names as strings. Generalized Hoek-Brown, None, Barton-Bandis and
        /// power curve give "Visible"; every other strength type gives "Collapsed".
        /// </summary>
        public string RangeEnvelopeVisibility
        {
            get
            {
                if (MaterialStrengthType != MaterialStrengthType.GeneralizedHoekBrown &&
                    MaterialStrengthType != MaterialStrengthType.None &&
                    MaterialStrengthType != MaterialStrengthType.BartonBandis &&
                    MaterialStrengthType != MaterialStrengthType.PowerCurve)
                {
                    return "Collapsed";
                }
                else
                {
                    return "Visible";
                }
            }
        }


        /// <summary>
        /// Writes, in order: base data, units, the selected stiffness type, every stiffness tagged
        /// with its key, the selected strength type, every strength tagged with its key, then the
        /// failure range. fromXML reads in the same order and relies on the key tags to find the
        /// matching instance.
        /// </summary>
        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            PropertyUnits.toXML(xElement, xDoc);

            xElement.Item("StiffnessType", _materialStiffnessType);
            var Stiffnesses = new XObjectElement("Stiffnesses", typeof(MaterialStiffness[]));
            foreach (var stiffness in _stiffnesses)
            {
                var StiffnessElement = new XObjectElement(nameof(Stiffness), stiffness.Value.GetType());
                StiffnessElement.Item("StiffnessType", stiffness.Key);
                Stiffnesses.Add(stiffness.Value.toXML(StiffnessElement, xDoc));
            }

            xElement.Add(Stiffnesses);

            xElement.Item("StrengthType", _materialStrength);
            var Strengths = new XObjectElement("Strengths", typeof(MaterialStrength[]));
            foreach (var strength in _strengths)
            {
                var StrengthElement = new XObjectElement(nameof(Strength), strength.Value.GetType());
                StrengthElement.Item("StrengthType", strength.Key);
                Strengths.Add(strength.Value.toXML(StrengthElement, xDoc));
            }

            xElement.Add(Strengths);

            FailureEnvelopeRange.toXML(xElement, xDoc);


            return xElement;
        }

        /// <summary>
        /// Restores state written by toXML into the existing instances; no model objects are
        /// created here.
        /// </summary>
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            PropertyUnits.fromXML(xElement, xDoc);


            // Assigned straight to the field, bypassing the stiffness setter and its association
            // logic. A missing StiffnessType falls back to LineraIsotropic.
            _materialStiffnessType =
                xElement.Item("StiffnessType", MaterialStiffnessType.LineraIsotropic);
            var StiffnessesElement = xElement.ObjectElement("Stiffnesses");
            if (StiffnessesElement != null)
            {
                foreach (var sObject in StiffnessesElement.ObjectElements())
                {
                    // Each entry's key selects the instance to fill. A key with no dictionary
                    // entry makes the indexer throw KeyNotFoundException.
                    var stiffness = sObject.Item("StiffnessType",
                        MaterialStiffnessType.LineraIsotropic);
                    _stiffnesses[stiffness].fromXML(sObject, xDoc);
                }
            }

            // Goes through the strength setter, so a strength with an associated stiffness
            // overrides the stiffness type read above. For example, a stored CamClay strength sets
            // the stiffness type to CamClay. A missing StrengthType falls back to Mohr-Coulomb.
            MaterialStrengthType =
                xElement.Item("StrengthType", MaterialStrengthType.MohrColoumb);
            var StrengthsElement = xElement.ObjectElement("Strengths");
            if (StrengthsElement != null)
            {
                foreach (var sObject in StrengthsElement.ObjectElements())
                {
                    var strength = sObject.Item("StrengthType",
                        MaterialStrengthType.MohrColoumb);
                    // A missing key tag defaults to Mohr-Coulomb, so such an entry overwrites the
                    // Mohr-Coulomb strength data.
                    _strengths[strength].fromXML(sObject, xDoc);
                }
            }

            FailureEnvelopeRange.fromXML(xElement, xDoc);
        }

        /// <summary>
        /// Changing the strength type also re-links the stiffness type, the stiffness's cached
        /// strength type, the application list and the visibility and editability flags.
        /// </summary>
        [DisplayProperty("Strength Type", nameof(MaterialStrengthType))]
        [ComboProperty(typeof(MaterialStrengthType))]
        [ResettingProperty]
        public MaterialStrengthType MaterialStrengthType
        {
            get => _materialStrength;
            set
            {
                using (new SuppressionHelper(this))
                {
                    // None always passes this guard, even when already selected, so assigning None
                    // reruns the linking steps; any other repeated value returns without side
                    // effects.
                    if (_materialStrength != value || value == MaterialStrengthType.None)
                    {
                        SetHelper(ref _materialStrength, value);

                        


                        // A strength with an associated stiffness forces it, and that goes through
                        // the stiffness setter. Otherwise, if the current stiffness belongs to
                        // some other strength, it is reset to LineraIsotropic. Example: switching
                        // from SoftSoil to HoekBrown drops the SoftSoil stiffness. Switching to
                        // DruckerPrager while the stiffness is DuncanChangHyperbolic keeps it,
                        // since DuncanChangHyperbolic is not a value in that table.
                        if (_ascociatedStrengthsToStiffness.TryGetValue(_materialStrength, out var stiffness))
                        {
                            MaterialStiffnessType = stiffness;
                        }
                        else if (_ascociatedStrengthsToStiffness.ContainsValue(MaterialStiffnessType))
                        {
                            MaterialStiffnessType = MaterialStiffnessType.LineraIsotropic;
                        }

                        OnPropertyChanged("Strength", true);
                        // The Stiffness getter is read only after the field has changed, so it
                        // already resolves to the stiffness that matches the new strength.
                        if (value == MaterialStrengthType.GeneralizedHoekBrown)
                        {
                            cuRangeApplications = _generalizedHoekAvailableApplications;
                            // The Generalized Hoek-Brown instance is handed to the stiffness only
                            // here; other strength types leave the stiffness's previous
                            // ghbStrength in place.
                            Stiffness.ghbStrength = Strength as GeneralizedHoekBrownStrength;
                            Stiffness.StrengthType = value;
                        }
                        else
                        {
                            cuRangeApplications = _otherwiseAvailableApplications;
                            Stiffness.StrengthType = value;
                            // General is not offered here, so an empty (None) or General application is
                            // set to Custom to keep a valid selection.
                            if (!cuRangeApplications.Contains(FailureEnvelopeRange.SelectedApplication))
                            {
                                FailureEnvelopeRange.SelectedApplication = RangeApplication.Custom;
                            }
                        }
                        
                        // Notifications are raised after cuRangeApplications and the selected
                        // application are final, so bound views read the updated list.
                        OnPropertyChanged(nameof(RangeEnvelopeVisibility), true);
                        OnPropertyChanged(nameof(AvailableApplications), true);

                        OnPropertyChanged(nameof(IsStrengthEditable), true);
                        
                    }
                }
            }
        }

        /// <summary>
        /// False only while the stiffness type is DuncanChangHyperbolic, whose strength is fixed to
        /// Mohr-Coulomb.
        /// </summary>
        public bool IsStrengthEditable
        {
            get { return !_ascociatedStiffnessToStrength.ContainsKey(_materialStiffnessType); }
        }

        /// <summary>
        /// TryGetValue leaves res null for a type with no dictionary entry, such as None, so
        /// callers receive null instead of an exception.
        /// </summary>
        public MaterialStrength Strength
        {
            get
            {
                MaterialStrength res = null;
                _strengths.TryGetValue(_materialStrength, out res);
                return res;
            }
        }

        /// <summary>
        /// Unlike the strength setter, there is no equality guard, so every assignment runs the
        /// linking steps and raises its notifications.
        /// </summary>
        [DisplayProperty("Stiffness Type", nameof(MaterialStiffnessType))]
        [ComboProperty(typeof(MaterialStiffnessType))]
        [ResettingProperty]
        public MaterialStiffnessType MaterialStiffnessType
        {
            get => _materialStiffnessType;
            set
            {
                using (new SuppressionHelper(this))
                {
                    SetHelper(ref _materialStiffnessType, value);
                    OnPropertyChanged("Stiffness", true);

                    // DuncanChangHyperbolic forces Mohr-Coulomb. Any other stiffness forces
                    // Mohr-Coulomb only when the current strength already appears as a value in
                    // the reverse table, which today is Mohr-Coulomb itself, so the strength
                    // setter's equality guard makes that branch a no-op.
                    if (_ascociatedStiffnessToStrength.TryGetValue(_materialStiffnessType, out var strength))
                    {
                        MaterialStrengthType = strength;
                    }
                    else if (_ascociatedStiffnessToStrength.ContainsValue(MaterialStrengthType))
                    {
                        MaterialStrengthType = MaterialStrengthType.MohrColoumb;
                    }

                    // The active stiffness, resolved through the current strength, is told the
                    // strength type, and is handed the Hoek-Brown instance when that strength is
                    // selected.
                    Stiffness.StrengthType = MaterialStrengthType;
                    if (MaterialStrengthType == MaterialStrengthType.GeneralizedHoekBrown)
                    {
                        Stiffness.ghbStrength = Strength as GeneralizedHoekBrownStrength;
                    }

                    OnPropertyChanged(nameof(IsStiffnessEditable), true);
                }
            }
        }

        /// <summary>
        /// False whenever the selected strength appears in the strength-to-stiffness table, for
        /// example SoftSoilCreep; the view then hides the stiffness choice.
        /// </summary>
        public bool IsStiffnessEditable
        {
            get { return !_ascociatedStrengthsToStiffness.ContainsKey(_materialStrength); }
        }

        /// <summary>
        /// Resolves the active stiffness, with the strength association taking priority over the
        /// stored stiffness type. Example: with strength HardeningSoilSmallStrain, this returns the
        /// HardeningSoilWithSmallStrain stiffness whatever _materialStiffnessType holds. Without an
        /// association, the stored type is used.
        /// </summary>
        public MaterialStiffness Stiffness
        {
            get
            {
                MaterialStiffness res = null;
                if (_ascociatedStrengthsToStiffness.TryGetValue(_materialStrength, out var type))
                {
                    _stiffnesses.TryGetValue(type, out res);
                    return res;
                }

                _stiffnesses.TryGetValue(_materialStiffnessType, out res);
                return res;
            }
        }

        /// <summary>
        /// The defaults match the fromXML fallbacks, so a fresh model and one read from an element
        /// lacking both type items start with the same pair.
        /// </summary>
        private MaterialStrengthType _materialStrength = MaterialStrengthType.MohrColoumb;

        private MaterialStiffnessType _materialStiffnessType = MaterialStiffnessType.LineraIsotropic;

        public double[] GetSolidProps()
        {
            return new double[20];
        }

        /// <summary>
        /// User-defined data takes precedence and yields code 25. Otherwise LineraIsotropic,
        /// Orthotropic, TransverselyIsotropic and DuncanChangHyperbolic get fixed codes, and
        /// NonlinearIsotropic maps by formula class. A nonlinear formula outside the three checked
        /// classes, and every other stiffness type, falls through to the stiffness enum's numeric
        /// value.
        /// </summary>
        public int GetElasticType()
        {
            if (_isUserDefined && _userDefinedMaterialData != null)
            {
                return 25;
            }

            if (MaterialStiffnessType == MaterialStiffnessType.LineraIsotropic) return 0;
            if (MaterialStiffnessType == MaterialStiffnessType.Orthotropic) return 9;
            if (MaterialStiffnessType == MaterialStiffnessType.TransverselyIsotropic) return 8;
            if (MaterialStiffnessType == MaterialStiffnessType.NonlinearIsotropic)
            {
                var nonlinearProps = Stiffness as NonlinearIsotropicStiffness;
                if (nonlinearProps.LoadingData.Formula is StiffnessFormula1) return 3;
                if (nonlinearProps.LoadingData.Formula is StiffnessFormula2) return 4;
                if (nonlinearProps.LoadingData.Formula is StiffnessFormula3) return 5;
            }
            else if (MaterialStiffnessType == MaterialStiffnessType.DuncanChangHyperbolic)
            {
                return 18;
            }

            return (int)MaterialStiffnessType;
        }

        /// <summary>
        /// Passes the stiffness enum value through unchanged, with none of the remapping
        /// GetElasticType applies.
        /// </summary>
        public int GetElasticUnloadingType()
        {
            return (int)MaterialStiffnessType;
        }

        /// <summary>
        /// Returns 0 when unloading is off; otherwise the numeric value of the active stiffness's
        /// UnloadingStiffness.
        /// </summary>
        public int GetLoadingConditionType()
        {
            if (Stiffness.UseUnloading) return (int)Stiffness.UnloadingStiffness;
            return 0;
        }

        /// <summary>
        /// With user-defined data, returns its parameter values in list order; an empty parameter
        /// list gives an empty array.
        /// </summary>
        public double[] GetElasticProperties()
        {
            if (_isUserDefined && _userDefinedMaterialData != null)
            {
                var result = new double[_userDefinedMaterialData.Parameters.Count];
                for (int i = 0; i < _userDefinedMaterialData.Parameters.Count; i++)
                {
                    result[i] = _userDefinedMaterialData.Parameters[i].Value;
                }

                return result;
            }

            // The Duncan-Chang path mixes stiffness and strength values into one 13-slot array.
            // Slots 0 to 8 come from the loading data, with slot 3 set to 1 for a constant
            // Poisson's ratio and 0 otherwise. Slots 9 to 12 come from the Mohr-Coulomb strength,
            // with slot 11 set to 1 when it is plastic.
            if (MaterialStiffnessType == MaterialStiffnessType.DuncanChangHyperbolic &&
                MaterialStrengthType == MaterialStrengthType.MohrColoumb)
            {
                var result = new double[13];
                var props = Stiffness as DuncanChangHyperbolicStiffness;
                var strength = Strength as MohrCoulombStrength;

                result[0] = props.LoadingData.ModulusNumber;
                result[1] = props.LoadingData.ModulusExp;
                result[2] = props.LoadingData.UnloadingModulusNumber;
                result[3] = props.LoadingData.PoissonsratioType == DuncanChangHyperbolicStiffnessData.PoissonsRatioType.Constant ? 1 : 0;
                result[4] = props.LoadingData.PoissonsRatio;
                result[5] = props.LoadingData.BulkmodulusNumber;
                result[6] = props.LoadingData.BulkmodulusExp;
                result[7] = props.LoadingData.AtmosphericPressure;
                result[8] = props.LoadingData.FailureRatio;

                result[9] = strength.FrictionAngle;
                result[10] = strength.Cohesion;
                result[11] = strength.IsPlastic == MaterialTypes.Plastic ? 1 : 0;
                result[12] = strength.TensileStrength;

                return result;
            }

            // Every other combination delegates to the active stiffness.
            return Stiffness.GetElasticProperties();
        }

        public double[] GetElasticUnloadingProperties()
        {
            return Stiffness.GetElasticUnloadingProperties();
        }

        /// <summary>
        /// Checks run top to bottom, and the first match wins. Norsand is detected through the
        /// stiffness type, which the Norsand strength forces, so selecting the Norsand strength
        /// yields 14. Strength types not listed, including None, return 1, the same code as
        /// Mohr-Coulomb.
        /// </summary>
        public int GetFailureCriterion()
        {
            if (MaterialStrengthType == MaterialStrengthType.MohrColoumb) return 1;
            if (MaterialStrengthType == MaterialStrengthType.HoekBrown) return 2;
            if (MaterialStrengthType == MaterialStrengthType.GeneralizedHoekBrown) return 4;
            if (MaterialStrengthType == MaterialStrengthType.DruckerPrager) return 3;
            if (MaterialStrengthType == MaterialStrengthType.CamClay) return 5;
            if (MaterialStrengthType == MaterialStrengthType.ModifiedCamClay) return 6;
            if (MaterialStrengthType == MaterialStrengthType.SofteningHardening) return 10;
            if (MaterialStrengthType == MaterialStrengthType.PowerCurve) return 15;
            if (MaterialStrengthType == MaterialStrengthType.BartonBandis) return 13;
            if (MaterialStiffnessType == MaterialStiffnessType.Norsand) return 14;
            return 1;
        }


        /// <summary>
        /// Any IsPlastic value other than Elastic counts as plastic and gives 1.
        /// </summary>
        public int GetMaterialType()
        {
            if (Strength.IsPlastic == MaterialTypes.Elastic)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Cam clay variants and Norsand are packed here from both the strength and the stiffness;
        /// every other strength type delegates to Strength.GetPlasticProperties.
        /// </summary>
        public double[] GetPlasticProperties()
        {
            // Ten-slot layout shared with the CamClay branch: slope M, lambda, kappa, a fixed 1, a
            // specific volume, a consolidation value with a flag in slot 6 (0 for preconsolidation
            // pressure, 1 for overconsolidation ratio), shear modulus or -1, Poisson's ratio, and
            // a fixed 10.
            if (MaterialStrengthType == MaterialStrengthType.ModifiedCamClay)
            {
                var strength = Strength as CamClayStrength;
                var stiffness = Stiffness as CamClayStiffness;
                var result = new double[10];

                result[0] = strength.CriticalStateLineSlopeM;
                result[1] = strength.Lambda;
                result[2] = strength.Kappa;
                result[3] = 1;
                if (strength.SpecificVolumeAtUnitPressure ==
                    CamClayStrength.SpecificVolumeAtUnitPressureType.CRITICAL_STATE_LINE_GAMMA)
                {
                    // In the gamma option, slot 4 is gamma + (lambda - kappa)·ln 2. Example: gamma
                    // 2.0, lambda 0.2 and kappa 0.05 give 2.0 + 0.15 × 0.693147181 ≈ 2.10397.
                    double ln2 = 0.693147181;
                    result[4] = strength.CriticalStateLineGamma + (strength.Lambda - strength.Kappa) * ln2;
                }
                else
                {
                    result[4] = strength.NormalCompressionLineN;
                }

                if (strength.InitialStateOfConsolidation ==
                    CamClayStrength.InitialStateOfConsolidationType.PRECONSOLIDATION_PRESSURE_PO)
                {
                    result[5] = strength.PreconsolidationStress;
                    result[6] = 0;
                }
                else
                {
                    result[5] = strength.OverconsolidationRatio;
                    result[6] = 1;
                }

                if (stiffness.ElasticParameters ==
                    CamClayStiffness.ElasticParameterType.CONSTANT_POISSON_RATIO)
                {
                    result[7] = stiffness.ShearModulus;
                }
                else
                {
                    // -1 fills slot 7 when the elastic parameter choice is not constant Poisson's
                    // ratio, so shear modulus is only exported in that one mode.
                    result[7] = -1;
                }

                result[8] = stiffness.PoissonsRatio;
                result[9] = 10;

                return result;
            }
            else if (MaterialStrengthType == MaterialStrengthType.CamClay)
            {
                var strength = Strength as CamClayStrength;
                var stiffness = Stiffness as CamClayStiffness;
                var result = new double[10];

                result[0] = strength.CriticalStateLineSlopeM;
                result[1] = strength.Lambda;
                result[2] = strength.Kappa;
                result[3] = 1;
                if (strength.SpecificVolumeAtUnitPressure ==
                    CamClayStrength.SpecificVolumeAtUnitPressureType.CRITICAL_STATE_LINE_GAMMA)
                {
                    // No ln 2 factor here: gamma 2.0, lambda 0.2 and kappa 0.05 give 2.0 + 0.15 =
                    // 2.15.
                    result[4] = strength.CriticalStateLineGamma + (strength.Lambda - strength.Kappa);
                }
                else
                {
                    result[4] = strength.NormalCompressionLineN;
                }

                if (strength.InitialStateOfConsolidation ==
                    CamClayStrength.InitialStateOfConsolidationType.PRECONSOLIDATION_PRESSURE_PO)
                {
                    result[5] = strength.PreconsolidationStress;
                    result[6] = 0;
                }
                else
                {
                    result[5] = strength.OverconsolidationRatio;
                    result[6] = 1;
                }

                if (stiffness.ElasticParameters ==
                    CamClayStiffness.ElasticParameterType.CONSTANT_POISSON_RATIO)
                {
                    result[7] = stiffness.ShearModulus;
                }
                else
                {
                    result[7] = -1;
                }

                result[8] = stiffness.PoissonsRatio;
                result[9] = 10;

                return result;
            }
            else if (MaterialStrengthType == MaterialStrengthType.Norsand)
            {
                var strength = Strength as NorsandStrength;
                var stiffness = Stiffness as NorsandStiffness;
                var result = new double[17];

                result[0] = stiffness.ShearModulusAtRefPressure;
                result[1] = stiffness.RefPressureForShearModulus;
                result[2] = stiffness.ModulusExponent;
                result[3] = stiffness.PoissonsRatio;
                result[4] = stiffness.MinimumShearModulus;

                result[5] = strength.CriticalFrictionRatio;
                result[6] = strength.SlopeOfCSL;
                result[7] = strength.PlasticHardeningModulus;
                result[8] = strength.DilationCoefficient;
                result[9] = strength.VolumetricCouplingCoefficient;
                result[10] = strength.ChangeInHardeningModulus;
                result[11] = strength.InitialStateParameter;
                result[12] = strength.AltitudeOfCSLAt1kpa;
                // Slot 13 is 1 only for the OVERCONSOLIDATION_RATIO condition. Slot 14 separately
                // picks OverConsolidationRatio when the condition's underlying value is 0, and
                // InitialMeanStress otherwise.
                result[13] = (strength.InitialConsolidationCondition ==
                              NorsandStrength.eNorsandInitialConsolidationType.OVERCONSOLIDATION_RATIO)
                    ? 1
                    : 0;
                result[14] = ((int)strength.InitialConsolidationCondition == 0)
                    ? strength.OverConsolidationRatio
                    : strength.InitialMeanStress;
                result[15] = (strength.CapSoftening == true) ? 1 : 0;
                result[16] = strength.FluidBulkModulus;

                return result;
            }

            return Strength.GetPlasticProperties();
        }

        /// <summary>
        /// Base data is copied first, then the material-specific data through CopyDataTo.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            var dest = destination as MaterialModel;
            base.PropertyCopyTo(dest);
            CopyDataTo(destination);
        }

        /// <summary>
        /// Copies into the destination's existing instances, looked up by key, which every
        /// constructed MaterialModel has. The strength type is set before the failure range is
        /// copied, so any Custom reset made by the strength setter is then overwritten by the
        /// source's range. The stiffness type is set afterwards, replacing whatever stiffness the
        /// strength setter chose.
        /// </summary>
        public override void CopyDataTo(object destination)
        {
            var dest = destination as MaterialModel;

            // Shares the list reference rather than copying it; both lists are readonly and never
            // modified.
            dest.cuRangeApplications = cuRangeApplications;
            dest.MaterialStrengthType = _materialStrength;
            foreach (var strength in _strengths)
            {
                strength.Value.CopyTo(dest._strengths[strength.Key]);
            }

            FailureEnvelopeRange.CopyTo(dest.FailureEnvelopeRange);

            dest.MaterialStiffnessType = _materialStiffnessType;
            foreach (var stiffness in _stiffnesses)
            {
                stiffness.Value.CopyTo(dest._stiffnesses[stiffness.Key]);
            }

            // User-defined data is copied into a new object through copyFrom, so source and
            // destination do not share it; a null source clears the destination's data.
            if (this.UserDefinedMaterialData != null)
            {
                dest.UserDefinedMaterialData = new UserDefinedMaterialData();
                dest.UserDefinedMaterialData.copyFrom(this.UserDefinedMaterialData);
            }
            else
            {
                dest.UserDefinedMaterialData = null;
            }

            dest.IsUserDefined = _isUserDefined;

            Locker.CopyTo(dest.Locker);
        }

        /// <summary>
        /// Builds a fresh model with the same units and a copy of the command provider (none when
        /// this one has none), then CopyTo transfers this model's state.
        /// </summary>
        public override object Clone()
        {
            var material = new MaterialModel(this.PropertyUnits, CommandProvider?.GetCopy());
            CopyTo(material);
            return material;
        }


        /// <summary>
        /// Tree layout: the name, then a strength branch with the type selector and the active
        /// strength's subtree, then a stiffness branch.
        /// </summary>
        public RFCPropertyTree buildTree()
        {
            var root = new RFCPropertyTree(this);
            root.AddNodeToRoot("Name");

            var strengthTree = root.AddNodeToRoot("Strength");
            root.AddNodeAsChild(strengthTree, nameof(MaterialStrengthType));
            root.AddSubTreeAsChild(strengthTree, Strength.buildTree());

            var stiffnessTree = root.AddNodeToRoot("Stiffness");
            // The stiffness type selector is left out when the strength dictates the stiffness,
            // the same condition that makes IsStiffnessEditable false; the stiffness subtree is
            // always added.
            if (!_ascociatedStrengthsToStiffness.TryGetValue(_materialStrength, out var outStrength))
            {
                root.AddNodeAsChild(stiffnessTree, nameof(MaterialStiffnessType));
            }

            root.AddSubTreeAsChild(stiffnessTree, Stiffness.buildTree());

            return root;
        }

        public override string HumanFriendlyPropertyName => "Material Model";

        /// <summary>
        /// Forwards to the command provider's GSI command.
        /// </summary>
        public ICommand GSICommand => CommandProvider.GSICommand;

        /// <summary>
        /// Does nothing unless the active strength is Generalized Hoek-Brown. It reads the peak and
        /// residual GSI inputs, derives m_b, s, a and the rock mass modulus for both sets, then
        /// writes them back while notifications are suppressed.
        /// </summary>
        public void OnGSICommandNoView()
        {

            // Pull out GHB strength
            if (Strength is GeneralizedHoekBrownStrength ghbStrength)
            {
                // Pull out data
                double GSI = ghbStrength.GsiParameters.GSI;
                double GSI_r = ghbStrength.GsiParameters.GSIResidual;
                double mi = ghbStrength.GsiParameters.IntactRockConstantMI;
                double mi_r = ghbStrength.GsiParameters.IntactRockConstantMIResidual;
                double D = ghbStrength.GsiParameters.DisturbanceFactorD;
                double D_r = ghbStrength.GsiParameters.DisturbanceFactorDResidual;
                double Ei = ghbStrength.GsiParameters.GHD_Ei;
                double MR = ghbStrength.GsiParameters.GHD_MR;
                double sigci = ghbStrength.IntactCompressiveStrength;

                // If using MR, not Ei, update Ei with value
                if (!ghbStrength.GsiParameters.GHD_UseEiNotMR)
                {
                    // In MR mode the intact modulus is derived and stored back. Example: sigci 100
                    // and MR 400 give Ei = 40000, which is then used by both modulus calculations.
                    Ei = sigci * MR;
                    ghbStrength.GsiParameters.GHD_Ei = Ei;
                }

                // Compute m_b
                double m_b = BelnoRel.GSI.GSIOperations.computeMB(mi, GSI, D);
                double m_b_r = BelnoRel.GSI.GSIOperations.computeMB(mi_r, GSI_r, D_r);

                // Compute s
                double s = BelnoRel.GSI.GSIOperations.computeS(mi, GSI, D);
                double s_r = BelnoRel.GSI.GSIOperations.computeS(mi_r, GSI_r, D_r);

                // Compute a
                double a = BelnoRel.GSI.GSIOperations.computeA(mi, GSI, D);
                double a_r = BelnoRel.GSI.GSIOperations.computeA(mi_r, GSI_r, D_r);

                // Compute ERM
                double ERM = ghbStrength.GsiParameters.computeERM(ghbStrength.GsiParameters.ERMMethod, GSI, D,
                    ghbStrength.GsiParameters.GHD_UseEiNotMR, Ei, MR, sigci, PropertyUnits);
                // The residual modulus uses the residual GSI and D but the same Ei, MR and sigci
                // as the peak value.
                double ERM_r = ghbStrength.GsiParameters.computeERM(ghbStrength.GsiParameters.ERMMethod, GSI_r, D_r,
                    ghbStrength.GsiParameters.GHD_UseEiNotMR, Ei, MR, sigci, PropertyUnits);

                using (new SuppressionHelper(ghbStrength))
                {
                    // Update model parameters (m_b, s, a)
                    if (ghbStrength.UsingGSI_MI_D_Calc)
                    {
                        ghbStrength.MbParameter = m_b;
                        ghbStrength.SParameter = s;
                        ghbStrength.AParameter = a;

                        if (ghbStrength.IsPlastic == MaterialTypes.Plastic)
                        {
                            ghbStrength.MbParameterResidual = m_b_r;
                            ghbStrength.SParameterResidual = s_r;
                            ghbStrength.AParameterResidual = a_r;
                        }
                    }   

                    ghbStrength.GsiParameters.ERM = ERM;
                    ghbStrength.GsiParameters.ERMResidual = ERM_r;

                    // Update Young's Modulus.

                    if (ghbStrength.GsiParameters.ComputeRockMassElasticModulus)
                    {
                        // Only linear isotropic and orthotropic stiffness receive the modulus; any
                        // other stiffness type is left untouched even when
                        // ComputeRockMassElasticModulus is on.
                        if (this.MaterialStiffnessType == MaterialStiffnessType.LineraIsotropic)
                        {
                            var stiffnessProps = (IsotropicStiffness)this.Stiffness;
                            using (new SuppressionHelper(stiffnessProps))
                            {
                                stiffnessProps.LoadingData.YoungsModulus = ghbStrength.GsiParameters.ERM;
                                if (stiffnessProps.UseUnloading)
                                    stiffnessProps.UnloadingData.YoungsModulus = ghbStrength.GsiParameters.ERM;

                                // Residual moduli are set only for plastic materials, and only on
                                // loading or unloading data that use a residual modulus.
                                if (ghbStrength.IsPlastic == MaterialTypes.Plastic)
                                {
                                    if (stiffnessProps.LoadingData.UsesYoungsModulusResidual)
                                        stiffnessProps.LoadingData.YoungsModulusResidual =
                                            ghbStrength.GsiParameters.ERMResidual;

                                    if (stiffnessProps.UseUnloading)
                                        if (stiffnessProps.UnloadingData.UsesYoungsModulusResidual)
                                            stiffnessProps.UnloadingData.YoungsModulusResidual =
                                                ghbStrength.GsiParameters.ERMResidual;
                                }
                            }
                        }
                        else if (this.MaterialStiffnessType == MaterialStiffnessType.Orthotropic)
                        {
                            var stiffnessProps = (OrthotropicStiffness)this.Stiffness;
                            using (new SuppressionHelper(stiffnessProps))
                            {
                                // Orthotropic stiffness gets the peak rock mass modulus on all
                                // three axes; no residual value is written in this branch.
                                stiffnessProps.LoadingData.E1 = ghbStrength.GsiParameters.ERM;
                                stiffnessProps.LoadingData.E2 = ghbStrength.GsiParameters.ERM;
                                stiffnessProps.LoadingData.E3 = ghbStrength.GsiParameters.ERM;
                            }
                        }
                    }
                }
            }
        }
    }
}
