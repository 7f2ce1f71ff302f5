/*
 * An event signature that passes only the event's sender object.
 */
namespace LORRAVIA {
    public delegate void RFCSenderEventHandler(object sender);
}
