/*
 * Exercises the DorvoTor collection extensions with xUnit: reshaping and bounds checks on 2D
 * arrays, row, column, flattening and chunking helpers, in-place rotation of arrays and lists,
 * removal by index, deep copies, linear mapping and list grouping. Each fact builds its own small
 * inputs, so no state is shared between tests.
 */
using DorvoTor.Collections;
using DorvoTor.Common.Interfaces;
using Xunit;

namespace DorvoTor.Tests.Collections;

public class Array2DExtensionsTests
{
    /// <summary>
    /// Two rows by three columns, indexed [row, column], so Sample()[1, 0] is 4. A fresh array is
    /// built on each call because several extensions change their argument in place.
    /// </summary>
    private static int[,] Sample() => new[,] { { 1, 2, 3 }, { 4, 5, 6 } };

    [Fact]
    public void ReshapesTwoDimensionalArrays()
    {
        var mirrored = Sample();
        // MirrorHorizontal reverses each row in place, while MirrorVertically below swaps the
        // rows.
        mirrored.MirrorHorizontal();
        Assert.Equal(new[,] { { 3, 2, 1 }, { 6, 5, 4 } }, mirrored);

        var flipped = Sample();
        flipped.MirrorVertically();
        Assert.Equal(new[,] { { 4, 5, 6 }, { 1, 2, 3 } }, flipped);

        // Clockwise turns 2×3 into 3×2, and its first row reads the old first column bottom-up (4,
        // 1). Counterclockwise starts from the old last column read top-down (3, 6).
        Assert.Equal(new[,] { { 4, 1 }, { 5, 2 }, { 6, 3 } }, Sample().RotateClockwise());
        Assert.Equal(new[,] { { 3, 6 }, { 2, 5 }, { 1, 4 } }, Sample().RotateCounterclockwise());
        // Read from these cases, the arguments are first row, first column, last row and last
        // column, all inclusive.
        Assert.Equal(new[,] { { 2, 3 }, { 5, 6 } }, Sample().Trim(0, 1, 1, 2));

        var target = new int[3, 4];
        // The source's [0, 0] lands at target[1, 1], and cells it does not cover stay 0.
        Sample().CopyTo(target, 1, 1);
        Assert.Equal(new[,] { { 0, 0, 0, 0 }, { 0, 1, 2, 3 }, { 0, 4, 5, 6 } }, target);

        // Iterate yields (row, column, value) in row-major order, so the last of the six tuples is
        // (1, 2, 6).
        Assert.Equal((1, 2, 6), Sample().Iterate().Last());
        Assert.Equal(6, Sample().Iterate().Count());
        // Any non-zero value, including -1, maps to true.
        Assert.Equal(new[,] { { true, false }, { false, true } }, new[,] { { 7, 0 }, { 0, -1 } }.ToBooleanMatrix());
    }

    [Fact]
    public void TrimOfTheWholeArrayReturnsItAndBadBoundsThrow()
    {
        var array = Sample();
        // A trim that covers every cell gives back the same instance, not a copy.
        Assert.Same(array, array.Trim(0, 0, 1, 2));
        Assert.Throws<InvalidOperationException>(() => array.Trim(1, 0, 0, 2));
        Assert.Throws<InvalidOperationException>(() => array.Trim(0, 0, 2, 2));
        Assert.Throws<InvalidOperationException>(() => array.Trim(0, 0, 1, 3));
        // CopyTo throws for a negative offset or an overflow: 2 rows placed at row 1 need 3 rows,
        // and 3 columns placed at column 1 need 4.
        Assert.Throws<InvalidOperationException>(() => array.CopyTo(new int[2, 3], -1, 0));
        Assert.Throws<InvalidOperationException>(() => array.CopyTo(new int[2, 3], 1, 0));
        Assert.Throws<InvalidOperationException>(() => array.CopyTo(new int[3, 3], 0, 1));
        Assert.Throws<ArgumentException>(() => new int[0, 0].RotateCounterclockwise());
        Assert.Throws<ArgumentNullException>(() => ((int[,])null).RotateClockwise());
        Assert.Throws<ArgumentNullException>(() => ((int[,])null).MirrorHorizontal());
    }
}

public class ArrayExtensionsTests
{
    [Fact]
    public void TakesRowsColumnsFlattensAndSplits()
    {
        var matrix = new[,] { { 1, 2, 3 }, { 4, 5, 6 } };
        Assert.Equal(new[] { 4, 5, 6 }, matrix.GetRow(1));
        Assert.Equal(new[] { 2, 5 }, matrix.GetColumn(1));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, matrix.To1DArray());

        // Chunks of two with the remainder last: {1,2}, {3,4}, {5}.
        var chunks = new[] { 1, 2, 3, 4, 5 }.Split(2);
        Assert.Equal(3, chunks.Count);
        Assert.Equal(new[] { 5 }, chunks[2]);
    }
}

public class GenericTests
{
    private class Item : IDeepCopyable<Item>
    {
        public int Value;
        public Item DeepCopy() => new Item { Value = Value };
    }

    [Fact]
    public void ShiftsRemovesCopiesAndMaps()
    {
        var array = new[] { 1, 2, 3, 4, 5 };
        array.ShiftRight(2);
        Assert.Equal(new[] { 4, 5, 1, 2, 3 }, array);
        array.ShiftLeft(2);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, array);

        var list = new List<int> { 1, 2, 3, 4, 5 };
        list.ShiftLeft(1);
        Assert.Equal(new[] { 2, 3, 4, 5, 1 }, list);
        list.ShiftRight(1);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list);
        // ShiftLeft_OLD rotates like ShiftLeft, so 2 steps from {1,2,3,4,5} give {3,4,5,1,2}.
        list.ShiftLeft_OLD(2);
        Assert.Equal(new[] { 3, 4, 5, 1, 2 }, list);

        // The arguments are indices, given unsorted: removing indices 0, 2 and 4 from {3,4,5,1,2}
        // leaves {4,1}.
        list.Remove(new[] { 0, 4, 2 });
        Assert.Equal(new[] { 4, 1 }, list);

        var originals = new List<Item> { new Item { Value = 1 } };
        var copies = originals.DeepCopyToList();
        copies[0].Value = 9;
        Assert.Equal(1, originals[0].Value);

        // Maps linearly from [0,10] to [0,100]: 15 gives 150, clamped to 100 with trimToDomain,
        // and -5 clamps to 0 but gives -50 without trimming.
        Assert.Equal(100, 15.0.Map(0, 10, 0, 100, trimToDomain: true));
        Assert.Equal(0, (-5.0).Map(0, 10, 0, 100, trimToDomain: true));
        Assert.Equal(-50, (-5.0).Map(0, 10, 0, 100));
    }

    [Fact]
    public void ShiftsRefuseBadCountsAndLeaveShortArrays()
    {
        var single = new[] { 1 };
        // A one-element array accepts even a count of 5 and stays unchanged. A length-3 array
        // shifted by 3 comes full circle, while -1 or 4 throw.
        single.ShiftRight(5);
        Assert.Equal(new[] { 1 }, single);
        var array = new[] { 1, 2, 3 };
        array.ShiftLeft(3);
        Assert.Equal(new[] { 1, 2, 3 }, array);
        Assert.Throws<ArgumentOutOfRangeException>(() => array.ShiftLeft(-1));
        Assert.Throws<ArgumentOutOfRangeException>(() => array.ShiftRight(4));
        Assert.Throws<ArgumentOutOfRangeException>(() => new List<int> { 1, 2 }.ShiftLeft(3));
        Assert.Throws<ArgumentOutOfRangeException>(() => new List<int> { 1, 2 }.ShiftRight(-1));
        Assert.Throws<ArgumentNullException>(() => ((int[])null).ShiftLeft(1));
        Assert.Throws<ArgumentNullException>(() => ((List<int>)null).ShiftRight(1));
    }
}

public class ListExtensionsTests
{
    [Fact]
    public void GroupsLists()
    {
        var items = Enumerable.Range(1, 7).ToList();
        // Consecutive runs of three with the remainder last: {1,2,3}, {4,5,6}, {7}.
        var byCount = items.GroupByCount(3);
        Assert.Equal(new[] { 3, 3, 1 }, byCount.Select(l => l.Count));
        Assert.Equal(new[] { 7 }, byCount[2]);

        // Round-robin dealing: item i goes to list i mod 3, so list 0 is {1,4,7} and list 2 is
        // {3,6}.
        var into = items.GroupInto(3);
        Assert.Equal(new[] { 1, 4, 7 }, into[0]);
        Assert.Equal(new[] { 3, 6 }, into[2]);
    }
}
