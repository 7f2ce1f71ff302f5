using LORRAVIA.Serialization;

namespace LORRAVIA
{
    /// <summary>
    /// Interface for objects that let an RFCOperation update another RFCContainer object.
    /// </summary>
    public interface IActiveOperationContainer
    {
        /// <summary>
        /// Name of the operation currently running, as set by that operation.
        /// </summary>
        string ActiveOperation { get; set; }
    }
}
