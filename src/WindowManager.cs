/*
 * Keeps a 600x600 pixel view for each of four players over the map, whose size in pixels is
 * G.mapSize times G.getCaseSize(). movePos and setPos change a player's pixel position, clamp it
 * with checkBorder, then recompute that player's visible cell range in update. Callers read the
 * clamped position, the range of cells to draw and the screen size through the getters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    class WindowManager
    {
        Game1 G;
        Data D;

        Point size;
        Point[] casePos;
        Point[] pos;
        Point[] caseStart;
        Point[] caseEnd;
        Point[] end;
        Point maxSize;

        public WindowManager(Game1 G, Data D) 
        {
            this.G = G;
            this.D = D;

            // The view ends up square: the width is overwritten with the height, 600.
            size = new Point(800, 600);
            size.X = size.Y;

            // reset only computes maxSize, so it can run before the per-player arrays are created.
            reset();

            casePos = new Point[4];
            pos = new Point[4];
            caseStart = new Point[4];
            caseEnd = new Point[4];
            end = new Point[4];

            for (int i = 0; i < 4; i++)
            {
                casePos[i] = new Point();
                pos[i] = new Point();
                caseStart[i] = new Point();
                caseEnd[i] = new Point();
                end[i] = new Point();
            }
        }

        public void reset() {
            Vector2 caseSize = G.getCaseSize();
            maxSize = new Point((int)(G.mapSize.X * caseSize.X), (int)(G.mapSize.Y * caseSize.Y));
        }

        /// <summary>
        /// A zero offset returns at once without clamping or recomputing the range.
        /// </summary>
        internal void movePos(int player, Point dec)
        {
            if (dec != new Point())
            {
                pos[player].X += dec.X;
                pos[player].Y += dec.Y;

                checkBorder(player);
                update(player);
            }
        }

        /// <summary>
        /// Centres the view on a pixel point; for example, a target of (1000, 700) gives a top-left
        /// corner of (700, 400) before clamping.
        /// </summary>
        internal void setPos(int player, Point pos)
        {
            this.pos[player].X = pos.X - size.X / 2;
            this.pos[player].Y = pos.Y - size.Y / 2;

            checkBorder(player);
            update(player);
        }

        /// <summary>
        /// Clamps the top-left corner to the map with half a cell of margin at the far edges and
        /// above the top. With 40 cells of 32 pixels, maxSize.X is 1280 and X is capped at 1280 -
        /// 600 + 16 = 696. On a side whose map is smaller than the 600-pixel view, the position is
        /// then halved. The cell under the corner comes from integer truncation.
        /// </summary>
        private void checkBorder(int player)
        {
            Vector2 caseSize = G.getCaseSize();

            if (pos[player].X < 0) pos[player].X = 0;
            if (pos[player].Y < -caseSize.Y / 2) pos[player].Y = (int)(-caseSize.Y / 2);
            if (pos[player].X > maxSize.X - size.X + caseSize.X / 2) pos[player].X = (int)(maxSize.X - size.X + caseSize.X / 2);
            if (pos[player].Y > maxSize.Y - size.Y + caseSize.Y / 2) pos[player].Y = (int)(maxSize.Y - size.Y + caseSize.Y / 2);

            if (caseSize.X * G.mapSize.X < size.Y) pos[player].X = pos[player].X / 2;
            if (caseSize.Y * G.mapSize.Y < size.Y) pos[player].Y = pos[player].Y / 2;

            casePos[player].X = (int)(pos[player].X / caseSize.X);
            casePos[player].Y = (int)(pos[player].Y / caseSize.Y);
        }

        /// <summary>
        /// Recomputes ranges only for players that the game control reports as playing.
        /// </summary>
        public void update() {
            for (int player = 0; player < 4; player++) {
                if (G.getGameControl().isPlaying(player))
                    update(player);
            }
        }

        /// <summary>
        /// Reads casePos, so checkBorder must have run first. The range starts one cell before the
        /// corner, never below -1. It ends one cell past the far edge of the view, never beyond the
        /// map size.
        /// </summary>
        public void update(int player)
        {
            caseStart[player].X = casePos[player].X - 1;
            caseStart[player].Y = casePos[player].Y - 1;
            if (caseStart[player].X < -1) caseStart[player].X = -1;
            if (caseStart[player].Y < -1) caseStart[player].Y = -1;

            caseEnd[player].X = (int)((pos[player].X + size.X) / G.getCaseSize().X) + 1;
            caseEnd[player].Y = (int)((pos[player].Y + size.Y) / G.getCaseSize().Y) + 1;
            if (caseEnd[player].X > G.mapSize.X) caseEnd[player].X = G.mapSize.X;
            if (caseEnd[player].Y > G.mapSize.Y) caseEnd[player].Y = G.mapSize.Y;

            end[player].X = pos[player].X + size.X;
            end[player].Y = pos[player].Y + size.Y;
        }

        internal Point getStartCase(int player)
        {
            return caseStart[player];
        }

        internal Point getEndCase(int player)
        {
            return caseEnd[player];
        }

        internal Point getPosCase(int player)
        {
            return casePos[player];
        }

        /// <summary>
        /// Returns the same clamped top-left corner as getPos.
        /// </summary>
        internal Point getStart(int player)
        {
            return pos[player];
        }

        internal Point getEnd(int player)
        {
            return end[player];
        }

        internal Point getPos(int player)
        {
            return pos[player];
        }

        internal Point getScreenSize()
        {
            return size;
        }
    }
}
