/*
 * Exercises the unmanaged block heap, which hands out chains of fixed-size blocks. A chain can be
 * resized, and a chain from another heap is refused when freed. Once every chain is freed, the
 * whole pool can be allocated again. Each chain's length is read by walking its enumerator.
 */
using LORRAVIA;
using Xunit;
using Heap = LORRAVIA.LORRAVIAUnmanaged.Heap;

namespace LORRAVIA.Tests
{
    public unsafe class HeapTests
    {
        /// <summary>
        /// Resets first, so the result is the full chain length wherever the enumerator was left.
        /// </summary>
        static long Count(Heap.Enumerator e)
        {
            long n = 0;
            for (e.Reset(); e.MoveNext(); ) n++;
            return n;
        }

        [Fact]
        public void BlocksAreHandedOutChainedAndTakenBack()
        {
            // Six blocks of 64 bytes: 100 bytes takes two blocks and 64 takes one, so three are in
            // use.
            var heap = Heap.Create(64, 6);
            var a = heap.Malloc(100);
            var b = heap.Malloc(64);
            Assert.Equal((2L, 1L, 3L), (Count(a), Count(b), heap.NumAllocated));
            Assert.True(heap.Belongs(a));

            // 256 bytes is four blocks, leaving one free, so the 65-byte request below, which
            // needs two, runs out of memory.
            a = heap.Realloc(ref a, 64 * 4);
            Assert.Equal((4L, 5L), (Count(a), heap.NumAllocated));
            // Two MoveNext calls from the reset position leave Current on block 1, which SeekBlock
            // must reach directly and again after seeking back to block 0.
            a.Reset(); a.MoveNext(); a.MoveNext();
            void* second = a.Current;
            a.Reset();
            a.SeekBlock(1);
            Assert.Equal(1, a.BlockIndex);
            Assert.True(second == a.Current);
            a.SeekBlock(0);
            a.SeekBlock(1);
            Assert.True(second == a.Current);
            var ex = Assert.Throws<Heap.HeapException>(() => heap.Malloc(65));
            Assert.Equal(Heap.HeapException.eType.OutOfMemory, ex.Type);
            // Shrinking to one byte keeps one block, so with b's block two are in use.
            a = heap.Realloc(ref a, 1);
            Assert.Equal((1L, 2L), (Count(a), heap.NumAllocated));

            var other = Heap.Create(64, 1);
            var foreign = other.Malloc(1);
            Assert.Equal(Heap.HeapException.eType.DoesNotBelong, Assert.Throws<Heap.HeapException>(() => heap.Free(ref foreign)).Type);
            heap.Free(ref a);
            heap.Free(ref b);
            Assert.True(a.IsNull);
            Assert.Equal(0, heap.NumAllocated);
            // After both frees, all six blocks (384 bytes) can be taken in one chain.
            Assert.Equal(6, Count(heap.Malloc(64 * 6)));
            Heap.Destroy(ref heap);
            Heap.Destroy(ref other);
        }
    }
}
