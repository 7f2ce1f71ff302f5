/*
 * Holds the input parameters for a Cam clay or modified Cam clay soil strength model and moves
 * them between the property display, XML and copies of the object. The constructor fills every
 * parameter from restoreDefaults, and it uses the supplied units for the one pressure-valued
 * default. Clone builds a fresh default object the same way and then copies this one's state over
 * it. Two enum selectors decide which member of each alternative pair (N or Gamma, OCR or
 * preconsolidation stress) buildTree shows. Both members of each pair are always stored, copied
 * and serialized.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;
using DorraRa;


namespace CalraNix
{
  public class CamClayStrength : MaterialStrength
  {
    /// <summary>
    /// Chooses whether the specific volume at unit pressure is given on the normal compression line
    /// (N) or the critical state line (Gamma); buildTree lists only the matching parameter.
    /// </summary>
    public enum SpecificVolumeAtUnitPressureType
    {
      [DescriptionWithFileLabel("Normal Compression Line (N)", "NormalCompressionLine")] NORMAL_COMPRESSION_LINE_N = 0,
      [DescriptionWithFileLabel("Critical State Line (Gamma)", "CriticalStateLine")] CRITICAL_STATE_LINE_GAMMA  
    }
    /// <summary>
    /// Chooses whether the initial state is given as an overconsolidation ratio or a
    /// preconsolidation pressure; buildTree lists only the matching parameter.
    /// </summary>
    public enum InitialStateOfConsolidationType
    {
      [DescriptionWithFileLabel("Overconsolidation Ratio (OCR)", "OverConsolidationRatio")] OVERCONSOLIDATION_RATIO_OCR = 0,
      [DescriptionWithFileLabel("Preconsolidation Pressure (Po)", "PreConsolidationPressure")] PRECONSOLIDATION_PRESSURE_PO,
    }
    // Create some storage space for the material properties.
    private double _criticalStateLineSlopeM;
    private double _lambda;
    private double _kappa;
    private SpecificVolumeAtUnitPressureType _specificVolumeAtUnitPressure;    
    private double _normalCompressionLineN;
    private double _criticalStateLineGamma;
    private InitialStateOfConsolidationType _initialStateOfConsolidation;
    private double _overconsolidationRatio;
    private double _preconsolidationStress;

    //Is modified cam clay
    public bool IsModifiedCamClay { get; set; }

    /// <summary>
    /// IsModifiedCamClay is assigned before restoreDefaults runs, and restoreDefaults never touches
    /// it, so the flag passed here survives the reset.
    /// </summary>
    public CamClayStrength(DorraRa.Units units, bool isModifiedCamClay = false): base(units) 
    {
      IsModifiedCamClay = isModifiedCamClay;
      restoreDefaults(units);
    }


    // Override the property CopyTo function.
    protected override void PropertyCopyTo(object destination)
    {
      // The as cast gives null when destination is not a CamClayStrength, so the first assignment
      // below then throws NullReferenceException; callers must pass this type.
      var tptr = (destination as CamClayStrength);
      tptr.IsModifiedCamClay = IsModifiedCamClay;
      // The two selectors and the M, Lambda and Kappa values go through the property setters and
      // so through SetHelper, while the four alternative-pair values below are written straight to
      // the fields.
      tptr.SpecificVolumeAtUnitPressure = SpecificVolumeAtUnitPressure;
      tptr.InitialStateOfConsolidation = InitialStateOfConsolidation;
      tptr.CriticalStateLineSlopeM = CriticalStateLineSlopeM;
      tptr.Lambda = Lambda;
      tptr.Kappa = Kappa;
      tptr._normalCompressionLineN = _normalCompressionLineN;
      tptr._criticalStateLineGamma = _criticalStateLineGamma;
      tptr._overconsolidationRatio = _overconsolidationRatio;
      tptr._preconsolidationStress = _preconsolidationStress;
    }

    // Create a clone function for this material type.
    public override object Clone()
    {
      // The constructor already runs restoreDefaults with the same units and model flag, so CopyTo
      // only has to copy this object's state over a complete default object.
      CamClayStrength Clone = new CamClayStrength(PropertyUnits, IsModifiedCamClay);
      this.CopyTo(Clone);
      return Clone;
    }

    // Return the plastic properties of the material.
    public override double[] GetPlasticProperties()
    {
      double[] tret = new double[1];
      return tret;
    }

    // Restore the default values.
    public void restoreDefaults(DorraRa.Units units)
    {
      // The defaults select N and OCR, so a fresh object shows N = 2.61 and OCR = 2, while Gamma =
      // 2.5 and the preconsolidation stress are kept but hidden.
      CriticalStateLineSlopeM = 1.3;
      Lambda = 0.15;
      Kappa = 0.025;
      SpecificVolumeAtUnitPressure = SpecificVolumeAtUnitPressureType.NORMAL_COMPRESSION_LINE_N;
      _criticalStateLineGamma = 2.5;
      _normalCompressionLineN = 2.61;
      InitialStateOfConsolidation = InitialStateOfConsolidationType.OVERCONSOLIDATION_RATIO_OCR;
      _overconsolidationRatio = 2;
      // This is the only default that depends on units; 0.2 is passed through
      // units.convert_pressure before it is stored.
      _preconsolidationStress = units.convert_pressure(0.2, 4);
    }

    /// <summary>
    /// Writes every field under a fixed key, including both members of each pair; each key must
    /// match the one fromXML reads, for example OverConsolidationRatio, which differs in case from
    /// the property name OverconsolidationRatio.
    /// </summary>
    public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
    {
      base.toXML(xElement, xDoc);
      xElement.Item("IsModifiedCamClay", IsModifiedCamClay);
      xElement.Item("CriticalStateLineSlopeM", _criticalStateLineSlopeM);
      xElement.Item("Lambda", _lambda);
      xElement.Item("Kappa", _kappa);
      xElement.Item<SpecificVolumeAtUnitPressureType>("SpecificVolumeAtUnitPressure", _specificVolumeAtUnitPressure);
      xElement.Item("NormalCompressionLineN", _normalCompressionLineN);
      xElement.Item("CriticalStateLineGamma", _criticalStateLineGamma);
      xElement.Item<InitialStateOfConsolidationType >("InitialStateOfConsolidation", _initialStateOfConsolidation);
      xElement.Item("PreconsolidationStress",_preconsolidationStress);
      xElement.Item("OverConsolidationRatio",_overconsolidationRatio);
      return xElement;
    }

    /// <summary>
    /// Most reads pass the current field as the fallback, so an entry missing from the XML keeps
    /// the constructor default; values go straight into the fields, so SetHelper is not called.
    /// </summary>
    public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
    {
      base.fromXML(xElement, xDoc);
      IsModifiedCamClay = xElement.Item("IsModifiedCamClay", IsModifiedCamClay);
      _criticalStateLineSlopeM = xElement.Item("CriticalStateLineSlopeM", _criticalStateLineSlopeM);
      _lambda = xElement.Item("Lambda", _lambda);
      _kappa = xElement.Item("Kappa", _kappa);
      // Here the fallback is a fixed constant: an element with no entry for this key loads as
      // CRITICAL_STATE_LINE_GAMMA, not the NORMAL_COMPRESSION_LINE_N set by restoreDefaults.
      _specificVolumeAtUnitPressure = xElement.Item<SpecificVolumeAtUnitPressureType>("SpecificVolumeAtUnitPressure", SpecificVolumeAtUnitPressureType.CRITICAL_STATE_LINE_GAMMA);
      _normalCompressionLineN = xElement.Item("NormalCompressionLineN", _normalCompressionLineN);
      _criticalStateLineGamma = xElement.Item("CriticalStateLineGamma", _criticalStateLineGamma);
      _initialStateOfConsolidation = xElement.Item("InitialStateOfConsolidation", InitialStateOfConsolidationType.OVERCONSOLIDATION_RATIO_OCR); ;
      _preconsolidationStress = xElement.Item("PreconsolidationStress", _preconsolidationStress);
      _overconsolidationRatio = xElement.Item("OverConsolidationRatio", _overconsolidationRatio);
    }

    #region Finite Element Properties

    /// <summary>
    /// The getter reports Plastic whatever is assigned, because the setter discards its value.
    /// </summary>
    public override MaterialTypes IsPlastic
    {
      get { return MaterialTypes.Plastic;}
      set {}
    }
    #endregion
    #region Parameters to define strengths.

    [DisplayProperty("Critical State Slope", "(0,inf)", 0, "CriticalStateLineSlopeM")]
    public double CriticalStateLineSlopeM
      {
        get {return _criticalStateLineSlopeM;}
        set{SetHelper(ref _criticalStateLineSlopeM, value, "CriticalStateLineSlopeM");}
      }

    [DisplayProperty("Lambda", "(0,inf)", 0, "Lambda")]
    public double Lambda
    {
      get { return _lambda; }
      set { SetHelper(ref _lambda, value, "Lambda"); }
    }

    [DisplayProperty("Kappa", "(-inf,inf)", 0, "Kappa")]
    public double Kappa
    {
      get { return _kappa; }
      set { SetHelper(ref _kappa, value, "Kappa"); }
    }

    [DisplayProperty("Specific Volume at Unit Pressure", "SpecificVolumeAtUnitPressure")]
    [ComboProperty(typeof(SpecificVolumeAtUnitPressureType))]
    [ResettingProperty]
    public SpecificVolumeAtUnitPressureType SpecificVolumeAtUnitPressure
    {
      get { return _specificVolumeAtUnitPressure; }
      set { SetHelper(ref _specificVolumeAtUnitPressure, value, "SpecificVolumeAtUnitPressure"); }
    }

    [DisplayProperty("N Parameter", "[1,inf)", 0, "NormalCompressionLineN")]
    public double NormalCompressionLineN
    {
      get { return _normalCompressionLineN; }
      set { SetHelper(ref _normalCompressionLineN, value, "NormalCompressionLineN"); }
    }

    [DisplayProperty("Gamma", "(-inf,inf)", 0, "CriticalStateLineGamma")]
    public double CriticalStateLineGamma
    {
      get { return _criticalStateLineGamma; }
      set { SetHelper(ref _criticalStateLineGamma, value,"CriticalStateLineGamma"); }
    }

    [DisplayProperty("Initial State of Consolidation", "InitialStateOfConsolidation")]
    [ComboProperty(typeof(InitialStateOfConsolidationType))]
    [ResettingProperty]
    public InitialStateOfConsolidationType InitialStateOfConsolidation
    {
      get { return _initialStateOfConsolidation; }
      set { SetHelper(ref _initialStateOfConsolidation, value, "InitialStateOfConsolidation"); }
    }


    [DisplayProperty("Overconsolidation Ratio", "[1,inf)", 0, "OverconsolidationRatio")]
    public double OverconsolidationRatio
    {
      get { return _overconsolidationRatio; }
      set { SetHelper(ref _overconsolidationRatio, value,"OverconsolidationRatio"); }
    }

    [DisplayProperty("Preconsolidation Stress", "(-inf,inf)", 3, "PreconsolidationStress")]
    public double PreconsolidationStress
    {
      get { return _preconsolidationStress; }
      set { SetHelper(ref _preconsolidationStress, value,"PreconsolidationStress" ); }
    }
    #endregion

    // Build the display tree for this class.
    public override RFCPropertyTree buildTree()
    {
      // Nodes appear in this order: slope M, the N/Gamma selector and its chosen parameter, Kappa,
      // the consolidation selector and its chosen parameter, then Lambda; only M and Lambda use
      // the default filter argument.
      var displayTypeTree = new RFCPropertyTree(this);
      displayTypeTree.AddNodeToRoot("CriticalStateLineSlopeM");
      displayTypeTree.AddNodeToRoot("SpecificVolumeAtUnitPressure", eRFCPropertyTreeFilters.NONE);

      // Only one member of the pair is listed; the hidden value stays in the object and is still
      // copied and written to XML.
      if (SpecificVolumeAtUnitPressure == SpecificVolumeAtUnitPressureType.NORMAL_COMPRESSION_LINE_N)
      {
        displayTypeTree.AddNodeToRoot("NormalCompressionLineN", eRFCPropertyTreeFilters.NONE);
      }
      else
      {
        displayTypeTree.AddNodeToRoot("CriticalStateLineGamma", eRFCPropertyTreeFilters.NONE);
      }
      displayTypeTree.AddNodeToRoot("Kappa", eRFCPropertyTreeFilters.NONE);

      
      displayTypeTree.AddNodeToRoot("InitialStateOfConsolidation", eRFCPropertyTreeFilters.NONE);
      
      // With the default OCR selection, OverconsolidationRatio is listed and
      // PreconsolidationStress is hidden but kept.
      if (InitialStateOfConsolidation == InitialStateOfConsolidationType.OVERCONSOLIDATION_RATIO_OCR)
      {
        displayTypeTree.AddNodeToRoot("OverconsolidationRatio", eRFCPropertyTreeFilters.NONE);
      }
      else
      {
        displayTypeTree.AddNodeToRoot("PreconsolidationStress", eRFCPropertyTreeFilters.NONE);
      }

      displayTypeTree.AddNodeToRoot("Lambda");

      return displayTypeTree;
    }
  }
}
