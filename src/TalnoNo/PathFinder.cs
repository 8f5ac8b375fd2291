namespace TalnoNo
{
    /// <summary>
    /// The Pathfinder program.
    /// </summary>
    public static class PathFinder
    {
        /// <summary>
        /// Generates a path of BreadCrumbs from the starting point to the ending point.
        /// </summary>
        /// <param name="world">World to search in, to determine which tiles are obstacles.</param>
        /// <param name="start">Position to start.</param>
        /// <param name="end">Position to end.</param>
        /// <param name="useDiagonals">Whether to use diagonal moves as part of the path.</param>
        /// <returns>The start of the path, as a series of BreadCrumbs.</returns>
        public static BreadCrumb FindPath(World world, Point start, Point end, bool useDiagonals)
        {
            // Edge case - start and end are the same.
            if (start.X == end.X && start.Y == end.Y)
            {
                // The same null is returned for an unreachable goal, so callers cannot tell
                // "already there" from "no path".
                return null;
            }

            // The search runs from end back to start, so the crumb returned sits on start, and
            // following next walks forward to end.
            return FindPathReversed(world, end, start, useDiagonals);
        }

        /// <summary>
        /// Generates the path as a series of linked BreadCrumbs, in reverse. This means that the object being pathed should be given a Point equal to the end of this series.
        /// </summary>
        /// <param name="world">World to search in, to determine which tiles are obstacles.</param>
        /// <param name="start">The BreadCrumb which is the start of the path.</param>
        /// <param name="end">The BreadCrumb that would be the end of this series.</param>
        /// <param name="useDiagonals">Whether to use diagonal moves as part of the path.</param>
        /// <returns>The best possible path, from the end to the start.</returns>
	    private static BreadCrumb FindPathReversed(World world, Point start, Point end, bool useDiagonals)
        {
            MinHeap<BreadCrumb> open = new MinHeap<BreadCrumb>(256);
            // There is one crumb per tile, so a tile reached twice reuses the same node and its
            // stored cost.
            BreadCrumb[,] field = new BreadCrumb[world.Width, world.Height]; // Cache of BreadCrumbs.

            BreadCrumb crumb;

            int x, y, newCost, candidateCost;

            BreadCrumb first = new BreadCrumb(start.X, start.Y); // Origin point of the pathing.
            first.cost = 0;

            BreadCrumb goal = new BreadCrumb(end.X, end.Y); // End Point of the pathing.

            field[first.posX, first.posY] = first;
            
            open.Add(first);

            // Analyze the cheapest worthwhile node, repeatedly, until we run out of options.
            while (open.Count > 0)
            {
                first = open.ExtractFirst();

                // Closed crumbs are never re-scored, so a tile's parent is fixed once it has been
                // extracted.
                first.onClosedList = true;

                int ic = useDiagonals ? 8 : 4;

                // For each neighbor of best...
                for (int i = 0; i < ic; i++)
                {
                    if (useDiagonals)
                    {
                        x = first.posX + Helpers.surroundingDiagonalX[i];
                        y = first.posY + Helpers.surroundingDiagonalY[i];
                    }
                    else
                    {
                        x = first.posX + Helpers.surroundingCardinalX[i];
                        y = first.posY + Helpers.surroundingCardinalY[i];
                    }

                    // PositionIsFree must reject coordinates outside the map, because field is
                    // indexed straight after it.
                    if (world.PositionIsFree(x, y))
                    {
                        if (field[x, y] == null)
                            crumb = field[x, y] = new BreadCrumb(x, y);
                        else
                            crumb = field[x, y];

                        // If this is not closed, then determine whether it should be considered for use.
                        if (!crumb.onClosedList)
                        {
                            // Check if this is a worthwhile move. Discard if it's worse than other options.
                            newCost = 0;
                            // The step cost is 100 per changed axis: 100 for a cardinal move and
                            // 200 for a diagonal one.
                            if (first.posX != crumb.posX)
                                newCost += 100;
                            if (first.posY != crumb.posY)
                                newCost += 100;

                            // The running cost of the parent plus this step is summed with the
                            // squared distance from this tile to the goal.
                            candidateCost = first.cost + newCost + Helpers.GetDistanceSquared(crumb.posX, crumb.posY, end.X, end.Y);

                            // A stored cost is replaced only by a strictly cheaper one, so ties
                            // keep the first parent.
                            if (candidateCost < crumb.cost)
                            {
                                // This is a worthwhile path. Store it.
                                crumb.cost = candidateCost;
                                crumb.next = first;
                            }

                            // If this node wasn't there, then add it to the open list.
                            if (!crumb.onOpenList)
                            {
                                // The goal is returned as soon as it is first discovered, before
                                // it is ever extracted, so its parent is whichever neighbour
                                // reached it first.
                                if (crumb.posX == goal.posX && crumb.posY == goal.posY)
                                {
                                    // This is linked again because the cost check above may not
                                    // have set it.
                                    crumb.next = first;
                                    return crumb;
                                }
                                else
                                {
                                    // The flag stops a crumb from being pushed twice.
                                    crumb.onOpenList = true;
                                    open.Add(crumb);
                                }
                            }
                        }
                    }
                }
            }

            // Worst case.
            return null;
        }
    }
}
