/*
 * Holds the edges shared by one pair of areas, and rejects edges belonging to another pair.
 */
using System;
using System.Collections.Generic; 

namespace WarOfDice
{
    public class Border
    {
        public List<Edge> edges;
        public Area area1;
        public Area area2;
        /// <summary>
        /// The pair comes from the first edge, so an empty list throws ArgumentOutOfRangeException;
        /// any edge whose area1 or area2 differs throws.
        /// </summary>
        public Border(List<Edge> edges)
        {
            this.edges = edges;
            area1 = edges[0].area1;
            area2 = edges[0].area2;
            foreach (Edge edge in edges)
            {
                if (!edge.area1.Equals(area1) || !edge.area2.Equals(area2))
                {
                    throw new Exception("Invalid edge " + edge + " for border " + this);
                }
            }
        }



        public override string ToString()
        {
            return "[Border" + "(area1:" + area1 + ")(area2:" + area2 + ")(edges:" + edges.Count + ")]";
        
        }

    }
}
