/*
 * Groups map tiles into one playable area and derives its dice capacity, its neighbouring areas,
 * its shared border edges and a closed outline of them. Tiles are added first through addTile,
 * then updateAreaBorder links areas and records border edges, and only after that can
 * calculateBorderLoop build the outline. Equality and hashing use only the id, so sets and
 * dictionaries keyed by Area treat two objects with the same id as one. A breadth-first walk over
 * neighbours groups friendly connected areas by how many steps away they are.
 */
using System;
using System.Collections.Generic; 
using UnityEngine;

namespace WarOfDice
{
    /// <summary>
    /// Also serves as its own IEqualityComparer, comparing and hashing by id.
    /// </summary>
    public class Area: IEqualityComparer<Area>
    {

        private int id = -1;
        private List<Polygon> tiles;
        // tiles sorted by how close they are to all the other tiles
        public List<Polygon> geoOrderedTiles;
        /// <summary>
        /// Neighbour links are kept symmetric by addNeighbour.
        /// </summary>
        private HashSet<Area> neighbours;
        /// <summary>
        /// Shared edges per neighbouring area, filled by updateAreaBorder with no duplicates.
        /// </summary>
        private Dictionary<Area, List<Edge>> borderEdges;
        private List<Edge> borderEdgeLoop;
        /// <summary>
        /// Maximum dice; derived from tile count in addTile and reassignTileToAnotherArea.
        /// </summary>
        public int capacity;
        public bool isLocked = false;
        public bool isSelected = false;

        public Area(int id)
        {
            this.id = id;
            this.tiles = new List<Polygon>();
            this.neighbours = new HashSet<Area>();
            this.borderEdges = new Dictionary<Area, List<Edge>>();
        
            this.capacity = 0;

        }

        /// <summary>
        /// Capacity is the tile count up to 8, e.g. 5 tiles gives 5 and 10 tiles gives 8; with the
        /// map's more-dice option, 24 or more tiles gives 12.
        /// </summary>
        public void addTile(Polygon tile)
        {
            tiles.Add(tile);
            tile.setArea(this);
            if (tiles.Count > 8)
            {
                this.capacity = 8;
                if (Maps.getCurrentMapConfig().getMoreDicePerArea() &&
                    tiles.Count >= 24)
                {
                    this.capacity = 12;
                }
            } else
            {
                this.capacity = tiles.Count;
            }
        }

        /// <summary>
        /// Throws if the tile is not in this area; after removal, capacity is the remaining count
        /// capped at 8, and addTile points the tile at its new area.
        /// </summary>
        public void reassignTileToAnotherArea(Polygon tile, Area newArea)
        {
            if (!tiles.Contains(tile))
            {
                throw new Exception("!tiles.Contains(tile)");
            }
            // remove from this area
            tiles.Remove(tile);

            if (tiles.Count > 8)
            {
                this.capacity = 8;
            }
            else
            {
                this.capacity = tiles.Count;
            }
            // add to new area
            newArea.addTile(tile);
        }

        public int getId()
        {
            return id;
        }

        public List<Polygon> getTiles()
        {
            return this.tiles;
        }

        /// <summary>
        /// The Contains check stops the mutual call from recursing forever: the second call finds
        /// this area already present and returns.
        /// </summary>
        public void addNeighbour(Area neighbour)
        {
            if (!neighbours.Contains(neighbour))
            {
                neighbours.Add(neighbour);
                neighbour.addNeighbour(this);
            }
        }

        /// <summary>
        /// Needs every tile's area set first; a tile edge is a border edge when its id equals the
        /// reverse id of an edge on a tile from another area, and that edge is stamped with this
        /// area as area1.
        /// </summary>
        public void updateAreaBorder()
        {
            foreach (Polygon tile in tiles)
            {
                var tileNeighbours = tile.getNeighbours();
                foreach (Polygon tileNeighbour in tileNeighbours)
                {
                    Area neighbourArea = tileNeighbour.getArea();
                    if (!Equals(neighbourArea))
                    {
                        this.addNeighbour(neighbourArea);
                        // find the border edges
                        foreach (Edge edge in tile.getEdges())
                        {
                            foreach (Edge neighbourEdge in tileNeighbour.getEdges())
                            {
                                if (edge.getId().Equals(neighbourEdge.getReverseId()))
                                {
                                    this.addBorderEdge(neighbourArea, edge);
                                    edge.area1 = this;
                                    edge.area2 = neighbourArea;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void addBorderEdge(Area neighbourArea, Edge edge)
        {
            if (!this.borderEdges.ContainsKey(neighbourArea))
            {
                this.borderEdges[neighbourArea] = new List<Edge>();
            }
            if (!this.borderEdges[neighbourArea].Contains(edge))
            {
                this.borderEdges[neighbourArea].Add(edge);
            }
            
        }

        /// <summary>
        /// Builds a new flattened list on each call, with no set order between neighbours.
        /// </summary>
        public List<Edge> getAllBorderEdges()
        {
            List<Edge> edges = new List<Edge>();
            foreach (KeyValuePair<Area, List<Edge>> pair in this.borderEdges)
            {
                edges.AddRange(pair.Value);
            }
            return edges;
        }

        /// <summary>
        /// Call after updateAreaBorder; throws when the loop GeoUtils builds does not use exactly
        /// as many edges as this area's border edges.
        /// </summary>
        public void calculateBorderLoop()
        {
            List<Edge> allEdges = this.getAllBorderEdges();
            this.borderEdgeLoop = GeoUtils.calculateEdgeLoop(allEdges);
            if (this.borderEdgeLoop.Count != allEdges.Count)
            {
                throw new Exception("this.borderEdgeLoop.Count != getAllBorderEdges() this.borderEdgeLoop.Count=" + this.borderEdgeLoop.Count + " getAllBorderEdges().Count=" + this.getAllBorderEdges().Count);
            }
        }

        public List<Edge> getBorderEdgeLoop()
        {
            return this.borderEdgeLoop;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an area that shares no recorded
        /// border edge.
        /// </summary>
        public List<Edge> getBorderEdges(Area neighbourArea)
        {
            return this.borderEdges[neighbourArea];
        }

        public HashSet<Area> getNeighbours()
        {
            return this.neighbours;
        }

        /// <summary>
        /// Each tile is scored by its summed distance to the other tiles and sorted ascending, so
        /// central tiles come first; tiles centred at x=0,1,2 score 3,2,3, putting the middle one
        /// first.
        /// </summary>
        public void orderTilesByLocations()
        {

            Dictionary<Polygon, float> totalTileDistance = new Dictionary<Polygon, float>();
            foreach (Polygon t1 in tiles)
            {
                float totalDistance = 0;
                foreach (Polygon t2 in tiles) 
                {
                    if (t2.Equals(t1)) continue;
                    float between = Vector3.Distance(t2.getCenter(), t1.getCenter());
                    
                    totalDistance += between;
                }
                totalTileDistance[t1] = totalDistance;
            }
            this.geoOrderedTiles = new List<Polygon>(this.tiles);
            this.geoOrderedTiles.Sort((t1, t2) => totalTileDistance[t1].CompareTo(totalTileDistance[t2]));
        }
        public bool Equals(Area x, Area y)
        {
            return x.getId() == y.getId();
        }

        /// <summary>
        /// Casts without checking, so a non-Area argument throws InvalidCastException.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            return this.id == ((Area)obj).getId();
        }

        public int GetHashCode(Area area)
        {
            return area.getId().GetHashCode();
        }

        public override int GetHashCode()
        {
            return this.getId().GetHashCode();
        }

        public override string ToString()
        {
            return "Area{" + "(id:" + id + ")(capacity:" + capacity + ")" + '}';
        }

        /// <summary>
        /// Throws unless the player owns this area; the start area is not in the result, index 0
        /// holds friendly neighbours one step away, and the list always ends with an empty set,
        /// e.g. A to B to C gives [{B},{C},{}].
        /// </summary>
        public List<HashSet<Area>> getFriendlyConnectedAreasGroupedByDistance(GameStateTracker tracker, Player player)
        {
            if (!tracker.areaIsOwnedByPlayer(this, player))
            {
                throw new Exception(player + " doens't own " + this);
            }

            List<HashSet<Area>> connectedAreasByDistance = new List<HashSet<Area>>();
            HashSet<Area> current = new HashSet<Area>();
            HashSet<Area> visited = new HashSet<Area>();

            visited.Add(this);
            current.Add(this);
            // bfs
            while (current.Count > 0)
            {
                // move to next depth
                HashSet<Area> next = new HashSet<Area>();
                // check neighbours
                foreach (Area a in current)
                {
                    foreach (Area neighbour in a.getNeighbours())
                    {
                        // unvisited, friendly areas are potentially connected
                        if (tracker.areaIsOwnedByPlayer(neighbour, player) && !visited.Contains(neighbour))
                        {
                            next.Add(neighbour);
                            // Marking on discovery keeps an area out of later, farther sets.
                            visited.Add(neighbour);

                        }
                    }
                }
                connectedAreasByDistance.Add(next);
                current = next;
            }
            return connectedAreasByDistance;
        }
    }

}
