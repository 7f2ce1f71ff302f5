/*
 * Declares an empty internal class with no members.
 */
namespace LORRAVIA
{
    internal class MessageBox
    {
    }
}
