/*
 * Checks that MinHeap, used as the open list of BreadCrumbs, hands crumbs back in rising order of
 * cost.
 */
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    public class PathfindingTests
    {
        [Fact]
        public void OpenListHandsBackTheCheapestBreadCrumbFirst()
        {
            MinHeap<BreadCrumb> open = new MinHeap<BreadCrumb>(2);
            int[] costs = { 7, 3, 9, 1, 5, 3, 8 };
            foreach (int cost in costs)
                open.Add(new BreadCrumb(0, 0) { cost = cost });

            // Starting at int.MinValue lets the first crumb pass whatever its cost; the two crumbs
            // costing 3 both pass because the check is >=.
            int last = int.MinValue;
            while (open.Count > 0)
            {
                BreadCrumb crumb = open.ExtractFirst();
                Assert.True(crumb.cost >= last);
                last = crumb.cost;
            }
            Assert.Equal(9, last);
        }
    }
}
