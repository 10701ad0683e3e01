/*
 * Draws the visible part of the hex map for one player's view: the ground tiles, coloured borders
 * between different camps, and decorations. highDraw walks the cells between the WindowManager's
 * start and end case for that player and works out each cell's screen position. For each cell
 * inside the map it draws ground, then borders, then decoration through DrawSlave, so decoration
 * ends up on top. getSize turns G.masterScale into a detail level that picks among the three
 * ground texture sizes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    class MapDraw
    {
        private Game1 G;
        private Data D;
        private WindowManager WM;
        private Map map;
        private DrawSlave DS;

        public MapDraw(Game1 G, Data D, DrawSlave DS)
        {
            this.G = G; this.D = D; this.DS = DS;
            WM = D.getWindowManager();
            map = D.getMap();
        }

        internal void highDraw(int player)
        {
            Vector2 caseSize = G.getCaseSize();

            Point startC = D.getWindowManager().getStartCase(player);
            Point endC = D.getWindowManager().getEndCase(player);
            Point mapW = D.getWindowManager().getPos(player);
            for (int j = startC.Y; j < endC.Y; j++)
            {
                for (int i = startC.X; i < endC.X; i++)
                {
                    Point currC = new Point(i, j);

                    // Even rows are shifted right by half a cell, which staggers the rows into a
                    // hex layout.
                    int decal = 0;
                    if (j % 2 == 0) decal = 1;
                    // With caseSize (64, 48), cell (2, 4) and no scroll: decal is 1, so X = 100 +
                    // 128 + 32 = 260 and Y = 192. mapW is the view's scroll offset and 100 is a
                    // fixed left margin.
                    Vector2 screenPos = new Vector2(100 + i * caseSize.X + decal * caseSize.X / 2 - mapW.X, j * caseSize.Y - mapW.Y);

                    if (D.getMap().inBorder(currC))
                    {
                        // Sets the full-texture source rectangle used by the ground and border
                        // draws that follow; drawDeco may change it, so it is set again for each
                        // cell.
                        DS.setRectangle(DS.IGround[0, getSize()]);
                        drawGround(screenPos, currC);
                        drawBorder(screenPos, currC);
                        drawDeco(screenPos, currC);
                    }
                }
            }
        }

        private void drawBorder(Vector2 screenPos, Point pos)
        {
            int camp = map.getCamp(pos);
            if (camp != -1)
            {
                Color c = Color.White;

                for (int i = 0; i < D.dirNb; i++)
                {
                    // An X of -1 marks a neighbour outside the map, which gets no border.
                    Point v = map.getVoisin(pos, i);
                    if (v.X != -1)
                    {
                        int camp2 = map.getCamp(v);
                        // A border is drawn only on sides that touch a different camp, including
                        // an unowned neighbour, which gives the DarkGoldenrod colour.
                        if (camp != camp2)
                        {
                            c = DS.getPacteColor(camp,camp2);
                            DS.draw(DS.IBorder[i], screenPos, c, G.masterScale);
                        }
                    }
                }
            }
        }
        private void drawDeco(Vector2 screenPos, Point pos)
        {
            Vector2 caseSize = G.getCaseSize();
            int deco = map.getDeco(pos);
            // Decoration 0 or below draws nothing. Values 1 to 4 and 16 and above are icons from
            // the 8 by 8 sheet; decoration 17 is column 1, row 2.
            if (!(deco <= 0 || (deco >= 5 && deco <= 15)))
            {
                Vector2 screenPos2 = new Vector2(screenPos.X + caseSize.X / 8, screenPos.Y + caseSize.Y / 8);
                DS.setIconRectangle(deco % 8, deco / 8);
                DS.draw(DS.IIcon, screenPos2, Color.White, G.masterScale*0.75f);
            }
            else if (deco >= 5)
            {
                // Values 5 to 15 become building indices 0 to 10 in a 3 by 4 sheet; decoration 12
                // gives index 7, column 1, row 2. Buildings are drawn one cell higher and at half
                // the icon scale.
                deco -= 5;
                Vector2 screenPos2 = new Vector2(screenPos.X + caseSize.X / 8, screenPos.Y + caseSize.Y / 8-caseSize.Y);
                DS.setRectangle(DS.IBuilding, deco%3, deco / 3, 3, 4);
                DS.draw(DS.IBuilding, screenPos2, Color.White, G.masterScale*0.75f*0.5f);
            }
        }

        private void drawGround(Vector2 screenPos, Point pos)
        {
            int size = getSize();
            int ground = map.getGround(pos);
            DS.draw(DS.IGround[ground, size], screenPos, Color.White, 1);

            int camp = map.getCamp(pos);
            // The camp tint uses ground texture 2 drawn over the base tile; it is skipped on
            // ground type 0.
            if (camp != -1 && ground != 0)
            {
                Color c = DS.getCampColor(camp);
                DS.draw(DS.IGround[2, size], screenPos, c, 1);
                // Camps above 7 reuse colours of lower camps through the modulo in getCampColor;
                // here the tinted overlay is drawn a second time.
                if (camp > 7) DS.draw(DS.IGround[2, size], screenPos, c, 1);
            }
        }


        /// <summary>
        /// masterScale above 1.5 gives level 0, above 0.75 up to 1.5 gives level 1, and 0.75 or
        /// below gives level 2; for example 1.0 gives 1.
        /// </summary>
        private int getSize()
        {
            int size = 0;

            if(G.masterScale > 1.5f)
            {
                size = 0;
            }
            else
            {
                if (G.masterScale > 0.75f) size = 1;
                else size = 2;
            }

            return size;

        }
    }
}
