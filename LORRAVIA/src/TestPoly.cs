/*
 * Owns a vertex collection and implements the listener interface with an empty handler, so it
 * could be registered with such a collection and would ignore every change.
 */
namespace LORRAVIA
{
    public class TestPoly : IOnVertexChangedEvent
    {
        private ObservableCollectionWithIndexedEvents<ObservableVertex3D> test_collection = new ObservableCollectionWithIndexedEvents<ObservableVertex3D>();

        public TestPoly()
        {
        }

        public void OnVerticesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
        }
    }
}
