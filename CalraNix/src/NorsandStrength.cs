/*
 * Holds the input parameters for a Norsand soil model and moves them between the property display,
 * XML and copies of the object. The constructor fills every parameter from restoreDefaults, which
 * converts the initial mean stress and the fluid bulk modulus through the supplied units. Clone
 * builds a default object and copies this one over it. A consolidation selector decides whether
 * buildTree shows the OCR or the initial mean stress, and the CapSoftening flag decides whether it
 * shows the fluid bulk modulus. Every value is always stored, copied and serialized, whether or
 * not it is shown.
 */
using System;
using System.Collections.Generic;
using LORRAVIA;
using DorraRa;


namespace CalraNix
{
  public class NorsandStrength : MaterialStrength
  {
    /// <summary>
    /// Chooses how the initial consolidation state is given; buildTree lists OverConsolidationRatio
    /// for OVERCONSOLIDATION_RATIO and InitialMeanStress otherwise.
    /// </summary>
    public enum eNorsandInitialConsolidationType
    {
      [DescriptionWithFileLabel("OCR", "OCR")] OVERCONSOLIDATION_RATIO = 0,
      [DescriptionWithFileLabel("Initial Mean Stress", "InitialMeanStress")] INITIAL_MEAN_STRESS,
    }
    // Create some storage space for the material properties.
    private double _criticalFrictionRatio;
    private double _slopeOfCSL;
    private double _plasticHardeningModulus; 
    private double _dilationCoefficient;
    private double _volumetricCouplingCoefficient;
    private double _changeInHardeningModulus;
    private double _initialStateParameter;
    private double _altitudeOfCSLAt1kpa;
    /// <summary>
    /// Selects which of _overConsolidationRatio and _initialMeanStress is displayed; both are held
    /// at all times.
    /// </summary>
    private eNorsandInitialConsolidationType _initialConsolidationCondition; 
    private double _overConsolidationRatio;
    private double _initialMeanStress;
    private bool _capSoftening;
    private double _fluidBulkModulus;

    /// <summary>
    /// Units are required because restoreDefaults converts the two pressure-valued defaults through
    /// them.
    /// </summary>
    public NorsandStrength(DorraRa.Units units): base(units) 
    {
      restoreDefaults(units);
    }


    // Override the property CopyTo function.
    protected override void PropertyCopyTo(object destination)
    {
      // The as cast gives null for any destination that is not a NorsandStrength, so the copy
      // cannot complete; callers must pass this type.
      var tptr = (destination as NorsandStrength);
      // Base-class state is copied first, then every Norsand parameter is assigned through its
      // property setter, so SetHelper runs for each one, including the hidden alternatives.
      base.PropertyCopyTo(tptr);
      tptr.CriticalFrictionRatio = CriticalFrictionRatio;
      tptr.SlopeOfCSL = SlopeOfCSL;
      tptr.PlasticHardeningModulus = PlasticHardeningModulus;
      tptr.DilationCoefficient = DilationCoefficient;
      tptr.VolumetricCouplingCoefficient = VolumetricCouplingCoefficient;
      tptr.ChangeInHardeningModulus = ChangeInHardeningModulus;
      tptr.InitialStateParameter = InitialStateParameter;
      tptr.AltitudeOfCSLAt1kpa = AltitudeOfCSLAt1kpa;
      tptr.InitialConsolidationCondition = InitialConsolidationCondition;
      tptr.OverConsolidationRatio = OverConsolidationRatio;
      tptr.InitialMeanStress = InitialMeanStress;
      tptr.CapSoftening = CapSoftening;
      tptr.FluidBulkModulus = FluidBulkModulus;
    }

    // Create a clone function for this material type.
    public override object Clone()
    {
      // The constructor runs restoreDefaults with the same units, and CopyTo then copies this
      // object's values over those defaults.
      NorsandStrength Clone = new NorsandStrength(PropertyUnits);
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
      // The defaults use OCR-based initialization with cap softening off, so buildTree at first
      // lists OverConsolidationRatio and hides InitialMeanStress and FluidBulkModulus.
      CriticalFrictionRatio = 1.4;
      SlopeOfCSL = 0.06;
      PlasticHardeningModulus = 75.0;
      DilationCoefficient = 3.2;
      VolumetricCouplingCoefficient = 0.05;
      ChangeInHardeningModulus = 0.0;
      InitialStateParameter = -0.025;
      AltitudeOfCSLAt1kpa = 1.2;
      InitialConsolidationCondition = eNorsandInitialConsolidationType.OVERCONSOLIDATION_RATIO;
      // The default OCR is a dimensionless ratio set at its lower bound of 1; it does not depend on
      // the active units.
      OverConsolidationRatio = 1.0;
      // The two pressure-valued defaults, initial mean stress (0.1) and fluid bulk modulus
      // (1000000), pass through units.convert_pressure instead of being stored raw.
      InitialMeanStress = units.convert_pressure(0.1, 1);
      CapSoftening = false;
      FluidBulkModulus = units.convert_pressure(1000000, 1); ;
}

    /// <summary>
    /// Writes every field, including values buildTree hides, under keys that must match fromXML
    /// exactly; each key equals its property name, so it also lines up with the strings passed to
    /// SetHelper and buildTree.
    /// </summary>
    public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
    {
      base.toXML(xElement, xDoc);
      xElement.Item("CriticalFrictionRatio", _criticalFrictionRatio);
      xElement.Item("SlopeOfCSL", _slopeOfCSL);
      xElement.Item("PlasticHardeningModulus", _plasticHardeningModulus);
      xElement.Item("DilationCoefficient", _dilationCoefficient);
      xElement.Item("VolumetricCouplingCoefficient",_volumetricCouplingCoefficient);
      xElement.Item("ChangeInHardeningModulus",_changeInHardeningModulus);
      xElement.Item("InitialStateParameter",_initialStateParameter);
      xElement.Item("AltitudeOfCSLAt1kpa",_altitudeOfCSLAt1kpa);
      xElement.Item<eNorsandInitialConsolidationType >("InitialConsolidationCondition",_initialConsolidationCondition);
      xElement.Item("OverConsolidationRatio",_overConsolidationRatio);
      xElement.Item("InitialMeanStress",_initialMeanStress);
      xElement.Item("CapSoftening", _capSoftening);
      xElement.Item("FluidBulkModulus", _fluidBulkModulus);
      return xElement;
    }

    /// <summary>
    /// Every read, including the enum, falls back to the field's current value, so entries missing
    /// from the XML keep the constructor defaults; fields are assigned directly, so SetHelper is
    /// not called.
    /// </summary>
    public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
    {
      base.fromXML(xElement, xDoc);
      _criticalFrictionRatio = xElement.Item("CriticalFrictionRatio",_criticalFrictionRatio);
      _slopeOfCSL = xElement.Item("SlopeOfCSL",_slopeOfCSL);
      _plasticHardeningModulus = xElement.Item("PlasticHardeningModulus", _plasticHardeningModulus);
      _dilationCoefficient = xElement.Item("DilationCoefficient", _dilationCoefficient);
      _volumetricCouplingCoefficient = xElement.Item("VolumetricCouplingCoefficient",_volumetricCouplingCoefficient);
      _changeInHardeningModulus = xElement.Item("ChangeInHardeningModulus",_changeInHardeningModulus);
      _initialStateParameter = xElement.Item("InitialStateParameter",_initialStateParameter);
      _altitudeOfCSLAt1kpa = xElement.Item("AltitudeOfCSLAt1kpa",_altitudeOfCSLAt1kpa);
      _initialConsolidationCondition = xElement.Item<eNorsandInitialConsolidationType>("InitialConsolidationCondition",_initialConsolidationCondition);
      _overConsolidationRatio = xElement.Item("OverConsolidationRatio", _overConsolidationRatio);
      _initialMeanStress = xElement.Item("InitialMeanStress",_initialMeanStress);
      _capSoftening = xElement.Item("CapSoftening", _capSoftening);
      _fluidBulkModulus = xElement.Item("FluidBulkModulus", _fluidBulkModulus);
    }

    #region Parameters to define strengths.

    [DisplayProperty("M_TC - Critical Friction Ratio", "(0,inf)", 0, "CriticalFrictionRatio")]
    public double CriticalFrictionRatio
      {
        get {return _criticalFrictionRatio;}
        set{SetHelper(ref _criticalFrictionRatio, value, "CriticalFrictionRatio");}
      }

    [DisplayProperty("Lambda - Slope of CSL (natural log)", "(0,inf)", 0, "SlopeOfCSL")]
    public double SlopeOfCSL
      {
        get {return _slopeOfCSL;}
        set{SetHelper(ref _slopeOfCSL, value, "SlopeOfCSL");}
      }

    [DisplayProperty("H0 - Plastic Hardening Modulus", "(0,inf)", 0, "PlasticHardeningModulus")]
    public double PlasticHardeningModulus
    {
      get { return _plasticHardeningModulus; }
      set { SetHelper(ref _plasticHardeningModulus, value, "PlasticHardeningModulus"); }
    }

    [DisplayProperty("Chi_TC - Dilation Coefficient", "(-inf,inf)", 0, "DilationCoefficient")]
    public double DilationCoefficient
    {
      get { return _dilationCoefficient; }
      set { SetHelper(ref _dilationCoefficient, value, "DilationCoefficient"); }
    }

    [DisplayProperty("N - Volumetric Coupling Coefficient","(-inf,inf)", 0, "VolumetricCouplingCoefficient")]
    public double VolumetricCouplingCoefficient
    {
      get { return _volumetricCouplingCoefficient; }
      set { SetHelper(ref _volumetricCouplingCoefficient, value, "VolumetricCouplingCoefficient"); }
    }

    [DisplayProperty("Hy - Change in Hardening Modulus", "(-inf,inf)", 0, "ChangeInHardeningModulus")]
     public double ChangeInHardeningModulus
    {
      get { return _changeInHardeningModulus; }
      set { SetHelper(ref _changeInHardeningModulus, value, "ChangeInHardeningModulus"); }
    }

    [DisplayProperty("Psi0 - Initial State Parameter", "(-inf,inf)", 0, "InitialStateParameter")]
    public double InitialStateParameter
    {
      get { return _initialStateParameter; }
      set { SetHelper(ref _initialStateParameter, value, "InitialStateParameter"); }
    }

    [DisplayProperty("Gamma - Altitude of CSL at 1 kPa","[0,inf)", 0, "AltitudeOfCSLAt1kpa")]
    public double AltitudeOfCSLAt1kpa
    {
      get { return _altitudeOfCSLAt1kpa; }
      set { SetHelper(ref _altitudeOfCSLAt1kpa, value, "AltitudeOfCSLAt1kpa"); }
    }

    /// <summary>
    /// This is a resetting combo property; its value decides which of the two initial-state
    /// parameters buildTree lists.
    /// </summary>
    [DisplayProperty("Initial Consolidation Condition", "InitialConsolidationCondition")]
    [ResettingProperty]
    [ComboProperty(typeof(eNorsandInitialConsolidationType))]
    public eNorsandInitialConsolidationType InitialConsolidationCondition
    {
      get { return _initialConsolidationCondition; }
      set { SetHelper(ref _initialConsolidationCondition, value, "InitialConsolidationCondition"); }
    }

    [DisplayProperty("OCR", "[1,inf)", 3, "OverConsolidationRatio")]
    public double OverConsolidationRatio
    {
      get { return _overConsolidationRatio; }
      set { SetHelper(ref _overConsolidationRatio, value, "OverConsolidationRatio"); }
    }

    [DisplayProperty("Initial Mean Stress", "[0,inf)",  3, "InitialMeanStress")]
    public double InitialMeanStress
    {
      get { return _initialMeanStress; }
      set { SetHelper(ref _initialMeanStress, value, "InitialMeanStress"); }
    }

    /// <summary>
    /// This is also a resetting property; when it is true, buildTree adds FluidBulkModulus after
    /// it.
    /// </summary>
    [DisplayProperty("Cap Softening", "CapSoftening")]
    [ResettingProperty]
    public bool CapSoftening
    {
      get { return _capSoftening; }
      set { SetHelper(ref _capSoftening, value, "CapSoftening"); }
    }

    [DisplayProperty("Fluid Bulk Modulus",  "(0,inf)", 3, "FluidBulkModulus")]
    public double FluidBulkModulus
    {
      get { return _fluidBulkModulus; }
      set { SetHelper(ref _fluidBulkModulus, value, "FluidBulkModulus"); }
    }

    #endregion

    // Build the display tree for this class.
    public override RFCPropertyTree buildTree()
    {
      // The eight model parameters are added with the default filter argument; the selector, the
      // chosen initial-state parameter, CapSoftening and FluidBulkModulus are added with
      // eRFCPropertyTreeFilters.NONE.
      var displayTypeTree = new RFCPropertyTree(this);
      displayTypeTree.AddNodeToRoot("CriticalFrictionRatio");
      displayTypeTree.AddNodeToRoot("SlopeOfCSL");
      displayTypeTree.AddNodeToRoot("PlasticHardeningModulus");
      displayTypeTree.AddNodeToRoot("DilationCoefficient");
      displayTypeTree.AddNodeToRoot("VolumetricCouplingCoefficient");
      displayTypeTree.AddNodeToRoot("ChangeInHardeningModulus");
      displayTypeTree.AddNodeToRoot("InitialStateParameter");
      displayTypeTree.AddNodeToRoot("AltitudeOfCSLAt1kpa");
      displayTypeTree.AddNodeToRoot("InitialConsolidationCondition", eRFCPropertyTreeFilters.NONE);
      // Exactly one of OCR or initial mean stress is listed; for example, with INITIAL_MEAN_STRESS
      // selected, the stored OCR of 1.0 stays in the object and in the XML but is not shown.
      if (InitialConsolidationCondition == eNorsandInitialConsolidationType.OVERCONSOLIDATION_RATIO)
      {
        displayTypeTree.AddNodeToRoot("OverConsolidationRatio", eRFCPropertyTreeFilters.NONE);        
      }
      else
      {
        displayTypeTree.AddNodeToRoot("InitialMeanStress", eRFCPropertyTreeFilters.NONE);         
      }

      displayTypeTree.AddNodeToRoot("CapSoftening", eRFCPropertyTreeFilters.NONE);
      // FluidBulkModulus appears only while CapSoftening is true; its value is kept, copied and
      // serialized either way.
      if(CapSoftening)
        displayTypeTree.AddNodeToRoot("FluidBulkModulus", eRFCPropertyTreeFilters.NONE);

      return displayTypeTree;
    }
  }
}
