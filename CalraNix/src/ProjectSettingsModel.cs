/*
 * Holds solver settings for a project: tolerance type and values, iteration limit, solution type,
 * stiffness values, an optional stress increment ratio, and a units object. Public setters go
 * through the inherited SetHelper, while RestoreDefaults and fromXML write the fields directly.
 * The constructor loads defaults and then registers the units object as a child. Clone builds a
 * fresh instance and passes it to the inherited CopyTo; PropertyCopyTo copies every setting
 * through the destination's setters. fromXML and toXML use the private field names as XML keys.
 */
using LORRAVIA;
using DorraRa;

namespace CalraNix
{
    /// <summary>
    /// Project settings model
    /// </summary>
    public class ProjectSettingsModel : PropertyBase, IXMLConvertible
    {
        /// <summary>
        /// These fields are set directly by RestoreDefaults and fromXML, bypassing the setters and
        /// SetHelper.
        /// </summary>
        private eToleranceType _toleranceType;
        private double _stressTolerance;
        private double _strainTolerance;
        private int _maxIterations;
        private bool _useStressIncrementRatio;
        private double _stressIncrementRatio;
        private eSolutionType _solutionType;
        private double _initialStiffness;
        private int _iterationforupdateTStiffness;
        private double _minacceleratedInitialStiffness;
        private double _maxacceleratedInitialStiffness;


        /// <summary>
        /// Created once per instance; RestoreDefaults, PropertyCopyTo and fromXML all fill this
        /// object in place, and the Units setter is the only code here that replaces the reference.
        /// </summary>
        private DorraRa.Units _units = new DorraRa.Units();

        public DorraRa.Units Units
        {
            get { return _units; }
            set { SetHelper<DorraRa.Units>(ref _units, value, nameof(Units)); }
        }

        public eToleranceType ToleranceType
        {
            get { return _toleranceType; }
            set { SetHelper<eToleranceType>(ref _toleranceType, value, nameof(ToleranceType)); }
        }

        public double StressTolerance
        {
            get { return _stressTolerance; }
            set { SetHelper<double>(ref _stressTolerance, value, nameof(StressTolerance)); }
        }

        public double StrainTolerance
        {
            get { return _strainTolerance; }
            set { SetHelper<double>(ref _strainTolerance, value, nameof(StrainTolerance)); }
        }

        public int MaxIterations
        {
            get { return _maxIterations; }
            set { SetHelper<int>(ref _maxIterations, value, nameof(MaxIterations)); }
        }

        public bool UseStressIncrementRatio
        {
            get { return _useStressIncrementRatio; }
            set { SetHelper<bool>(ref _useStressIncrementRatio, value, nameof(UseStressIncrementRatio)); }
        }

        public double StressIncrementRatio
        {
            get { return _stressIncrementRatio; }
            set { SetHelper<double>(ref _stressIncrementRatio, value, nameof(StressIncrementRatio)); }
        }

        public eSolutionType SolutionType
        {
            get { return _solutionType; }
            set { SetHelper<eSolutionType>(ref _solutionType, value, nameof(SolutionType)); }
        }

        public double InitialStiffness
        {
            get { return _initialStiffness; }
            set { SetHelper<double>(ref _initialStiffness, value, nameof(InitialStiffness)); }
        }

        public int IterationForUpdateTStiffness
        {
            get { return _iterationforupdateTStiffness; }
            set { SetHelper<int>(ref _iterationforupdateTStiffness, value, nameof(IterationForUpdateTStiffness)); }
        }

        public double MinAcceleratedInitialStiffness
        {
            get { return _minacceleratedInitialStiffness; }
            set { SetHelper<double>(ref _minacceleratedInitialStiffness, value, nameof(MinAcceleratedInitialStiffness)); }
        }

        public double MaxAcceleratedInitialStiffness
        {
            get { return _maxacceleratedInitialStiffness; }
            set { SetHelper<double>(ref _maxacceleratedInitialStiffness, value, nameof(MaxAcceleratedInitialStiffness)); }
        }

        /// <summary>
        /// RestoreDefaults refills _units in place, so the object registered here stays the one
        /// the Units property returns.
        /// </summary>
        public ProjectSettingsModel()
        {
            RestoreDefaults();
            RegisterChild(_units);
        }

        public void RestoreDefaults()
        {
            // Copying a new default Units into _units resets its contents without replacing the
            // instance.
            _units.copyFrom(new DorraRa.Units());
            _toleranceType = eToleranceType.StressCalculation;
            _stressTolerance = 0.001;
            _strainTolerance = 0.001;
            // Defaults: both tolerances 0.001, 500 iterations and a stress increment ratio of 1.0
            // that stays off.
            _maxIterations = 500;
            _solutionType = eSolutionType.AcceleratedInitialStiffnessType;
            _useStressIncrementRatio = false;
            _stressIncrementRatio = 1.0;
            _initialStiffness = 0;
            _iterationforupdateTStiffness = 0;
            // The accelerated initial stiffness range defaults to 0.2 through 5.0, while the
            // initial stiffness and the update iteration count start at 0.
            _minacceleratedInitialStiffness = 0.2;
            _maxacceleratedInitialStiffness = 5.0;
        }

        public override object Clone()
        {
            // The new instance already holds defaults and a registered units object, and CopyTo
            // then overwrites its values.
            ProjectSettingsModel clone = new ProjectSettingsModel();
            this.CopyTo(clone);
            return clone;
        }

        protected override void PropertyCopyTo(object destination)
        {
            // The destination must be a ProjectSettingsModel; with any other type, d is null and
            // the next line throws NullReferenceException.
            var d = destination as ProjectSettingsModel;

            // Units are copied into the destination's own object, so that object stays the child
            // its constructor registered.
            d.Units.copyFrom(_units);

            d.ToleranceType = _toleranceType;
            d.StressTolerance = _stressTolerance;
            d.StrainTolerance = _strainTolerance;
            d.MaxIterations = _maxIterations;
            d.SolutionType = _solutionType;
            d.InitialStiffness = _initialStiffness;
            d.IterationForUpdateTStiffness = _iterationforupdateTStiffness;
            d.MinAcceleratedInitialStiffness = _minacceleratedInitialStiffness;
            d.MaxAcceleratedInitialStiffness = _maxacceleratedInitialStiffness;
            d.UseStressIncrementRatio = _useStressIncrementRatio;
            d.StressIncrementRatio = _stressIncrementRatio;
        }

        public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _units.fromXML(xElement.ObjectElement("_units"), xDoc);
            // Each Item call passes the current field value as its fallback, so a missing key
            // leaves that field as it was; on a newly built model, an absent _maxIterations keeps
            // 500.
            _toleranceType = xElement.Item<eToleranceType>(nameof(_toleranceType), _toleranceType);
            _stressTolerance = xElement.Item<double>(nameof(_stressTolerance), _stressTolerance);
            _strainTolerance = xElement.Item<double>(nameof(_strainTolerance), _strainTolerance);
            _maxIterations = xElement.Item<int>(nameof(_maxIterations), _maxIterations);
            _solutionType = xElement.Item<eSolutionType>(nameof(_solutionType), _solutionType);
            _initialStiffness = xElement.Item<double>(nameof(_initialStiffness), _initialStiffness);
            _iterationforupdateTStiffness = xElement.Item<int>(nameof(_iterationforupdateTStiffness), _iterationforupdateTStiffness);
            _minacceleratedInitialStiffness = xElement.Item<double>(nameof(_minacceleratedInitialStiffness), _minacceleratedInitialStiffness);
            _maxacceleratedInitialStiffness= xElement.Item<double>(nameof(_maxacceleratedInitialStiffness), _maxacceleratedInitialStiffness);
            _useStressIncrementRatio= xElement.Item<bool>(nameof(_useStressIncrementRatio), _useStressIncrementRatio);
            _stressIncrementRatio = xElement.Item<double>(nameof(_stressIncrementRatio), _stressIncrementRatio);
        }

        public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Units are written as a nested element named "_units", the name fromXML reads back.
            xElement.Add(_units.toXML(new XObjectElement("_units", typeof(DorraRa.Units)), xDoc));
            // Keys come from nameof on the private fields, so renaming a field changes its XML
            // key, and files holding the old key fall back to the current value when read.
            xElement.Item<eToleranceType>(nameof(_toleranceType), _toleranceType);
            xElement.Item<double>(nameof(_stressTolerance), _stressTolerance);
            xElement.Item<double>(nameof(_strainTolerance), _strainTolerance);
            xElement.Item<int>(nameof(_maxIterations), _maxIterations);
            xElement.Item<eSolutionType>(nameof(_solutionType), _solutionType);
            xElement.Item<double>(nameof(_initialStiffness), _initialStiffness);
            xElement.Item<int>(nameof(_iterationforupdateTStiffness), _iterationforupdateTStiffness);
            xElement.Item<double>(nameof(_minacceleratedInitialStiffness), _minacceleratedInitialStiffness);
            xElement.Item<double>(nameof(_maxacceleratedInitialStiffness), _maxacceleratedInitialStiffness);
            xElement.Item<bool>(nameof(_useStressIncrementRatio), _useStressIncrementRatio);
            xElement.Item<double>(nameof(_stressIncrementRatio), _stressIncrementRatio);
            // Returns the element passed in, now filled, so the caller can attach it to a parent.
            return xElement;
        }
    }
}
