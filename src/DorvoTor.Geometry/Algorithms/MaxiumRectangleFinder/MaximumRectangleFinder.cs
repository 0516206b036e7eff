/*
 * Finds rectangles of true cells in a boolean grid and builds on them. Each row is turned into a
 * histogram of column heights. For every bar, pointers to the nearest lower bar on each side give
 * its widest span. The FindBiggestRectangle overloads keep the single best span, and
 * FindBiggestRectangles keeps every span that meets the depth and width limits. The zone, separate
 * and side-part methods choose from that candidate list by area and starting row. ExpandRectangle
 * grows a chosen rectangle into a new mask, first up and down within its own columns and then
 * outward one column at a time. Rows are the matrix's first index and columns its second.
 */
using DorvoTor.Collections;
namespace DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;

public static class MaximumRectangleFinder
{
    /// <summary>
    /// Returns the rectangle with the most true cells, with inclusive row and column bounds; when
    /// no cell is true, every bound stays 0.
    /// </summary>
    public static MaximumRectangleFinderResult FindBiggestRectangle(bool[,] matrix)
    {
        var rows = matrix.GetLength(0);
        var cols = matrix.GetLength(1);
        // Slots 0 to 3 hold from-row, from-column, to-row and to-column; slot 4 stores the area
        // but is not passed to the result.
        var maxRect = new int[5];
        var area = 0;

        // Kept across rows: heights[j] counts the consecutive true cells in column j that end at
        // the current row.
        var heights = new int[cols];

        for (var i = 0; i < rows; i++)
        {
            for (var j = 0; j < cols; j++)
            {
                // A false cell resets the column, so a bar only ever covers an unbroken vertical
                // run.
                heights[j] = matrix[i, j] ? heights[j] + 1 : 0;
            }

            // left[j] becomes the nearest column to the left whose height is below heights[j], or
            // -1; right[j] becomes the nearest lower column to the right, or cols.
            var left = new int[cols];
            var right = new int[cols];

            left[0] = -1;
            right[cols - 1] = cols;

            // The pointer jumps through left[p] instead of stepping one column at a time, skipping
            // columns already known to be at least as tall. Example with heights 2,3,1,3: left is
            // -1,0,-1,2 and right is 2,2,4,4.
            for (var j = 1; j < cols; j++)
            {
                var p = j - 1;
                while (p >= 0 && heights[p] >= heights[j])
                {
                    p = left[p];
                }
                left[j] = p;
            }

            for (var j = cols - 2; j >= 0; j--)
            {
                var p = j + 1;
                while (p < cols && heights[p] >= heights[j])
                {
                    p = right[p];
                }
                right[j] = p;
            }

            // The bar at j spans every column strictly between its lower neighbours; with the
            // heights above, column 0 gives 2 * 2 = 4 and column 2 gives 1 * 4 = 4.
            for (var j = 0; j < cols; j++)
            {
                var currentArea = heights[j] * (right[j] - left[j] - 1);
                // The strict comparison keeps the first rectangle reached on a tie, which is the
                // upper row and then the leftmost column, so column 0 wins in the example.
                if (currentArea > area)
                {
                    area = currentArea;
                    // The bar ends at row i, so it starts heights[j] - 1 rows higher.
                    maxRect[0] = i - heights[j] + 1;
                    maxRect[1] = left[j] + 1;
                    maxRect[2] = i;
                    maxRect[3] = right[j] - 1;
                    maxRect[4] = area;
                }
            }
        }
        return new MaximumRectangleFinderResult(maxRect[0], maxRect[1], maxRect[2], maxRect[3]);
    }

    /// <summary>
    /// Same scan, but a bar counts only if its height is between minDepth + 1 and maxDepth + 1
    /// cells and its span is at least minWidth + 1 columns; with the defaults a rectangle needs at
    /// least 3 rows and 3 columns.
    /// </summary>
    public static MaximumRectangleFinderResult FindBiggestRectangle(bool[,] matrix, int maxDepth, int minDepth = 2, int minWidth = 2)
    {
        // Equal values pass; only a maxDepth below minDepth throws.
        if (maxDepth < minDepth)
        {
            throw new Exception("Max depth must be larger than min depth! Please, check your input.");
        }
        var rows = matrix.GetLength(0);
        var cols = matrix.GetLength(1);
        var maxRect = new int[5];
        var area = 0;

        var heights = new int[cols];

        for (var i = 0; i < rows; i++)
        {
            for (var j = 0; j < cols; j++)
            {
                heights[j] = matrix[i, j] ? heights[j] + 1 : 0;
            }

            var left = new int[cols];
            var right = new int[cols];

            left[0] = -1;
            right[cols - 1] = cols;

            for (var j = 1; j < cols; j++)
            {
                var p = j - 1;
                while (p >= 0 && heights[p] >= heights[j])
                {
                    p = left[p];
                }
                left[j] = p;
            }

            for (var j = cols - 2; j >= 0; j--)
            {
                var p = j + 1;
                while (p < cols && heights[p] >= heights[j])
                {
                    p = right[p];
                }
                right[j] = p;
            }

            for (var j = 0; j < cols; j++)
            {
                var rectDepth = heights[j];
                if (rectDepth < minDepth + 1 || rectDepth > maxDepth + 1)
                {
                    continue;
                }

                var rectWidth = right[j] - left[j] - 1;
                var currentArea = rectDepth * rectWidth;
                // A bar that is too narrow is skipped without changing the best area found so far.
                if (currentArea > area && rectWidth >= minWidth + 1)
                {
                    area = currentArea;
                    maxRect[0] = i - heights[j] + 1;
                    maxRect[1] = left[j] + 1;
                    maxRect[2] = i;
                    maxRect[3] = right[j] - 1;
                    maxRect[4] = area;
                }
            }
        }
        return new MaximumRectangleFinderResult(maxRect[0], maxRect[1], maxRect[2], maxRect[3]);
    }

    /// <summary>
    /// Collects every bar that meets the limits, here without the +1: height from minDepth to
    /// maxDepth and width of at least minWidth. Each candidate's Area is passed in as height times
    /// width in cells.
    /// </summary>
    public static List<MaximumRectangleFinderResult> FindBiggestRectangles(bool[,] matrix, int maxDepth, int minDepth = 2, int minWidth = 2)
    {
        if (maxDepth < minDepth)
        {
            throw new Exception("Max depth must be larger than min depth! Please, check your input.");
        }
        var rectangles = new List<MaximumRectangleFinderResult>();
        var rows = matrix.GetLength(0);
        var cols = matrix.GetLength(1);

        var heights = new int[cols];

        for (var i = 0; i < rows; i++)
        {
            
            for (var j = 0; j < cols; j++)
            {
                heights[j] = matrix[i, j] ? heights[j] + 1 : 0;
            }

            var left = new int[cols];
            var right = new int[cols];

            left[0] = -1;
            right[cols - 1] = cols;

            for (var j = 1; j < cols; j++)
            {
                var p = j - 1;
                while (p >= 0 && heights[p] >= heights[j])
                {
                    p = left[p];
                }
                left[j] = p;
            }

            for (var j = cols - 2; j >= 0; j--)
            {
                var p = j + 1;
                while (p < cols && heights[p] >= heights[j])
                {
                    p = right[p];
                }
                right[j] = p;
            }

            for (var j = 0; j < cols; j++)
            {
                var rectDepth = heights[j];
                if (rectDepth < minDepth || rectDepth > maxDepth)
                {
                    continue;
                }

                var rectWidth = right[j] - left[j] - 1;
                if (rectWidth < minWidth)
                {
                    continue;
                }

                var currentArea = rectDepth * rectWidth;

                var fromRow = i - heights[j] + 1;
                var toRow = i;
                var fromColumn = left[j] + 1;
                var toColumn = right[j] - 1;

                var result = new MaximumRectangleFinderResult(fromRow, fromColumn, toRow, toColumn, currentArea);
                
                // Candidates that share a top row and a column span are merged. Rows run downward,
                // so a later match is the same rectangle reaching further down, and it replaces
                // the earlier entry in place while keeping its list position. The lookup is
                // linear, so the cost grows with the list.
                var existingIndex = rectangles.FindIndex(r => r.FromColumn == fromColumn && r.ToColumn == toColumn && r.FromRow == fromRow);
                if (existingIndex == -1)
                {
                    rectangles.Add(result);
                    continue;
                }
                rectangles[existingIndex] = result;
            }
        }
        
        return rectangles;
    }
    
    /// <summary>
    /// Returns non-overlapping pieces of the candidate list; a single candidate is returned
    /// unchanged, without the splitting pass.
    /// </summary>
    public static IEnumerable<MaximumRectangleFinderResult> FindBiggestSeparateRectangles(bool[,] matrix, int maxDepth, int minDepth = 2, int minWidth = 2)
    {
        var rectangles = FindBiggestRectangles(matrix, maxDepth, minDepth, minWidth);
        if(rectangles == null || rectangles.Count == 0)
        {
            return new List<MaximumRectangleFinderResult>();
        }
        if(rectangles.Count == 1)
        {
            return rectangles;
        }
        return MaximumRectangleFinderHelpers.ReturnOnlySeparateRectangles(rectangles);
    }
    
    /// <summary>
    /// Picks the largest candidate whose top row is at most maxStartDistance. A lone candidate is
    /// returned without the zone test, and null means no candidate met the limits.
    /// </summary>
    private static MaximumRectangleFinderResult FindBiggestRectangleInZone(bool[,] matrix, int maxStartDistance, int maxDepth, int minDepth = 2, int minWidth = 2)
    {
        var rectangles = FindBiggestRectangles(matrix, maxDepth, minDepth, minWidth);
        if(rectangles == null || rectangles.Count == 0)
        {
            return null;
        }
        if(rectangles.Count == 1)
        {
            return rectangles.First();
        }
        var orderedByAreaAndDistance = rectangles.OrderByDescending(r => r.Area);
        var biggestInZone = orderedByAreaAndDistance
            .Where(res => res.FromRow <= maxStartDistance);
        if(biggestInZone.Any())
        {
            return biggestInZone.First();
        }
        // Fallback when nothing starts inside the zone. This second sort orders by FromRow alone;
        // because OrderBy is stable, the earlier area order only breaks ties.
        return orderedByAreaAndDistance.OrderBy(r => r.FromRow).First();
    }

    /// <summary>
    /// Returns the main rectangle followed by the side parts next to it, or an empty sequence. With
    /// minSidePartDepth or minSidePartWidth at 0, no side parts are built and at most one rectangle
    /// is returned.
    /// </summary>
    public static IEnumerable<MaximumRectangleFinderResult> FindBiggestRectangleInZoneWithSideParts(bool[,] matrix, int maxStartDistance, int maxDepth, int minDepth = 2, int minWidth = 2, int minSidePartDepth = 1, int minSidePartWidth = 1)
    {
        if(minSidePartDepth == 0 || minSidePartWidth == 0)
        {
            // A start distance that reaches past the last row covers the whole matrix, so the
            // single-result overload is used with its +1 depth and width thresholds.
            if(maxStartDistance >= matrix.GetRowsCount())
            {
                return new List<MaximumRectangleFinderResult>() { FindBiggestRectangle(matrix,maxDepth, minDepth, minWidth)} ;
            }
            var biggestRect = FindBiggestRectangleInZone(matrix, maxStartDistance, maxDepth, minDepth, minWidth);
            return biggestRect == null ? new List<MaximumRectangleFinderResult>() : new List<MaximumRectangleFinderResult>() { biggestRect } ;
        }
        var rectangles = FindBiggestRectangles(matrix, maxDepth, minDepth, minWidth);
        if(rectangles == null || rectangles.Count == 0)
        {
            return new List<MaximumRectangleFinderResult>();
        }
        // Sorted by area, largest first. If the loop below never runs because maxStartDistance
        // already covers every row, the largest candidate is used.
        var orderedByAreaAndDistance = rectangles.OrderByDescending(r => r.Area);
        var biggestInZone = orderedByAreaAndDistance.First();
        var i = 1;
        // Widens the zone until some candidate starts inside it. The limit becomes max(limit * i,
        // i - 1): starting from 0 it goes 0, 1, 3, 12, and starting from 3 it goes 3, 6, 18.
        while (maxStartDistance < matrix.GetRowsCount())
        {
            maxStartDistance = Math.Max(maxStartDistance * i, i - 1);
            biggestInZone = orderedByAreaAndDistance
            .FirstOrDefault(rectangle => rectangle.FromRow <= maxStartDistance);
            if(biggestInZone != null)
            {
                break;
            }
            i++;
        }
        
        if(biggestInZone == null)
        {
            return new List<MaximumRectangleFinderResult>();
        }
        // These are coordinate differences, one less than the cell counts used when the candidates
        // were built.
        var rectDepth = biggestInZone.ToRow - biggestInZone.FromRow;
        var rectWidth = biggestInZone.ToColumn - biggestInZone.FromColumn;
        if(rectDepth < minDepth || rectWidth < minWidth)
        {
            return new List<MaximumRectangleFinderResult>();
        }
        // Removing the main rectangle keeps it out of the side-part pool. The class does not
        // override equality, so only this exact object is removed.
        rectangles.Remove(biggestInZone);
        return ComputeRectangleWithSideParts(minDepth, minSidePartDepth, minSidePartWidth, rectangles, biggestInZone);
    }
    
    /// <summary>
    /// Returns a mask the size of the input, holding the zone rectangle and its expansions, or null
    /// when no candidate met the limits.
    /// </summary>
    public static bool[,] FindBiggestExpandedRectangleInZone(bool[,] matrix, int maxStartDistance, int maxDepth, int minDepth = 2, int minWidth = 2, int minJoinDepth = 1)
    {
        var biggestRect = FindBiggestRectangleInZone(matrix, maxStartDistance, maxDepth, minDepth, minWidth);
        if(biggestRect == null)
        {
            return null;
        }
        return ExpandRectangle(matrix, biggestRect, minDepth, maxDepth, minJoinDepth);
    }

    /// <summary>
    /// The mask starts as the base rectangle. The vertical pass must run first, because the side
    /// pass joins each new column to cells already in the mask.
    /// </summary>
    public static bool[,] ExpandRectangle(bool[,] matrix, MaximumRectangleFinderResult baseRectangle, int minDepth, int maxDepth, int minJoinDepth)
    {
        var rows = matrix.GetRowsCount();
        var cols = matrix.GetColumnsCount();

        // Inclusive row count, so the vertical growth budget starts from the real height.
        var rectangleDepth = baseRectangle.ToRow - baseRectangle.FromRow + 1;

        var expandedMatrix = GetExpandedMatrixWithBaseRectangle(baseRectangle, rows, cols);

        ExpandRectangleUpAndDown(matrix, baseRectangle, maxDepth, rows, rectangleDepth, expandedMatrix);

        ExpandOnSides(matrix, baseRectangle, minDepth, maxDepth, minJoinDepth, rows, cols, expandedMatrix);


        return expandedMatrix;
    }

    private static void ExpandOnSides(bool[,] matrix, MaximumRectangleFinderResult baseRectangle, int minDepth, int maxDepth, int minJoinDepth, int rows, int cols, bool[,] expandedMatrix)
    {
        // The side window is maxDepth rows ending at the base's bottom row; if it would start
        // above row 0, it is shifted down instead. Example: ToRow 2 and maxDepth 5 give sideMinRow
        // -2, minRow 0 and maxRow min(4, rows - 1).
        var sideMinRow = baseRectangle.ToRow - maxDepth + 1;
        var minRow = Math.Max(sideMinRow, 0);
        var maxRow = sideMinRow < 0 ? Math.Min(baseRectangle.ToRow - sideMinRow , rows - 1) : baseRectangle.ToRow;
        // Walks outward from the base; the first column that adds nothing ends that side, so no
        // growth happens past a column with nothing to join.
        for (int j = baseRectangle.FromColumn - 1; j >= 0; j--) // Проверяване за втори етапи отляво
        {
            var expandedSuccess = ExpandSideColumn(matrix, minDepth, minJoinDepth, expandedMatrix, minRow, maxRow, j, ExpansionSide.Left);
            if (!expandedSuccess)
                break;
        }

        for (int j = baseRectangle.ToColumn + 1; j < cols; j++) // Проверяване за втори етапи отдясно
        {
            var expandedSuccess = ExpandSideColumn(matrix, minDepth, minJoinDepth, expandedMatrix, minRow, maxRow, j, ExpansionSide.Right);
            if (!expandedSuccess)
                break;
        }
    }

    /// <summary>
    /// Scans one column inside the row window for unbroken runs of true cells. A run is added once,
    /// at some row, it is at least minDepth deep and its last minJoinDepth cells all touch a masked
    /// cell in the neighbouring column toward the base. Returns whether any run was added.
    /// </summary>
    private static bool ExpandSideColumn(bool[,] matrix, int minDepth, int minJoinDepth, bool[,] expandedMatrix, int minRow, int maxRow, int col, ExpansionSide side)
    {
        bool columnPartExpanded = false;
        var currentPartDepth = 0;
        var currentPartJoins = 0;
        var currentPartFromRow = -1;
        var isBeginningPart = false;

        for (int i = minRow; i <= maxRow; i++)
        {
            
            if (matrix[i, col])
            {
                currentPartDepth++; // Увеличаваме дълбочината на текущата част
                if(!isBeginningPart)
                {
                    currentPartFromRow = i;
                    isBeginningPart = true;
                }
                // Left-side columns look at col + 1 and right-side columns at col - 1, which is
                // the column filled just before.
                var columnToTest = side == ExpansionSide.Left ? col + 1 : col - 1; 
                if(expandedMatrix[i, columnToTest])
                {
                    currentPartJoins += 1;
                }
                else 
                {
                    currentPartJoins = 0;
                }
                if(currentPartDepth >= minDepth && currentPartJoins >= minJoinDepth) // Ако текущата част е достатъчно дълбока
                {
                    // Marks the whole run from its first row down to its end or maxRow, then moves
                    // i to its last row so the loop's i++ resumes after it. Example: minDepth 2
                    // and minJoinDepth 1, rows 3 to 6 true and only row 4 joined; at row 4 the
                    // depth is 2 and joins is 1, so rows 3 to 6 are marked.
                    i = AddColumnPartAndReturnLastRowId(matrix, minDepth, maxRow, expandedMatrix, col, currentPartFromRow);
                    columnPartExpanded = true;
                    isBeginningPart = false;
                    currentPartDepth = 0; // Стартираме нова част при следващия ред
                    currentPartJoins = 0;
                }
            }
            else
            {
                // Текущата част прекъсва и нулираме броя на дълбочината
                isBeginningPart = false;
                currentPartDepth = 0;
                currentPartJoins = 0;
            }

        }
        return columnPartExpanded;
    } 

    /// <summary>
    /// For each base column, grows upward and then downward over true cells while the column's
    /// total length stays below maxDepth. The counter is shared, so growth above uses up the budget
    /// first. Example: depth 3, maxDepth 5 and four true cells above add two rows above and none
    /// below.
    /// </summary>
    private static void ExpandRectangleUpAndDown(bool[,] matrix, MaximumRectangleFinderResult baseRectangle, int maxDepth, int rows, int rectangleDepth, bool[,] expandedMatrix)
    {
        // Проверяваме колоните на профила
        for (int j = baseRectangle.FromColumn; j <= baseRectangle.ToColumn; j++)
        {
            var currentLength = rectangleDepth;
            // Проверяваме за повече дълбочина отгоре
            for (int i = baseRectangle.FromRow - 1; i >= 0; i--)
            {
                if (currentLength >= maxDepth || !matrix[i, j]) // Ако сме превишили максималната дълбочина или точката няма стойност спираме
                    break;
                expandedMatrix[i, j] = true;
                currentLength++;
            }

            // Проверяваме за повече дълбочина отдолу
            for (int i = baseRectangle.ToRow + 1; i < rows; i++)
            {
                if (currentLength >= maxDepth || !matrix[i, j]) // Ако сме превишили максималната дълбочина или точката няма стойност спираме
                    break;
                expandedMatrix[i, j] = true;
                currentLength++;
            }
        }
    }

    /// <summary>
    /// New all-false mask of the input's size, with only the base rectangle's cells set, bounds
    /// inclusive.
    /// </summary>
    private static bool[,] GetExpandedMatrixWithBaseRectangle(MaximumRectangleFinderResult baseRectangle, int rows, int cols)
    {
        var expandedMatrix = new bool[rows, cols];
        for (int i = baseRectangle.FromRow; i <= baseRectangle.ToRow; i++)
        {
            for (int j = baseRectangle.FromColumn; j <= baseRectangle.ToColumn; j++)
            {
                expandedMatrix[i, j] = true;
            }
        }
        return expandedMatrix;
    }

    /// <summary>
    /// Returns the last marked row; the caller passes the first row of a true run, so at least that
    /// row is marked.
    /// </summary>
    private static int AddColumnPartAndReturnLastRowId(bool[,] matrix, int maxDepth, int maxRow, bool[,] expandedMatrix, int col, int startRow)
    {
        var lastId = startRow;
        while (lastId <= maxRow)
        {
            if(!matrix[lastId, col])
            {
                break;
            }
            expandedMatrix[lastId, col] = true; // Добавяме част от профила
            lastId++;
        }
        return lastId - 1;
    }

    /// <summary>
    /// Builds the result: the main rectangle, then left extensions, then right ones. Candidates are
    /// clipped to the main rectangle's rows and split by side. Each is then accepted or trimmed
    /// against the previous piece, so that neighbouring edges either line up or are at least
    /// minSidePartDepth apart.
    /// </summary>
    private static IEnumerable<MaximumRectangleFinderResult> ComputeRectangleWithSideParts(int minDepth, int minSidePartDepth, int minSidePartWidth, IEnumerable<MaximumRectangleFinderResult> results, MaximumRectangleFinderResult biggestRect)
    {
        // Keeps candidates that start at or below the main top or end at or above its bottom; the
        // loop below clips them to its rows.
        var sideParts = results.Where(r => r.FromRow >= biggestRect.FromRow || r.ToRow <= biggestRect.ToRow).ToArray();

        for(var i = 0; i < sideParts.Count(); i++)
        {
            var sidePart = sideParts[i];
            var fromRow = sidePart.FromRow < biggestRect.FromRow ? biggestRect.FromRow : sidePart.FromRow;
            var toRow = sidePart.ToRow > biggestRect.ToRow ? biggestRect.ToRow : sidePart.ToRow;
            var depthDiff = biggestRect.ToRow - toRow;
            // A bottom just above the main bottom is pulled up to exactly minSidePartDepth above
            // it. Example: with main ToRow 10 and minSidePartDepth 2, a part ending at 9 moves to
            // 8, and one ending at 8 stays.
            if(depthDiff <= minSidePartDepth && depthDiff != 0)
            {
                toRow = biggestRect.ToRow - minSidePartDepth;
            }
            // The four-argument constructor recomputes Area from the clipped bounds.
            sideParts[i] = new MaximumRectangleFinderResult(fromRow, sidePart.FromColumn, toRow, sidePart.ToColumn);
        }

        var orderedSideParts = sideParts.OrderBy(r => r.FromRow);
        var leftSideParts = new List<MaximumRectangleFinderResult>();
        var rightSideParts = new List<MaximumRectangleFinderResult>();
        foreach (var part in orderedSideParts)
        {
            var depth = part.ToRow - part.FromRow;
            if(depth < minDepth)
            {
                continue;
            }
            var widthDiffLeft = biggestRect.FromColumn - part.FromColumn;
            var widthDiffRight = part.ToColumn - biggestRect.ToColumn;

            // A left extension needs the candidate to reach at least minSidePartWidth columns past
            // the main left edge and to span as far as its right edge; only the part from the
            // candidate's left edge to the main FromColumn is kept.
            if(widthDiffLeft >= minSidePartWidth && part.ToColumn >= biggestRect.ToColumn)
            {
                var leftExtensionRect = new MaximumRectangleFinderResult(part.FromRow, part.FromColumn, part.ToRow, biggestRect.FromColumn);
                // A left piece is skipped if one with the same left column and bottom already
                // exists; one with the same left column and top is replaced only when the new
                // piece reaches lower.
                var shouldAdd = !leftSideParts.Any(p => p.FromColumn == part.FromColumn && p.ToRow == part.ToRow);
                var existingIndex = leftSideParts.FindIndex(p => p.FromColumn == part.FromColumn && p.FromRow ==(part.FromRow));
                if (shouldAdd && existingIndex == -1)
                {
                    leftSideParts.Add(leftExtensionRect);
                }
                else if (shouldAdd && leftSideParts[existingIndex].ToRow < leftExtensionRect.ToRow)
                {
                    leftSideParts[existingIndex] = leftExtensionRect;
                }
            }
            // Mirror of the left case, for the right edge.
            if(widthDiffRight >= minSidePartWidth && part.FromColumn <= biggestRect.FromColumn)
            {
                var rightExtensionRect = new MaximumRectangleFinderResult(part.FromRow, biggestRect.ToColumn, part.ToRow, part.ToColumn);
                var shouldAdd = !rightSideParts.Any(p => p.ToColumn == part.ToColumn && p.ToRow == part.ToRow);
                var existingIndex = rightSideParts.FindIndex(p => p.ToColumn == part.ToColumn && p.FromRow == part.FromRow);
                if (shouldAdd && existingIndex == -1)
                {
                    rightSideParts.Add(rightExtensionRect);
                }
                else if (shouldAdd && rightSideParts[existingIndex].ToRow < rightExtensionRect.ToRow)
                {
                    rightSideParts[existingIndex] = rightExtensionRect;
                }
            }
        }
        var resultList = new List<MaximumRectangleFinderResult>{ biggestRect };

        
        if (leftSideParts.Any())
        {
            var previousPartColumn = biggestRect.FromColumn;
            // previousPartColumn and previousPart track the farthest-out accepted piece, while
            // lastPart is simply the last piece added; the two can differ.
            var previousPart = biggestRect.ToRow;
            foreach (var part in leftSideParts)
            {
                var lastPart = resultList.Last();
                var widthDiff = previousPartColumn - part.FromColumn;
                var lastWidthDiff = part.FromColumn - lastPart.FromColumn;
                // widthDiff is how far this piece reaches past the farthest so far, and
                // lastWidthDiff is how much narrower it is than the last piece; either one
                // reaching minSidePartWidth counts as wider.
                var isWider = widthDiff >= minSidePartWidth || lastWidthDiff >= minSidePartWidth; 
                // A piece that starts at or below the last piece's bottom does not overlap it in
                // rows and is accepted unchanged.
                var isNotFurtherThanPrevious = part.FromRow >= lastPart.ToRow;
                var computedSidePart = ComputeSidePart(part, lastPart, leftSideParts, isNotFurtherThanPrevious, isWider, minDepth, minSidePartDepth, previousPart);
                if(computedSidePart != null)
                {
                    if(computedSidePart.FromColumn <= previousPartColumn)
                    {
                        previousPartColumn = computedSidePart.FromColumn;
                        previousPart = computedSidePart.ToRow;
                    }
                    resultList.Add(computedSidePart);
                }
            }
        }

        if (rightSideParts.Any())
        {
            // The main rectangle is added again so the first right piece is compared with it
            // rather than with the last left piece; this extra copy is removed afterwards at the
            // saved index.
            var indexForRemove = resultList.Count();
            resultList.Add(biggestRect);
            var previousPartColumn = biggestRect.ToColumn;
            var previousPart = biggestRect.ToRow;
            foreach (var part in rightSideParts)
            {
                var lastPart = resultList.Last();
                var widthDiff = part.ToColumn - previousPartColumn;
                var lastWidthDiff = lastPart.ToColumn - part.ToColumn;
                var isWider = widthDiff >= minSidePartWidth || lastWidthDiff >= minSidePartWidth; 
                var isNotFurtherThanPrevious = part.FromRow >= lastPart.ToRow;
                var computedSidePart = ComputeSidePart(part, lastPart, rightSideParts, isNotFurtherThanPrevious, isWider, minDepth, minSidePartDepth, previousPart);
                if(computedSidePart != null)
                {
                    if(computedSidePart.ToColumn >= previousPartColumn)
                    {
                        previousPartColumn = computedSidePart.ToColumn;
                        previousPart = computedSidePart.ToRow;
                    }
                    resultList.Add(computedSidePart);
                }
            }
            resultList.RemoveAt(indexForRemove);
        }

        return resultList;
    }

    /// <summary>
    /// Returns part unchanged when it does not overlap previousPart in rows, null when it is not
    /// wider, and otherwise a trimmed copy or null. A top too close to previousPart's top is moved
    /// down, and a bottom too close to lastRowToCompare is moved up, each only if at least minDepth
    /// rows remain.
    /// </summary>
    private static MaximumRectangleFinderResult ComputeSidePart(MaximumRectangleFinderResult part, MaximumRectangleFinderResult previousPart, IEnumerable<MaximumRectangleFinderResult> orderedSideParts, bool isNotIntersecting, bool isWider, int minDepth, int minSidePartDepth, int lastRowToCompare)
    {
        
        if(isNotIntersecting)
        {
            return part;
        }
            
        if(isWider)
        {
            // Bottoms must line up or differ by at least minSidePartDepth; a smaller nonzero gap
            // rejects the part.
            var tooDeepDepth = previousPart.ToRow - part.ToRow;
            var tooDeepBigDifference = Math.Abs(tooDeepDepth) >= minSidePartDepth || tooDeepDepth == 0;
            if(!tooDeepBigDifference)
            {
                return null;
            }
            
            var partDepth = part.ToRow - part.FromRow;
            var toHighDifference = part.FromRow - previousPart.FromRow;
            var toHighBigDifference = toHighDifference >= minSidePartDepth || toHighDifference == 0;
            var previousStart = part.FromRow;
            if(!toHighBigDifference)
            {
                // Moves the top down by the missing gap. Example: minSidePartDepth 2, previous top
                // 4, part top 5 give difference 1 and a new top of 6. A part starting above the
                // previous top has a negative gap and gets a larger shift.
                var difference = minSidePartDepth - toHighDifference;
                if(partDepth - difference < minDepth)
                {
                    return null;
                }
                // If another piece in this side's list already starts at the new top, the part is
                // dropped.
                var intersects = orderedSideParts.Any(r => r.FromRow == part.FromRow + difference);
                if(intersects)
                {
                    return null;
                }
                previousStart = part.FromRow + difference;
                partDepth -= difference;
            }
            
            var tooLowDifference = Math.Abs(lastRowToCompare - part.ToRow);
            var tooLowBigDifference = tooLowDifference >= minSidePartDepth || tooLowDifference == 0;
            var lastRow = part.ToRow;
            if(!tooLowBigDifference)
            {
                // Both trims come out of the same partDepth, so this check sees the depth left
                // after the top moved. Example: lastRowToCompare 10, part bottom 9 and
                // minSidePartDepth 2 move the bottom up by 1 to 8.
                var difference = minSidePartDepth - tooLowDifference;
                if(partDepth - difference  < minDepth)
                {
                    return null;
                }
                lastRow = part.ToRow - difference;
            }

            return new MaximumRectangleFinderResult(previousStart, part.FromColumn, lastRow, part.ToColumn);
        }
        return null;
    }

    /// <summary>
    /// Tells ExpandSideColumn which neighbouring column lies toward the base rectangle.
    /// </summary>
    private enum ExpansionSide
    {
        Left = 0,
        Right = 1,
    }
}
