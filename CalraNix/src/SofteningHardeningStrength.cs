/*
 * Holds the settings of a plastic strength model made of a cone and an optional cap. Each part
 * hardens either through one scalar or through a table of plastic-strain points. Edits go through
 * properties that call SetHelper, and buildTree lays them out for display, showing different nodes
 * depending on the two hardening-type flags. GetPlasticProperties flattens everything into one
 * double array: a 23-slot header followed by the three tables as (strain, value) pairs.
 * toXML/fromXML persist the backing fields and the tables as nested elements, while
 * PropertyCopyTo/Clone duplicate an instance with fresh point objects. fromXML and PropertyCopyTo
 * clear and refill the existing collection instances rather than replacing them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using LORRAVIA; using DorraRa;

namespace CalraNix
{
    /// <summary>
    /// Strength model flagged as plastic that keeps its owning MaterialModel so the command
    /// properties can reach the owner's CommandProvider.
    /// </summary>
    public class SofteningHardeningStrength : MaterialStrength
    {
        /// <summary>Mutual reference with the owner</summary>
        MaterialModel _mat = null;


        /// <summary>
        /// Scalar backing fields; toXML and fromXML read and write these directly instead of going
        /// through the property setters.
        /// </summary>
        double _tensileStrength;
        double _frictionAngle;
        double _cohesion;
        CapType _cap;

        double _initialMeanStress;
        double _lambdaKappa;
        double _dilationAngle;
        double _hardeningProperty;
        /// <summary>
        /// These flags start true here and are set true again by restoreDefaults; each is presented
        /// through ComboProperty as a two-member enum.
        /// </summary>
        bool _capIsExponential = true;
        bool _coneIsHardening = true;
        bool _coneIsCompactDilation = true;
        /// <summary>
        /// Point tables: the matching property getter replaces a null field with a new collection
        /// of five default points.
        /// </summary>
        DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint> _frictionAnglePoints;
        DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint> _cohesionPoints;
        DorraRa.SuppressablePreviewableObservableCollection<MeanStressPoint> _meanStressPoints;

        /// <summary>
        /// Private enums used only as ComboProperty choices for the boolean hardening-type
        /// properties; each member carries display text and a file label.
        /// </summary>
        enum eConeHardeningType
        {
            [DescriptionWithFileLabelAttribute("Tabular", "TABULAR")]
            TABULAR,
            [DescriptionWithFileLabelAttribute("Hardening Property", "HARDENING_PROPERTY")]
            HARDENING_PROPERTY
        }
        enum eCapHardeningType
        {
            [DescriptionWithFileLabelAttribute("Tabular", "TABULAR")]
            TABULAR,
            [DescriptionWithFileLabelAttribute("Exponential", "EXPONENTIAL")]
            EXPONENTIAL
        }
        /// <summary>
        /// Choices for ConeIsCompactDilation; unlike the other enums it uses a plain Description
        /// with no file label.
        /// </summary>
        public enum eConeDilationType
        {
            [Description("Dilation Only")]
            DILATION_ANGLE,
            [Description("Compact Dilation")]
            DILATION_COMPACTION
        }
        /// <summary>
        /// GetPlasticProperties maps NONE, VERTICAL and ELLIPTICAL to -1, 0 and 1 in slot 8.
        /// </summary>
        public enum CapType
        {
            [DescriptionWithFileLabelAttribute("None", "NONE")]
            NONE,
            [DescriptionWithFileLabelAttribute("Vertical", "VERTICAL")]
            VERTICAL,
            [DescriptionWithFileLabelAttribute("Elliptical", "ELLIPTICAL")]
            ELLIPTICAL
        }

        public SofteningHardeningStrength(DorraRa.Units units, MaterialModel mat) : base(units)
        {
            IsPlastic = MaterialTypes.Plastic;
            // restoreDefaults runs before _mat is assigned, so nothing it calls may depend on the
            // owner.
            restoreDefaults(units);
            _mat = mat;

            // Registration happens after restoreDefaults, so the instances registered are the ones
            // it just cleared and refilled with two points each.
            RegisterChild(FrictionAnglePoints);
            RegisterChild(CohesionPoints);
            RegisterChild(MeanStressPoints);
        }

        /// <summary>
        /// The destination is cast with as; a destination of another type becomes null and the
        /// first assignment throws NullReferenceException.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            SofteningHardeningStrength newSoftening = destination as SofteningHardeningStrength;

            // Scalars are copied through the public setters, so the destination's SetHelper runs
            // for each one.
            newSoftening.TensileStrength = TensileStrength;
            newSoftening.FrictionAngle = FrictionAngle;
            newSoftening.Cohesion = Cohesion;
            newSoftening.Cap = Cap;
            newSoftening.LambdaKappa = LambdaKappa;
            newSoftening.InitialMeanStress = InitialMeanStress;
            newSoftening.HardeningProperty = HardeningProperty;
            newSoftening.DilationAngle = DilationAngle;
            newSoftening.CapIsExponential = CapIsExponential;
            newSoftening.ConeIsHardening = ConeIsHardening;
            newSoftening.ConeIsCompactDilation = ConeIsCompactDilation;
            // Points are cloned into the destination's existing collections rather than assigning
            // this object's collections, so the two objects never share point instances and the
            // destination keeps the collections registered in its constructor.
            newSoftening.FrictionAnglePoints.Clear();
            foreach (FrictionAnglePoint fap in FrictionAnglePoints)
                newSoftening.FrictionAnglePoints.Add(fap.clone() as FrictionAnglePoint);
            newSoftening.CohesionPoints.Clear();
            foreach (CohesionPoint cp in CohesionPoints)
                newSoftening.CohesionPoints.Add(cp.clone() as CohesionPoint);
            newSoftening.MeanStressPoints.Clear();
            foreach (MeanStressPoint msp in MeanStressPoints)
                newSoftening.MeanStressPoints.Add(msp.clone() as MeanStressPoint);
        }

        /// <summary>
        /// The copy is built with the same units and the same owner, so both instances refer to one
        /// MaterialModel; its constructor first fills defaults, which CopyTo then overwrites.
        /// </summary>
        public override object Clone()
        {
            SofteningHardeningStrength newMaterial = new SofteningHardeningStrength(PropertyUnits, _mat);
            // Copy the property values
            CopyTo(newMaterial);
            return newMaterial;
        }

        /// <summary>
        /// Layout: slots 0–22 form the header, followed by friction (strain, angle) pairs, then
        /// cohesion (strain, cohesion) pairs, then mean-stress (strain, stress) pairs. With two
        /// points in each table, tensOffset = 23 + 4 = 27, compOffset = 27 + 4 = 31, and the array
        /// length is 31 + 4 = 35. Friction pairs fill 23–26, cohesion pairs 27–30 and mean-stress
        /// pairs 31–34.
        /// </summary>
        public override double[] GetPlasticProperties()
        {
            int offset = 23;
            int tensOffset = offset + FrictionAnglePoints.Count * 2;
            int compOffset = tensOffset + CohesionPoints.Count * 2;
            double[] retval = new double[compOffset + MeanStressPoints.Count * 2];
            retval[0] = Cohesion;
            retval[1] = FrictionAngle;
            retval[2] = DilationAngle;
            retval[3] = TensileStrength;
            // Slots 4, 11 and 12 are fixed constants. Slot 5 is 0 when ConeIsCompactDilation is
            // true and -1 otherwise. Slot 6 is 0 when ConeIsHardening is true and 1 otherwise.
            retval[4] = -1;
            retval[5] = ConeIsCompactDilation ? 0 : -1;
            retval[6] = ConeIsHardening ? 0 : 1;
            retval[7] = HardeningProperty;
            // A Cap outside the three listed values leaves slot 8 at 0.0, the same value as
            // VERTICAL.
            if (Cap == CapType.NONE)
                retval[8] = -1;
            else if (Cap == CapType.VERTICAL)
                retval[8] = 0;
            else if (Cap == CapType.ELLIPTICAL)
                retval[8] = 1;
            // Slot 9 is 0 for exponential cap hardening and 1 for tabular.
            retval[9] = CapIsExponential ? 0 : 1;
            retval[10] = LambdaKappa;
            retval[11] = 1;
            retval[12] = 1;
            retval[13] = InitialMeanStress;
            // The three table lengths are written as doubles in slots 20–22. Slots 14–19 are never
            // assigned and stay 0.0.
            retval[20] = FrictionAnglePoints.Count;
            retval[21] = CohesionPoints.Count;
            retval[22] = MeanStressPoints.Count;
            // Each table is written in collection order, so its order is what the consumer of this
            // array receives.
            for (int i = 0; i < FrictionAnglePoints.Count; i++)
            {
                retval[offset + i * 2] = FrictionAnglePoints[i].PlasticStrain;
                retval[offset + i * 2 + 1] = FrictionAnglePoints[i].FrictionAngle;
            }
            for (int i = 0; i < CohesionPoints.Count; i++)
            {
                retval[tensOffset + i * 2] = CohesionPoints[i].PlasticStrain;
                retval[tensOffset + i * 2 + 1] = CohesionPoints[i].Cohesion;
            }
            for (int i = 0; i < MeanStressPoints.Count; i++)
            {
                retval[compOffset + i * 2] = MeanStressPoints[i].PlasticStrain;
                retval[compOffset + i * 2 + 1] = MeanStressPoints[i].MeanStress;
            }

            return retval;
        }
        /// <summary>
        /// Puts every property back to its default and leaves each table with exactly two default
        /// points. The constructor relies on this running before the owner is set.
        /// </summary>
        public void restoreDefaults(DorraRa.Units units)
        {
            // load default properties
            if (units.UseLargeDefaults)
            {
                // The two cohesion defaults differ by a factor of 1000 and are chosen by
                // units.UseLargeDefaults before passing through convert_pressure.
                Cohesion = units.convert_pressure(10.5, 1);
            }
            else
            {
                Cohesion = units.convert_pressure(0.0105, 1);
            }
            // Pressure-valued defaults go through units.convert_pressure; the angles and
            // dimensionless values are assigned as-is.
            TensileStrength = units.convert_pressure(0, (byte)1);
            FrictionAngle = 35.0;
            Cap = CapType.NONE;
            InitialMeanStress = units.convert_pressure(1, (byte)1);
            LambdaKappa = 0.000;
            HardeningProperty = 0.005;
            DilationAngle = 0;
            CapIsExponential = true;
            ConeIsHardening = true;
            ConeIsCompactDilation = true;

            // Clear is called through the property first, which creates the field if it is still
            // null. The following Add calls go straight to the field and would throw if that step
            // were skipped.
            FrictionAnglePoints.Clear();
            _frictionAnglePoints.Add(new FrictionAnglePoint());
            _frictionAnglePoints.Add(new FrictionAnglePoint());
            CohesionPoints.Clear();
            _cohesionPoints.Add(new CohesionPoint());
            _cohesionPoints.Add(new CohesionPoint());
            MeanStressPoints.Clear();
            _meanStressPoints.Add(new MeanStressPoint());
            _meanStressPoints.Add(new MeanStressPoint());
        }
        /// <summary>
        /// Scalars are written from the backing fields under the same names fromXML reads. Each
        /// table is written as a count item plus a nested element holding one child per point.
        /// </summary>
        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            xElement.Item("TensileStrength", _tensileStrength);
            xElement.Item("FrictionAngle", _frictionAngle);
            xElement.Item("Cohesion", _cohesion);
            xElement.Item("Cap", _cap);
            xElement.Item("InitialMeanStress", _initialMeanStress);
            xElement.Item("LambdaKappa", _lambdaKappa);
            xElement.Item("HardeningProperty", _hardeningProperty);
            xElement.Item("DilationAngle", _dilationAngle);
            xElement.Item("CapIsExponential", _capIsExponential);
            xElement.Item("ConeIsHardening", _coneIsHardening);
            xElement.Item("ConeIsCompactDilation", _coneIsCompactDilation);

            // Points are serialized in collection order under elements named
            // One_FrictionAnglePoint, One_CohesionPoint and One_MeanStressPoint.
            xElement.Item("FrictionAnglePointsCount", FrictionAnglePoints.Count);
            XObjectElement xFrictionAnglePoints = new XObjectElement("FrictionAnglePoints", typeof(DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint>));
            foreach (FrictionAnglePoint point in FrictionAnglePoints)
            {
                xFrictionAnglePoints.Add(point.toXML(new XObjectElement("One_FrictionAnglePoint", point.GetType()), xDoc));
            }
            xElement.Add(xFrictionAnglePoints);

            xElement.Item("CohesionPointsCount", CohesionPoints.Count);
            XObjectElement xCohesionPoints = new XObjectElement("CohesionPoints", typeof(DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint>));
            foreach (CohesionPoint point in CohesionPoints)
            {
                xCohesionPoints.Add(point.toXML(new XObjectElement("One_CohesionPoint", point.GetType()), xDoc));
            }
            xElement.Add(xCohesionPoints);

            xElement.Item("MeanStressPointsCount", MeanStressPoints.Count);
            XObjectElement xMeanStressPoints = new XObjectElement("MeanStressPoints", typeof(DorraRa.SuppressablePreviewableObservableCollection<MeanStressPoint>));
            foreach (MeanStressPoint point in MeanStressPoints)
            {
                xMeanStressPoints.Add(point.toXML(new XObjectElement("One_MeanStressPoint", point.GetType()), xDoc));
            }
            xElement.Add(xMeanStressPoints);
            return xElement;
        }

        /// <summary>
        /// Each scalar falls back to its current field value when its item is absent, so missing
        /// entries keep the defaults set by the constructor.
        /// </summary>
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _tensileStrength = xElement.Item("TensileStrength", _tensileStrength);
            _frictionAngle = xElement.Item("FrictionAngle", _frictionAngle);
            _cohesion = xElement.Item("Cohesion", _cohesion);
            // Unlike the other items, a missing Cap falls back to ELLIPTICAL rather than the
            // current value, which restoreDefaults sets to NONE.
            _cap = xElement.Item("Cap", CapType.ELLIPTICAL);
            _initialMeanStress = xElement.Item("InitialMeanStress", _initialMeanStress);
            _lambdaKappa = xElement.Item("LambdaKappa", _lambdaKappa);
            _hardeningProperty = xElement.Item("HardeningProperty", _hardeningProperty);
            _dilationAngle = xElement.Item("DilationAngle", _dilationAngle);
            _capIsExponential = xElement.Item("CapIsExponential", _capIsExponential);
            _coneIsHardening = xElement.Item("ConeIsHardening", _coneIsHardening);
            _coneIsCompactDilation = xElement.Item("ConeIsCompactDilation", _coneIsCompactDilation);

            // The stored count is read but not used. The table is rebuilt from the child elements
            // that are actually present, and it stays empty when the FrictionAnglePoints element
            // is missing.
            FrictionAnglePoints.Clear();
            xElement.Item("FrictionAnglePointsCount", 0);
            XObjectElement xFrictionAnglePoints = xElement.ObjectElement("FrictionAnglePoints");
            if (xFrictionAnglePoints != null)
            {
                foreach (var xFrictionAnglePoint in xFrictionAnglePoints.ObjectElements())
                {
                    FrictionAnglePoint point = new FrictionAnglePoint();
                    point.fromXML(xFrictionAnglePoint, xDoc);
                    FrictionAnglePoints.Add(point);
                }
            }

            // Same rebuild as the friction table, so a file without a CohesionPoints element
            // leaves zero cohesion points.
            CohesionPoints.Clear();
            xElement.Item("CohesionPointsCount", 0);
            XObjectElement xCohesionPoints = xElement.ObjectElement("CohesionPoints");
            if (xCohesionPoints != null)
            {
                foreach (var xCohesionPoint in xCohesionPoints.ObjectElements())
                {
                    CohesionPoint point = new CohesionPoint();
                    point.fromXML(xCohesionPoint, xDoc);
                    CohesionPoints.Add(point);
                }
            }

            // Same rebuild again, applied to the existing MeanStressPoints instance.
            MeanStressPoints.Clear();
            xElement.Item("MeanStressPointsCount", 0);
            XObjectElement xMeanStressPoints = xElement.ObjectElement("MeanStressPoints");
            if (xMeanStressPoints != null)
            {
                foreach (var xMeanStressPoint in xMeanStressPoints.ObjectElements())
                {
                    MeanStressPoint point = new MeanStressPoint();
                    point.fromXML(xMeanStressPoint, xDoc);
                    MeanStressPoints.Add(point);
                }
            }
        }

        /// <summary>
        /// The range string describes the allowed range for display; this setter does not check or
        /// clamp the value.
        /// </summary>
        [DisplayPropertyAttribute("Peak Tensile Strength", "[0,inf)", 3, "TensileStrength")]
        public double TensileStrength
        {
            get { return _tensileStrength; }
            set
            {
                SetHelper(ref _tensileStrength, value, "TensileStrength");
            }
        }

        /// <summary>
        /// Stored in degrees, with a display range of [0,90]; restoreDefaults sets it to 35.
        /// </summary>
        [DisplayPropertyAttribute("Peak Friction Angle", "[0,90]", 18, "FrictionAngle")]
        public double FrictionAngle
        {
            get { return _frictionAngle; }
            set
            {
                SetHelper(ref _frictionAngle, value, "FrictionAngle");
            }
        }
        [DisplayPropertyAttribute("Peak Cohesion", "[0,inf)", 3, "Cohesion")]
        public double Cohesion
        {
            get { return _cohesion; }
            set
            {
                SetHelper(ref _cohesion, value, "Cohesion");
            }
        }

        [DisplayPropertyAttribute("Cap Type", "Cap")]
        [ComboProperty(typeof(CapType))]
        public CapType Cap
        {
            get { return _cap; }
            set
            {
                SetHelper(ref _cap, value, "Cap");
            }
        }

        [DisplayPropertyAttribute("Initial Mean Stress", "(-inf,inf)", 3, "InitialMeanStress")]
        public double InitialMeanStress
        {
            get { return _initialMeanStress; }
            set
            {
                SetHelper(ref _initialMeanStress, value, "InitialMeanStress");
            }
        }

        [DisplayPropertyAttribute("Lambda Kappa", "(-inf,inf)", 0, "LambdaKappa")]
        public double LambdaKappa
        {
            get { return _lambdaKappa; }
            set
            {
                SetHelper(ref _lambdaKappa, value, "LambdaKappa");
            }
        }

        /// <summary>
        /// Its display range is bounded by FrictionAngle, but this setter does not compare the two
        /// values.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Angle", "[0,FrictionAngle]", 18, "DilationAngle")]
        public double DilationAngle
        {
            get { return _dilationAngle; }
            set
            {
                SetHelper(ref _dilationAngle, value, "DilationAngle");
            }
        }

        /// <summary>
        /// Shown by buildTree only when ConeIsHardening is true, and written to slot 7 regardless.
        /// </summary>
        [DisplayPropertyAttribute("Hardening Property", "[0,inf)", 0, "HardeningProperty")]
        public double HardeningProperty
        {
            get { return _hardeningProperty; }
            set
            {
                SetHelper(ref _hardeningProperty, value, "HardeningProperty");
            }
        }

        /// <summary>
        /// When true, buildTree shows LambdaKappa; when false, it shows the MeanStress command. It
        /// is one of the two properties marked ResettingProperty.
        /// </summary>
        [DisplayPropertyAttribute("Cap Hardening Type", "CapIsExponential")]
        [ComboProperty(typeof(eCapHardeningType))]
        [ResettingProperty]
        public bool CapIsExponential
        {
            get { return _capIsExponential; }
            set
            {
                SetHelper(ref _capIsExponential, value, "CapIsExponential");
            }
        }

        /// <summary>
        /// When true, buildTree shows HardeningProperty; when false, it shows the ConeHardening
        /// command. It is the other ResettingProperty.
        /// </summary>
        [DisplayPropertyAttribute("Cone Hardening Type", "ConeIsHardening")]
        [ComboProperty(typeof(eConeHardeningType))]
        [ResettingProperty]
        public bool ConeIsHardening
        {
            get { return _coneIsHardening; }
            set
            {
                SetHelper(ref _coneIsHardening, value, "ConeIsHardening");
            }
        }

        /// <summary>
        /// Affects only slot 5 of the plastic property array and the combo display; no node in
        /// buildTree depends on it.
        /// </summary>
        [DisplayPropertyAttribute("Cone Dilation Type", "ConeIsCompactDilation")]
        [ComboProperty(typeof(eConeDilationType))]
        public bool ConeIsCompactDilation
        {
            get { return _coneIsCompactDilation; }
            set
            {
                SetHelper(ref _coneIsCompactDilation, value, "ConeIsCompactDilation");
            }
        }
        // This is a fake variable, which is used to store two lines of properties, both lines will be delt with in individual dialogs
        [DisplayPropertyAttribute("Cone Hardening", "ConeHardeningPoints")]
        [SubDialogProperty]
        public Tuple<DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint>, DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint>> ConeHardeningPoints
        {
            // Each read builds a new Tuple around the live collections, so edits to their items
            // change this object directly.
            get { return new Tuple<DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint>, DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint>>(FrictionAnglePoints, CohesionPoints); }
            set
            {
                // Replaces both collection references without calling RegisterChild, unlike the
                // constructor. A null tuple throws on Item1.
                FrictionAnglePoints = value.Item1;
                CohesionPoints = value.Item2;
            }
        }

        /// <summary>
        /// Lazy creation with five points only happens while the field is null; the constructor's
        /// restoreDefaults call immediately clears and refills it with two points.
        /// </summary>
        public DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint> FrictionAnglePoints
        {
            get
            {
                if (_frictionAnglePoints == null)
                {
                    _frictionAnglePoints = new DorraRa.SuppressablePreviewableObservableCollection<FrictionAnglePoint>();
                    for (int i = 0; i < 5; ++i)
                        _frictionAnglePoints.Add(new FrictionAnglePoint());
                }
                return _frictionAnglePoints;
            }
            set
            {
                // Accepts any reference, including null; the next get then creates a fresh
                // collection of five default points.
                _frictionAnglePoints = value;
            }
        }
        public DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint> CohesionPoints
        {
            get
            {
                if (_cohesionPoints == null)
                {
                    _cohesionPoints = new DorraRa.SuppressablePreviewableObservableCollection<CohesionPoint>();
                    for (int i = 0; i < 5; ++i)
                        _cohesionPoints.Add(new CohesionPoint());
                }
                return _cohesionPoints;
            }
            set
            {
                _cohesionPoints = value;
            }
        }
        /// <summary>
        /// Only this table is exposed directly as a sub-dialog; the friction and cohesion tables
        /// are reached through ConeHardeningPoints.
        /// </summary>
        [DisplayPropertyAttribute("Mean Stress", "MeanStressPoints")]
        [SubDialogProperty]
        public DorraRa.SuppressablePreviewableObservableCollection<MeanStressPoint> MeanStressPoints
        {
            get
            {
                if (_meanStressPoints == null)
                {
                    _meanStressPoints = new DorraRa.SuppressablePreviewableObservableCollection<MeanStressPoint>();
                    for (int i = 0; i < 5; ++i)
                        _meanStressPoints.Add(new MeanStressPoint());
                }
                return _meanStressPoints;
            }
            set
            {
                _meanStressPoints = value;
            }
        }


        #region commands

        RelayCommand _conehardening;
        RelayCommand _meanstress;

        /// <summary>
        /// Delegates to the owner's CommandProvider, so reading it throws NullReferenceException
        /// when the object was built without an owner.
        /// </summary>
        [DisplayPropertyAttribute("Cone Hardening", "ConeHardening")]
        public ICommand ConeHardening
        {
            get
            {
                return _mat.CommandProvider.ConeHardening;
            }
        }
        private void OnConeHardening(object parameter)
        {
        }
        /// <summary>
        /// Same delegation as ConeHardening; buildTree shows this command only when
        /// CapIsExponential is false.
        /// </summary>
        [DisplayPropertyAttribute("Mean Stress", "MeanStress")]
        public ICommand MeanStress
        {
            get
            {
                return _mat.CommandProvider.MeanStress;
            }
        }
        private void OnMeanStress(object parameter)
        {
        }

        #endregion
        /// <summary>
        /// Nodes are added by property name, so renaming a property requires changing the matching
        /// string here.
        /// </summary>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree tree = new DorraRa.RFCPropertyTree(this);

            tree.AddNodeToRoot("TensileStrength");
            tree.AddNodeToRoot("FrictionAngle");
            tree.AddNodeToRoot("Cohesion");

            // The cone BranchInterval
            int coneInterval = tree.AddNodeToRoot("Cone Properties");
            tree.AddNodeAsChild(coneInterval, "ConeIsHardening");
            // The cone branch shows either the scalar HardeningProperty or the ConeHardening
            // command, never both.
            if (ConeIsHardening)
                tree.AddNodeAsChild(coneInterval, "HardeningProperty");
            else
                tree.AddNodeAsChild(coneInterval, "ConeHardening");
            tree.AddNodeAsChild(coneInterval, "DilationAngle");
            tree.AddNodeAsChild(coneInterval, "ConeIsCompactDilation");

            int capInterval = tree.AddNodeToRoot("Cap Properties");
            tree.AddNodeAsChild(capInterval, "Cap");
            tree.AddNodeAsChild(capInterval, "CapIsExponential");
            tree.AddNodeAsChild(capInterval, "InitialMeanStress");
            // The cap branch shows LambdaKappa or the MeanStress command, depending on
            // CapIsExponential.
            if (CapIsExponential)
                tree.AddNodeAsChild(capInterval, "LambdaKappa");
            else
                tree.AddNodeAsChild(capInterval, "MeanStress");

            return tree;
        }

        #region inner classes

        /// <summary>
        /// One row of the cap table; it appears in the plastic property array as a (volumetric
        /// strain, mean stress) pair.
        /// </summary>
        public class MeanStressPoint
        {
            [DisplayName("Vol. Plastic Strain")]
            public double PlasticStrain { get; set; }

            [DisplayName("msp : Mean Stress (%u) : %pressure")]
            public double MeanStress { get; set; }
            public MeanStressPoint()
            {
                restoreDefault();
            }
            /// <summary>
            /// Builds a new point with both values copied, so edits to the copy never reach the
            /// source table.
            /// </summary>
            public MeanStressPoint clone()
            {
                return new MeanStressPoint() { MeanStress = this.MeanStress, PlasticStrain = PlasticStrain };
            }
            /// <summary>
            /// Both values default to 1, and fromXML keeps them when the matching items are
            /// missing.
            /// </summary>
            public void restoreDefault()
            {
                PlasticStrain = 1;
                MeanStress = 1;
            }
            /// <summary>
            /// Each item falls back to the point's current value, so an element missing an item
            /// keeps that field's default of 1.
            /// </summary>
            public void fromXML(XObjectElement xMeanStress, XDocumentWithMetadata xDoc)
            {
                PlasticStrain = xMeanStress.Item("PlasticStrain", PlasticStrain);
                MeanStress = xMeanStress.Item("MeanStress", MeanStress);
            }
            public XObjectElement toXML(XObjectElement xMeanStress, XDocumentWithMetadata xDoc)
            {
                xMeanStress.Item("PlasticStrain", PlasticStrain);
                xMeanStress.Item("MeanStress", MeanStress);
                return xMeanStress;
            }

        }
        /// <summary>
        /// One row of the cone friction table, written to the array as a (strain, angle) pair in
        /// the block starting at slot 23.
        /// </summary>
        public class FrictionAnglePoint
        {
            [DisplayName("dev. Plastic Strain")]
            public double PlasticStrain { get; set; }

            [DisplayName("Friction Angle (deg)")]
            public double FrictionAngle { get; set; }

            public FrictionAnglePoint()
            {
                restoreDefault();
            }
            /// <summary>
            /// Copies both values into a new point, giving PropertyCopyTo independent points.
            /// </summary>
            public FrictionAnglePoint clone()
            {
                return new FrictionAnglePoint() { FrictionAngle = this.FrictionAngle, PlasticStrain = this.PlasticStrain };
            }
            public void restoreDefault()
            {
                PlasticStrain = 1;
                FrictionAngle = 1;
            }
            /// <summary>
            /// Missing items keep the current values, which are 1 for a newly constructed point.
            /// </summary>
            public void fromXML(XObjectElement xFrictionAngle, XDocumentWithMetadata xDoc)
            {
                PlasticStrain = xFrictionAngle.Item("PlasticStrain", PlasticStrain);
                FrictionAngle = xFrictionAngle.Item("FrictionAngle", FrictionAngle);
            }
            public XObjectElement toXML(XObjectElement xFrictionAngle, XDocumentWithMetadata xDoc)
            {
                xFrictionAngle.Item("PlasticStrain", PlasticStrain);
                xFrictionAngle.Item("FrictionAngle", FrictionAngle);
                return xFrictionAngle;
            }
        }

        /// <summary>
        /// One row of the cone cohesion table, written to the array as a (strain, cohesion) pair
        /// after the friction block.
        /// </summary>
        public class CohesionPoint
        {
            [DisplayName("dev. Plastic Strain")]
            public double PlasticStrain { get; set; }

            [DisplayName("cp : Cohesion (%u) : %pressure")]
            public double Cohesion { get; set; }
            public CohesionPoint()
            {
                restoreDefault();
            }
            /// <summary>
            /// Copies both values into a new point, giving PropertyCopyTo independent points.
            /// </summary>
            public CohesionPoint clone()
            {
                return new CohesionPoint() { Cohesion = this.Cohesion, PlasticStrain = this.PlasticStrain };
            }
            public void restoreDefault()
            {
                PlasticStrain = 1;
                Cohesion = 1;
            }
            /// <summary>
            /// Missing items keep the current values, which are 1 for a newly constructed point.
            /// </summary>
            public void fromXML(XObjectElement xCohesion, XDocumentWithMetadata xDoc)
            {
                PlasticStrain = xCohesion.Item("PlasticStrain", PlasticStrain);
                Cohesion = xCohesion.Item("Cohesion", Cohesion);
            }
            public XObjectElement toXML(XObjectElement xCohesion, XDocumentWithMetadata xDoc)
            {
                xCohesion.Item("PlasticStrain", PlasticStrain);
                xCohesion.Item("Cohesion", Cohesion);
                return xCohesion;
            }
        }

        #endregion
    }
}
