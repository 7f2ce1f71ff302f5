namespace CalraNix
{
    /// <summary>
    /// This delegate is the  event handler method signature.
    /// </summary>
    public delegate void Calibrated();

    /// <summary>
    /// The command object is created by the view model and passed  to the  view (model). 
    /// All commands are then bound to appropriate controls or objects, called from the view
    /// </summary>
    public interface IMaterialModelCommands
    {
        /// <summary>
        /// Returns a command object of the same kind, so each caller can hold its own set bound to
        /// a material.
        /// </summary>
        IMaterialModelCommands GetCopy();

        /// <summary>
        /// The material the commands act on; setting it retargets every command below.
        /// </summary>
        MaterialModel Mat { get; set; }
        System.Windows.Input.ICommand ICSPickerCommand { get; }
        System.Windows.Input.ICommand GSICommand { get; }
        System.Windows.Input.ICommand ConeHardening { get; }
        System.Windows.Input.ICommand MeanStress { get; }
        System.Windows.Input.ICommand GSIPickerCommand { get; }
        System.Windows.Input.ICommand GSIRESPickerCommand { get; }
        System.Windows.Input.ICommand MIPickerCommand { get; }
        System.Windows.Input.ICommand MIRESPickerCommand { get; }
        System.Windows.Input.ICommand DPickerCommand { get; }
        System.Windows.Input.ICommand DRESPickerCommand { get; }
        System.Windows.Input.ICommand MRPickerCommand { get; }

    }

    /// <summary>
    /// A model that exposes a command provider
    /// </summary>
    public interface IModelWithCommandProvider<T>
    {
        T CommandProvider { get; }
    }
}
