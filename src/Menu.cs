/*
 * Keeps menu buttons in fixed tables indexed by page and by button number, and tracks for each of
 * four players which page they are on and which button is under their cursor. reset allocates the
 * tables and init fills them; button numbers follow the order of the addButton calls, and other
 * code reads buttons back by that number. checkButton hit-tests each player's mouse against the
 * current page's buttons to update BFly. A small table records which campaign parts are unlocked.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie
{
    class Menu
    {
        /// <summary>
        /// Upper bound on page numbers; each page holds at most 100 buttons, the second dimension
        /// of the B tables.
        /// </summary>
        private int pageNb = 100;

        private Game1 G;
        private Data D;
        private DrawSlave DS;
        /// <summary>
        /// Current page per player; four players are supported everywhere in this class.
        /// </summary>
        private int[] page;
        /// <summary>
        /// Hovered button per player, or -1 when the cursor is over none.
        /// </summary>
        private int[] BFly;
        private int[] BNb;

        private int[,] BType;
        private bool[,] BInactif;
        private Vector2[,] BPos;
        private Vector2[,] BSize;
        private float[,] BScale;
        private string[,] BText;

        private Point campaign;
        private bool[,] unlockedCampaign;

        /// <summary>
        /// The constructor resets the tables but does not call init, so pages have no buttons until
        /// init is called.
        /// </summary>
        public Menu(Game1 G, Data D, DataDraw DDraw)
        {
            this.G = G; this.D = D;
            DS = DDraw.getDrawSlave();

            reset();
            setPage(0);

            unlockedCampaign = new bool[9,9];
            // Only the first part of the first campaign starts unlocked.
            unlockedCampaign[0, 0] = true;
        }
        
        internal void reset()
        {
            page = new int[4];
            BFly = new int[4];
            // Every player starts with no hovered button.
            for (int i = 0; i < 4; i++) BFly[i] = -1;
            BNb = new int[pageNb];

            BType = new int[pageNb, 100];
            BInactif = new bool[pageNb, 100];
            BPos = new Vector2[pageNb, 100];
            BSize = new Vector2[pageNb, 100];
            BScale = new float[pageNb, 100];
            BText = new string[pageNb, 100];
        }

        public void init()
        {
            Texte T = D.getTexte();
            addButton(1, new Vector2(530, 10), 1, 1.00f, T.getTexte(0)); // AIDE
            addButton(1, new Vector2(10, 10), 1, 1.00f, T.getTexte(1)); // RETOUR
            addButton(1, new Vector2(155, 10), 1, 1.00f, T.getTexte(2)); // MAP
            addButton(1, new Vector2(80, 85), 1, 1.00f, ""); // ARMY
            addButton(1, new Vector2(675, 10), 1, 1.00f, T.getTexte(5)); // START

            // 2 : Army
            addButton(2, new Vector2(675, 10), 1, 1.00f, T.getTexte(8)); // RETOUR

            // 3 : PAUSE
            addButton(3, new Vector2(675, 10), 1, 1.00f, T.getTexte(8)); // RETOUR
            int offset = 350;
            addButton(3, new Vector2(275, offset +0), 0, 1.00f, T.getTexte(6)); // EXIT

            // 4 : DIALOGUE
            addButton(4, new Vector2(675, 10), 1, 1.00f, T.getTexte(8)); // RETOUR

            // 5 : INFO
            addButton(5, new Vector2(260, 10), 0, 1.00f, T.getTexte(72)); // CAMPAIGN INFO
            addButton(5, new Vector2(530, 10), 1, 1.00f, T.getTexte(0)); // AIDE
            addButton(5, new Vector2(675, 10), 1, 1.00f, T.getTexte(8)); // RETOUR
            addButton(5, new Vector2(50, 25), 1, 1.50f, ""); // CASE
            addButton(5, new Vector2(50, 140), 1, 1.50f, ""); // QG
            addButton(5, new Vector2(50, 255), 1, 1.50f, ""); // CAMP
            addButton(5, new Vector2(50, 370), 1, 1.55f, ""); // UNIT

            // 6 : Campaign
            addButton(6, new Vector2(530, 10), 1, 1.00f, T.getTexte(0)); // AIDE
            addButton(6, new Vector2(675, 10), 1, 1.00f, T.getTexte(8)); // RETOUR
            // Each of the 8 rows adds a name and then a star, so names take the even numbers 2 to
            // 16 and stars the odd numbers 3 to 17; the later name column takes 18 to 25.
            for (int i = 0; i < 8; i++)
            {
                addButton(6, new Vector2(320, 125 + i * 50), 0, 0.75f, ""); // UNLOCKED NAME
                addButton(6, new Vector2(200, 125 + i * 50), 1, 0.75f, ""); // STAR
            }
            for (int i = 0; i < 8; i++)
            {
                addButton(6, new Vector2(530, 125 + i * 50), 0, 0.75f, ""); // NAME
            }

            Vector2 starPos = new Vector2(702, 2);
            Vector2 bPos = new Vector2(735, 2);
            Vector2 barPos = new Vector2(850, 2);
            Vector2 lvlPos = new Vector2(768, 2);
            float dlta = 0.45f;

            // 10 : Preview
            for (int j = 10; j <= 15; j++)
            {
                addButton(j, starPos, 15, dlta, ""); // STAR
                addButton(j, bPos, 15, dlta, ""); // L
                addButton(j, barPos, 15, dlta, ""); // H
                addButton(j, lvlPos, 15, dlta, ""); // LEVEL
                for (int i = 0; i < 7; i++)
                {
                    addButton(j, new Vector2(5, 285 + i * 45), 14, 0.65f,""); // SOME
                }
            }
            addButton(10, new Vector2(705, 125), 14, 0.7f, T.getTexte(0)); // HELP
            addButton(10, new Vector2(705, 170), 14, 0.7f, T.getTexte(5)); // START

            // 11 : Economy
            addButton(11, new Vector2(705, 125), 14, 0.7f, ""); // sword
            addButton(11, new Vector2(705, 170), 14, 0.7f, ""); // man
            addButton(11, new Vector2(705, 215), 14, 0.7f, ""); // Well
            addButton(11, new Vector2(705, 260), 14, 0.7f, ""); // Tax
            addButton(11, new Vector2(705, 325), 14, 0.7f, ""); // sword
            addButton(11, new Vector2(705, 370), 14, 0.7f, ""); // man
            addButton(11, new Vector2(705, 415), 14, 0.7f, ""); // Well
            addButton(11, new Vector2(705, 460), 14, 0.7f, ""); // Tax
            
            // 12 : Diplomacy
            addButton(12, new Vector2(705, 225), 14, 0.7f, ""); // sword
            addButton(12, new Vector2(705, 270), 14, 0.7f, ""); // man
            addButton(12, new Vector2(705, 315), 14, 0.7f, ""); // Well
            addButton(12, new Vector2(705, 400), 14, 0.7f, ""); // Tax
            addButton(12, new Vector2(705, 445), 14, 0.7f, ""); // AK
            addButton(12, new Vector2(705, 490), 14, 0.7f, ""); // Res

            // 13
            addButton(13, new Vector2(705, 145), 14, 0.7f, ""); // sword
            addButton(13, new Vector2(705, 190), 14, 0.7f, ""); // Well
            addButton(13, new Vector2(705, 235), 14, 0.7f, ""); // Tax
        }

        public int getPage(int player) { return page[player]; }
        public int getButtonNb(int player) { return BNb[page[player]]; }
        public string getTexte(int player, int _but) { return BText[page[player], _but]; }

        #region Button
        internal Vector2 getButtonPos(int player, int _numB) { return BPos[page[player], _numB]; }
        internal Vector2 getButtonSize(int player, int _numB) { return BSize[page[player], _numB]; }
        internal int getButtonType(int player, int _numB) { return BType[page[player], _numB]; }
        internal float getButtonScale(int player, int _numB) { return BScale[page[player], _numB]; }
        internal string getButtonText(int player, int _numB) { return BText[page[player], _numB]; }
        internal int getBFly(int player) { return BFly[player]; }
        /// <summary>
        /// Returns the hovered button of the first player, checking 0 to 3 in order, who has one,
        /// or -1 if no player hovers anything.
        /// </summary>
        internal int getBFly()
        {
            for (int i = 0; i < 4; i++)
                if (BFly[i] > -1) return BFly[i];
            return -1;
        }
        internal bool isInactif(int player, int _numB) { return BInactif[page[player], _numB]; }
        
        private Vector2 getSize(int _type, float _scale)
        {
            Texture2D image = DS.getHUDPicture(_type);
            // Width is the texture width times scale, while height is half the scaled texture
            // height; a 200 by 100 texture at scale 0.7 gives 140 by 35.
            return new Vector2(image.Width * _scale, (image.Height * _scale) / 2);
        }
        #endregion



        public void setPage(int player, int _page)
        {
            // When this player leaves page 10, every player's page is first set to 15, then this
            // player's page is set to _page.
            if(page[player] == 10) setPage(15);
            page[player] = _page;
        }
        public void setPage(int _page) { for (int i = 0; i < 4; i++) { page[i] = _page; } }

        private void addButton(int _page, Vector2 _pos, int _type, float _scale, string _text, bool _actif)
        {
            // Stores _actif as the inactive flag of the next slot; inactive buttons are skipped by
            // checkButton.
            BInactif[_page, BNb[_page]] = _actif;
            addButton(_page, _pos, _type, _scale, _text);
        }

        private void addButton(int _page, Vector2 _pos, int _type, float _scale, string _text)
        {
            // Button numbers are handed out in call order per page; adding past 100 buttons on one
            // page would exceed the table size.
            int ind = BNb[_page];
            BPos[_page, ind] = _pos;
            BType[_page, ind] = _type;

            /* SIZE */
            BSize[_page, ind] = getSize(_type, _scale);

            BScale[_page, ind] = _scale;
            BText[_page, ind] =  _text ;
            BNb[_page]++;
        }

        internal void checkButton(int player)
        {
            Point mouse = G.getGameControl().getMousePos(player);
            // The mouse is multiplied by G._Scale here, while button rectangles below are
            // multiplied by G.getScale(), so both are compared in screen pixels.
            Vector2 mouse2 = new Vector2(mouse.X * G._Scale, mouse.Y * G._Scale);

            // Outside the menu with a player count other than one, mouse coordinates are halved
            // before testing.
            if (!G.inMenu && G.getGameControl().getPlayerNb() != 1) mouse2 = new Vector2(mouse2.X / 2, mouse2.Y / 2);

            BFly[player] = -1;
            // On pages 11 and 12 a cursor-menu selection from Data takes priority over the mouse.
            if ((page[player] == 11 || page[player] == 12) 
                && D.getCursorMenu(player) != -1)
            {
                BFly[player] = D.getCursorMenu(player);
            }
            else
            {
                // Every active button is tested and the loop does not stop at a hit, so where
                // buttons overlap the highest-numbered one wins.
                for (int i = 0; i < BNb[page[player]]; i++)
                {
                    if (!BInactif[page[player], i])
                    {
                        Vector2 actPos = getButtonPos(player, i);
                        actPos = new Vector2(actPos.X * G.getScale(), actPos.Y * G.getScale());
                        Vector2 actSize = getButtonSize(player, i);
                        actSize = new Vector2(actSize.X * G.getScale(), actSize.Y * G.getScale());
                        // Edges count as inside, since both comparisons are inclusive.
                        if (mouse2.X >= actPos.X && mouse2.Y >= actPos.Y
                            && mouse2.X <= (actPos.X + actSize.X) && mouse2.Y <= (actPos.Y + actSize.Y))
                        {
                            BFly[player] = i;
                        }
                    }
                }
                if ((page[player] == 11 || page[player] == 12) 
                    && D.getCursorMenu(player) != -1)
                {
                    BFly[player] = D.getCursorMenu(player);
                }
            }
        }

        internal void setCampaign(Point _campaign) { campaign = _campaign; }
        internal bool isUnlocked(int _campaign, int _part)
        {
            // No range check: part or campaign numbers outside 0 to 8 fall outside the 9 by 9
            // table.
            return unlockedCampaign[_campaign, _part];
        }
        internal Point getCampaign() { return campaign; }
    }
}
