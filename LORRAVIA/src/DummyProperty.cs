/*
 * A placeholder property with the fixed ID "no_id", no name and a copyProperties that does
 * nothing.
 */
namespace LORRAVIA
{
    public class DummyProperty : PropertyData
    {
        public DummyProperty() : base("DummyProperty",null)
        {
            ID = "no_id";
        }
        public override void copyProperties(PropertyData other)
        {
            return;
        }
    }
}
