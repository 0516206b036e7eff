/*
 * Exercises the rectangle search over boolean grids. It covers picking the largest all-true
 * rectangle, listing candidates limited by depth and width, and growing a given rectangle into a
 * grid. It also covers testing how two rectangles overlap and searching a zone for a rectangle
 * with side parts. Results are inclusive row and column corners, so (1, 0) to (2, 3) covers 2 rows
 * by 4 columns, area 8.
 */
using DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;
using Xunit;

namespace DorvoTor.Tests.Geometry;

public class MaximumRectangleFinderTests
{
    /// <summary>
    /// The top row is true only in its first two columns. That leaves a 3 by 2 block on the left
    /// (area 6) and a 2 by 4 block below (area 8) as candidates.
    /// </summary>
    private static readonly bool[,] Steps =
    {
        { true, true, false, false },
        { true, true, true, true },
        { true, true, true, true },
    };

    private static (int, int, int, int) Corners(MaximumRectangleFinderResult r) => (r.FromRow, r.FromColumn, r.ToRow, r.ToColumn);

    [Fact]
    public void FindsTheBiggestRectangle()
    {
        Assert.Equal((1, 0, 2, 3), Corners(MaximumRectangleFinder.FindBiggestRectangle(Steps)));
        // With the extra arguments 10, 1, 1 the same area-8 block is still found, while the
        // arguments 1 and 2 are refused.
        Assert.Equal((1, 0, 2, 3), Corners(MaximumRectangleFinder.FindBiggestRectangle(Steps, 10, 1, 1)));
        Assert.ThrowsAny<Exception>(() => MaximumRectangleFinder.FindBiggestRectangle(Steps, 1, 2));
    }

    [Fact]
    public void ListsCandidateRectanglesWithinDepthAndWidth()
    {
        (int, int, int, int, int)[] Found(int maxDepth, int minWidth) => MaximumRectangleFinder
            .FindBiggestRectangles(Steps, maxDepth, 1, minWidth).Select(r => (r.FromRow, r.FromColumn, r.ToRow, r.ToColumn, r.Area)).ToArray();

        // With depth 3 both blocks are listed, area 6 then area 8. At depth 2 the left block is
        // cut to rows 0 and 1, area 4. A minimum width of 3 drops the two-column block.
        Assert.Equal(new[] { (0, 0, 2, 1, 6), (1, 0, 2, 3, 8) }, Found(3, 1));
        Assert.Equal(new[] { (0, 0, 1, 1, 4), (1, 0, 2, 3, 8) }, Found(2, 1));
        Assert.Equal(new[] { (1, 0, 2, 3, 8) }, Found(3, 3));
        Assert.ThrowsAny<Exception>(() => MaximumRectangleFinder.FindBiggestRectangles(Steps, 1, 2));
    }

    [Fact]
    public void ExpandsARectangleUpDownAndToJoinedSides()
    {
        var matrix = new[,]
        {
            { false, true, false, false },
            { true, true, true, false },
            { true, true, true, true },
            { false, true, true, false },
        };
        // The expected grid equals the input except for two true cells, (2, 3) and (3, 1), that
        // come back false. The result is compared as a whole grid.
        var expanded = MaximumRectangleFinder.ExpandRectangle(matrix, new MaximumRectangleFinderResult(1, 1, 2, 2), 2, 3, 1);
        Assert.Equal(new[,]
        {
            { false, true, false, false },
            { true, true, true, false },
            { true, true, true, false },
            { false, false, true, false },
        }, expanded);
    }

    [Fact]
    public void TellsHowRectanglesMeet()
    {
        var outer = new MaximumRectangleFinderResult(0, 0, 4, 4);
        // The first rectangle lies inside the outer one without covering it. The second, from -1
        // to 5, covers it.
        Assert.True(MaximumRectangleFinderHelpers.IsIntersecting(new MaximumRectangleFinderResult(1, 1, 2, 2), outer, out var inside, out var covering));
        Assert.True(inside);
        Assert.False(covering);
        Assert.True(MaximumRectangleFinderHelpers.IsIntersecting(new MaximumRectangleFinderResult(-1, -1, 5, 5), outer, out inside, out covering));
        Assert.True(covering);
        // These share only row 4 of their inclusive corners, and that is not reported as
        // intersecting.
        Assert.False(MaximumRectangleFinderHelpers.IsIntersecting(new MaximumRectangleFinderResult(4, 0, 6, 4), outer, out _, out _));
        Assert.Empty(MaximumRectangleFinderHelpers.ReturnOnlySeparateRectangles([]));
    }

    [Fact]
    public void FindsTheBiggestRectangleInZoneWithSideParts()
    {
        // rows 1 to 3 are full, so no rectangle starts within a start distance of zero
        var below = new bool[4, 4];
        for (var i = 1; i < 4; i++)
            for (var j = 0; j < 4; j++)
                below[i, j] = true;
        // Runs on a worker task with a ten-second wait, so a search that never ends fails the test
        // instead of hanging the run.
        var search = Task.Run(() => MaximumRectangleFinder.FindBiggestRectangleInZoneWithSideParts(below, 0, 3).ToArray());
        Assert.True(search.Wait(TimeSpan.FromSeconds(10)), "the search did not end");
        Assert.Equal(new[] { (1, 0, 3, 3) }, search.Result.Select(Corners));

        // columns 0 and 1 are full, columns 2 and 3 only in the last three rows
        var narrowAndTall = new bool[7, 4];
        for (var i = 0; i < 7; i++)
            for (var j = 0; j < 4; j++)
                narrowAndTall[i, j] = j < 2 || i >= 4;
        // The answer is the 3 by 4 block in rows 4 to 6 (area 12), not the taller two-column strip
        // of all seven rows (area 14).
        Assert.Equal(new[] { (4, 0, 6, 3) }, MaximumRectangleFinder.FindBiggestRectangleInZoneWithSideParts(narrowAndTall, 7, 7, 2, 3).Select(Corners));

        // An all-false grid gives no result, even with a minimum side part depth of zero.
        Assert.Empty(MaximumRectangleFinder.FindBiggestRectangleInZoneWithSideParts(new bool[3, 3], 0, 3, minSidePartDepth: 0));
    }
}
