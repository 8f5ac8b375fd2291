namespace TalnoNo
{
    /// <summary>
    /// Pairs a target territory index with a squad population, stored as given.
    /// </summary>
    internal class ZedNeighbor
    {
        // the index of the territory this squad will head to
        public int territoryIndex;
        // the strength of the squad (based on number inside)
        public int population;

        public ZedNeighbor(int index, int pop)
        {
            territoryIndex = index;
            population = pop;
        }
    }
}
