/*
 * Draws every screen for a given player: the in-game view with its side panels, the end-of-game
 * summary, dialogue boxes, the welcome splash and the menu pages. State is read from Game1 (G),
 * Data (D), Menu and the town and map objects reached through D. All drawing goes through one
 * DrawSlave, which is shared with MapDraw. Almost every sprite is drawn in two steps: setRectangle
 * or setIconRectangle first picks a source region on DS, then DS.draw uses it. A selection
 * therefore has to come before its draw and stays in effect for later draws, as the three tinted
 * copies in drawDialBuilding show. The minimap texture is built on demand and then reused until
 * Data reports that it is out of date.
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
    class DataDraw
    {
        /// <summary>
        /// Game1 instance given to the constructor; its page numbers, timers, map size, scale and
        /// platform flags decide what each method draws.
        /// </summary>
        private Game1 G;
        /// <summary>
        /// Data instance given to the constructor; selection, dialogue, victory and town state are
        /// all read through it.
        /// </summary>
        private Data D;
        private WindowManager WM;
        private DrawSlave DS;
        private MapDraw map;

        /// <summary>
        /// Creates one DrawSlave and hands it to MapDraw as well, so the map and the interface draw
        /// with the same helper and the same loaded textures.
        /// </summary>
        public DataDraw(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            WM = D.getWindowManager();
            DS = new DrawSlave(G, D);
            map = new MapDraw(G, D, DS);
        }
        /// <summary>
        /// Passes the content manager on to the shared DrawSlave. Every draw method depends on the
        /// textures DS holds, so this has to run before the first Draw call.
        /// </summary>
        public void Load(ContentManager content)
        {
            DS.Load(content);
        }

        /// <summary>
        /// Draws the layers in a fixed order, and each layer covers the ones before it: background,
        /// map, shadow, placement preview, side panels, minimap, end screen and dialogue. The map
        /// is left out while the text object reports a dialogue menu. The end screen is drawn only
        /// on page 14, and the dialogue box comes last so it sits over everything else.
        /// </summary>
        internal void DrawGame(int player)
        {

            // Menu de fond
            DS.setRectangle(DS.IBack[3]);
            // The background starts at x 100, the left edge of the play strip. The side panels in
            // drawInterface fill 0 to 100 and 700 onward.
            DS.draw(DS.IBack[3], new Vector2(100, 0));

            // Carte
            if(!D.getTexte().isMenuDialogue())
                map.highDraw(player);
            // Ombres
            drawShadow();
            // Batiment temporaire
            drawTempBuilding(player);
            // Interface
            drawInterface(player);
            // Minimap
            drawMiniMap(player, G.miniMapPos, 90);
            // Ecran de fin
            if (G.getMenu().getPage(player) == 14)
                drawEndGame(player);
            // Dialogue
            drawDialogue(player);
        }

        /// <summary>
        /// Lays the shadow overlay over the play strip at the same x 100 offset as the background,
        /// after the map and before the preview and panels.
        /// </summary>
        private void drawShadow()
        {

            DS.setRectangle(DS.IShadow);
            DS.draw(DS.IShadow, new Vector2(100, 0));
        }
        /// <summary>
        /// Shows a preview of the building being placed under the cursor. It appears only when
        /// caseSelect X is -2 and the mouse is strictly between x 100 and x 700, the play strip,
        /// and only for cells inside the map border.
        /// </summary>
        private void drawTempBuilding(int player)
        {
            Vector2 size = G.getCaseSize();
            if ((D.caseSelect[player].X == -2 && G.getGameControl().getMousePos(player).X > 100) && G.getGameControl().getMousePos(player).X < 700)
            {
                Point squareCase = D.getCursorCase(player);
                if (D.getMap().inBorder(squareCase))
                {
                    // In this mode caseSelect Y holds the building id plus 5, so subtracting 5
                    // below gives its index on the 3-column by 4-row building sheet.
                    int num = D.caseSelect[player].Y;
                    Point mousePos = G.getGameControl().getMousePos(player);

                    // The tint follows the cursor type: 2 gives Gold, 3 gives Salmon, and any
                    // other value keeps LightGreen. drawDialBuilding shows the same three tints.
                    int condition = D.getCursorType(player, mousePos);
                    Color buildingColor = Color.LightGreen;
                    if (condition == 2)
                    {
                        buildingColor = Color.Gold;
                    }
                    if (condition == 3)
                    {
                        buildingColor = Color.Salmon;
                    }

                    // Building index to sheet cell: column num % 3 and row num / 3. For example,
                    // caseSelect Y 9 gives num 4, which is column 1, row 1.
                    num -= 5;

                    Point pos = D.getWindowManager().getPos(player);
                    // Even rows of the map are staggered. Lowering the camera X by half a cell
                    // moves the sprite half a cell to the right on screen.
                    if (squareCase.Y % 2 == 0)
                        pos.X -= (int)(size.X / 2);
                    // Screen position is cell * cellSize + cellSize / 8 - camera + 100 on X, and
                    // the same on Y less one cell height so the sprite rises above its cell.
                    // Example: cell size 64x32, cell (3,2), camera (0,0). Row 2 is even, so X =
                    // 192 + 8 + 32 + 100 = 332 and Y = 64 + 4 - 32 = 36.
                    Vector2 v2Mouse = new Vector2(squareCase.X * size.X + size.X / 8f - pos.X + 100f, squareCase.Y * size.Y + size.Y / 8f - pos.Y - size.Y);

                    DS.setRectangle(DS.IBuilding, num % 3, num / 3, 3, 4);
                    // Drawn at 0.35 of masterScale, so the preview keeps pace with the map zoom.
                    DS.draw(DS.IBuilding, v2Mouse, buildingColor, G.masterScale * 0.7f * 0.5f);
                }
            }

        }
        /// <summary>
        /// Full-screen summary for page 14. It shows a victory or defeat title, one column per camp
        /// (at most eight, 85 px apart, starting at x 150) with portrait, colour and relation, and
        /// four groups of statistics below. drawEndStatistic places its numbers in the same
        /// columns.
        /// </summary>
        private void drawEndGame(int player)
        {
            Vector2 pos;
            // Fond
            DS.setRectangle(DS.IBack[1]);
            // Background drawn at 1.5 scale, then four stripes at y 220, 340, 400 and 460, tinted
            // LightGray and White in turn, behind the statistic groups.
            DS.draw(DS.IBack[3], new Vector2(), Color.White, 1.5f);
            DS.setRectangle(DS.IBack[1], 0, 0, 1, 6);
            DS.draw(DS.IBack[3], new Vector2(0, 220), Color.LightGray, 1.5f);
            DS.setRectangle(DS.IBack[1], 0, 1, 1, 10);
            DS.draw(DS.IBack[3], new Vector2(0, 340), Color.White, 1.5f);
            DS.setRectangle(DS.IBack[1], 0, 2, 1, 8);
            DS.draw(DS.IBack[3], new Vector2(0, 400), Color.LightGray, 1.5f);
            DS.setRectangle(DS.IBack[1], 0, 3, 1, 4);
            DS.draw(DS.IBack[3], new Vector2(0, 460), Color.White, 1.5f);


            // Joueurs
            string str = D.getTexte().getTexte(37);
            // Text 37 is the title when D.victory is set for this player, otherwise text 38.
            // drawPause picks between the same two texts.
            if (!D.victory[player])
            {
                str = D.getTexte().getTexte(38);
            }
            DS.draw(str, new Vector2(300, 0), Color.Black, 2f);

            int playerNb = D.getPlayerNb();
            // Capped at eight because only eight 85 px columns fit: the last one starts at 150 + 7
            // * 85 = 745.
            if (playerNb > 8)
            {
                playerNb = 8;
            }
            for (int camp = 0; camp < playerNb; camp++)
            {
                pos = new Vector2(150 + camp * 85, 50);

                // Computer camps show frame AI * 3 of the nine-frame character strip. A camp for
                // which G.isPlaying is true shows the frame numbered by G.campaign instead.
                int sprite = D.getTown().getAI(camp) * 3;
                DS.setRectangle(DS.ICharac, sprite, 0, 9, 1);
                if (G.isPlaying(camp))
                {
                    DS.setRectangle(DS.ICharac, G.campaign, 0, 9, 1);
                }
                DS.draw(DS.ICharac, new Vector2(pos.X - 30, pos.Y), Color.White, 1f);

                // Couleur
                DS.setRectangle(DS.IPixel);
                // The colour swatch sits 125 px under the portrait, and the relation icon is drawn
                // on top of it.
                DS.draw(DS.IPixel, new Vector2(pos.X, pos.Y + 125), DS.getCampColor(camp), 2f);

                // Relation
                int relation = D.getTown().getRelation(player, camp);
                // A positive relation selects icon (5,2); zero or negative selects (6,2). The icon
                // is chosen for every column but drawn only for camps other than the viewing
                // player.
                if (relation > 0)
                {
                    DS.setIconRectangle(5, 2);
                }
                else
                {
                    DS.setIconRectangle(6, 2);
                }
                if (camp != player)
                {
                    DS.draw(DS.IIcon, new Vector2(pos.X , pos.Y + 125));
                }
            }

            // Interface
            for (int type = 0; type < 4; type++)
            {
                // Groups are 80 px apart starting at y 200, and each label takes text 107 + type.
                // The label offsets below differ per group to line up with how many sub-rows that
                // group uses.
                pos = new Vector2(25, 200 + type * 80);
                str = D.getTexte().getTexte(107 + type);
                if (type == 0 || type == 3)
                {
                    DS.draw(str, new Vector2(10, pos.Y + 50), Color.Black, 0.6f);
                }
                else if (type == 1)
                {
                    DS.draw(str, new Vector2(10, pos.Y + 85), Color.Black, 0.6f);
                }
                else
                {
                    DS.draw(str, new Vector2(10, pos.Y + 60), Color.Black, 0.6f);
                }

                // Each group has up to four sub-rows, 25 px apart. pos2.X + 75 works out to x 150,
                // the first camp column, so drawEndStatistic's numbers sit under the portraits.
                for (int ress = 0; ress < 4; ress++)
                {
                    Vector2 pos2 = new Vector2(pos.X + 50, pos.Y + 35 + ress * 25);

                    if (type == 0)
                    {
                        // Group 0 shows the four resource icons, (1,0) to (4,0), each followed by
                        // that resource's statistic.
                        DS.setIconRectangle(1 + ress, 0);
                        DS.draw(DS.IIcon, new Vector2(pos2.X + 35, pos2.Y), Color.White, 0.75f);
                        drawEndStatistic(new Vector2(pos2.X + 75, pos2.Y), type, ress);
                    }
                    else if (type == 3)
                    {
                        // Group 3 shows column 0 of the building sheet, rows 0 to 3, one building
                        // per sub-row.
                        DS.setRectangle(DS.IBuilding, 0, ress, 3, 4);
                        DS.draw(DS.IBuilding, new Vector2(pos2.X + 25, pos2.Y), Color.White, 0.25f);
                        drawEndStatistic(new Vector2(pos2.X + 75, pos2.Y), type, ress);
                    }
                    else if (type == 1)
                    {
                        // The second and third groups use only sub-rows 1 and 2, so their
                        // statistic index is ress - 1, which gives 0 and 1.
                        if (ress > 0 && ress < 3)
                        {
                            DS.setIconRectangle(ress - 1, 3);
                            DS.draw(DS.IIcon, new Vector2(pos2.X + 25, pos2.Y), Color.White, 1f);
                            drawEndStatistic(new Vector2(pos2.X + 75, pos2.Y), type, ress - 1);
                        }
                    }
                    else if (type == 2)
                    {
                        if (ress > 0 && ress < 3)
                        {
                            DS.setIconRectangle(ress - 1, 3);
                            // Group 2 draws its two sub-rows 25 px higher than group 1, which
                            // closes the gap left by the unused first sub-row.
                            DS.draw(DS.IIcon, new Vector2(pos2.X + 25, pos2.Y - 25), Color.White, 1f);
                            drawEndStatistic(new Vector2(pos2.X + 75, pos2.Y - 25), type, ress - 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes one statistic value per camp in the same 85 px columns as the end screen
        /// portraits, again capped at eight camps. Each value comes from getValue(camp, type,
        /// ress).
        /// </summary>
        private void drawEndStatistic(Vector2 pos, int type, int ress)
        {
            int playerNb = D.getPlayerNb();
            if (playerNb > 8)
                playerNb = 8;
            for (int camp = 0; camp < playerNb; camp++)
            {
                Vector2 pos2 = new Vector2(pos.X + camp * 85, pos.Y + 5);
                int value = D.getTexte().getValue(camp, type, ress);
                string txt = "" + value;
                float scale = 0.5f;

                // Large values shrink so they fit the column: above 10000 the scale drops to 0.4,
                // above 100000 to 0.3. For example, 12345 is drawn at 0.4, while exactly 10000
                // keeps 0.5.
                if (value > 10000)
                    scale = 0.4f;
                if (value > 100000)
                    scale = 0.3f;

                DS.draw(txt, pos2, Color.Black, scale);
            }
        }

        /// <summary>
        /// Draws the minimap at startPos, size pixels wide. In the menu it also marks the cells
        /// whose decoration is 5. In game it can add the current view area. The cached texture is
        /// rebuilt first when D.getMiniMap() is false.
        /// </summary>
        private void drawMiniMap(int player, Vector2 startPos, int size)
        {
            // Texture resolution is 128 in the menu. In game it is the map width, doubled when
            // below 32; for example, 18 gives 36 and 24 gives 48.
            int sizeMap = 128;
            if(!G.inMenu)
            {
                sizeMap = G.mapSize.X;
                if(sizeMap < 32)
                    sizeMap *= 2;
            }

            if (!D.getMiniMap())
                generateMiniMap(sizeMap);
            DS.setRectangle(DS.IPixel);
            // Screen pixels per map cell. For example, a 90 px minimap of a 36-wide map gives 2.5.
            float realSize = (float)size / G.mapSize.X;

            DS.draw(DS.IPixel, startPos, Color.Tan, size / 16f);

            float scale = realSize / 16f;
            DS.setRectangle(DS.IMiniMap);
            // Stretches the cached texture to exactly size pixels whatever its resolution. For
            // example, the 480 px menu preview of a 128 texture is drawn at 3.75.
            DS.draw(DS.IMiniMap, startPos, Color.White, (float)size / sizeMap);

            DS.setRectangle(DS.IPixel);
            if (G.inMenu)
            {
                for (int x = 0; x < G.mapSize.X; x++)
                {
                    for (int y = 0; y < G.mapSize.Y; y++)
                    {
                        Point squarePosition = new Point(x, y);
                        int deco = D.getMap().getDeco(squarePosition);
                        int camp = D.getMap().getCamp(squarePosition);
                        // Each cell with decoration 5 gets a black square at twice the scale,
                        // moved back half a cell, with the camp colour drawn over it. The result
                        // is a coloured marker with a dark outline.
                        if (deco == 5)
                        {
                            Vector2 pos = new Vector2(startPos.X + (x - 0.5f) * realSize, startPos.Y + (y - 0.5f) * realSize);
                            DS.draw(DS.IPixel, pos, Color.Black, scale * 2f);
                            pos = new Vector2(startPos.X + x * realSize, startPos.Y + y * realSize);
                            Color color = DS.getCampColor(camp);
                            DS.draw(DS.IPixel, pos, color, scale);
                        }
                    }
                }

            }
            else
            {

                // The view rectangle appears only for these size and zoom pairs: width 18 at
                // masterScale exactly 2, width 24 or 36 at masterScale above 0.5, or any width
                // above 36.
                if ((G.mapSize.X == 18 && G.masterScale == 2f) ||
                    (G.mapSize.X == 24 && G.masterScale > 0.5f) ||
                    (G.mapSize.X == 36 && G.masterScale > 0.5f) ||
                    G.mapSize.X > 36)
                {
                    // The rectangle shrinks as masterScale grows. It is placed one cell past the
                    // window's start cell on both axes.
                    float size2 = (realSize / 2f) / G.masterScale;
                    DS.setRectangle(DS.IMiniArea);
                    Point pStart = D.getWindowManager().getStartCase(player);
                    Vector2 pos = new Vector2(startPos.X + (pStart.X + 1) * realSize, startPos.Y + (pStart.Y + 1) * realSize);
                    DS.draw(DS.IMiniArea, pos, Color.White, size2);
                }
            }
        }
        /// <summary>
        /// Rebuilds the minimap texture at size x size by sampling the map, then calls
        /// D.miniMapDone() so drawMiniMap stops rebuilding it every frame.
        /// </summary>
        private void generateMiniMap(int size)
        {
            Point pos = new Point();
            // Releases the old texture before the new one replaces it.
            if (DS.IMiniMap != null) DS.IMiniMap.Dispose(); // the previous minimap is drawn no more
            DS.IMiniMap = new Texture2D(G.getGraphics(), size, size);
            Color[] color = new Color[size * size];
            // Texture pixel to map cell: cell = (int)(pixel * mapWidth / size). With a 24-wide map
            // and size 48, the scale is 0.5, so pixels 0 and 1 both read cell 0. mapSize.X is used
            // for both axes, which gives a square image.
            float scale = (float)G.mapSize.X / size;
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    pos = new Point((int)(x * scale), (int)(y * scale));
                    // Filled in row-major order (x + y * size), the layout SetData expects for a
                    // texture.
                    color[x + y * size] = getMiniMapColor(pos);
                }
            }
            DS.IMiniMap.SetData<Color>(color);
            D.miniMapDone();
        }
        /// <summary>
        /// Water (ground 0) is DarkBlue in every case. In game, cells owned by a camp take that
        /// camp's colour, and -1 means no owner. In the menu, decorations 2, 3 and 4 have their own
        /// colours and ownership is ignored. Anything else is LightGreen.
        /// </summary>
        private Color getMiniMapColor(Point pos)
        {
            if (D.getMap().getGround(pos) == 0)
                return Color.DarkBlue;
            if (!G.inMenu)
            {
                int num = D.getMap().getCamp(pos);
                if (num != -1)
                    return DS.getCampColor(num);
            }
            else
            {
                if (D.getMap().getDeco(pos) == 2)
                    return Color.DarkOliveGreen;
                if (D.getMap().getDeco(pos) == 3)
                    return Color.DimGray;
                if (D.getMap().getDeco(pos) == 4)
                    return Color.SaddleBrown;
            }
            return Color.LightGreen;
        }

        private void drawDialogue(int player)
        {
            string txt;
            Vector2 textePosition = new Vector2(160, 25);
            if (D.dialogue[0] > -1)
            {
                DS.setRectangle(DS.IDialogue);
                Color color = Color.White;
                DS.draw(DS.IDialogue, new Vector2(100, 0), color, 1f);
                for (int j = 0; j < 6; j++)
                {
                    txt = D.getTexte().getDialogue(D.dialogue[0], j);
                    DS.draw(txt, new Vector2(110, textePosition.Y + 20 * j - 15), Color.Black, 0.65f);
                }
                // Tete du personnage
                int head = (int)D.getTexte().getSpeaker(D.dialogue[0]).Z;
                if (head != -1)
                {
                    DS.setRectangle(DS.IHead[head]);
                    DS.draw(DS.IHead[head], new Vector2(590, textePosition.Y + 15), Color.White, 1f);

                    txt = D.getPlayerName(head);
                    color = DS.getCampColor(head);
                    DS.draw(txt, new Vector2(580, textePosition.Y - 15), color, 0.6f);
                }
                if (D.dialogue[0] == 0)
                    drawDialRess();
                else if (D.dialogue[0] == 1)
                    drawDialKingdom();
                else if (D.dialogue[0] == 2)
                    drawDialOnglet(player);
                else if (D.dialogue[0] == 3)
                    drawDialBuilding();
                else if (D.dialogue[0] == 5)
                    drawDialDelete();
                else if (D.dialogue[0] == 9)
                    drawDialCommerce();
                else if (D.dialogue[0] == 18)
                    drawDialTributs();
                else if (D.dialogue[0] == 20)
                    drawDialTitle();

                if (!G._XBOX)
                {
                    // (int)(secondes * 2) % 2 changes every half second, so the prompt switches
                    // between two icons. For example, 1.3 s gives 2 (first icon) and 1.6 s gives 3
                    // (second icon). Xbox uses icon rows 0 and 4 instead of 1 and 3.
                    if ((int)(G.secondes * 2) % 2 == 0)
                        DS.setIconRectangle(7, 1);
                    else
                        DS.setIconRectangle(7, 3);
                }
                else
                {
                    if ((int)(G.secondes * 2) % 2 == 0)
                        DS.setIconRectangle(7, 0);
                    else
                        DS.setIconRectangle(7, 4);
                }
                DS.draw(DS.IIcon, new Vector2(650, 110), Color.White, 1f);
            }
        }
        /// <summary>
        /// Places the four resource icons, (1,0) to (4,0), 30 px apart inside the resource
        /// dialogue.
        /// </summary>
        private void drawDialRess()
        {
            for (int j = 0; j < 4; j++)
            {
                DS.setIconRectangle(j + 1, 0);
                DS.draw(DS.IIcon, new Vector2(220 + j * 30, 114), Color.White, 0.65f);
            }
        }
        /// <summary>
        /// Shows the positive (5,2) and negative (6,2) relation icons used across the interface,
        /// for the kingdom dialogue.
        /// </summary>
        private void drawDialKingdom()
        {
            DS.setIconRectangle(5, 2);
            DS.draw(DS.IIcon, new Vector2(400, 74), Color.White, 0.65f);

            DS.setIconRectangle(6, 2);
            DS.draw(DS.IIcon, new Vector2(460, 74), Color.White, 0.65f);
        }
        /// <summary>
        /// On PC shows the first tab icon; on Xbox it draws a frame from the start sheet instead.
        /// Then it draws the player's colour swatch with the campaign portrait on top.
        /// </summary>
        private void drawDialOnglet(int player)
        {
            if (!G._XBOX)
            {
                DS.setIconRectangle(0, 2);
                DS.draw(DS.IIcon, new Vector2(115, 115), Color.White, 0.65f);
            }
            else
            {
                DS.setRectangle(DS.IStart, 0, 0, 2, 3);
                DS.draw(DS.IStart, new Vector2(115, 115), Color.White, 1f);
            }
            Color color = DS.getCampColor(player);
            DS.setRectangle(DS.IPixel);
            DS.draw(DS.IPixel, new Vector2(500, 21), color, 2.5f);

            DS.setRectangle(DS.ICharac, G.campaign, 0, 9, 1);
            DS.draw(DS.ICharac, new Vector2(500, 20), Color.White, 0.33f);
        }
        /// <summary>
        /// One building sprite is selected once and drawn three times, tinted Salmon, Gold and
        /// LightGreen, the same tints as the placement preview. On Xbox a button-combination hint
        /// follows.
        /// </summary>
        private void drawDialBuilding()
        {
            DS.setRectangle(DS.IBuilding, 1, 0, 3, 4);

            DS.draw(DS.IBuilding, new Vector2(115, 25), Color.Salmon, 0.4f);
            DS.draw(DS.IBuilding, new Vector2(115, 45), Color.Gold, 0.4f);
            DS.draw(DS.IBuilding, new Vector2(115, 65), Color.LightGreen, 0.4f);
            if (G._XBOX)
            {
                DS.setRectangle(DS.IStart, 0, 0, 2, 3);
                DS.draw(DS.IStart, new Vector2(445, 35), Color.White, 1f);

                DS.draw("+", new Vector2(480, 30), Color.Black, 0.65f);
                DS.setIconRectangle(6, 4);
                DS.draw(DS.IIcon, new Vector2(490, 35), Color.White, 0.5f);
            }
        }
        /// <summary>
        /// Uses the same icon as the blinking prompt, row 4 on Xbox and row 1 otherwise.
        /// </summary>
        private void drawDialDelete()
        {
            if (G._XBOX)
                DS.setIconRectangle(7, 4);
            else
                DS.setIconRectangle(7, 1);
            DS.draw(DS.IIcon, new Vector2(115, 10), Color.White, 0.75f);
        }
        /// <summary>
        /// Points to the trade tab: an icon on PC, the second start-sheet frame on Xbox.
        /// </summary>
        private void drawDialCommerce()
        {
            if (!G._XBOX)
            {
                DS.setIconRectangle(1, 2);
                DS.draw(DS.IIcon, new Vector2(115, 115), Color.White, 0.65f);
            }
            else
            {
                DS.setRectangle(DS.IStart, 1, 0, 2, 3);
                DS.draw(DS.IStart, new Vector2(115, 115), Color.White, 1f);
            }
        }
        /// <summary>
        /// Shows the outgoing tribute icon (0,3), the one drawTributArrow uses for gifts the player
        /// sends.
        /// </summary>
        private void drawDialTributs()
        {
            DS.setIconRectangle(0, 3);
            DS.draw(DS.IIcon, new Vector2(110, 85), Color.White, 1f);
        }
        /// <summary>
        /// The campaign title is text 88 + campaign with leading spaces added. Campaign 1 uses text
        /// 97 instead, without the spaces. The campaign portrait is drawn beside it.
        /// </summary>
        private void drawDialTitle()
        {
            string txt = "           " + D.getTexte().getTexte(88 + G.campaign);
            if (G.campaign == 1)
                txt = D.getTexte().getTexte(97);
            DS.draw(txt, new Vector2(110, 70), Color.Black, 0.65f);

            DS.setRectangle(DS.ICharac, G.campaign, 0, 9, 1);
            DS.draw(DS.ICharac, new Vector2(525, 10), Color.White, 1f);
        }
        /// <summary>
        /// Draws the left and right panels: the sub-panel for the current page, resources, tabs,
        /// the diplomacy list and the player's own emblem. The resource loop can also open
        /// dialogues, so this runs game logic every frame it is drawn.
        /// </summary>
        private void drawInterface(int player)
        {
            // Interface de fond
            DS.setRectangle(DS.IInter);
            // One interface texture is drawn twice, on the right at x 700 and on the left at x 0.
            DS.draw(DS.IInter, new Vector2(700, 0), Color.White, 1f);
            DS.draw(DS.IInter, new Vector2(0, 0), Color.White, 1f);

            Menu m = G.getMenu();
            // Boutons
            drawButtons(player);

            // Pause
            if (m.getPage(player) == 10)
                drawPause(player);

            // Construction
            if (m.getPage(player) == 11)
                drawBuilding(player);

            // Commerce
            if (m.getPage(player) == 12)
                drawTrade(player);

            // Diplomatie
            if (m.getPage(player) == 13)
                drawDiplomatic(player);

            // Ressources
            DS.draw("-" + D.getTexte().getTexte(115) + "-", new Vector2(5, 100), Color.White, 0.5f);
            // Four resources are listed 35 px apart from y 125, each with its stock and its gain.
            // A non-negative gain gets a "+" prefix; a negative gain is drawn in red and carries
            // its own minus sign.
            for (int j = 0; j < 4; j++)
            {
                DS.setIconRectangle(j + 1, 0);
                Vector2 resPos = new Vector2(10, 125 + j * 35);
                DS.draw(DS.IIcon, resPos, Color.White, 0.8f);
                int stock = D.getTown().getRessource(player, j);
                DS.draw("" + stock, new Vector2(resPos.X + 30, resPos.Y), Color.White, 0.5f);
                int gain = D.getTown().getGathered(player, j);
                if (gain >= 0)
                {
                    DS.draw("+" + gain, new Vector2(resPos.X + 30, resPos.Y + 15), Color.White, 0.35f);
                    // Reaching a gain of 50 on resource 0 opens dialogue 9, and a gain of 20 on
                    // resource 1 opens dialogue 15. The check against D.dialogue[0] stops a
                    // request while that dialogue is already the current one.
                    if (j == 0 && gain >= 50)
                    {
                        if (D.dialogue[0] != 9)
                            D.getTexte().setDialogue(9);
                    }
                    if (j == 1 && gain >= 20)
                    {
                        if (D.dialogue[0] != 15)
                            D.getTexte().setDialogue(15);
                    }
                }
                else
                    DS.draw("" + gain, new Vector2(resPos.X + 30, resPos.Y + 15), Color.Red, 0.35f);
            }

            // Onglet
            DS.setRectangle(DS.IHUD[7], 0, 0, 1, 2);
            // Darkens the active tab: page 11 at x 702, page 12 at x 735, page 10 at x 768.
            if (m.getPage(player) == 11)
                DS.draw(DS.IHUD[7], new Vector2(702, 2), Color.DarkGray, 0.45f);
            if (m.getPage(player) == 12)
                DS.draw(DS.IHUD[7], new Vector2(735, 2), Color.DarkGray, 0.45f);
            if (m.getPage(player) == 10)
                DS.draw(DS.IHUD[7], new Vector2(768, 2), Color.DarkGray, 0.45f);

            // Tab icons 0, 1 and 3 are drawn 33 px apart; icon 2 is skipped, so icon 3 is set at x
            // 770 to sit over the third tab.
            for (int j = 0; j < 4; j++)
            {
                if (j != 2)
                {
                    DS.setIconRectangle(j, 2);
                    if(j != 3)
                        DS.draw(DS.IIcon, new Vector2(704 + 33 * j, 4), Color.White, 0.75f);
                    else
                        DS.draw(DS.IIcon, new Vector2(770, 4), Color.White, 0.75f);
                }
            }

            // Diplomatie
            DS.draw("-" + D.getTexte().getTexte(71) + "-", new Vector2(5, 260), Color.White, 0.5f);

            drawDiplomaticSelection(player);

            // Roi principal
            Color color = DS.getCampColor(player);

            DS.setRectangle(DS.IKingdom);
            DS.draw(DS.IKingdom, new Vector2(718, 35), color, 0.7f);

            DS.setRectangle(DS.ICharac, G.campaign, 0, 9, 1);
            DS.draw(DS.ICharac, new Vector2(723, 28), Color.White, 0.55f);

            // Teams are shown counting from 1, so team 0 appears as "1".
            int team = D.getTown().getTeam(player) + 1;
            DS.draw("" + team, new Vector2(770, 80), Color.Black, 0.6f);

        }
        /// <summary>
        /// The pause title is text 73. Once D.endGame is set for the player, it becomes the victory
        /// or defeat text. Trial builds add a notice in the corner.
        /// </summary>
        private void drawPause(int player)
        {
            string txt = D.getTexte().getTexte(73);
            if (D.endGame[player])
            {
                if (D.victory[player])
                    txt = D.getTexte().getTexte(37);
                else
                    txt = D.getTexte().getTexte(38);
            }
            DS.draw(txt, new Vector2(325, 275), Color.Black, 2f);
            if(G.trial)
                DS.draw(D.getTexte().getTexte(137), new Vector2(705, 560), Color.Black, 1f);
        }


        /// <summary>
        /// Lists every camp other than the viewer, capped at eight. Each entry has a colour plate,
        /// a relation icon, a team number and tribute arrows.
        /// </summary>
        private void drawDiplomaticSelection(int player)
        {
            int playerNb = D.getPlayerNb();
            if (playerNb > 8)
                playerNb = 8;
            // Rows are counted only for drawn camps, so skipping the viewer leaves no gap. For
            // player 0, camp 1 takes the first row at y 225 + 45 = 270.
            int shown = 0;
            for (int k = 0; k < playerNb; k++)
            {
                if (k != player)
                {
                    Vector2 pos = new Vector2(5, 225 + (shown + 1) * 45);
                    Color color = DS.getCampColor(k);
                    DS.setRectangle(DS.IRelation);
                    DS.draw(DS.IRelation, new Vector2(pos.X + 5, pos.Y + 20), color, 1f);

                    // The relation icon shows only when getGroundNb is positive for k or for k +
                    // 8. Otherwise icon (7,2) replaces it.
                    if (D.getTown().getGroundNb(k) > 0 || D.getTown().getGroundNb(k + 8) > 0)
                    {
                        int relation = D.getTown().getRelation(player, k);
                        if (relation > 0)
                            DS.setIconRectangle(5, 2);
                        else
                            DS.setIconRectangle(6, 2);
                    }
                    else
                        DS.setIconRectangle(7, 2);
                    DS.draw(DS.IIcon, new Vector2(pos.X + 5, pos.Y + 20), Color.White, 1f);

                    int num = D.getTown().getTeam(k) + 1;
                    DS.draw("" + num, new Vector2(pos.X + 45, pos.Y + 40), Color.Black, 0.4f);

                    drawTributArrow(player, pos, k);
                    shown++;
                }
            }
        }
        /// <summary>
        /// Shows the tribute flow with camp numE for each of the three gift kinds. A gift the
        /// player sends uses icon (0,3) and one received uses (1,3). Both sit in the same spot, 10
        /// px lower per kind, so a received icon covers a sent one. When either is set, a small
        /// resource icon for that kind is drawn beside them.
        /// </summary>
        private void drawTributArrow(int player, Vector2 pos, int numE)
        {
            for (int i = 0; i < 3; i++)
            {
                if (D.getTown().getGift(player, numE, i) == true)
                {
                    DS.setIconRectangle(0, 3);
                    DS.draw(DS.IIcon, new Vector2(pos.X + 45, pos.Y - 5 + i * 10), Color.White, 1.5f);
                }
                if (D.getTown().getGift(numE, player, i) == true)
                {
                    DS.setIconRectangle(1, 3);
                    DS.draw(DS.IIcon, new Vector2(pos.X + 45, pos.Y - 5 + i * 10), Color.White, 1.5f);
                }
                if (D.getTown().getGift(player, numE, i) == true || D.getTown().getGift(numE, player, i) == true)
                {
                    // Gift kind i uses resource icon i + 2, the same pairing drawDiplomatic uses
                    // for its rows.
                    DS.setIconRectangle(i + 2, 0);
                    DS.draw(DS.IIcon, new Vector2(pos.X + 60, pos.Y + 15 + i * 10), Color.White, 0.35f);
                }
            }
        }

        /// <summary>
        /// Page 13 panel for the camp in caseSelect Y, with -1 meaning none. Here Y holds a camp
        /// index, while in build mode it holds a building id. The panel shows the camp's emblem and
        /// a grid of gift controls, then the relation scale.
        /// </summary>
        private void drawDiplomatic(int player)
        {

            DS.draw("-" + D.getTexte().getTexte(121) + "-", new Vector2(705, 105), Color.White, 0.5f);
            DS.draw("-" + D.getTexte().getTexte(120) + "-", new Vector2(705, 440), Color.White, 0.5f);
            DS.draw(D.getTexte().getTexte(78), new Vector2(720, 125), Color.White, 0.45f);

            DS.draw(D.getTexte().getTexte(79), new Vector2(720, 290), Color.White, 0.45f);

            int num = D.caseSelect[player].Y;
            if (num != -1)
            {
                Color color = DS.getCampColor(num);

                DS.setRectangle(DS.IKingdom);
                DS.draw(DS.IKingdom, new Vector2(718, 530), color, 0.7f);

                int sprite = D.getTown().getAI(num) * 3;
                DS.setRectangle(DS.ICharac, sprite, 0, 9, 1);
                DS.draw(DS.ICharac, new Vector2(723, 523), Color.White, 0.55f);

                // Bouton d'interaction
                for (int i = 0; i < 3; i++)
                {
                    // Three gift kinds are set 45 px apart, in two blocks 165 px apart. j = 0
                    // covers gifts from the player to the camp and shows the player's embassy
                    // capacity. j = 1 covers gifts from the camp to the player and shows the
                    // camp's capacity.
                    for (int j = 0; j < 2; j++)
                    {
                        color = Color.Gray;
                        DS.setIconRectangle(2 + i, 0);
                        DS.draw(DS.IIcon, new Vector2(705, 155 + i * 45 + j * 165), Color.White, 0.75f);
                        string txt = "" + D.getTown().getEmbassyCapacity(player);
                        bool flagGift;
                        if (j == 1)
                        {
                            flagGift = D.getTown().getGift(num, player, i);

                            // The status icon turns green when the gift is active. The action icon
                            // below uses the opposite, gray when active and green when not.
                            if (flagGift == true)
                                color = Color.Green;
                            txt = "" + D.getTown().getEmbassyCapacity(num);
                            DS.setIconRectangle(3, 3);
                            DS.draw(DS.IIcon, new Vector2(765, 160 + i * 45 + j * 165), color, 0.75f);
                        }
                        else
                        {
                            flagGift = D.getTown().getGift(player, num, i);
                            if (flagGift == true)
                                color = Color.Green;
                            DS.setIconRectangle(2, 3);
                            DS.draw(DS.IIcon, new Vector2(765, 160 + i * 45 + j * 165), color, 0.75f);

                        }
                        if (flagGift == true)
                            color = Color.Gray;
                        else
                            color = Color.Green;
                        DS.setIconRectangle(3, 2);
                        DS.draw(DS.IIcon, new Vector2(765, 145 + i * 45 + j * 165), color, 0.75f);

                        DS.draw(txt, new Vector2(730, 155 + i * 45 + j * 165), Color.Black, 0.5f);
                    }
                }


                drawDiplomaticInformation(player, num);
            }
        }
        /// <summary>
        /// Sums the team value with the gift values in both directions and shows the total on two
        /// scales. The large icons light the right side when the sum is positive and the left
        /// otherwise. A six-slot strip labelled -2 to 3 highlights the matching slot.
        /// </summary>
        private void drawDiplomaticInformation(int player, int camp2)
        {
            int relation = D.getTown().getTeamValue(player, camp2);
            int gift = D.getTown().getGiftValue(player, camp2) + D.getTown().getGiftValue(camp2, player);
            int showNum = relation + gift;
            DS.setIconRectangle(4, 2);
            if (showNum > 0)
            {
                DS.draw(DS.IIcon, new Vector2(705, 460), Color.Gray, 1.5f);
                DS.draw(DS.IIcon, new Vector2(750, 460), Color.White, 1.5f);
            }
            else
            {
                DS.draw(DS.IIcon, new Vector2(705, 460), Color.White, 1.5f);
                DS.draw(DS.IIcon, new Vector2(750, 460), Color.Gray, 1.5f);
            }
            DS.setIconRectangle(6, 2);
            DS.draw(DS.IIcon, new Vector2(707, 460), Color.White, 1.4f);
            DS.setIconRectangle(5, 2);
            DS.draw(DS.IIcon, new Vector2(752, 460), Color.White, 1.4f);

            DS.setIconRectangle(4, 2);
            for (int i = 0; i < 6; i++)
            {
                int num = i - 2;
                // Slot i carries label i - 2. The last slot also lights for any total above 3. For
                // example, a total of 5 lights slot 5 (label 3), while a total of -3 lights none.
                if ((showNum == i - 2) || (i == 5 && showNum > i - 2))
                    DS.draw(DS.IIcon, new Vector2(705 + 15 * i, 505), Color.White, 0.5f);
                else
                    DS.draw(DS.IIcon, new Vector2(705 + 15 * i, 505), Color.Gray, 0.5f);
                DS.draw("" + num, new Vector2(707 + 15 * i, 504), Color.Black, 0.45f);
            }

        }

        /// <summary>
        /// Page 12 trade panel. It shows the hovered or selected building's texts, three trade rows
        /// and three purchasable buildings with their costs, then the market and embassy
        /// capacities.
        /// </summary>
        private void drawTrade(int player)
        {
            int decal = 45;
            DS.draw("-" + D.getTexte().getTexte(119) + "-", new Vector2(705, 205), Color.White, 0.5f);
            DS.draw("-" + D.getTexte().getTexte(118) + "-", new Vector2(705, 380), Color.White, 0.5f);
            if (D.caseSelect[player].X == -2)
            {
                DS.setRectangle(DS.IHUD[6], 0, 0, 1, 2);
                int building = D.caseSelect[player].Y - 5;
                // In build mode, the selected building's row, building / 3, is highlighted 45 px
                // per row from y 400.
                DS.draw(DS.IHUD[6], new Vector2(705, 400 + building / 3 * 45), Color.Gray, 0.7f);
            }

            int z = G.getMenu().getBFly(player);
            // Buttons above 13 stand for the three buildings listed here. z - 14 picks the row and
            // num = 2 + z * 3 the building index. For example, button 15 gives z 1 and num 5,
            // which reads texts 55, 56 and 129.
            if (z > 13)
            {
                z -= 14;
                Vector2 renCasePos = new Vector2(705, 560);
                int num = 2 + z * 3;
                string str = D.getTexte().getTexte(45 + num * 2);

                DS.draw(str, renCasePos, Color.White, 0.5f);
                str = D.getTexte().getTexte(46 + num * 2);
                DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y + 15), Color.White, 0.5f);

                str = D.getTexte().getTexte(124 + num);
                DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y - 15), Color.White, 0.4f);
            }
            else
            {
                if(D.caseSelect[player].X == -2)
                {
                    int building = D.caseSelect[player].Y - 5;
                    string str = D.getTexte().getTexte(45 + building * 2);
                    DS.draw(str, new Vector2(705, 560), Color.Black, 0.5f);
                    str = D.getTexte().getTexte(46 + building * 2);
                    DS.draw(str, new Vector2(705, 575), Color.Black, 0.5f);

                    str = D.getTexte().getTexte(124 + building);
                    DS.draw(str, new Vector2(705, 545), Color.Black, 0.4f);
                }

            }
            for (int j = 0; j < 3; j++)
            {
                DS.setIconRectangle(j + 1, 0);
                DS.draw(DS.IIcon, new Vector2(715, 222 + j * decal + 5), Color.White, 0.75f);

                DS.setIconRectangle(j + 2, 0);
                DS.draw(DS.IIcon, new Vector2(760, 222 + j * decal + 5), Color.White, 0.75f);

                int numTrade = D.getTown().getTrade(player, j);
                int order = D.getTown().getTradeOrder(player, j);
                // Each row shows "capacity * trades -> trades". A higher order moves the text 5 px
                // left and 1 px down and shrinks it by 0.04 per step.
                DS.draw(numTrade * D.getTown().getMarketCapacity(player) + "->" + numTrade, new Vector2(730 - 5 * order, 245 + j * decal + order), Color.Black, 0.5f - order * 0.04f);

            }
            Color colo;
            for (int j = 0; j < 3; j++)
            {
                int w = j * 3;
                // Costs for building ids 7, 10 and 13, the column-2 buildings on the sheet (id - 5
                // = column + 3 * row). coste.X is the amount and coste.Y the resource index. The
                // amount turns red when the player's stock of that resource is below it.
                Point coste = D.getCost(player, w + 7);
                colo = Color.Black;
                if (D.getTown().getRessource(player, coste.Y) < coste.X)
                    colo = Color.Red;
                DS.setRectangle(DS.IBuilding, 2, j, 3, 4);
                DS.draw(DS.IBuilding, new Vector2(705, 400 + j * decal - 25), Color.White, 0.5f);
                DS.setIconRectangle(coste.Y + 1, 0);
                DS.draw(DS.IIcon, new Vector2(745, 403 + j * decal), Color.White, 0.75f);
                DS.draw("" + coste.X, new Vector2(740, 415 + j * decal + 5), colo, 0.5f);
            }

            DS.draw(D.getTexte().getTexte(122), new Vector2(705, 105), Color.White, 0.4f);
            DS.draw(D.getTown().getMarketCapacity(player) + "->1", new Vector2(725, 125), Color.White, 0.5f);
            DS.draw(D.getTexte().getTexte(123), new Vector2(705, 155), Color.White, 0.4f);
            DS.draw(D.getTown().getEmbassyCapacity(player) + "->1", new Vector2(725, 175), Color.White, 0.5f);
        }
        /// <summary>
        /// Page 11 construction panel. Eight buildings are split into an upper block (sheet column
        /// 0) and a lower block (sheet column 1), each with cost and resource icon, plus the texts
        /// for the hovered or selected building.
        /// </summary>
        private void drawBuilding(int player)
        {
            int decal = 45;
            Menu m = G.getMenu();
            DS.draw("-" + D.getTexte().getTexte(116) + "-", new Vector2(705, 105), Color.White, 0.5f);
            DS.draw("-" + D.getTexte().getTexte(117) + "-", new Vector2(705, 305), Color.White, 0.5f);
            if (m.getPage(player) == 11)
            {

                if (D.caseSelect[player].X == -2)
                {
                    int building = D.caseSelect[player].Y - 5;
                    DS.setRectangle(DS.IHUD[6], 0, 0, 1, 2);
                    // building % 3 picks the block (each 200 px apart) and building / 3 picks the
                    // row.
                    DS.draw(DS.IHUD[6], new Vector2(705, 125 + building / 3 * 45 + building % 3 * 200), Color.Gray, 0.7f);
                }

                int z = m.getBFly(player);
                // Buttons above 10 stand for buildings. z - 11 picks the entry, and num = z % 4 *
                // 3 + z / 4 turns it into the sheet index, so the first four buttons are column 0,
                // rows 0 to 3. For example, z 1 gives num 3 (column 0, row 1) and z 5 gives num 4.
                if (z > 10)
                {
                    z -= 11;
                    Vector2 renCasePos = new Vector2(705, 560);
                    int num = z % 4 * 3 + z / 4;
                    string str = D.getTexte().getTexte(45 + num * 2);

                    DS.draw(str, renCasePos, Color.White, 0.5f);
                    str = D.getTexte().getTexte(46 + num * 2);
                    DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y + 15), Color.White, 0.5f);
                    str = D.getTexte().getTexte(124 + num);
                    DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y - 15), Color.White, 0.4f);
                }
                else
                {
                    if (D.caseSelect[player].X == -2)
                    {
                        Vector2 renCasePos = new Vector2(705, 560);

                        int building = D.caseSelect[player].Y - 5;
                        string str = D.getTexte().getTexte(45 + building * 2);
                        DS.draw(str, renCasePos, Color.Black, 0.5f);
                        str = D.getTexte().getTexte(46 + building * 2);
                        DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y + 15), Color.Black, 0.5f);
                        str = D.getTexte().getTexte(124 + building);
                        DS.draw(str, new Vector2(renCasePos.X, renCasePos.Y - 15), Color.Black, 0.4f);
                    }

                }
                Color col;

                for (int j = 0; j < 8; j++)
                {
                    // Same mapping as for the hovered button: w = row * 3 + column, with row j % 4
                    // and column j / 4, and the cost is read for building id w + 5. For example, j
                    // 5 gives w 4, which is id 9 at column 1, row 1.
                    int w = j % 4 * 3 + j / 4;
                    Point coste = D.getCost(player, w + 5);
                    col = Color.Black;
                    if (D.getTown().getRessource(player, coste.Y) < coste.X)
                        col = Color.Red;
                    // The first four entries go in the upper block at y 125 and the next four in
                    // the lower block at y 325, each 45 px per row. In the upper block decal * j
                    // equals j % 4 * decal, since j is below 4 there.
                    if (j / 4 == 0)
                    {
                        DS.setRectangle(DS.IBuilding, j / 4, j % 4, 3, 4);
                        DS.draw(DS.IBuilding, new Vector2(710, 125 + j % 4 * decal + 3), Color.White, 0.3f);
                        DS.setIconRectangle(coste.Y + 1, 0);
                        DS.draw(DS.IIcon, new Vector2(745, 128 + decal * j), Color.White, 0.75f);
                        DS.draw("" + coste.X, new Vector2(740, 140 + decal * j + 5), col, 0.5f);
                    }
                    else
                    {
                        DS.setRectangle(DS.IBuilding, j / 4, j % 4, 3, 4);
                        DS.draw(DS.IBuilding, new Vector2(705, 325 + j % 4 * decal - 25), Color.White, 0.5f);
                        DS.setIconRectangle(coste.Y + 1, 0);
                        DS.draw(DS.IIcon, new Vector2(745, 328 + j % 4 * decal), Color.White, 0.75f);
                        DS.draw("" + coste.X, new Vector2(740, 340 + j % 4 * decal + 5), col, 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the menu pages. On Xbox it first draws a background chosen from player 0's page:
        /// the splash for page 0 during the first 3 seconds, then one image for pages below 5 and
        /// another from page 5 on. Buttons follow, then the content for pages 1 to 6.
        /// </summary>
        public void DrawMenu(int player)
        {
            Menu m = G.getMenu();
            // Menu de fond
            if (G._XBOX)
            {
                if (m.getPage(0) == 0 && G.secondes < 3f)
                    DS.draw(DS.IBack[0], Vector2.Zero, Color.White, 1f);
                else if (m.getPage(0) < 5)
                    DS.draw(DS.IBack[1], Vector2.Zero, Color.White, 1f);
                else
                    DS.draw(DS.IBack[2], Vector2.Zero, Color.White, 1f);
            }
            // Boutons
            drawButtons(player);
            // Menu principal
            if (m.getPage(player) == 1)
                drawMain();

            // Menu d'aide
            if (m.getPage(player) == 2)
                drawHelp();

            // Menu d'option
            if (m.getPage(player) == 3)
                drawOptions();

            // Menu de crédit
            if (m.getPage(player) == 4)
                drawCredits();

            // Menu de map
            if (m.getPage(player) == 5)
                drawMenuMap();

            // Menu de joueur
            if (m.getPage(player) == 6)
                drawMenuPlayer();
        }
        private void drawMain()
        {
            string txt;
            // On Xbox trial builds the first menu text is the literal "Buy" instead of text 3.
            if (G.trial && G._XBOX)
                txt = "Buy";
            else
                txt = D.getTexte().getTexte(3);
            DS.draw(txt, new Vector2(90, 95), Color.Black, 1f);
        }
        /// <summary>
        /// Four help panels are stacked 140 px apart, each with a title and two lines. The last
        /// panel has four lines, and its final line is text 139 on PC or 140 on Xbox.
        /// </summary>
        private void drawHelp()
        {
            Vector2 pos = new Vector2(100, 25);
            DS.setRectangle(DS.IHUD[0], 0, 0, 1, 2);
            DS.draw(DS.IHUD[0], pos, Color.White, 2f);
            DS.draw(D.getTexte().getTexte(98), new Vector2(pos.X + 125, pos.Y + 5), Color.Black, 1f);
            DS.draw(D.getTexte().getTexte(99), new Vector2(pos.X + 25, pos.Y + 45), Color.Black, 0.5f);
            DS.draw(D.getTexte().getTexte(100), new Vector2(pos.X + 25, pos.Y + 65), Color.Black, 0.5f);

            pos = new Vector2(100, 165);
            DS.draw(DS.IHUD[0], pos, Color.White, 2f);
            DS.draw(D.getTexte().getTexte(101), new Vector2(pos.X + 125, pos.Y + 5), Color.Black, 1f);
            DS.draw(D.getTexte().getTexte(102), new Vector2(pos.X + 25, pos.Y + 45), Color.Black, 0.5f);
            DS.draw(D.getTexte().getTexte(103), new Vector2(pos.X + 25, pos.Y + 65), Color.Black, 0.5f);

            pos = new Vector2(100, 305);
            DS.draw(DS.IHUD[0], pos, Color.White, 2f);
            DS.draw(D.getTexte().getTexte(104), new Vector2(pos.X + 125, pos.Y + 5), Color.Black, 1f);
            DS.draw(D.getTexte().getTexte(105), new Vector2(pos.X + 25, pos.Y + 45), Color.Black, 0.5f);
            DS.draw(D.getTexte().getTexte(106), new Vector2(pos.X + 25, pos.Y + 65), Color.Black, 0.5f);

            pos = new Vector2(100, 445);
            DS.draw(DS.IHUD[0], pos, Color.White, 2f);
            DS.draw(D.getTexte().getTexte(18), new Vector2(pos.X + 125, pos.Y + 5), Color.Black, 1f);
            DS.draw(D.getTexte().getTexte(19), new Vector2(pos.X + 25, pos.Y + 35), Color.Black, 0.5f);
            DS.draw(D.getTexte().getTexte(20), new Vector2(pos.X + 25, pos.Y + 55), Color.Black, 0.5f);
            DS.draw(D.getTexte().getTexte(21), new Vector2(pos.X + 25, pos.Y + 75), Color.Black, 0.5f);
            if(!G._XBOX)
                DS.draw(D.getTexte().getTexte(139), new Vector2(pos.X + 25, pos.Y + 95), Color.Black, 0.5f);
            else
                DS.draw(D.getTexte().getTexte(140), new Vector2(pos.X + 25, pos.Y + 95), Color.Black, 0.5f);

        }
        /// <summary>
        /// Five panels, each with a translated heading (texts 83 to 86 and 142) and a fixed credit
        /// string set below it.
        /// </summary>
        private void drawCredits()
        {
            Vector2 pos = new Vector2(220, 300);
            DS.setRectangle(DS.IHUD[0], 0, 0, 1, 2);
            DS.draw(DS.IHUD[0], pos, Color.White, 1.5f);
            DS.draw(D.getTexte().getTexte(83), new Vector2(pos.X + 50, pos.Y + 15), Color.Black, 0.75f);
            DS.draw("Alex Morel", new Vector2(pos.X + 90, pos.Y + 40), Color.Black, 0.75f);

            pos = new Vector2(420, 500);
            DS.draw(DS.IHUD[0], pos, Color.White, 1.5f);
            DS.draw(D.getTexte().getTexte(84), new Vector2(pos.X + 125, pos.Y + 15), Color.Black, 0.75f);
            DS.draw("Robin", new Vector2(pos.X + 150, pos.Y + 40), Color.Black, 0.7f);

            pos = new Vector2(20, 500);
            DS.draw(DS.IHUD[0], pos, Color.White, 1.5f);
            DS.draw(D.getTexte().getTexte(85), new Vector2(pos.X + 125, pos.Y + 15), Color.Black, 0.75f);
            DS.draw("Sam Porter (music.example)", new Vector2(pos.X + 10, pos.Y + 40), Color.Black, 0.75f);

            pos = new Vector2(220, 200);
            DS.draw(DS.IHUD[0], pos, Color.White, 1.5f);
            DS.draw(D.getTexte().getTexte(86), new Vector2(pos.X + 125, pos.Y + 15), Color.Black, 0.75f);
            DS.draw("social.example/StudioGame", new Vector2(pos.X + 30, pos.Y + 40), Color.Black, 0.75f);

            pos = new Vector2(220, 400);
            DS.draw(DS.IHUD[0], pos, Color.White, 1.5f);
            DS.draw(D.getTexte().getTexte(142), new Vector2(pos.X + 125, pos.Y + 15), Color.Black, 0.75f);
            DS.draw("Casey Lane", new Vector2(pos.X + 110, pos.Y + 40), Color.Black, 0.75f);
        }
        private void drawOptions()
        {
            Vector2 pos;
            for (int j = 0; j < 6; j++)
            {
                DS.setRectangle(DS.ILevel[j], 0, 0, 1, 2);
                // Six volume segments; segment j shows when the music volume divided by 2 is at
                // least j. For example, a volume of 6 gives 3, so segments 0 to 3 are drawn. Each
                // segment uses its own texture from ILevel.
                if (D.getSoundManager().getMusicVolume() / 2 >= j)
                {
                    pos = new Vector2(275, 350);
                    DS.draw(DS.ILevel[j], new Vector2(pos.X + 145 + j * 16, pos.Y + 12), Color.LightGray, 1f);
                }
            }
            if (G._XBOX)
            {
                DS.setRectangle(DS.IHUD[0], 0, 0, 1, 2);
                DS.draw(DS.IHUD[0], new Vector2(150, 450), Color.White, 2f);


                string txt = D.getTexte().getTexte(138);
                DS.draw(txt, new Vector2(175, 495), Color.Black, 0.75f);
            }
        }
        /// <summary>
        /// Map setup page. Game kind 0 shows the world type, size and player count. Kind 3 shows
        /// the numbered level. Both then show a 480 px minimap preview and, when D.isPlayable() is
        /// false, a warning panel.
        /// </summary>
        private void drawMenuMap()
        {
            string txt = D.getTexte().getTexte(29);
            if (G.gameKind == 3)
                txt = D.getTexte().getTexte(12);
            DS.draw(txt, new Vector2(60, 55), Color.Black, 0.75f);
            if (G.gameKind == 0)
            {
                txt = D.getTexte().getTexte(17);
                DS.draw(txt, new Vector2(115, 150), Color.Black, 0.75f);
                txt = D.getTexte().getTexte(22 + G.worldType);
                // World type 7 has its own text (13) instead of 22 + 7. World sizes 3 and 4 show
                // fixed labels instead of texts 12 and 13.
                if(G.worldType == 7)
                    txt = D.getTexte().getTexte(13);
                DS.draw(txt, new Vector2(60, 180), Color.Black, 0.75f);

                txt = D.getTexte().getTexte(15);
                DS.draw(txt, new Vector2(115, 265), Color.Black, 0.75f);
                txt = D.getTexte().getTexte(9 + G.world.X);
                if(G.world.X == 3)
                    txt = "48*48";
                if(G.world.X == 4)
                    txt = "64*64";
                DS.draw(txt, new Vector2(110, 295), Color.Black, 0.75f);
                int num = D.getPlayerNb();
                txt = D.getTexte().getTexte(16);
                DS.draw(txt, new Vector2(100, 380), Color.Black, 0.75f);
                DS.draw("" + num, new Vector2(135, 410), Color.Black, 0.75f);
            }
            if (G.gameKind == 3)
            {
                // Level number is ((worldType + 1) % 8) + 1, so world type 7 is level 1 and type 0
                // is level 2. Levels 1 to 3 (world types 7, 0 and 1) get the "(Tuto)" tag.
                int num = ((G.worldType + 1) % 8) + 1;
                txt = "" + num + " " + D.getTexte().getTexte(90 + G.worldType);
                if (num < 4)
                    txt += "  (Tuto)";
                DS.draw(txt, new Vector2(60, 180), Color.Black, 0.75f);
            }

            DS.setRectangle(DS.IBack[3], 0, 0, 3, 3);
            Vector2 pos = new Vector2(270, 98);
            DS.draw(DS.IBack[3], new Vector2(pos.X - 9, pos.Y - 9), Color.White, 2.5f);
            drawMiniMap(0, pos, 480);
            if(!D.isPlayable())
            {
                DS.setRectangle(DS.IHUD[1], 0, 0, 1, 2);
                DS.draw(DS.IHUD[1], new Vector2(530, 10));
                txt = D.getTexte().getTexte(135);
                DS.draw(txt, new Vector2(540, 10), Color.Black, 0.85f);
                txt = D.getTexte().getTexte(136);
                DS.draw(txt, new Vector2(540, 35), Color.Black, 0.85f);
            }
        }
        /// <summary>
        /// Player setup page. It has up to eight rows 50 px apart from y 125. Each row shows that
        /// camp's team, colour and control marker, plus names and portraits in two columns, where
        /// column j lists camp j * 8 + i. That covers up to sixteen camps, and the fourth heading
        /// appears only above eight.
        /// </summary>
        private void drawMenuPlayer()
        {
            string txt = D.getTexte().getTexte(111);
            DS.draw(txt, new Vector2(95, 95), Color.White, 0.75f);

            txt = D.getTexte().getTexte(112);
            DS.draw(txt, new Vector2(215, 95), Color.White, 0.75f);

            txt = D.getTexte().getTexte(113);
            DS.draw(txt, new Vector2(330, 95), Color.White, 0.75f);

            if (D.getPlayerNb() > 8)
            {
                txt = D.getTexte().getTexte(114);
                DS.draw(txt, new Vector2(540, 95), Color.White, 0.75f);
            }

            for (int i = 0; i < 8; i++)
            {
                Vector2 pos = new Vector2(50, i * 50 + 125);
                if (i < D.getPlayerNb())
                {
                    int team = D.getTown().getTeam(i) + 1;
                    DS.draw("     " + team, new Vector2(pos.X + 158, pos.Y + 9), Color.Black, 0.75f);
                    DS.setRectangle(DS.IPixel);
                    DS.draw(DS.IPixel, new Vector2(pos.X + 60, pos.Y), DS.getCampColor(i), 3f);

                    // Control markers are limited to the first four rows. On PC row 0 is left out
                    // as well, so only Xbox shows one for camp 0. The frame and its height depend
                    // on G.isPlaying.
                    if (i < 4 && (G._XBOX || i > 0))
                    {
                        if(G.isPlaying(i))
                        {
                            DS.setRectangle(DS.IStart, 0, 2, 2, 3);
                            DS.draw(DS.IStart, new Vector2(pos.X + 68, pos.Y + 25), Color.White, 1f);
                        }
                        else
                        {
                            DS.setRectangle(DS.IStart, 1, 2, 2, 3);
                            DS.draw(DS.IStart, new Vector2(pos.X + 68, pos.Y + 5), Color.White, 1f);
                        }
                    }
                }
                for (int j = 0; j < 2; j++)
                {
                    int num = j * 8 + i;
                    if (num < D.getPlayerNb())
                    {
                        Vector2 posi = new Vector2(pos.X + 250 + j * 215, pos.Y);
                        txt = D.getPlayerName(num);
                        DS.draw(txt, new Vector2(posi.X + 30, posi.Y + 10), Color.Black, 0.75f);

                        // Same portrait rule as the end screen: frame AI * 3, or the campaign
                        // frame when isPlaying is true for that camp.
                        int val = D.getTown().getAI(i + j * 8) * 3;
                        DS.setRectangle(DS.ICharac, val, 0, 9, 1);
                        if(G.isPlaying(num))
                            DS.setRectangle(DS.ICharac, G.campaign, 0, 9, 1);
                        DS.draw(DS.ICharac, new Vector2(posi.X + 170, posi.Y - 5), Color.White, 0.4f);
                    }
                }
            }

        }

        /// <summary>
        /// During the first 3 seconds only the splash image is drawn. After that it draws the
        /// welcome background, player 0's buttons, an Xbox-only panel, and an icon that shows
        /// during even whole seconds, giving a one-second blink.
        /// </summary>
        internal void DrawWelcome()
        {
            string txt;
            if (G.secondes < 3f)
                DS.draw(DS.IBack[0], default(Vector2));
            else
            {
                DS.setRectangle(DS.IBack[1]);
                DS.draw(DS.IBack[1], Vector2.Zero, Color.White, 1f);
                drawButtons(0);

                if (G._XBOX)
                {
                    DS.setRectangle(DS.IHUD[0], 0, 0, 1, 2);
                    DS.draw(DS.IHUD[0], new Vector2(150, 450), Color.White, 2f);
                    txt = D.getTexte().getTexte(141);
                    DS.draw(txt, new Vector2(175, 495), Color.Black, 0.75f);
                }

                if ((int)G.secondes % 2 == 0)
                {

                        if (G._XBOX)
                            DS.setIconRectangle(6, 4);
                        else
                            DS.setIconRectangle(6, 1);
                    DS.draw(DS.IIcon, new Vector2(400, 275));
                }
            }
        }

        private void drawMenuHelp()
        {
        }

        /// <summary>
        /// Draws the current page's buttons for a player. The count comes from the menu, with two
        /// overrides. On page 5 in game kind 3 it is 5. On page 6 it is players * 2 + 2 up to eight
        /// players, or 18 + (players - 8) above that; for example, 4 players give 10 and 12 players
        /// give 22.
        /// </summary>
        private void drawButtons(int player)
        {
            Menu m = G.getMenu();
            int nb = m.getButtonNb(player);
            int extraCamp = D.getPlayerNb() - 1;
            if (extraCamp >= 7)
                extraCamp = 7;
            if (m.getPage(player) == 5 && G.gameKind == 3)
                nb = 5;
            if (m.getPage(player) == 6)
            {
                if(D.getPlayerNb() < 9)
                    nb = D.getPlayerNb() * 2 + 2;
                else
                    nb = 18 + D.getPlayerNb() - 8;
            }
            for (int i = 0; i < nb; i++)
            {
                // Pages up to 9 draw every button. Later pages draw only indices below 4 +
                // extraCamp and above 10. extraCamp is the player count less one, capped at 7, so
                // with 3 players buttons 0 to 5 and 11 onward are drawn.
                if (m.getPage(player) <= 9 || i < 4 + extraCamp || i > 10)
                {
                    Vector2 pos = m.getButtonPos(player, i);
                    float scale = m.getButtonScale(player, i);
                    Texture2D button = DS.getHUDPicture(m.getButtonType(player, i));
                    // The button sheet has two rows. Row 0 is used when the button is hovered or
                    // inactive, or on page 0 when it matches the argument-less getBFly; row 1
                    // otherwise.
                    if(m.getBFly(player) == i || m.isInactif(player, i) || (m.getPage(player) == 0 && m.getBFly() == i))
                        DS.setRectangle(button, 0, 0, 1, 2);
                    else
                        DS.setRectangle(button, 0, 1, 1, 2);
                    DS.draw(button, pos, Color.White, scale);

                    string txt = m.getButtonText(player, i);

                    // The label is offset by 10 px times the button scale, so it stays inside
                    // buttons of any size.
                    DS.draw(txt, new Vector2(pos.X + 10 * scale, pos.Y + 10 * scale), Color.Black, scale);
                    // On Xbox a button whose label is exactly "Back" gets a prompt icon that
                    // blinks on even whole seconds.
                    if(txt == "Back" && G._XBOX)
                    {
                        if(((int)(G.secondes) % 2 == 0))
                        {
                            DS.setIconRectangle(7, 4);
                            DS.draw(DS.IIcon, new Vector2(pos.X + 90 * scale, pos.Y + 15 * scale));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DrawSlave this object created, the same one MapDraw draws through.
        /// </summary>
        internal DrawSlave getDrawSlave()
        {
            return DS;
        }
    }
}
