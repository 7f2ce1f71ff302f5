/*
 * An event signature that takes no arguments and returns nothing.
 */
namespace LORRAVIA {
    public delegate void RFCGenericEventHandler();
}
