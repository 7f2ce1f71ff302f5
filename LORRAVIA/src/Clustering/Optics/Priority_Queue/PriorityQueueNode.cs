/*
 * Plain data holder for a priority, an insertion index and a queue index.
 */
namespace Clustering.Optics.Priority_Queue
{
    class PriorityQueueNode
    {
        public double Priority { get; set; }
        public long InsertionIndex { get; set; }
        public int QueueIndex { get; set; }
    }
}
