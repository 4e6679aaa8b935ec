using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Clocktower
{
    /// <summary>
    /// Holds one room's contents and traces the light beam through it. Beams are kept apart from
    /// Things, so a beam never blocks or turns another beam.
    /// </summary>
    class Room
    {
        // The tiles within the room
        private Tile[,] _tiles;

        // The objects within the room (except beams)
        private List<Thing> _things;

        // Doors leading from the room
        private List<Door> _doors;

        // The source of the beams
        private Beam _source;

        // The beams of the puzzle
        private List<Beam> _beams;

        // Triggers
        private List<Trigger> _triggers;

        // The animated objects
        private List<AnimationObjects> _animationObjs;

        // Songs
        private Song _roomSong;

        // Whether the room has been visited
        private bool _visited;

        // Size of the room
        private Vector2 _size;

        // Background (could be a beautiful mountain range)
        private Texture2D _background;

        /// <summary>
        /// The tiles within the room
        /// </summary>
        public Tile[,] Tiles
        {
            get { return _tiles; }
            set { _tiles = value; }
        }

        /// <summary>
        /// The objects within the room (including doors)
        /// </summary>
        public List<Thing> Things
        {
            get { return _things; }
            set { _things = value; }
        }

        /// <summary>
        /// All the doors leading from the room
        /// </summary>
        public List<Door> Doors
        {
            get { return _doors; }
            set { _doors = value; }
        }

        /// <summary>
        /// All the thins that are animated within the room
        /// </summary>
        public List<AnimationObjects> AnimationObjs
        {
            get { return _animationObjs; }
            set { _animationObjs = value; }
        }

        /// <summary>
        /// List of triggers for the puzzle element
        /// </summary>
        public List<Trigger> Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }

        /// <summary>
        /// The beam that shoots out
        /// </summary>
        public Beam Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// All the beam parts of the puzzle
        /// </summary>
        public List<Beam> Beams
        {
            get { return _beams; }
            set { _beams = value; }
        }

        /// <summary>
        /// Whether the room has been visited
        /// </summary>
        public bool Visited
        {
            get { return _visited; }
            set { _visited = value; }
        }

        /// <summary>
        /// The size of the room
        /// </summary>
        public Vector2 Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// The background of the room
        /// </summary>
        public Texture2D Background
        {
            get { return _background; }
            set { _background = value; }
        }

        /// <summary>
        /// The room's theme song
        /// </summary>
        public Song RoomSong
        {
            get { return _roomSong; }
            set { _roomSong = value; }
        }
        /// <summary>
        /// Creates a room with all the doors and things specified
        /// </summary>
        /// <param name="roomName">Name of the room as a string</param>
        public Room(String roomName)
        {
            Doors = new List<Door>();
            Things = new List<Thing>();
            AnimationObjs = new List<AnimationObjects>();
            Triggers = new List<Trigger>();
            Beams = new List<Beam>();
        }

        /// <summary>
        /// Sets the path that the beam follows
        /// </summary>
        /// <param name="b">The beam to start the search with</param>
        /// <param name="horizontal">Texture for horizontal beam</param>
        /// <param name="vertical">Texture for vertical beam</param>
        public void FindBeamPath(Beam b, Texture2D horizontal, Texture2D vertical)
        {
            // Each pass of the loop below grows the beam by one tile. The pass then tests the new
            // extent against the room edge and every Thing. The loop ends only when one of those
            // tests clears Finding.
            b.Finding = true;

            while (b.Finding)
            {
                // A south beam keeps its top edge fixed and grows downward by adding to Height.
                if (b.BeamChar == 'S')
                {
                    b.Height += Tile.TILE_SIZE;
                    // The beam goes on growing only while its bottom edge is inside the room
                    // height. Otherwise it is clipped to the room in the else branch.
                    if (b.YPos + b.Height < _size.Y)
                    {
                        // The first Thing in list order that overlaps the grown beam stops it, so
                        // list order decides which of two overlapping objects wins.
                        foreach (Thing t in Things)
                        {
                            if (t.Size.Intersects(b.Size))
                            {
                                if (t is Mirror)
                                {
                                    Mirror mirror = (Mirror)t;
                                    // A south beam is turned only by mirrors in the 80-100, 35-55
                                    // or 125-145 degree bands. Any other mirror angle blocks it
                                    // like a plain object.
                                    if ((mirror.Angle >= 80 && mirror.Angle <= 100) || 
                                        (mirror.Angle >= 35 && mirror.Angle <= 55) || 
                                        (mirror.Angle >= 125 && mirror.Angle <= 145))
                                    {
                                        // Only a beam at visibility 3 spawns a further beam, so a
                                        // path keeps branching only while each mirror it meets
                                        // sits at its band's exact centre.
                                        if (b.Visibility == 3)
                                        {
                                            // Each band's distance from its centre sets the
                                            // visibility of the new beam. Within 5 degrees of the
                                            // centre gives 2, 5 to 10 degrees off gives 1, and
                                            // exactly on the centre gives 3. For example, 92 gives
                                            // 2, 98 gives 1 and 90 gives 3.
                                            Beam newBeam = b;

                                            // Beam goes south, up
                                            if (mirror.Angle >= 80 && mirror.Angle < 85 || mirror.Angle <= 100 && mirror.Angle > 95)
                                            {  
                                                // A new south beam starts at the mirror's bottom
                                                // edge, one tile in from its left side.
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 1, 'S');
                                            }

                                            // Beam goes south, down
                                            else if (mirror.Angle >= 85 && mirror.Angle < 90 || mirror.Angle <= 95 && mirror.Angle > 90)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 2, 'S');
                                            } // (mirror.Angle >= 85 && mirror.Angle < 90 || mirror.Angle <= 95 && mirror.Angle > 90)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 90)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 3, 'S');
                                            }

                                            // Beam goes east, up
                                            else if (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)
                                            {
                                                // A new east beam starts at the mirror's right edge,
                                                // one tile down from its top.
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'E');
                                            } // (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)

                                            // Beam goes east, down
                                            else if (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'E');
                                            } // (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 45)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'E');
                                            } // if (mirror.Angle == 45)

                                            // Beam goes west, up
                                            else if (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)
                                            {
                                                // A new west beam is built with its left edge 4
                                                // tiles left of the mirror. Its default width is 4
                                                // tiles, so its right edge meets the mirror's left
                                                // edge.
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'W');
                                            } // (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)

                                            // Beam goes west, down
                                            else if (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'W');
                                            } // (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 135)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'W');
                                            } // else if (mirror.Angle == 135)

                                            // The child beam is traced to completion before this
                                            // beam is cut back. This makes the whole path
                                            // depth-first and recursive, one call per mirror hit. A
                                            // mirror that has already sent a beam this way sends it
                                            // no more, so a ring of mirrors ends the path.
                                            if (!Beams.Exists(x => x.StartingPos == newBeam.StartingPos && x.BeamChar == newBeam.BeamChar))
                                            {
                                                Beams.Add(newBeam);
                                                FindBeamPath(newBeam, horizontal, vertical);
                                            }
                                        }
                                    }

                                    // Can't process beam any further
                                    b.Height = t.YPos - b.YPos;
                                    b.Finding = false;
                                    break;
                                }

                                // Can't process beam any further
                                b.Height = t.YPos - b.YPos;
                                b.Finding = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // At the room edge the beam is clipped so its bottom lines up with the
                        // room height.
                        b.Finding = false;
                        b.Height = (int)_size.Y - b.YPos;
                    }
                } // if s
                else if (b.BeamChar == 'E')
                {
                    // An east beam keeps its left edge fixed and grows to the right.
                    b.Width += Tile.TILE_SIZE;
                    if (b.XPos + b.Width < _size.X)
                    {
                        foreach (Thing t in Things)
                        {
                            if (t.Size.Intersects(b.Size))
                            {
                                if (t is Mirror)
                                {
                                    Mirror mirror = (Mirror)t;
                                    // An east beam is turned by mirrors near 0 or 180 degrees
                                    // (within 10), near 45 or near 135. Both ends of the 0/180
                                    // band count as its centre.
                                    if (mirror.Angle >= 170 && mirror.Angle <= 180 || mirror.Angle <= 10 && mirror.Angle >= 0 
                                        || mirror.Angle >= 35 && mirror.Angle <= 55 || mirror.Angle >= 125 && mirror.Angle <= 145)
                                    {
                                        if (b.Visibility == 3)
                                        {
                                            Beam newBeam = b;

                                            // Beam goes east, up
                                            if (mirror.Angle >= 170 && mirror.Angle < 175 || mirror.Angle <= 10 && mirror.Angle > 5)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'E');
                                            }

                                            // Beam goes east, down
                                            else if (mirror.Angle >= 175 && mirror.Angle < 180 || mirror.Angle <= 5 && mirror.Angle > 0)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'E');
                                            }

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 0 || mirror.Angle == 180)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'E');
                                            }

                                            // Beam goes south, up
                                            else if (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 1, 'S');
                                            } // (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)

                                            // Beam goes south, down
                                            else if (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 2, 'S');
                                            } // (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 45)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 3, 'S');
                                            } // if (mirror.Angle == 45)

                                            // Beam goes north, up
                                            else if (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)
                                            {
                                                // A new north beam is built 4 tiles above the
                                                // mirror, so with its default 4-tile height its
                                                // bottom edge meets the mirror's top.
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 1, 'N');
                                            } // (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)

                                            // Beam goes north, down
                                            else if (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 2, 'N');
                                            } // (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 135)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 3, 'N');
                                            } // else if (mirror.Angle == 135)

                                            if (!Beams.Exists(x => x.StartingPos == newBeam.StartingPos && x.BeamChar == newBeam.BeamChar))
                                            {
                                                Beams.Add(newBeam);
                                                FindBeamPath(newBeam, horizontal, vertical);
                                            }
                                        }
                                    }

                                    // Can't process beam any further
                                    b.Width = t.XPos - b.XPos;
                                    b.Finding = false;
                                    break;
                                }

                                // Can't process beam any further
                                b.Width = t.XPos - b.XPos;
                                b.Finding = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The width is clipped so the beam's right edge lines up with the room
                        // width.
                        b.Finding = false;
                        b.Width = (int)_size.X - b.XPos;
                    }
                } // else if (b.BeamChar == 'E')
                else if (b.BeamChar == 'W')
                {
                    // A west beam moves its left edge one tile left and widens by the same amount,
                    // so its right edge stays fixed while it grows.
                    b.XPos = b.XPos - Tile.TILE_SIZE;
                    b.Width = b.Width + Tile.TILE_SIZE;
                    // Growth stops once the left edge reaches 0 or less. The else branch pins the
                    // left edge to 0.
                    if (b.XPos > 0)
                    {
                        foreach (Thing t in Things)
                        {
                            if (t.Size.Intersects(b.Size))
                            {
                                if (t is Mirror)
                                {
                                    Mirror mirror = (Mirror)t;
                                    // A west beam uses the same mirror bands as an east beam. Here
                                    // a 45-degree mirror sends the beam north and a 135-degree
                                    // mirror sends it south, the reverse of the east case.
                                    if (mirror.Angle >= 170 && mirror.Angle <= 180 || mirror.Angle <= 10 && mirror.Angle >= 0 
                                        || mirror.Angle >= 35 && mirror.Angle <= 55 || mirror.Angle >= 125 && mirror.Angle <= 145)
                                    {
                                        if (b.Visibility == 3)
                                        {
                                            Beam newBeam = b;

                                            // Beam goes west, up
                                            if (mirror.Angle >= 170 && mirror.Angle < 175 || mirror.Angle <= 10 && mirror.Angle > 5)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'W');
                                            }

                                            // Beam goes west, down
                                            else if (mirror.Angle >= 175 && mirror.Angle < 180 || mirror.Angle <= 5 && mirror.Angle > 0)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'W');
                                            }

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 0 || mirror.Angle == 180)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'W');
                                            }

                                            // Beam goes north, up
                                            else if (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 1, 'N');
                                            } // (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)

                                            // Beam goes north, down
                                            else if (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 2, 'N');
                                            } // (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 45)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 3, 'N');
                                            } // if (mirror.Angle == 45)

                                            // Beam goes south, up
                                            else if (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 1, 'S');
                                            } // (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)

                                            // Beam goes south, down
                                            else if (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 2, 'S');
                                            } // (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 135)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos + t.Height, vertical, 0, 0, 0, 3, 'S');
                                            } // else if (mirror.Angle == 135)

                                            if (!Beams.Exists(x => x.StartingPos == newBeam.StartingPos && x.BeamChar == newBeam.BeamChar))
                                            {
                                                Beams.Add(newBeam);
                                                FindBeamPath(newBeam, horizontal, vertical);
                                            }
                                        }
                                    }

                                    // Can't process beam any further
                                    b.XPos = t.XPos + t.Width;
                                    b.Width = b.Width - Tile.TILE_SIZE;
                                    b.Finding = false;
                                    break;
                                }

                                // Can't process beam any further
                                b.XPos = t.XPos + t.Width;
                                b.Width = b.Width - Tile.TILE_SIZE;
                                b.Finding = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The left edge is pinned to 0 and the width cut by as much, so the right
                        // edge stays at the beam's origin.
                        b.Finding = false;
                        b.Width = b.Width + b.XPos;
                        b.XPos = 0;
                    }
                } // else if (b.BeamChar == 'W')
                else if (b.BeamChar == 'N')
                {
                    // A north beam moves its top edge one tile up and grows in height by the same
                    // amount, so its bottom edge stays fixed.
                    b.YPos = b.YPos - Tile.TILE_SIZE;
                    b.Height = b.Height + Tile.TILE_SIZE;
                    if (b.YPos > 0)
                    {
                        foreach (Thing t in Things)
                        {
                            if (t.Size.Intersects(b.Size))
                            {
                                if (t is Mirror)
                                {
                                    Mirror mirror = (Mirror)t;
                                    // A north beam uses the same bands as a south beam. Here 45
                                    // sends it west and 135 sends it east, the reverse of the
                                    // south case.
                                    if ((mirror.Angle >= 80 && mirror.Angle <= 100) || 
                                        (mirror.Angle >= 35 && mirror.Angle <= 55) || 
                                        (mirror.Angle >= 125 && mirror.Angle <= 145))
                                    {
                                        if (b.Visibility == 3)
                                        {
                                            Beam newBeam = b;

                                            // Beam goes north, up
                                            if (mirror.Angle >= 80 && mirror.Angle < 85 || mirror.Angle <= 100 && mirror.Angle > 95)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 1, 'N');
                                            }

                                            // Beam goes north, down
                                            else if (mirror.Angle >= 85 && mirror.Angle < 90 || mirror.Angle <= 95 && mirror.Angle > 90)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 2, 'N');
                                            } // (mirror.Angle >= 85 && mirror.Angle < 90 || mirror.Angle <= 95 && mirror.Angle > 90)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 90)
                                            {
                                                newBeam = new Beam(t.XPos + Tile.TILE_SIZE, t.YPos - 4 * Tile.TILE_SIZE, vertical, 0, 0, 0, 3, 'N');
                                            }

                                            // Beam goes west, up
                                            else if (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'W');
                                            } // (mirror.Angle >= 35 && mirror.Angle < 40 || mirror.Angle <= 55 && mirror.Angle > 50)

                                            // Beam goes west, down
                                            else if (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'W');
                                            } // (mirror.Angle >= 40 && mirror.Angle < 45 || mirror.Angle <= 50 && mirror.Angle > 45)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 45)
                                            {
                                                newBeam = new Beam(t.XPos - 4 * Tile.TILE_SIZE, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'W');
                                            } // if (mirror.Angle == 45)

                                            // Beam goes east, up
                                            else if (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 1, 'E');
                                            } // (mirror.Angle >= 125 && mirror.Angle < 130 || mirror.Angle <= 145 && mirror.Angle > 140)

                                            // Beam goes east, down
                                            else if (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 2, 'E');
                                            } // (mirror.Angle >= 130 && mirror.Angle < 135 || mirror.Angle <= 140 && mirror.Angle > 135)

                                            // Beam ends at mirror
                                            else if (mirror.Angle == 135)
                                            {
                                                newBeam = new Beam(t.XPos + t.Width, t.YPos + Tile.TILE_SIZE, horizontal, 0, 0, 0, 3, 'E');
                                            } // else if (mirror.Angle == 135)

                                            if (!Beams.Exists(x => x.StartingPos == newBeam.StartingPos && x.BeamChar == newBeam.BeamChar))
                                            {
                                                Beams.Add(newBeam);
                                                FindBeamPath(newBeam, horizontal, vertical);
                                            }
                                        }
                                    }

                                    // Can't process beam any further
                                    b.YPos = t.YPos + t.Height;
                                    b.Height = b.Height - Tile.TILE_SIZE;
                                    b.Finding = false;
                                    break;
                                }

                                // Can't process beam any further
                                b.YPos = t.YPos + t.Height;
                                b.Height = b.Height - Tile.TILE_SIZE;
                                b.Finding = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // At the top of the room the top edge is pinned to 0 and the height cut by
                        // as much, so the bottom edge stays at the beam's origin.
                        b.Finding = false;
                        b.Height = b.Height + b.YPos;
                        b.YPos = 0;
                    }
                } // else if (b.BeamChar == 'N')
            } // while (b.Finding)
        }
    }
}
