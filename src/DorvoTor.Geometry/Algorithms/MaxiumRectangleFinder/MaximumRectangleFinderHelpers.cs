/*
 * Reduces a list of possibly overlapping rectangles to pieces that do not overlap. Candidates are
 * processed largest area first. Each one joins the result, is dropped when it lies inside an
 * accepted rectangle, or is cut into the strips that stick out of the first accepted rectangle it
 * overlaps. Those strips go back into the area-ordered queue. IsIntersecting treats bounds as
 * lines, so rectangles that only share an edge count as separate.
 */
namespace DorvoTor.Geometry.Algorithms.MaxiumRectangleFinder;

public static class MaximumRectangleFinderHelpers
{
    /// <summary>
    /// When the list is not empty, the largest candidate is accepted first. The loop rereads Count,
    /// so strips inserted after the current position are examined in turn.
    /// </summary>
    public static IEnumerable<MaximumRectangleFinderResult> ReturnOnlySeparateRectangles(IEnumerable<MaximumRectangleFinderResult> rectangles)
    {
        var possibleRectanglesOrdered = rectangles.OrderByDescending(r => r.Area).ToList();
        if (possibleRectanglesOrdered.Count == 0)
            return possibleRectanglesOrdered;
        var resultList = new List<MaximumRectangleFinderResult> { possibleRectanglesOrdered.First() };
        possibleRectanglesOrdered.RemoveAt(0);

        for (int i = 0; i < possibleRectanglesOrdered.Count; i++)
        {
            var stage = possibleRectanglesOrdered[i];

            var wasInserted = false;

            foreach (var existingRect in resultList)
            {
                var isIntersecting = IsIntersecting(stage, existingRect, out var isInside, out var isCovering);

                // Inside an accepted rectangle means nothing new is covered, so the candidate is
                // dropped; wasInserted only marks it as handled.
                if (isInside)
                {
                    wasInserted = true;
                    break;
                }
                if (isIntersecting)
                {
                    // Example: a candidate spanning rows 0 to 6 that overlaps an accepted
                    // rectangle at rows 2 to 4 yields a top strip from 0 to 2 and a bottom strip
                    // from 4 to 6, each sharing the accepted edge, which IsIntersecting does not
                    // count as overlap.
                    if (stage.FromRow < existingRect.FromRow) // stage top part not fully inside
                    {
                        var autoSplitedStage = new MaximumRectangleFinderResult(stage.FromRow, stage.FromColumn, existingRect.FromRow, stage.ToColumn);
                        InsertInOrderedListByArea(ref possibleRectanglesOrdered, autoSplitedStage);
                        wasInserted = true;
                    }
                    if (stage.ToRow > existingRect.ToRow) // stage bottom part not fully inside
                    {
                        var autoSplitedStage = new MaximumRectangleFinderResult(existingRect.ToRow, stage.FromColumn, stage.ToRow, stage.ToColumn);
                        InsertInOrderedListByArea(ref possibleRectanglesOrdered, autoSplitedStage);
                        wasInserted = true;
                    }
                    if (stage.FromColumn < existingRect.FromColumn) // stage left part not fully inside
                    {
                        var autoSplitedStage = new MaximumRectangleFinderResult(stage.FromRow, stage.FromColumn, stage.ToRow, existingRect.FromColumn);
                        InsertInOrderedListByArea(ref possibleRectanglesOrdered, autoSplitedStage);
                        wasInserted = true;
                    }
                    if (stage.ToColumn > existingRect.ToColumn) // stage right part not fully inside
                    {
                        var autoSplitedStage = new MaximumRectangleFinderResult(stage.FromRow, existingRect.ToColumn, stage.ToRow, stage.ToColumn);
                        InsertInOrderedListByArea(ref possibleRectanglesOrdered, autoSplitedStage);
                        wasInserted = true;
                    }
                    // Stops at the first overlapping rectangle; its strips are checked against all
                    // accepted rectangles when they come up in the queue.
                    if (wasInserted)
                        break;
                }
            }
            if(!wasInserted)
                resultList.Add(stage);
        }
        return resultList;
    }

    /// <summary>
    /// Returns true only when the rectangles overlap with positive extent on both axes. isInside is
    /// set when thisRect lies within otherRect, shared edges allowed, and isCovering when thisRect
    /// reaches past otherRect on all four sides.
    /// </summary>
    public static bool IsIntersecting(
    MaximumRectangleFinderResult thisRect,
    MaximumRectangleFinderResult otherRect,
    out bool isInside,
    out bool isCovering)
    {
        isInside = false;
        isCovering = false;

        // Check exterior boundaries
        if (thisRect.FromRow >= otherRect.ToRow)
            return false;
        if (thisRect.ToRow <= otherRect.FromRow)
            return false;
        if (thisRect.FromColumn >= otherRect.ToColumn)
            return false;
        if (thisRect.ToColumn <= otherRect.FromColumn)
            return false;

        var isTotallyInside = thisRect.FromRow >= otherRect.FromRow && thisRect.ToRow <= otherRect.ToRow &&
                              thisRect.FromColumn >= otherRect.FromColumn && thisRect.ToColumn <= otherRect.ToColumn;
        var isTotallyOutside = thisRect.FromRow < otherRect.FromRow && thisRect.ToRow > otherRect.ToRow &&
                               thisRect.FromColumn < otherRect.FromColumn && thisRect.ToColumn > otherRect.ToColumn;

        if (isTotallyInside)
            isInside = true;

        if (isTotallyOutside)
            isCovering = true;

        return true;
    }
    /// <summary>
    /// Inserts before the first item with a smaller area, so items with equal area keep arrival
    /// order and a new smallest item is appended.
    /// </summary>
    public static void InsertInOrderedListByArea(ref List<MaximumRectangleFinderResult> orderedList, MaximumRectangleFinderResult item)
    {
        var indexToInsert = orderedList.FindIndex(r => r.Area < item.Area);

        if (indexToInsert == -1)
        {
            orderedList.Add(item);
        }
        else
        {
            orderedList.Insert(indexToInsert, item);
        }
    }
}
