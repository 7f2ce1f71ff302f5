/*
 * An event signature that passes the sender and extended property-change arguments.
 */
namespace LORRAVIA {
    public delegate void PropertyChangedExtendedEventHandler(object sender, PropertyChangedExtendedEventArgs args);
}
