/*
 * Holds one clustering point: its caller-given id, its vector and its position index, plus a
 * reachability distance that stays NaN until set and a processed flag, and it can sit in a
 * priority queue.
 */
using Clustering.Optics.Priority_Queue;
using System;

namespace Clustering.Optics {
    class Point: PriorityQueueNode {
        public readonly uint Id;
        public readonly double[] Vector;
        public readonly uint Index;

        internal double ReachabilityDistance;
        internal bool WasProcessed;

        public Point(uint index, uint id, double[] vector) {
            Index = index;
            Id = id;
            Vector = vector;

            WasProcessed = false;
            ReachabilityDistance = double.NaN;
        }
    }
}
