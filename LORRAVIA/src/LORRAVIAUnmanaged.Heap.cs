namespace LORRAVIA
{
    // The block chains: the first pointer-sized bytes of every block hold the address of the next
    // block of its chain (null at the end). Free blocks form one chain starting at _free.
    public static partial class LORRAVIAUnmanaged
    {
        public partial struct Heap
        {
            private static unsafe void** _next(void* block) => (void**)block;

            /// <summary>
            /// Links all blocks in address order into the free list.
            /// </summary>
            private static unsafe void ResetFreeList(ref Heap heap)
            {
                for (long i = 0; i < heap.NumBlocks; ++i)
                {
                    byte* block = heap._memory + i * heap.BlockSize;
                    *_next(block) = (i + 1 < heap.NumBlocks) ? block + heap.BlockSize : null;
                }
                heap._free = heap.NumBlocks > 0 ? heap._memory : null;
            }

            /// <summary>
            /// Puts the chain head..tail (numBlocks blocks) in front of the free list.
            /// </summary>
            private unsafe void Reclaim(void* head, void* tail, long numBlocks)
            {
                *_next(tail) = _free;
                _free = head;
                NumAllocated -= numBlocks;
            }

            /// <summary>
            /// True when the enumerator's first block is a block of the heap at memory; ptr is
            /// that block. Leaves e rewound.
            /// </summary>
            private static unsafe bool _fromHeap(ref Enumerator e, byte* memory, long numBlocks, long blockSize, out void* ptr)
            {
                ptr = null;
                if (e.IsNull || memory == null)
                {
                    return false;
                }
                e.Reset();
                e.MoveNext();
                ptr = e.Current;
                e.Reset();

                long offset = (byte*)ptr - memory;
                return offset >= 0 && offset < numBlocks * blockSize && offset % blockSize == 0;
            }

            public partial struct Enumerator
            {
                public unsafe bool IsNull => _head == null;

                public unsafe bool MoveNext()
                {
                    if (_pastEnd)
                    {
                        return false;
                    }
                    void* next = _peek();
                    if (next == null)
                    {
                        _pastEnd = true;
                        return false;
                    }
                    _cur = next;
                    ++_curBlock;
                    return true;
                }

                /// <summary>
                /// The block MoveNext would go to: the head before the first move, null past the end.
                /// </summary>
                internal unsafe void* _peek()
                {
                    if (_pastEnd)
                    {
                        return null;
                    }
                    return _cur == null ? _head : *_next(_cur);
                }

                /// <summary>
                /// Ends the chain at the current block, the last of the numBlocks just walked over.
                /// </summary>
                internal unsafe void _allocate(long numBlocks)
                {
                    *_next(_cur) = null;
                    _numBlocks = numBlocks;
                }

                /// <summary>
                /// Links the chain of <paramref name="other"/> after the last block of this one.
                /// </summary>
                internal unsafe void _append(ref Enumerator other)
                {
                    _goToTail();
                    *_next(_cur) = other._head;
                    _numBlocks += other._numBlocks;
                    Reset();
                }

                /// <summary>
                /// Cuts the last numBlocks blocks off the chain and returns the first of them.
                /// </summary>
                internal unsafe void* _detach(long numBlocks)
                {
                    long keep = _numBlocks - numBlocks;
                    Reset();
                    for (long i = 0; i < keep; ++i)
                    {
                        MoveNext();
                    }
                    void* detached = *_next(_cur);
                    *_next(_cur) = null;
                    _numBlocks = keep;
                    Reset();
                    return detached;
                }
            }
        }
    }
}
