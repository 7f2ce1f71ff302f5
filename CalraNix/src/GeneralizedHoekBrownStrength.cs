/*
 * Holds the inputs of a generalized Hoek-Brown rock strength model and turns them into what a
 * plastic analysis and a property editor need. Peak and residual strength are entered either
 * directly as mb, s and a or through GSI, mi and D, which are stored in the nested GSIParameters
 * object; switching to GSI mode back-calculates GSI, mi and D from the current mb, s and a. Each
 * of the six GSI, mi and D setters writes into GsiParameters and then calls the material model's
 * OnGSICommandNoView. GetPlasticProperties packs the values into a fixed 11-slot array, buildTree
 * chooses which properties the editor shows and locks, and XML load and save share one key list.
 */
using System;
using LORRAVIA;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalraNix
{
    /// <summary>
    /// mb, s and a live in this class's own fields, while GSI, mi and D live only in the child
    /// GsiParameters object, which the wrapper properties read and write.
    /// </summary>
    public class GeneralizedHoekBrownStrength : MaterialStrength, DorraRa.IRFCProperty
    {
        /// <summary>
        /// Seeds every parameter with a default before the editor or an XML load sees it; the
        /// intact strength default is 100 MPa converted into the caller's unit system, so the
        /// stored number depends on that system.
        /// </summary>
        public GeneralizedHoekBrownStrength(DorraRa.Units units, MaterialModel _materialModel)
            : base(units)
        {
            curSystem = units.Unit_System;
            materialModel = _materialModel;

            _intactCompressiveStrength = units.convert_from_MPA(curSystem, 100);
            _mbParameter = 1;
            _sParameter = 0.001;
            _aParameter = 0.5;
            _mbParameterResidual = 1;
            _sParameterResidual = 0.001;
            _dilationParameter = 0;
            _aParameterResdidual = 0.5;

            // GsiParameters already exists from its field initializer when this body runs, so
            // restoreDefaults can fill it here before RegisterChild ties it to this object.
            GsiParameters.restoreDefaults(units);
            RegisterChild(GsiParameters);
        }

        /// <summary>
        /// Names the two ways of defining strength; UsingGSI_MI_D_Calc is a bool but is offered in
        /// the editor as a choice between these two entries.
        /// </summary>
        public enum eDefineType
        {
            [System.ComponentModel.Description("mb, s, a")]
            MB_S_A,
            [System.ComponentModel.Description("GSI, mi, D")]
            GSI_MI_D
        };

        /// <summary>
        /// Unit system captured at construction; the intact strength default is converted into it.
        /// </summary>
        private DorraRa.Units.UnitSystem curSystem;

        public MaterialModel materialModel;

        /// <summary>
        /// Starts in GSI mode; CovertToFromXML overwrites it from the UsingGSi key.
        /// </summary>
        bool _usingGSi = true;

        /// <summary>
        /// Switching GSI mode on calls Set_GSI_Mi_d_from_mb_s_a before _usingGSi is assigned, so
        /// the helper still sees the old mode and converts only when coming from mb, s, a; if the
        /// assignment ran first, the helper would see GSI mode and skip the conversion. Switching
        /// off leaves GsiParameters untouched and does not notify the material model.
        /// </summary>
        [LORRAVIA.DisplayProperty("Define by", "UsingGSI_MI_D_Calc")]
        [LORRAVIA.ComboProperty(typeof(eDefineType))]
        [LORRAVIA.ResettingProperty]
        public bool UsingGSI_MI_D_Calc { get => _usingGSi; set { using (new DorraRa.SuppressionHelper(this)) { if (value) { Set_GSI_Mi_d_from_mb_s_a(); } _usingGSi = value; if (_usingGSi) { materialModel.OnGSICommandNoView(); } OnPropertyChanged("UsingGSI_MI_D_Calc"); } } }

        /// <summary>
        /// This wrapper and the five GSI, mi and D wrappers below share one pattern inside a
        /// SuppressionHelper scope: store into GsiParameters, raise the change for the wrapper
        /// name, then let the material model react through OnGSICommandNoView.
        /// </summary>
        [LORRAVIA.DisplayProperty("GSI", "(0,inf)", 0, "GSIVAL")]
        [LORRAVIA.ResettingProperty]
        public double GSIVAL { get => GsiParameters.GSI; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.GSI = value; OnPropertyChanged("GSIVAL"); materialModel.OnGSICommandNoView(); } } }
        /// <summary>
        /// Picker commands come from the material model's CommandProvider; buildTree pairs each
        /// with its value node.
        /// </summary>
        public System.Windows.Input.ICommand GSIPickerCommand { get => materialModel.CommandProvider.GSIPickerCommand; }

        /// <summary>
        /// Unlike the peak wrappers, the residual ones carry no ResettingProperty attribute. While
        /// setResidualToPeak is on, this getter returns the peak GSI.
        /// </summary>
        [LORRAVIA.DisplayProperty("GSI Residual", "(0,inf)", 0, "GSIRESVAL")]
        public double GSIRESVAL { get => GsiParameters.GSIResidual; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.GSIResidual = value; OnPropertyChanged("GSIRESVAL"); materialModel.OnGSICommandNoView(); } } }
        public System.Windows.Input.ICommand GSIRESPickerCommand { get => materialModel.CommandProvider.GSIRESPickerCommand; }

        [LORRAVIA.DisplayProperty("mi", "(0,inf)", 0, "MIVAL")]
        [LORRAVIA.ResettingProperty]
        public double MIVAL { get => GsiParameters.IntactRockConstantMI; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.IntactRockConstantMI = value; OnPropertyChanged("MIVAL"); materialModel.OnGSICommandNoView(); } } }
        public System.Windows.Input.ICommand MIPickerCommand { get => materialModel.CommandProvider.MIPickerCommand; }

        [LORRAVIA.DisplayProperty("mi Residual", "(0,inf)", 0, "MIRESVAL")]
        public double MIRESVAL { get => GsiParameters.IntactRockConstantMIResidual; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.IntactRockConstantMIResidual = value; OnPropertyChanged("MIRESVAL"); materialModel.OnGSICommandNoView(); } } }
        public System.Windows.Input.ICommand MIRESPickerCommand { get => materialModel.CommandProvider.MIRESPickerCommand; }

        [LORRAVIA.DisplayProperty("D", "[0,1]", 0, "DVAL")]
        [LORRAVIA.ResettingProperty]
        public double DVAL { get => GsiParameters.DisturbanceFactorD; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.DisturbanceFactorD = value; OnPropertyChanged("DVAL"); materialModel.OnGSICommandNoView(); } } }
        public System.Windows.Input.ICommand DPickerCommand { get => materialModel.CommandProvider.DPickerCommand; }

        [LORRAVIA.DisplayProperty("D Residual", "[0,1]", 0, "DRESVAL")]
        public double DRESVAL { get => GsiParameters.DisturbanceFactorDResidual; set { using (new DorraRa.SuppressionHelper(this)) { GsiParameters.DisturbanceFactorDResidual = value; OnPropertyChanged("DRESVAL"); materialModel.OnGSICommandNoView(); } } }
        public System.Windows.Input.ICommand DRESPickerCommand { get => materialModel.CommandProvider.DRESPickerCommand; }

        /// <summary>
        /// Back-calculates peak and residual GSI, mi and D from the current mb, s, a sets and
        /// pushes them through the wrapper setters, so each of the six assignments also notifies
        /// the material model. Residual inputs come from the residual getters, which return the
        /// peak values while mbsaSetResidualToPeak is on.
        /// </summary>
        private void Set_GSI_Mi_d_from_mb_s_a()
        {
            // The check reads the old mode because the UsingGSI_MI_D_Calc setter calls this before
            // storing the new value; when already in GSI mode nothing is changed.
            if (!UsingGSI_MI_D_Calc)
            {
                double GSI, MI, D;
                ComputeGSIMIDFromMbSA(out GSI, out MI, out D, MbParameter, SParameter, AParameter);
                GSIVAL = GSI;
                MIVAL = MI;
                DVAL = D;

                double GSIRes, MIRes, DRes;
                ComputeGSIMIDFromMbSA(out GSIRes, out MIRes, out DRes, MbParameterResidual, SParameterResidual, AParameterResidual);
                GSIRESVAL = GSIRes;
                MIRESVAL = MIRes;
                DRESVAL = DRes;
            }
        }

        /// <summary>
        /// Inverts the relations a = 0.5 + (exp(-GSI/15) - exp(-20/3))/6, s = exp((GSI-100)/(9-3D))
        /// and mb = mi·exp((GSI-100)/(28-14D)), solving GSI from a, then D from s, then mi from mb,
        /// so each step uses the clamped result of the step before.
        /// </summary>
        private static void ComputeGSIMIDFromMbSA(out double GSI, out double MI, out double D, double mb, double s, double a)
        {
            // For a = 0.5 the log argument is exp(-20/3), giving GSI = -15 · (-20/3) = 100; a
            // larger a gives a smaller GSI.
            GSI = -15 * Math.Log(6 * (a - 0.5) + Math.Exp(-20.0 / 3.0));

            // GSI is held to [0,100] before it feeds the D and mi formulas.
            if (GSI > 100)
                GSI = 100;
            else if (GSI < 0)
                GSI = 0;

            // At GSI 100 the numerator GSI-100 is zero and the formula would give D = 3 (clamped
            // to 1), so D is forced to 0 instead. Worked case: GSI 70 and s = exp(-5) give D = 3 -
            // (-30)/(3·-5) = 3 - 2 = 1.
            if (GSI > 99.999999999999)
                D = 0;
            else
                D = 3 - (GSI - 100) / (3 * Math.Log(s));

            // D is held to [0,1]. With s = 1, log(s) is zero, so for GSI below 100 the quotient is
            // infinite and D clamps to 1; a NaN, as from a negative s, falls to 0.
            if (D > 1)
                D = 1;
            else if (D < 0 || double.IsNaN(D))
                D = 0;

            // With the clamped GSI and D: GSI 100 gives mi = mb, and GSI 70 with D 1 gives mi =
            // mb·exp(30/14), about 8.5 times mb.
            MI = mb / Math.Exp((GSI - 100) / (28 - 14 * D));
        }

        /// <summary>
        /// Residual-to-peak switch for GSI mode; the flag lives in GsiParameters, and the three
        /// residual wrapper names are raised so the editor re-reads them, since their values now
        /// depend on the flag.
        /// </summary>
        [LORRAVIA.DisplayProperty("Set Residual to Peak", "setResidualToPeak")]
        [LORRAVIA.ResettingProperty]
        public bool setResidualToPeak
        {
            get { return GsiParameters.UsePeakForResidual; }
            set { GsiParameters.UsePeakForResidual = value; OnPropertyChanged("GSIRESVAL"); OnPropertyChanged("DRESVAL"); OnPropertyChanged("MIRESVAL"); }
        }

        /// <summary>
        /// Residual-to-peak switch for mb, s, a mode; it only changes what the three residual
        /// getters return, never the stored residual fields, so turning it off shows the earlier
        /// residual values again.
        /// </summary>
        [LORRAVIA.DisplayProperty("Set Residual to Peak", "mbsaSetResidualToPeak")]
        [LORRAVIA.ResettingProperty]
        public bool mbsaSetResidualToPeak
        {
            get { return _mbsaSetResToPeak; }
            set { SetHelper<bool>(ref _mbsaSetResToPeak, value); }
        }

        /// <summary>
        /// Residual mb, s and a follow the peak by default.
        /// </summary>
        bool _mbsaSetResToPeak = true;

        /// <summary>
        /// Intact UCS; GetPlasticProperties also uses it for the Hoek-Martin tensile cutoff stress.
        /// </summary>
        [LORRAVIA.DisplayProperty("UCS of intact rock (intact)", "(0,inf)", 3, "IntactCompressiveStrength")]
        public double IntactCompressiveStrength { get { return _intactCompressiveStrength; } set { if (_intactCompressiveStrength != value) { _intactCompressiveStrength = value; OnPropertyChanged("IntactCompressiveStrength"); } } }
        public System.Windows.Input.ICommand IcsCommand { get => materialModel.CommandProvider.ICSPickerCommand; }

        /// <summary>
        /// Peak mb, s and a are plain stored values: setters raise a change only when the value
        /// differs, and none of them touches GsiParameters or the material model.
        /// </summary>
        [LORRAVIA.DisplayProperty("mb Parameter", "[0,inf)", 0, "MbParameter")]
        [LORRAVIA.ResettingProperty]
        public double MbParameter { get { return _mbParameter; } set { if (_mbParameter != value) { _mbParameter = value; OnPropertyChanged("MbParameter"); } } }

        [LORRAVIA.DisplayProperty("s Parameter", "[0,inf)", 0, "SParameter")]
        [LORRAVIA.ResettingProperty]
        public double SParameter { get { return _sParameter; } set { if (_sParameter != value) { _sParameter = value; OnPropertyChanged("SParameter"); } } }

        /// <summary>
        /// Dilation is shown only in mb, s, a mode; its editor range is bounded above by the
        /// residual mb.
        /// </summary>
        [LORRAVIA.DisplayProperty("Dilation Parameter", "[0,MbParameterResidual]", 0, "DilationParameter")]
        public double DilationParameter { get { return _dilationParameter; } set { if (value != _dilationParameter) { _dilationParameter = value; OnPropertyChanged("DilationParameter"); } } }

        [LORRAVIA.DisplayProperty("a Parameter", "[0,1]", 0, "AParameter")]
        [LORRAVIA.ResettingProperty]
        public double AParameter { get { return _aParameter; } set { if (value != _aParameter) { _aParameter = value; OnPropertyChanged("AParameter"); } } }

        /// <summary>
        /// The residual mb, s and a getters return the peak field while mbsaSetResidualToPeak is
        /// on; the setters always write the residual field, so a value typed while the flag is on
        /// is kept but not returned until the flag goes off.
        /// </summary>
        [LORRAVIA.DisplayProperty("Residual mb Parameter", "[0,inf)", 0, "MbParameterResidual")]
        public double MbParameterResidual { get { if (mbsaSetResidualToPeak) return _mbParameter; return _mbParameterResidual; } set { if (value != _mbParameterResidual) { _mbParameterResidual = value; OnPropertyChanged("MbParameterResidual"); } } }

        [LORRAVIA.DisplayProperty("Residual s Parameter", "[0,inf)", 0, "SParameterResidual")]
        public double SParameterResidual { get { if (mbsaSetResidualToPeak) return _sParameter; return _sParameterResidual; } set { if (value != _sParameterResidual) { _sParameterResidual = value; OnPropertyChanged("SParameterResidual"); } } }

        [LORRAVIA.DisplayProperty("Residual a Parameter", "[0,1]", 0, "AParameterResidual")]
        public double AParameterResidual { get { if (mbsaSetResidualToPeak) return _aParameter; return _aParameterResdidual; } set { if (value != _aParameterResdidual) { _aParameterResdidual = value; OnPropertyChanged("AParameterResidual"); } } }

        /// <summary>
        /// Decides which of TensionCutoffMi or TensionCutoffUD buildTree shows and how
        /// GetPlasticProperties fills slots 9 and 10.
        /// </summary>
        [LORRAVIA.DisplayProperty("Tensile Cutoff Type", "TensionCutoff")]
        [LORRAVIA.ComboProperty(typeof(TensionCutoffOption))]
        [LORRAVIA.ResettingProperty]
        public TensionCutoffOption TensionCutoff { get { return _TensionCutoff; } set { if (value != _TensionCutoff) { _TensionCutoff = value; OnPropertyChanged("TensionCutoff"); } } }

        /// <summary>
        /// One stored number sits behind both TensionCutoffMi and TensionCutoffUD, so changing the
        /// cutoff type reinterprets the same value as an mi for Hoek-Martin or as a stress for user
        /// defined.
        /// </summary>
        public double TensionCutoffValue { get { return _TensionCutoffValue; } set { if (_TensionCutoffValue != value) { _TensionCutoffValue = value; OnPropertyChanged("TensionCutoffValue"); } } }

        [LORRAVIA.DisplayProperty("Hoek-Martin mi", "[0,inf)", 0, "TensionCutoffMi")]
        public double TensionCutoffMi { get { return TensionCutoffValue; } set { TensionCutoffValue = value; } }

        [LORRAVIA.DisplayProperty("Tensile Cutoff", "[0,inf)", 3, "TensionCutoffUD")]
        public double TensionCutoffUD { get { return TensionCutoffValue; } set { TensionCutoffValue = value; } }

        /// <summary>
        /// Copies into another instance mostly through its public setters, so those assignments
        /// raise change events on the destination. Residual mb, s and a are read from the backing
        /// fields, not the getters, so the stored residuals survive even while the peak is being
        /// used.
        /// </summary>
        protected override void PropertyCopyTo(Object destination)
        {
            GeneralizedHoekBrownStrength hb = destination as GeneralizedHoekBrownStrength;

            base.PropertyCopyTo(hb);

            // Setting the destination's mode runs its setter, which may back-calculate GSI values
            // from the destination's own mb, s, a and notify its material model; the GSI copy at
            // the end overwrites whatever that wrote.
            hb.UsingGSI_MI_D_Calc = UsingGSI_MI_D_Calc;
            hb.IntactCompressiveStrength = _intactCompressiveStrength;

            hb.MbParameter = _mbParameter;
            hb.SParameter = _sParameter;
            hb.AParameter = _aParameter;

            hb.mbsaSetResidualToPeak = _mbsaSetResToPeak;
            hb.MbParameterResidual = _mbParameterResidual;
            hb.SParameterResidual = _sParameterResidual;

            hb.DilationParameter = _dilationParameter;
            hb.AParameterResidual = _aParameterResdidual;

            hb.TensionCutoff = TensionCutoff;
            hb.TensionCutoffValue = TensionCutoffValue;
            hb.setResidualToPeak = setResidualToPeak;

            // Copying the GSI child last makes the source's GSI, mi and D values the final state
            // after the setters above.
            GsiParameters.CopyTo(hb.GsiParameters);
        }

        // Icloneable
        public override Object Clone()
        {
            // The clone gets this instance's units object and material model reference, then is
            // passed to base.CopyTo.
            GeneralizedHoekBrownStrength hb = new GeneralizedHoekBrownStrength(PropertyUnits, materialModel);
            base.CopyTo(hb);

            return hb;
        }

        /// <summary>
        /// Packs the solver inputs into a fixed 11-slot array whose order its reader depends on: 0
        /// UCS, 1-3 peak mb, s, a, 4-6 residual mb, s, a, 7 dilation, 8 elastic modulus flag, 9
        /// cutoff on or off, 10 cutoff stress. GSI, mi and D are not read here.
        /// </summary>
        public override double[] GetPlasticProperties()
        {
            double[] returnVal = new double[11];
            returnVal[0] = IntactCompressiveStrength;
            returnVal[1] = MbParameter;
            returnVal[2] = SParameter;
            returnVal[3] = AParameter;

            // Residual slots go through the getters, so they carry the peak values while
            // mbsaSetResidualToPeak is on.
            returnVal[4] = MbParameterResidual;
            returnVal[5] = SParameterResidual;
            returnVal[6] = AParameterResidual;

            returnVal[7] = DilationParameter;
            returnVal[8] = 0.0; // Compute Elastic Modulus flag

            // NONE and any value outside the three named options both give a zero flag and zero
            // stress.
            if (TensionCutoff == TensionCutoffOption.NONE)
            {
                returnVal[9] = 0.0;
                returnVal[10] = 0.0;
            }
            else if (TensionCutoff == TensionCutoffOption.USER_DEFINED)
            {
                returnVal[9] = 1.0;
                returnVal[10] = TensionCutoffUD;
            }
            else if (TensionCutoff == TensionCutoffOption.HOEK_MARTIN)
            {
                returnVal[9] = 1.0;
                // Hoek-Martin cutoff stress is UCS / (0.7·mi + 8.62); UCS 100 with mi 10 gives 100
                // / 15.62 ≈ 6.40, in the UCS units.
                returnVal[10] = (IntactCompressiveStrength / (0.7 * TensionCutoffMi + 8.62));
            }
            else
            {
                returnVal[9] = 0.0;
                returnVal[10] = 0.0;
            }

            return returnVal;
        }

        /// <summary>
        /// Builds the editor layout for the mode and flags at the time of the call and updates
        /// Locker as a side effect.
        /// </summary>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree tree = new DorraRa.RFCPropertyTree(this);
            tree.AddNodeToRoot("IsPlastic");
            tree.AddNodeToRoot("UsingGSI_MI_D_Calc");

            int peak = tree.AddNodeToRoot("Peak Strength");
            tree.AddNodePairAsChild(peak, "IntactCompressiveStrength", "IcsCommand");

            // GSI mode shows GSI, mi and D with their pickers; mb, s, a mode shows the three plain
            // values.
            if (UsingGSI_MI_D_Calc)
            {
                tree.AddNodePairAsChild(peak, "GSIVAL", "GSIPickerCommand");
                tree.AddNodePairAsChild(peak, "MIVAL", "MIPickerCommand");
                tree.AddNodePairAsChild(peak, "DVAL", "DPickerCommand");
            }
            else
            {
                tree.AddNodeAsChild(peak, "MbParameter");
                tree.AddNodeAsChild(peak, "SParameter");
                tree.AddNodeAsChild(peak, "AParameter");
            }

            // Residual strength is listed only for plastic materials.
            if (IsPlastic == MaterialTypes.Plastic)
            {
                int resd = tree.AddNodeToRoot("Residual Strength");
                if (UsingGSI_MI_D_Calc)
                {
                    // The residual-to-peak switch is placed under the peak group, not the residual
                    // one.
                    tree.AddNodeAsChild(peak, "setResidualToPeak");

                    // While residuals follow the peak, the GSI residual nodes are still added but
                    // locked as hidden and without pickers; otherwise the locks are removed and
                    // the pickers added.
                    if (setResidualToPeak)
                    {
                        Locker.AddLock("GSIRESVAL", DorraRa.PropertyLocker.eLockReason.Hidden);
                        Locker.AddLock("MIRESVAL", DorraRa.PropertyLocker.eLockReason.Hidden);
                        Locker.AddLock("DRESVAL", DorraRa.PropertyLocker.eLockReason.Hidden);

                        tree.AddNodeAsChild(resd, "GSIRESVAL");
                        tree.AddNodeAsChild(resd, "MIRESVAL");
                        tree.AddNodeAsChild(resd, "DRESVAL");
                    }
                    else
                    {
                        Locker.RemoveLock("GSIRESVAL");
                        Locker.RemoveLock("MIRESVAL");
                        Locker.RemoveLock("DRESVAL");

                        tree.AddNodePairAsChild(resd, "GSIRESVAL", "GSIRESPickerCommand");
                        tree.AddNodePairAsChild(resd, "MIRESVAL", "MIRESPickerCommand");
                        tree.AddNodePairAsChild(resd, "DRESVAL", "DRESPickerCommand");
                    }
                }
                else
                {
                    // In mb, s, a mode the residual nodes are always added, with the hidden locks
                    // deciding visibility, and dilation appears only in this mode.
                    tree.AddNodeAsChild(peak, "mbsaSetResidualToPeak");
                    if (mbsaSetResidualToPeak)
                    {
                        Locker.AddLock("MbParameterResidual", DorraRa.PropertyLocker.eLockReason.Hidden);
                        Locker.AddLock("SParameterResidual", DorraRa.PropertyLocker.eLockReason.Hidden);
                        Locker.AddLock("AParameterResidual", DorraRa.PropertyLocker.eLockReason.Hidden);
                    }
                    else
                    {
                        Locker.RemoveLock("MbParameterResidual");
                        Locker.RemoveLock("SParameterResidual");
                        Locker.RemoveLock("AParameterResidual");
                    }

                    tree.AddNodeAsChild(resd, "MbParameterResidual");
                    tree.AddNodeAsChild(resd, "SParameterResidual");
                    tree.AddNodeAsChild(resd, "AParameterResidual");
                    tree.AddNodeAsChild(resd, "DilationParameter");
                }
            }

            // Only the cutoff input matching the chosen option is listed; NONE lists none.
            tree.AddNodeToRoot("TensionCutoff");
            if (TensionCutoff == TensionCutoffOption.USER_DEFINED)
            {
                tree.AddNodeToRoot("TensionCutoffUD");
            }
            else if (TensionCutoff == TensionCutoffOption.HOEK_MARTIN)
            {
                tree.AddNodeToRoot("TensionCutoffMi");
            }

            return tree;
        }

        // Xml conversion
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Base data is read first, then this class's keys, then GsiParameters from the same
            // element, so GSI keys sit beside these rather than in a child element.
            base.fromXML(xElement, xDoc);

            CovertToFromXML(xElement, xDoc);

            GsiParameters.fromXML(xElement, xDoc);
        }

        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Same order as fromXML, through the same CovertToFromXML key list.
            base.toXML(xElement, xDoc);

            CovertToFromXML(xElement, xDoc);

            GsiParameters.toXML(xElement, xDoc);

            return xElement;
        }

        /// <summary>
        /// Shared by load and save: each line passes the current field as the value for its key and
        /// stores the result back, so the key list and its defaults exist once. Changing a key
        /// string here changes which stored entry is matched for both.
        /// </summary>
        XObjectElement CovertToFromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _intactCompressiveStrength = xElement.Item("IntactCompressiveStrength", _intactCompressiveStrength);
            _mbParameter = xElement.Item("MbParameter", _mbParameter);
            _sParameter = xElement.Item("SParameter", _sParameter);
            _aParameter = xElement.Item("AParameter", _aParameter);
            // The key SetResidualtoPeak belongs to the mb, s, a flag; the GSI flag uses
            // SetResidualtoPeakGSI further down.
            _mbsaSetResToPeak = xElement.Item("SetResidualtoPeak", _mbsaSetResToPeak);
            _mbParameterResidual = xElement.Item("MbParameterResidual", _mbParameterResidual);
            _sParameterResidual = xElement.Item("SParameterResidual", _sParameterResidual);
            _dilationParameter = xElement.Item("DilationParameter", _dilationParameter);
            // Entries stored under this key are matched only by this exact spelling.
            _aParameterResdidual = xElement.Item("AParameterResdidual", _aParameterResdidual);
            _TensionCutoff = xElement.Item("TensionCutoff", _TensionCutoff);
            _TensionCutoffValue = xElement.Item("TensionCutoffValue", _TensionCutoffValue);
            _usingGSi = xElement.Item("UsingGSi", _usingGSi);
            // This flag goes through the property rather than a field, so it lands in
            // GsiParameters and raises change events; GsiParameters' own XML methods do not handle
            // it.
            setResidualToPeak = xElement.Item("SetResidualtoPeakGSI", setResidualToPeak);

            return xElement;
        }

        /// <summary>
        /// Read-only property; copies write into the existing child through CopyTo rather than
        /// replacing it.
        /// </summary>
        public GeneralizedHoekBrownStrength.GSIParameters GsiParameters { get => _gsiParameters; }
        protected GSIParameters _gsiParameters = new GSIParameters();

        /// <summary>
        /// Holds the GSI-side inputs for peak and residual strength plus rock mass modulus
        /// settings, with its own XML keys, copy logic and lock set.
        /// </summary>
        public class GSIParameters : DorraRa.PropertyBase, IXMLConvertible, DorraRa.ILockableProperty
        {
            /// <summary>
            /// Joint-condition rating modes; here they are only saved, loaded and copied.
            /// </summary>
            public enum JCondModeOptions
            {
                [LORRAVIA.DescriptionWithFileLabel("JCond89", "JCond89")]
                JCond89,
                [LORRAVIA.DescriptionWithFileLabel("JCond76", "JCond76")]
                JCond76,
                [LORRAVIA.DescriptionWithFileLabel("JrJa", "JrJa")]
                JrJa,
            }
            /// <summary>
            /// Selects the formula computeERM uses; it is saved as its integer value, so member
            /// order fixes the stored numbers.
            /// </summary>
            public enum RockMassElasticModulusMethod
            {
                [LORRAVIA.DescriptionWithFileLabel("Generalized Hoek Diederichs", "GeneralizedHoekDiederichs")]
                GENERALIZED_HOEK_DIEDERICHS,

                [LORRAVIA.DescriptionWithFileLabel("Simplified Hoek Diederichs", "SimplifiedHoekDiederichs")]
                SIMPLIFIED_HOEK_DIEDERICHS,

                [LORRAVIA.DescriptionWithFileLabel("Hoek, Carranza-Torres, Corkum", "HoekCarranzaTorresCorkum")]
                HOEK_CARRANZA_TORRES_CORKUM
            }

            public GSIParameters()
            {

            }

            /// <summary>
            /// Called by the outer constructor; sets GSI 100, D 0 and mi 10 for peak and residual
            /// and a Generalized Hoek-Diederichs modulus driven by Ei. RQD, JCond and JrJa keep
            /// their field initializers.
            /// </summary>
            public void restoreDefaults(DorraRa.Units units)
            {
                GSI = 100;
                GSIResidual = 100;
                IntactRockConstantMI = 10;
                IntactRockConstantMIResidual = 10;
                DisturbanceFactorD = 0;
                DisturbanceFactorDResidual = 0;
                ComputeRockMassElasticModulus = true;
                ERMMethod = RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS;
                GHD_UseEiNotMR = true;
                GHD_Ei = units.convert_pressure(20000, 0);
                GHD_MR = 400;
            }

            /// <summary>
            /// Writes every input, including RQD and joint-condition values; ERM, ERMResidual and
            /// UsePeakForResidual are not written, so fromXML leaves them at their previous values.
            /// </summary>
            public virtual XObjectElement toXML(XObjectElement xGSI, XDocumentWithMetadata xDoc)
            {
                xGSI.Item("GSI", GSI);
                xGSI.Item("GSIResidual", GSIResidual);
                xGSI.Item("IntactRockConstantMI", IntactRockConstantMI);
                xGSI.Item("IntactRockConstantMIResidual", IntactRockConstantMIResidual);
                xGSI.Item("DisturbanceFactorD", DisturbanceFactorD);
                xGSI.Item("DisturbanceFactorDResidual", DisturbanceFactorDResidual);
                xGSI.Item("ComputeRockMassElasticModulus", ComputeRockMassElasticModulus);
                xGSI.Item("ERMMethod", (int)ERMMethod);
                xGSI.Item("GHD_UseEiNotMR", GHD_UseEiNotMR);
                xGSI.Item("GHD_Ei", GHD_Ei);
                xGSI.Item("GHD_MR", GHD_MR);
                xGSI.Item("RQD", RQD);
                xGSI.Item("RQDResidual", RQDResidual);
                xGSI.Item("JCond89", JCond89);
                xGSI.Item("JCond89Residual", JCond89Residual);
                xGSI.Item("JCond76", JCond76);
                xGSI.Item("JCond76Residual", JCond76Residual);
                xGSI.Item("JRJA", JRJA);
                xGSI.Item("JRJAResidual", JRJAResidual);
                xGSI.Item("JCondMode", JCondMode);
                xGSI.Item("JCondModeResidual", JCondModeResidual);

                return xGSI;
            }


            public virtual void fromXML(XObjectElement xGSI, XDocumentWithMetadata xDoc)
            {
                GSI = xGSI.Item("GSI", GSI);
                GSIResidual = xGSI.Item("GSIResidual", GSIResidual);
                IntactRockConstantMI = xGSI.Item("IntactRockConstantMI", IntactRockConstantMI);
                IntactRockConstantMIResidual = xGSI.Item("IntactRockConstantMIResidual", IntactRockConstantMIResidual);
                DisturbanceFactorD = xGSI.Item("DisturbanceFactorD", DisturbanceFactorD);
                DisturbanceFactorDResidual = xGSI.Item("DisturbanceFactorDResidual", DisturbanceFactorDResidual);
                ComputeRockMassElasticModulus = xGSI.Item("ComputeRockMassElasticModulus", ComputeRockMassElasticModulus);
                // The integer is cast back without a range check, so an out-of-range stored number
                // yields an unnamed enum value, for which computeERM returns 0.
                ERMMethod = (RockMassElasticModulusMethod)xGSI.Item("ERMMethod", (int)ERMMethod);
                GHD_UseEiNotMR = xGSI.Item("GHD_UseEiNotMR", GHD_UseEiNotMR);
                GHD_Ei = xGSI.Item("GHD_Ei", GHD_Ei);
                GHD_MR = xGSI.Item("GHD_MR", GHD_MR);
                RQD = xGSI.Item("RQD", RQD);
                RQDResidual = xGSI.Item("RQDResidual", RQDResidual);
                JCond89 = xGSI.Item("JCond89", JCond89);
                JCond89Residual = xGSI.Item("JCond89Residual", JCond89Residual);
                JCond76 = xGSI.Item("JCond76", JCond76);
                JCond76Residual = xGSI.Item("JCond76Residual", JCond76Residual);
                JRJA = xGSI.Item("JRJA", JRJA);
                JRJAResidual = xGSI.Item("JRJAResidual", JRJAResidual);
                JCondMode = xGSI.Item("JCondMode", JCondMode);
                JCondModeResidual = xGSI.Item("JCondModeResidual", JCondModeResidual);
            }

            /// <summary>
            /// Recomputes peak and residual modulus from the current GSI and D pairs with the
            /// shared method, Ei or MR setting and intact strength; the results are in the units
            /// passed in. Reading the residual GSI and D here also copies the peak into their
            /// fields while UsePeakForResidual is on.
            /// </summary>
            public void updateERM(double intactCompressiveStrength, DorraRa.Units units)
            {
                ERM = computeERM(ERMMethod, GSI, DisturbanceFactorD, GHD_UseEiNotMR, GHD_Ei, GHD_MR, intactCompressiveStrength, units);
                ERMResidual = computeERM(ERMMethod, GSIResidual, DisturbanceFactorDResidual, GHD_UseEiNotMR, GHD_Ei, GHD_MR, intactCompressiveStrength, units);
            }

            /// <summary>
            /// Only Ei carries pressure units here; GHD_MR multiplies the strength in computeERM
            /// and so has no unit to convert.
            /// </summary>
            public virtual void ConvertToUnit(DorraRa.Units oldUnit, DorraRa.Units newUnit)
            {
                // The IntactCompressiveStrength is changed in the Generalized_HB Intact compressive strength.
                GHD_Ei = DorraRa.Units.SpecialConversions(_ghd_Ei, oldUnit, newUnit, DorraRa.UnitType.PRESSURE);
            }

            /// <summary>
            /// Lock set for this object's properties; PropertyCopyTo copies it into the
            /// destination's locker.
            /// </summary>
            public DorraRa.PropertyLocker Locker { get; set; } = new DorraRa.PropertyLocker();

            /// <summary>
            /// Changing the flag raises changes for the three residual names, since their getters
            /// depend on it.
            /// </summary>
            public bool UsePeakForResidual
            {
                get => _usePeakVals;
                set { SetHelper<bool>(ref _usePeakVals, value); OnPropertyChanged("GSIResidual"); OnPropertyChanged("IntactRockConstantMIResidual"); OnPropertyChanged("DisturbanceFactorDResidual"); }
            }

            public double GSI { get { return _gsi; } set { SetHelper<double>(ref _gsi, value); } }
            /// <summary>
            /// While UsePeakForResidual is on, reading this copies the peak into the residual field
            /// before returning it, so the stored residual is overwritten; turning the flag off
            /// afterwards shows the last peak value read, not the earlier residual. The mi and D
            /// residuals below behave the same way.
            /// </summary>
            public double GSIResidual
            {
                get
                {
                    if (UsePeakForResidual)
                        _gsiResidual = _gsi;
                    return _gsiResidual;
                }
                set { SetHelper<double>(ref _gsiResidual, value); }
            }

            public double IntactRockConstantMI { get => _intactRockConstantMI; set { SetHelper<double>(ref _intactRockConstantMI, value); } }
            public double IntactRockConstantMIResidual
            {
                get
                {
                    if (UsePeakForResidual)
                        _intactRockConstantMIResidual = _intactRockConstantMI;
                    return _intactRockConstantMIResidual;
                }
                set { SetHelper<double>(ref _intactRockConstantMIResidual, value); }
            }

            public double DisturbanceFactorD { get => _disturbanceFactorD; set { SetHelper<double>(ref _disturbanceFactorD, value); } }
            public double DisturbanceFactorDResidual
            {
                get
                {
                    if (UsePeakForResidual)
                        _disturbanceFactorDResidual = _disturbanceFactorD;
                    return _disturbanceFactorDResidual;
                }
                set { SetHelper<double>(ref _disturbanceFactorDResidual, value); }
            }

            /// <summary>
            /// RQD, joint condition and JrJa pairs are plain stored values with field defaults; no
            /// calculation here reads them.
            /// </summary>
            public double RQD { get => _rqd; set { SetHelper<double>(ref _rqd, value); } }
            public double RQDResidual { get => _rqdResidual; set { SetHelper<double>(ref _rqdResidual, value); } }

            public double JCond89 { get => _jCond89; set { SetHelper<double>(ref _jCond89, value); } }
            public double JCond89Residual { get => _jCond89Residual; set { SetHelper<double>(ref _jCond89Residual, value); } }

            public double JCond76 { get => _jCond76; set { SetHelper<double>(ref _jCond76, value); } }
            public double JCond76Residual { get => _jCond76Residual; set { SetHelper<double>(ref _jCond76Residual, value); } }

            public double JRJA { get => _jrja; set { SetHelper<double>(ref _jrja, value); } }
            public double JRJAResidual { get => _jrjaResidual; set { SetHelper<double>(ref _jrjaResidual, value); } }

            public JCondModeOptions JCondMode { get => _jCondMode; set { SetHelper<JCondModeOptions>(ref _jCondMode, value); } }
            public JCondModeOptions JCondModeResidual { get => _jCondModeResidual; set { SetHelper<JCondModeOptions>(ref _jCondModeResidual, value); } }

            /// <summary>
            /// ComputeRockMassElasticModulus is stored, saved and copied, but computeERM and
            /// updateERM do not read it.
            /// </summary>
            public bool ComputeRockMassElasticModulus { get { return _computeRockMassElasticModulus; } set { SetHelper<bool>(ref _computeRockMassElasticModulus, value); } }
            public double ERM { get { return _erm; } set { SetHelper<double>(ref _erm, value); } }
            public double ERMResidual { get { return _ermResidual; } set { SetHelper<double>(ref _ermResidual, value); } }

            public RockMassElasticModulusMethod ERMMethod { get { return _ermMethod; } set { SetHelper<RockMassElasticModulusMethod>(ref _ermMethod, value); } }
            /// <summary>
            /// GHD_UseEiNotMR picks the Generalized Hoek-Diederichs base: Ei directly when true,
            /// otherwise GHD_MR times the intact strength.
            /// </summary>
            public bool GHD_UseEiNotMR { get { return _ghd_UseEiNotMR; } set { SetHelper<bool>(ref _ghd_UseEiNotMR, value); } }
            public double GHD_MR { get { return _ghd_MR; } set { SetHelper<double>(ref _ghd_MR, value); } }
            public double GHD_Ei { get { return _ghd_Ei; }  set { SetHelper<double>(ref _ghd_Ei, value); } }

            /// <summary>
            /// Residual GSI, mi and D follow the peak by default.
            /// </summary>
            bool _usePeakVals = true;

            bool _computeRockMassElasticModulus;

            double _gsi;
            double _gsiResidual;

            double _intactRockConstantMI;
            double _intactRockConstantMIResidual;

            double _disturbanceFactorD;
            double _disturbanceFactorDResidual;

            double _rqd = 30;
            double _rqdResidual = 30;

            double _jCond89 = 10;
            double _jCond89Residual = 10;

            double _jCond76 = 10;
            double _jCond76Residual = 10;

            double _jrja = 2;
            double _jrjaResidual = 2;

            JCondModeOptions _jCondMode;
            JCondModeOptions _jCondModeResidual;

            double _erm;
            double _ermResidual;
            RockMassElasticModulusMethod _ermMethod;

            bool _ghd_UseEiNotMR;
            double _ghd_MR;
            double _ghd_Ei;

            /// <summary>
            /// Computes a rock mass modulus in MPa and converts it back to the caller's units, so
            /// the fitted constants always see MPa inputs whatever unit system is active. A method
            /// value outside the three cases leaves erm at 0.
            /// </summary>
            public double computeERM(RockMassElasticModulusMethod method, double gsi, double d, bool useEiNotMR, double Ei, double MR, double ICS, DorraRa.Units units)
            {
                double erm = 0;

                // Convert to MPa
                DorraRa.Units unitsMPA = new DorraRa.Units();
                // Scratch unit object fixed to metric MPa, used as target and then source of the
                // conversions.
                unitsMPA.Unit_System = DorraRa.Units.UnitSystem.RFC_METRIC_MPA;

                double ics_MPa = DorraRa.Units.SpecialConversions(ICS, units, unitsMPA, DorraRa.UnitType.PRESSURE);
                double Ei_MPa = DorraRa.Units.SpecialConversions(Ei, units, unitsMPA, DorraRa.UnitType.PRESSURE);

                switch (method)
                {
                    case RockMassElasticModulusMethod.HOEK_CARRANZA_TORRES_CORKUM:
                        // Hoek, Carranza-Torres, Corkum: UCS below 100 MPa scales the modulus by
                        // sqrt(UCS/100), otherwise the factor is 1. Example: UCS 50 MPa, GSI 50, D
                        // 0 gives 1000 · 0.707 · 10 ≈ 7071 MPa.
                        if (ics_MPa < 100)
                            erm = 1000 * (1.0 - (d / 2.0)) * Math.Sqrt(ics_MPa / 100.0) * Math.Pow(10.0, (gsi - 10.0) / 40.0);
                        else
                            erm = 1000 * (1.0 - (d / 2.0)) * Math.Pow(10.0, (gsi - 10.0) / 40.0);
                        break;
                    case RockMassElasticModulusMethod.SIMPLIFIED_HOEK_DIEDERICHS:
                        // Simplified Hoek-Diederichs needs only GSI and D; GSI 100 with D 0 gives
                        // 100000 / (1 + exp(-25/11)) ≈ 90660 MPa.
                        erm = 100000 * ((1.0 - d / 2.0) / (1.0 + Math.Exp((75.0 + 25.0 * d - gsi) / 11.0)));
                        break;
                    case RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS:
                        {
                            double Erm_General;
                            // Base modulus is Ei, or MR times UCS in MPa when useEiNotMR is false;
                            // MR 400 with UCS 100 MPa gives 40000 MPa.
                            if (useEiNotMR)
                                Erm_General = Ei_MPa;
                            else
                                Erm_General = MR * ics_MPa;

                            // For D in [0,1] the 0.02 term keeps at least 2% of the base modulus
                            // at low GSI. Example: base 20000 MPa, GSI 100, D 0 gives 20000 ·
                            // (0.02 + 1/(1 + exp(-40/11))) ≈ 19890 MPa.
                            erm = Erm_General * (0.02 + (1.0 - (d / 2.0)) / (1.0 + Math.Exp((60.0 + 15.0 * d - gsi) / 11.0)));
                        }
                        break;
                }

                return DorraRa.Units.SpecialConversions(erm, unitsMPA, units, DorraRa.UnitType.PRESSURE);
            }

            // Icloneable
            public override Object Clone()
            {
                // The clone starts with no values and is then passed to base.CopyTo.
                GSIParameters g = new GSIParameters();
                base.CopyTo(g); // Register for children usage
                return g;
            }

            /// <summary>
            /// Copies the GSI, mi and D pairs and modulus settings field by field, bypassing their
            /// setters, while the flag, RQD and joint values go through their setters.
            /// </summary>
            protected override void PropertyCopyTo(Object destination)
            {
                GSIParameters dest = destination as GSIParameters;

                // The flag is copied first, but the residual fields are then copied raw, so the
                // destination keeps the source's stored residuals even while the flag is on.
                dest.UsePeakForResidual = UsePeakForResidual;

                dest._gsi = _gsi;
                dest._gsiResidual = _gsiResidual;

                dest._intactRockConstantMI = _intactRockConstantMI;
                dest._intactRockConstantMIResidual = _intactRockConstantMIResidual;

                dest._disturbanceFactorD = _disturbanceFactorD;
                dest._disturbanceFactorDResidual = _disturbanceFactorDResidual;
                dest._computeRockMassElasticModulus = _computeRockMassElasticModulus;
                dest._erm = _erm;
                dest._ermResidual = _ermResidual;
                dest._ghd_Ei = _ghd_Ei;
                dest._ghd_MR = _ghd_MR;
                dest._ghd_UseEiNotMR = _ghd_UseEiNotMR;
                dest._ermMethod = _ermMethod;

                dest.RQD = RQD;
                dest.RQDResidual = RQDResidual;
                dest.JCond89 = JCond89;
                dest.JCond89Residual = JCond89Residual;
                dest.JCond76 = JCond76;
                dest.JCond76Residual = JCond76Residual;
                dest.JRJA = JRJA;
                dest.JRJAResidual = JRJAResidual;

                dest.JCondMode = JCondMode;
                dest.JCondModeResidual = JCondModeResidual;
                Locker.CopyTo(dest.Locker);
            }
        }

        /// <summary>
        /// GetPlasticProperties maps NONE to cutoff flag 0 and the other two options to flag 1.
        /// </summary>
        public enum TensionCutoffOption
        {
            [LORRAVIA.DescriptionWithFileLabel("None", "NONE")]
            NONE,
            [LORRAVIA.DescriptionWithFileLabel("Hoek-Martin 2014", "HOEK_MARTIN")]
            HOEK_MARTIN,
            [LORRAVIA.DescriptionWithFileLabel("User Defined", "USER_DEFINED")]
            USER_DEFINED,
        };

        /// <summary>
        /// Backing fields for the mb, s, a set; the residual ones are returned only while
        /// mbsaSetResidualToPeak is off.
        /// </summary>
        double _intactCompressiveStrength;
        double _mbParameter;
        double _sParameter;
        double _dilationParameter;
        double _aParameter;
        double _mbParameterResidual;
        double _sParameterResidual;
        double _aParameterResdidual;

        TensionCutoffOption _TensionCutoff;

        /// <summary>
        /// Shared by both cutoff inputs and starts at 0.
        /// </summary>
        double _TensionCutoffValue = 0.0;
    };
}
