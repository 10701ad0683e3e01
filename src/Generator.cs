/*
 * Fills two grids, a ground value and a decoration value per cell, with random terrain and then
 * copies them into the map obtained from Data. generate() fills every ground cell with 1, then
 * runs the steps chosen by G.worldType: lakes with rivers, a sea border, random ground flips and
 * decoration patches. Each step reads and writes the shared ground and deco arrays, so later steps
 * react to earlier ones. deleteDeco() and setGround() always run last. Neighbours come from
 * map.getVoisin over D.dirNb directions, and an X of -1 is treated as having no neighbour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Diplomatie
{
    class Generator
    {
        Game1 G;
        Data D;
        Map map;
        Random R;

        /// <summary>
        /// Indexed [x, y] over G.mapSize; generate() reallocates both arrays on each call, so
        /// nothing carries over between runs.
        /// </summary>
        int[,] ground;
        int[,] deco;

        public Generator(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;

            map = D.getMap();
            R = new Random();
        }

        internal void generate()
        {
            ground = new int[G.mapSize.X, G.mapSize.Y];
            deco = new int[G.mapSize.X, G.mapSize.Y];

            // Patch counts grow with the square of the map width. With mapSize.X = 60 (3600), x5 =
            // 12, x4 = 24 and x3 = 48.
            int x5 = G.mapSize.X * G.mapSize.X / 300;
            int x4 = G.mapSize.X * G.mapSize.X / 150;
            int x3 = G.mapSize.X * G.mapSize.X / 75;

            generateEmpty();

            // With width 60, x0 = 3600 / 50 = 72 single-cell patches of type 2.
            int x0;
            if (G.worldType == 0)
            {
                x0 = G.mapSize.X * G.mapSize.X / 50;
                generateDeco(2, x0, 0);
            }
            else if (G.worldType == 1)
            {
                generateLake(2);
                inverseGround();
                // Types are painted from 4 down to 2. generateArea only fills cells whose deco is
                // still 0, so types placed earlier keep their cells where patches overlap.
                generateDeco(4, x5, 0);
                generateDeco(3, x4, 0);
                generateDeco(2, x3, 1);
            }
            else if (G.worldType == 2)
            {
                generateLake(2);
                generateLake(2);
                inverseGround();
                generateDeco(4, x5, 0);
                generateDeco(3, x4, 0);
                generateDeco(2, x3, 1);
            }
            else if (G.worldType == 3)
            {
                generateLake(2);
                inverseGround();
                // This world places one more type-4 patch than the value of G.world.X, each with
                // radius 3, instead of a count scaled to the map.
                generateDeco(4, 1 + G.world.X, 3);
                generateDeco(3, x4, 0);
                generateDeco(2, x3, 1);
            }
            else if (G.worldType == 4)
            {
                generateLake(2);
                generateLake(2);
                generateLake(2);
                inverseGround();
                generateDeco(4, x5, 0);
                generateDeco(3, x4, 0);
                generateDeco(2, x3, 1);
            }
            else if (G.worldType == 5)
            {
                generateLake(1);
                generateDeco(4, x4, 0);
                generateDeco(3, x3, 1);
                generateDeco(2, x3, 0);
            }
            else if (G.worldType == 6)
            {
                // Two passes of random toggles; a cell drawn in both passes returns to its
                // starting value.
                inverseGround();
                inverseGround();
                generateDeco(4, (int)(x5 * 1.5f), 0);
                generateDeco(3, (int)(x4 * 1.5f), 0);
                generateDeco(2, x3, 1);
            }
            else if (G.worldType == 7)
            {
                generateSea();
                inverseGround();
                generateDeco(3, x4, 0);
                generateDeco(2, x3, 1);
            }

            // Must come before setGround so the cleared decorations are what reaches the map.
            deleteDeco();
            setGround();
        }

        /// <summary>
        /// Removes any decoration on cells whose ground equals Data.stoneGround.
        /// </summary>
        private void deleteDeco()
        {
            for (int x = 0; x < G.mapSize.X; x++)
            {
                for (int y = 0; y < G.mapSize.Y; y++)
                {
                    if (ground[x, y] == Data.stoneGround) deco[x, y] = 0;
                }
            }
        }

        /// <summary>
        /// Makes X*Y/20 random toggles on cells that are not on the outer edge, for example 180
        /// toggles on a 60x60 map. A cell holding 1 becomes 0 and any other value becomes 1.
        /// </summary>
        private void inverseGround()
        {
            Point pos;

            for (int a = 0; a < G.mapSize.X * G.mapSize.Y / 20; a++)
            {
                pos.X = R.Next(G.mapSize.X - 2) + 1;
                pos.Y = R.Next(G.mapSize.Y - 2) + 1;

                if (ground[pos.X, pos.Y] == 1)
                    ground[pos.X, pos.Y] = 0;
                else
                    ground[pos.X, pos.Y] = 1;
            }
        }

        private void generateEmpty()
        {
            for (int x = 0; x < G.mapSize.X; x++)
            {
                for (int y = 0; y < G.mapSize.Y; y++)
                {
                    ground[x, y] = 1;
                }
            }
        }

        /// <summary>
        /// Places X*Y/100 lake centres, 36 on a 60x60 map, each at least 2 cells from the edge. A
        /// draw that lands on a cell that is no longer 1 is retried and not counted, so later lakes
        /// only start on untouched ground.
        /// </summary>
        private void generateLake(int size)
        {
            int num = G.mapSize.X * G.mapSize.Y / 100;

            Point pos = new Point();

            int i = 0;
            while (i < num)
            {
                pos.X = R.Next(G.mapSize.X - 4) + 2;
                pos.Y = R.Next(G.mapSize.Y - 4) + 2;

                if (ground[pos.X, pos.Y] == 1)
                {
                    // Deco -1 makes generateArea leave decorations alone; only ground is set to 0
                    // within the radius.
                    generateArea(pos, 0, -1, size);

                    for (int a = 0; a < 10; a++)
                    {
                        // Ten random walks of up to 10 steps start from the same lake centre,
                        // giving branches that spread out from it.
                        generateRiver(pos, 10);
                    }

                    i++;
                 }
            }
        }

        /// <summary>
        /// Random walk that writes ground 0 on each cell before stepping to a random neighbour. It
        /// stops when dist reaches 0, or after the first 6 steps when it lands on a cell that is
        /// already 0. If the drawn neighbour does not exist, the walk ends and the current cell
        /// stays unchanged.
        /// </summary>
        private void generateRiver(Point pos, int dist)
        {
            Point dest;

            if (dist > 0 && !(dist < 5 && ground[pos.X, pos.Y] == 0))
            {
                dest = map.getVoisin(pos, R.Next(D.dirNb));

                if (dest.X != -1)
                {
                    ground[pos.X, pos.Y] = 0;
                    generateRiver(dest, dist - 1);
                }
            }
        }

        /// <summary>
        /// Repeats until max patches have been placed. Only draws that land on a cell with no deco
        /// and ground other than 0 count, and each one stamps type within radius dist.
        /// </summary>
        private void generateDeco(int type, int max, int dist)
        {
            int x = 0;
            Point pos = new Point();

            while (x < max)
            {
                pos.X = R.Next(G.mapSize.X);
                pos.Y = R.Next(G.mapSize.Y);

                if (deco[pos.X, pos.Y] == 0 && ground[pos.X, pos.Y] != 0)
                {
                    generateArea(pos, -1, type, dist);
                    x++;
                }
            }
        }

        /// <summary>
        /// First sets every cell on the outer border to ground 0.
        /// </summary>
        private void generateSea()
        {
            for (int x = 0; x < G.mapSize.X; x++)
            {
                for (int y = 0; y < G.mapSize.Y; y++)
                {
                    if (x == 0 || y == 0 || x == G.mapSize.X - 1 || y == G.mapSize.Y - 1)
                        ground[x, y] = 0;
                }
            }

            // Two rings inward from the water border get coastline noise. y runs along the
            // longer side; each pair of sides stops at its own length.
            for (int j = 1; j < 3; j++)
            {
                for (int i = 1; i < 3; i++)
                {
                    for (int y = j; y < Math.Max(G.mapSize.X, G.mapSize.Y) - 1; y++)
                    {
                        if (y < G.mapSize.Y - 1)
                        {
                            addProba(new Point(i, y), 0, -1);
                            addProba(new Point(G.mapSize.X - i - 1, y), 0, -1);
                        }
                        if (y < G.mapSize.X - 1)
                        {
                            addProba(new Point(y, i), 0, -1);
                            addProba(new Point(y, G.mapSize.Y - i - 1), 0, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets pos to the target ground and/or deco (-1 means the value is ignored) when the
        /// number of matching neighbours is strictly greater than a random draw from 1 to dirNb.
        /// With dirNb 6 and 4 matching neighbours, the draw must be 1 to 3, so the chance is one
        /// half. Cells next to more matching cells are therefore more likely to change.
        /// </summary>
        private bool addProba(Point pos, int _ground, int _deco)
        {
            int num = 0;
            
            for (int i = 0; i < D.dirNb; i++)
            {
                Point dest = map.getVoisin(pos, i);

                if (_ground != -1 && ground[dest.X, dest.Y] == _ground)
                    num++;

                if (_deco != -1 && deco[dest.X, dest.Y] == _deco)
                    num++;
            }

            int R2 = R.Next(D.dirNb) + 1;

            if (num > R2)
            {
                if (_ground != -1)
                    ground[pos.X, pos.Y] = _ground;

                if (_deco != -1)
                    deco[pos.X, pos.Y] = _deco;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies both grids cell by cell into the map. It must run after every other step, because
        /// the map receives nothing before this.
        /// </summary>
        private void setGround()
        {
            for (int x = 0; x < G.mapSize.X; x++)
            {
                for (int y = 0; y < G.mapSize.Y; y++)
                {
                    Point pos = new Point(x, y);

                    map.setGround(pos, ground[x, y]);
                    map.setDeco(pos, deco[x, y]);
                }
            }
        }

        /// <summary>
        /// Recursive spread of up to dist steps through every neighbour. The ground is written only
        /// where it is still 1 and the deco only where it is still 0, so existing features are
        /// kept. There is no visited set, so the number of calls grows as dirNb to the power dist.
        /// A dist of 0 touches only pos.
        /// </summary>
        private void generateArea(Point pos, int ground, int deco, int dist)
        {
            if (dist >= 0)
            {
                if (ground != -1 && this.ground[pos.X, pos.Y] == 1)
                    this.ground[pos.X, pos.Y] = ground;

                if (deco != -1 && this.deco[pos.X, pos.Y] == 0)
                    this.deco[pos.X, pos.Y] = deco;

                for (int i = 0; i < D.dirNb; i++)
                {
                    Point dest = map.getVoisin(pos, i);
                    if (dest.X != -1) generateArea(dest, ground, deco, dist - 1);
                }
            }
        }
    }
}
