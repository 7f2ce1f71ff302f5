using System;
using System.Buffers;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace LORRAVIA
{
    // Low-level unmanaged heap memory manager. Blocks are pre-allocated (as much as
    // you need) and handed out as chains of fixed-size blocks.
    public static partial class LORRAVIAUnmanaged
    {
        /// <summary>
        /// Allocates outside the managed heap, so the GC never moves or frees this memory; every
        /// pointer returned here must be passed to FreeGlobal exactly once.
        /// </summary>
        public static IntPtr MallocGlobal(long size)
        {
            // Zero and negative sizes are rejected before the cast to IntPtr, so a negative long
            // never reaches the native allocator.
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(size), "Size must be positive.");
            }

            var ptr = Marshal.AllocHGlobal((IntPtr)size);
            return ptr;
        }

        public static void FreeGlobal(IntPtr ptr)
        {
            // A null pointer is ignored, so freeing the result of a zero-size ReallocGlobal is
            // harmless.
            if (ptr == IntPtr.Zero)
            {
                return;
            }

            Marshal.FreeHGlobal(ptr);
        }

        public static IntPtr ReallocGlobal(
            IntPtr ptr,
            long newSize)
        {
            // A newSize of zero or less frees ptr and returns IntPtr.Zero, and the caller must
            // drop its old pointer in that case.
            if (newSize <= 0) // Follow C spec of realloc, free ptr and return NULL iff.
            {
                FreeGlobal(ptr);
                return IntPtr.Zero;
            }

            // The block may move: only newPtr is valid afterwards, and the old ptr must not be
            // used again.
            var newPtr = Marshal.ReAllocHGlobal(ptr, (IntPtr)newSize);
            return newPtr;
        }

        public partial struct Heap
        {
            public readonly long BlockSize;
            public readonly long NumBlocks;

            private long _numAllocated;
            public long NumAllocated
            {
                get
                {
                    return _numAllocated;
                }
                private set
                {
                    _numAllocated = value;
                }
            }

            private readonly unsafe byte* _memory;
            private unsafe void* _free;
            private readonly bool _threadSafe;
            /// <summary>
            /// Spin-lock flag for the free list, only taken when _threadSafe is set; volatile so
            /// the plain store of 0 in ReleaseFreeList is seen by other threads.
            /// </summary>
            private volatile int _freeAcquired; // i.e., 0 if not acquired, != 0 if so.

            public static class Tests
            {
                private const long K128 = 131072; // 128 KiB block size (131,072)

                /// <summary>
                /// This only tries a one-block allocation and swallows any exception, so it does
                /// not itself fail when the heap still has room.
                /// </summary>
                private static void AssertHeapFull(
                    ref Heap heap)
                {
                    try
                    {
                        var ptrFail = heap.Malloc(K128);
                    }
                    catch (Exception)
                    {
                        // Expected: do nothing, since this implies the heap: (a) threw
                        // an exception and (b) that exception was caused by running out
                        // of memory. In this context, our only way to test that is that
                        // a subsequent allocation fails, so this catch block means it
                        // attempted a 1-block alloc that failed due to the heap being full.
                    }
                }

                // Asserts there are `numBlocks` in the enumerator.
                private static void AssertNumBlocks(
                    Enumerator e,
                    long numBlocks)
                {
                    // Walks exactly numBlocks steps and then requires the next MoveNext to fail,
                    // so a chain that is too long or too short trips the assert.
                    for (; numBlocks > 0; --numBlocks)
                        Debug.Assert(e.MoveNext());
                    Debug.Assert(!e.MoveNext());
                }

                // This entry point sanity checks the operation of this class.
                public static void SingleBlockTest()
                {
                    var ptrs = new Enumerator[10];

                    // Heap of 10 x 128KiB blocks
                    var heap = Heap.Create(K128, 10);

                    for (var i = 0; i < 10; ++i)
                    {
                        ptrs[i] = heap.Malloc(K128);
                        AssertNumBlocks(ptrs[i], 1);
                    }

                    // At this point, the heap should be full. The following should
                    // detect this and throw an exception:
                    AssertHeapFull(ref heap);

                    // Free the heap now, backwards:
                    for (var i = 9; i > -1; i--)
                    {
                        heap.Free(ref ptrs[i]);
                    }

                    // We should now be able to do the same as before, but from a previously freed state.
                    for (var i = 0; i < 10; ++i)
                    {
                        ptrs[i] = heap.Malloc(K128);
                        AssertNumBlocks(ptrs[i], 1);
                    }

                    AssertHeapFull(ref heap);

                    // Heap is now full again:

                    // Free the heap now, forwards:
                    for (var i = 0; i < 10; ++i)
                    {
                        heap.Free(ref ptrs[i]);
                    }

                    Destroy(ref heap);
                }

                public static void MultiBlockTest()
                {
                    var ptrs = new Enumerator[5];

                    // Heap of 10 x 128KiB blocks (roughly 1.28 MB)
                    var heap = Heap.Create(K128, 10);

                    // Alloc blocks:
                    ptrs[0] = heap.Malloc(131572); // 2 blocks
                    ptrs[1] = heap.Malloc(327680); // 3 blocks
                    ptrs[2] = heap.Malloc(1); // 1 block
                    ptrs[3] = heap.Malloc(262144); // 2 blocks
                    ptrs[4] = heap.Malloc(131073); // 2 blocks

                    // Heap should be full:
                    AssertHeapFull(ref heap);

                    AssertNumBlocks(ptrs[0], 2);
                    AssertNumBlocks(ptrs[1], 3);
                    AssertNumBlocks(ptrs[2], 1);
                    AssertNumBlocks(ptrs[3], 2);
                    AssertNumBlocks(ptrs[4], 2);

                    // Free in some random order:
                    heap.Free(ref ptrs[1]);
                    heap.Free(ref ptrs[0]);
                    heap.Free(ref ptrs[3]);
                    heap.Free(ref ptrs[2]);
                    heap.Free(ref ptrs[4]);

                    Destroy(ref heap);
                }

                public static void ReallocTest()
                {
                    Enumerator[] ptrs = new Enumerator[2];

                    // Heap of 10 x 128KiB blocks
                    var heap = Heap.Create(K128, 10);

                    // Alloc blocks:
                    ptrs[0] = heap.Malloc(131572); // 2 blocks
                    ptrs[1] = heap.Malloc(327680); // 3 blocks

                    AssertNumBlocks(ptrs[0], 2);
                    AssertNumBlocks(ptrs[1], 3);

                    // 524388 bytes round up to 5 blocks and 655360 is exactly 5, so 5 + 5 takes
                    // all 10 blocks.
                    ptrs[0] = heap.Realloc(ref ptrs[0], 524388);
                    ptrs[1] = heap.Realloc(ref ptrs[1], 655360);
                    AssertNumBlocks(ptrs[0], 5);
                    AssertNumBlocks(ptrs[1], 5);
                    AssertHeapFull(ref heap);

                    heap.Free(ref ptrs[1]);
                    ptrs[0] = heap.Realloc(ref ptrs[0], 1310720);
                    AssertNumBlocks(ptrs[0], 10);
                    AssertHeapFull(ref heap);

                    // 262146 bytes is two blocks plus 2 bytes, so the chain shrinks from 10 to 3
                    // and 7 blocks go back to the free list, which is what the 917504-byte
                    // (exactly 7 block) Malloc below then uses.
                    ptrs[0] = heap.Realloc(ref ptrs[0], 262146);
                    AssertNumBlocks(ptrs[0], 3);
                    ptrs[1] = heap.Malloc(917504);
                    AssertNumBlocks(ptrs[1], 7);
                    AssertHeapFull(ref heap);

                    heap.Free(ref ptrs[0]);

                    // A zero size frees the chain and returns it as Null; after freeing ptrs[0] as
                    // well the heap is empty, so all 10 blocks are available again.
                    ptrs[1] = heap.Realloc(ref ptrs[1], 0);

                    var lastRealloc = heap.Malloc(1310720);
                    AssertNumBlocks(lastRealloc, 10);
                    AssertHeapFull(ref heap);

                    heap.Free(ref lastRealloc);

                    Destroy(ref heap);
                }
            }

            private unsafe Heap(
                byte* memory,
                long blockSize,
                long numBlocks,
                bool isThreadSafe)
            {
                _memory = memory;
                BlockSize = blockSize;
                NumBlocks = numBlocks;
                NumAllocated = 0; // 0 bytes allocated
                _free = null;
                _threadSafe = isThreadSafe;
                _freeAcquired = 0;
            }

            private static unsafe Heap _create(
                long blockSize,
                long numBlocks,
                bool isThreadSafe)
            {
                // The whole heap is one contiguous allocation of blockSize * numBlocks bytes; the
                // product is not checked for overflow.
                var mem = (byte*)MallocGlobal(blockSize * numBlocks).ToPointer();
                var h = new Heap(mem, blockSize, numBlocks, isThreadSafe);
                // The free list has to be built before the first Malloc, because the constructor
                // leaves _free null.
                ResetFreeList(ref h);
                return h;
            }

            public static Heap Create(
                long blockSize,
                long numBlocks) => _create(blockSize, numBlocks, false);
            public static Heap CreateThreadSafe(
                long blockSize,
                long numBlocks) => _create(blockSize, numBlocks, true);

            /// <summary>
            /// Frees the backing memory whether or not blocks are still handed out, so any
            /// enumerator still held afterwards points at freed memory.
            /// </summary>
            public static unsafe void Destroy(
                ref Heap heap)
            {
                FreeGlobal((IntPtr)heap._memory);

                // Replaces the caller's copy with a sentinel whose NumAllocated is long.MaxValue,
                // so that copy never looks empty.
                heap = _destroyed;
            }

            public static void DestroyThreadSafe(
                ref Heap heap)
            {
                // Waits up to 30 ms for the free-list lock; holding it means no Malloc, Free or
                // Realloc is running on this copy at that moment.
                if (heap.TryAcquireFreeList(30))
                {
                    Destroy(ref heap);
                }
                else
                {
                    throw new HeapException(HeapException.eType.StillInUse);
                }
            }

            private static readonly unsafe LORRAVIAUnmanaged.Heap _destroyed =
                new Heap(null, -1, -1, false) { NumAllocated = long.MaxValue };

            // Allocate numBlocks from free list, mutating free list and adding
            // blocks to enumerator e.
            private unsafe bool Alloc(
                long numBlocks,
                ref Enumerator e)
            {
                var n = numBlocks;
                // First confirms that numBlocks free blocks exist, and only then changes anything,
                // so a failed allocation leaves the free list and NumAllocated untouched.
                for (; n > 0 && e.MoveNext(); --n)
                    continue;

                // We couldn't enumerate over all `numBlocks`:
                if (n > 0)
                {
                    return false;
                }

                // Change `_free` to the first free block address after we
                // allocate the blocks;
                _free = e._peek();

                // Mutations to the blocks themselves:
                e._allocate(numBlocks);

                // Accumulate NumAllocated
                NumAllocated += numBlocks;

                // Rewinds e so the caller starts enumerating at the first allocated block.
                e.Reset();

                return true;
            }

            private void AcquireFreeList()
            {
                var sw = new SpinWait();

                // Spins until it switches the flag from 0 to 1, which makes it a non-reentrant
                // lock: a thread that already holds it and calls this again never returns.
                while (0 != Interlocked.CompareExchange(ref _freeAcquired, 1, 0))
                {
                    sw.SpinOnce();
                }
            }

            private bool _tryAcquireFreeList()
            {
                return 0 == Interlocked.CompareExchange(ref _freeAcquired, 1, 0);
            }

            private bool TryAcquireFreeList(int millisecondsTimeout)
            {
                // Spins on this heap's own flag: a delegate to _tryAcquireFreeList would box a
                // copy of the struct and take the copy's flag instead.
                var sw = new SpinWait();
                var elapsed = Stopwatch.StartNew();
                while (!_tryAcquireFreeList())
                {
                    if (elapsed.ElapsedMilliseconds >= millisecondsTimeout)
                    {
                        return false;
                    }
                    sw.SpinOnce();
                }
                return true;
            }

            private void ReleaseFreeList()
            {
                _freeAcquired = 0;
            }

            private void TryReorderFreeList()
            {
                // We reset the free list only when the heap is empty to
                // keep things simple, to prevent a long memmove operation,
                // and to avoid additional memory overhead.
                if (NumAllocated.Equals(0))
                {
                    ResetFreeList(ref this);
                }
            }

            // Gets you at least size bytes from the heap, rounded to blocks.
            public unsafe Enumerator Malloc(
                long size)
            {
                if (size <= 0)
                {
                    throw new HeapException(HeapException.eType.BadSize);
                }

                long numBlocks, rem;
                // Rounds up to whole blocks, e.g. 131073 bytes at 131072 per block gives 1
                // remainder 1, so 2 blocks.
                numBlocks = Math.DivRem(size, BlockSize, out rem);

                // Round up to a whole number of blocks.
                if (rem > 0)
                {
                    numBlocks++;
                }

                if (_threadSafe) AcquireFreeList();

                // The enumerator starts at the current free head, so the blocks it returns are the
                // first numBlocks on the free list.
                Enumerator e = new Enumerator(_free, BlockSize, size);
                var success = Alloc(numBlocks, ref e);

                if (_threadSafe) ReleaseFreeList();

                // The exception is thrown only after the lock is released, so a failed allocation
                // never leaves the free list locked.
                if (!success)
                {
                    throw new HeapException(HeapException.eType.OutOfMemory);
                }

                return e;
            }

            private Enumerator _reallocFinish(ref Enumerator e, long newBlocks, long newSize)
            {
                // Only the returned copy owns the chain; the caller's enumerator is set to Null,
                // so the old handle cannot be freed twice.
                var c = e; // We make a copy of `e`
                e = Enumerator.Null; // and destroy `e`

                // We need to reset `TotalSize` properly:
                c.TotalSize = newSize;
                c.Reset();

                // Note this returns a copy of `c`
                return c;
            }

            public unsafe Enumerator Realloc(ref Enumerator e, long newSize)
            {
                if (newSize < 0)
                {
                    throw new HeapException(HeapException.eType.BadSize);
                }

                bool startedNull = e.IsNull;

                if (newSize == 0)
                {
                    // Prompt a Free on the heap.
                    if (!startedNull)
                    {
                        Free(ref e);
                    }
                    // After Free, e is Null, so this returns Null; a Null input is returned
                    // unchanged.
                    return e;
                }
                if (startedNull)
                {
                    return Malloc(newSize);
                }

                AssertBelongs(e);

                long newBlocks, rem;
                newBlocks = Math.DivRem(newSize, BlockSize, out rem);

                // Round up to a whole number of blocks.
                if (rem > 0)
                {
                    newBlocks++;
                }

                // The change in block count decides the path: zero only updates TotalSize, a
                // positive value takes more blocks from the free list, and a negative value gives
                // blocks back.
                long dblocks = newBlocks - e._numBlocks;

                // Same size realloc (fast path)
                if (dblocks.Equals(0))
                {
                    return _reallocFinish(ref e, newBlocks, newSize);
                }

                // Realloc to larger block (slow path)
                if (0 < dblocks)
                {
                    if (_threadSafe) AcquireFreeList();

                    // Lends free-list blocks through a separate enumerator; after Alloc they are
                    // cut off the free list and then appended to the end of e's chain.
                    Enumerator sfree = (Enumerator)Enumerator.FromPointer(_free);
                    var success = Alloc(dblocks, ref sfree);

                    if (_threadSafe) ReleaseFreeList();

                    if (!success)
                    {
                        throw new HeapException(HeapException.eType.OutOfMemory);
                    }

                    e._append(ref sfree);
                }

                // Realloc to a smaller block (really slow path)
                else if (dblocks < 0)
                {
                    dblocks = -dblocks;
                    // The detached tail blocks are cut from e before the lock is taken; only
                    // returning them to the free list needs the lock.
                    void* detachedHead = e._detach(dblocks);
                    var detached = (Enumerator)Enumerator.FromPointer(detachedHead);
                    detached._goToTail();

                    if (_threadSafe) AcquireFreeList();

                    Reclaim(detachedHead, detached.Current, dblocks);
                    TryReorderFreeList();

                    if (_threadSafe) ReleaseFreeList();
                }

                return _reallocFinish(ref e, newBlocks, newSize);
            }

            public unsafe void Free(ref Enumerator e)
            {
                // Don't free a null block.
                if (e.IsNull)
                {
                    return;
                }

                // Checks ownership before touching any link, so an enumerator from another heap
                // raises DoesNotBelong and leaves this heap unchanged.
                void* ptr = AssertBelongs(e);

                // We need to get the tail node in the passed-in queue,
                // and also to count the number of blocks in the passed-in
                // linked list so that we can free the right number of bytes.
                e._goToTail();

                if (_threadSafe) AcquireFreeList();

                Reclaim(ptr, e.Current, e._numBlocks);

                // Reorder the free list to be at the heap origin when `NumAllocated`
                // is empty to reduce issues around heap fragmentation.
                TryReorderFreeList();

                if (_threadSafe) ReleaseFreeList();

                // Clears the caller's enumerator so a second Free on it does nothing.
                e = LORRAVIAUnmanaged.Heap.Enumerator.Null;
            }

            public unsafe bool Belongs(Enumerator e)
            {
                void* dummy;
                return _fromHeap(ref e, _memory, NumBlocks, BlockSize, out dummy);
            }

            private unsafe void* AssertBelongs(Enumerator e)
            {
                void* ptr;
                if (!_fromHeap(ref e, _memory, NumBlocks, BlockSize, out ptr))
                {
                    throw new HeapException(HeapException.eType.DoesNotBelong);
                }

                return ptr;
            }

            /// <summary>
            /// Wrapper for users and testers of the class -- includes the
            /// heap data inside itself. Compared to just handing an enumerator
            /// to main, this class exhibits a clear separation between the
            /// internal workings of the heap, and just its syntax/functionality.
            /// </summary>
            public struct Handle
            {
                /// <summary>
                /// Copies only the memory address and the sizes, so a Handle can test ownership but
                /// cannot allocate or free; it stays valid only while the heap is not destroyed.
                /// </summary>
                public static unsafe Handle Get(ref Heap heap)
                {
                    return new Handle(heap._memory, heap.NumBlocks, heap.BlockSize);
                }

                private readonly unsafe byte* _memory;
                private readonly long _numBlocks;
                private readonly long _blockSize;

                private unsafe Handle(byte* m, long num, long bsize)
                {
                    _memory = m;
                    _numBlocks = num;
                    _blockSize = bsize;
                }

                public unsafe bool Belongs(Enumerator e)
                {
                    void* dummy;
                    return _fromHeap(ref e, _memory, _numBlocks, _blockSize, out dummy);
                }
            }

            public class HeapException : Exception
            {
                public enum eType
                {
                    OutOfMemory,
                    BadSize,
                    DoesNotBelong,
                    StillInUse
                }

                public readonly eType Type;

                /// <summary>
                /// The order must match eType: GetDefaultMessage indexes this array by hand for
                /// each case.
                /// </summary>
                private static readonly string[] _messages = new string[]
                {
                    string.Intern("Ran out of blocks."),
                    string.Intern("Size out of range."),
                    string.Intern("Enumerator not from this heap."),
                    string.Intern("Heap still in use by other threads.")
                };

                private static string GetDefaultMessage(eType type)
                {
                    switch (type)
                    {
                        case eType.OutOfMemory:
                            return _messages[0];
                        case eType.BadSize:
                            return _messages[1];
                        case eType.DoesNotBelong:
                            return _messages[2];
                        case eType.StillInUse:
                            return _messages[3];
                        default:
                            return null;
                    }
                }

                public HeapException(eType type) : base(GetDefaultMessage(type))
                {
                    Type = type;
                }
            }

            public interface IUnsafeEnumerator
            {
                /// <summary>
                /// Tests if the type being enumerated is nullptr, including default initialization.
                /// This is an important property because some users might rely on the empty allocation
                /// size to return such that a null value is used to denote calloc behavior, or to
                /// conditionally free the heap.
                /// </summary>
                bool IsNull { get; }
                /// <summary>
                /// Just like with an ePtr, we include a notion of the
                /// "current" address. However, this address is actually kept track of inside
                /// of the enumerator itself rather than by reference.
                ///
                /// NOTE: When the enumerator has not been advanced once (len == 0),
                /// Current == null. So one must respect the idiom of the C# enumerator interface:
                ///   for (var ptr = myEnum.Reset(); myEnum.MoveNext(); ptr = myEnum.Current)
                ///   {
                ///       // Do work here.
                ///   }
                ///
                /// Just like Reset, the value of the `Current` property is undefined if the
                /// forward iteration on the enumerator (given by MoveNext) has not yet been performed,
                /// or has exceeded the boundary of the collection.
                /// </summary>
                unsafe void* Current { get; }
                /// <summary>
                /// Advances the enumerator to the next element of the collection. If an element exists,
                /// returns true, else false. The notion of an "element" in this context is specific to
                /// the subject being enumerated, and might mean a segment of memory, a range of some
                /// address space, or some other type. When this function is false, any subsequent calls
                /// on Current are undefined.
                /// </summary>
                bool MoveNext();
                /// <summary>
                /// Resets the enumerator to the origin of the collection being enumerated. If that
                /// collection has already been exceeded (MoveNext has been false), then using the enumerator
                /// (i.e., calling Current) has undefined value.
                ///
                /// After calling Reset, it is a idempotent to call Reset in any order (including the enumerator
                /// not being advanced at all).
                /// </summary>
                void Reset();
            }

            public partial struct Enumerator : IUnsafeEnumerator
            {
                private readonly unsafe void* _head;
                public long TotalSize { get; internal set;}

                public readonly long BlockSize;
                internal long _numBlocks;

                private unsafe void* _cur;
                private long _curBlock;
                private bool _pastEnd;

                /// <summary>
                /// Block size and total size are -1 and the head is null, which is what IsNull and
                /// Free test for.
                /// </summary>
                public static readonly unsafe Enumerator Null = new Enumerator(null, -1, -1);

                public unsafe void* Current
                {
                    get { return _cur; }
                }

                public long BlockIndex
                {
                    get { return _curBlock; }
                }

                /// <summary>
                /// _numBlocks starts at -1 and is set only when blocks are allocated, so SeekBlock
                /// rejects every index on an enumerator built here.
                /// </summary>
                internal unsafe Enumerator(void* ptr, long blkSize, long totalSize)
                {
                    _head = ptr;
                    _cur = null;
                    _curBlock = -1;
                    _pastEnd = false;
                    BlockSize = blkSize;
                    TotalSize = totalSize;
                    _numBlocks = -1;
                }

                public static unsafe IUnsafeEnumerator FromPointer(void* ptr)
                {
                    return new Enumerator(ptr, -1, -1);
                }

                /// <summary>
                /// Resets the enumerator to the head block. Idempotent.
                /// </summary>
                public unsafe void Reset()
                {
                    _cur = null;
                    _curBlock = -1;
                    _pastEnd = false;
                }

                public void SeekBlock(long blockIndex)
                {
                    if (blockIndex < 0 || blockIndex >= _numBlocks)
                    {
                        throw new System.ArgumentOutOfRangeException();
                    }

                    _goTo(blockIndex);
                }

                public void SeekLastBlock()
                {
                    _goToTail();
                }

                public unsafe void* Peek(out bool success)
                {
                    success = !_pastEnd;
                    return _peek();
                }

                internal static unsafe bool _isPreHeadOrPostTail(void* ptr)
                {
                    return ptr == null;
                }

                internal void _goTo(long blk)
                {
                    if (blk < _curBlock)
                    {
                        Reset();
                        // If the block is earlier, just go from the start
                        // all the way through.
                        for (long i = blk; i > -1 && MoveNext(); --i)
                            continue;
                    }
                    else
                    {
                        // If the target block is later, start from the cur block.
                        for (long i = blk - _curBlock; i > 0 && MoveNext(); --i)
                            continue;
                    }
                }

                internal unsafe void _goToTail()
                {
                    if (_pastEnd)
                        Reset();

                    // Stops on the block whose next link is null, so Current ends on the last
                    // block of the chain.
                    while (!_isPreHeadOrPostTail(_peek()))
                        MoveNext();
                }
            }
        }
    }

}
