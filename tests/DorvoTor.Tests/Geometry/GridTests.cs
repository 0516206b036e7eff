/*
 * Checks Grid: corner points and cells built from a plane, cell size and cell map, rebuilding the
 * frame from a point array, densifying and deep copying. Points used only by a missing cell are
 * invalid.
 */
using DorvoTor.Geometry.Primitives;
using Xunit;

namespace DorvoTor.Tests.Geometry;

public class GridTests
{
    // 2 x 2 cells of 2 x 1 on world XY; cell (1, 1) is missing
    private static Grid Sample() => new(Plane3D.GetXYFrom(new Point3D(1, 1, 0)), 2, 1, new[,] { { true, true }, { true, false } });

    [Fact]
    public void BuildsPointsAndCellsFromAPlaneAndMap()
    {
        var grid = Sample();
        // Point (1,1) = origin (1,1) + one cell width 2 in x + one cell height 1 in y = (3,2).
        Assert.Equal(new Point3D(3, 2, 0), grid.Points[1, 1]);
        // Corner (2,2) belongs only to the missing cell, so it is invalid and unmarked, while
        // (2,1) is shared with cell (1,0).
        Assert.False(grid.Points[2, 2].IsValid);
        Assert.False(grid.GetPointAt(2, 2).IsValid);
        Assert.False(grid.PointsMap[2, 2]);
        Assert.True(grid.PointsMap[2, 1]);

        var cells = grid.GetCells();
        Assert.True(cells[1, 0].IsValid);
        Assert.False(cells[1, 1].IsValid);
        // Each cell keeps its own column and row index.
        Assert.Equal((1, 0), (cells[1, 0].X, cells[1, 0].Y));
        Assert.Equal((0, 1), (cells[0, 1].X, cells[0, 1].Y));
    }

    [Fact]
    public void MeasuresACell()
    {
        var cell = Sample().GetCellAt(0, 1);
        // A 2 by 1 cell: diagonal sqrt(2² + 1²) = sqrt(5), perimeter 6.
        Assert.Equal(Math.Sqrt(5), cell.GetDiagonalLength(), 9);
        Assert.Equal(6, cell.ToPolyline().GetLength(), 9);
        // There are two columns, so column 3 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => Sample().GetCellAt(3, 0));
    }

    [Fact]
    public void RebuildsItsFrameFromPoints()
    {
        // Width, height, origin and cell map are recovered from the points, the invalid corner
        // marking the missing cell.
        var grid = new Grid(Sample().Points);
        Assert.Equal(2, grid.CellWidth, 9);
        Assert.Equal(1, grid.CellHeight, 9);
        Assert.Equal(new Point3D(1, 1, 0), grid.Plane.Origin);
        Assert.Equal(new[,] { { true, true }, { true, false } }, grid.CellsMap);

        var oneRow = new[,] { { new Point3D(0, 0, 0), new Point3D(0, 1, 0), new Point3D(0, 2, 0) } };
        // A single row of points encloses no cell.
        Assert.Throws<ArgumentException>(() => new Grid(oneRow));
    }

    [Fact]
    public void DensifiesCells()
    {
        var grid = new Grid(Plane3D.GetXYFrom(new Point3D(0, 0, 0)), 2, 2, new[,] { { true } });
        // With these arguments the one 2 by 2 cell becomes a 3 by 3 lattice at spacing 1.
        var dense = grid.Densify(1, 1);
        Assert.Equal(9, dense.Length);
        Assert.Equal(new Point3D(1, 1, 0), dense[1, 1]);
        Assert.Equal(new Point3D(2, 1, 0), dense[2, 1]);
        Assert.Equal(new Point3D(1, 2, 0), dense[1, 2]);
        Assert.Equal(new Point3D(2, 2, 0), dense[2, 2]);

        // The missing cell leaves invalid points in the densified array too.
        Assert.False(Sample().Densify(1, 1)[3, 3].IsValid);
    }

    [Fact]
    public void DeepCopiesIndependently()
    {
        var grid = Sample();
        var copy = grid.DeepCopy();
        Assert.Equal(new Point3D(3, 2, 0), copy.Points[1, 1]);
        Assert.Equal(grid.CellsMap, copy.CellsMap);
        Assert.Equal(grid.PointsMap, copy.PointsMap);
        Assert.Equal((2.0, 1.0), (copy.CellWidth, copy.CellHeight));
        // Changing the copy's arrays leaves the source's alone, so the copy owns its arrays.
        copy.Points[0, 0] = new Point3D(9, 9, 9);
        copy.CellsMap[0, 0] = false;
        Assert.Equal(new Point3D(1, 1, 0), grid.Points[0, 0]);
        Assert.True(grid.CellsMap[0, 0]);
    }
}
