/*
 * Loads and holds every texture and the font the game draws with, and wraps SpriteBatch so other
 * classes draw in unscaled coordinates. Callers first choose a source rectangle with setRectangle
 * or setIconRectangle, then call draw, which uses that stored rectangle. begin must run before any
 * draw because it stores the batch that doDraw uses. doDraw multiplies both position and scale by
 * G.getScale(). It also maps camp numbers and relations to colours and HUD type codes to textures.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    class DrawSlave
    {
        private Game1 G;
        private Data D;
        private WindowManager WM;
        /// <summary>
        /// Assigned only in begin; draw calls made before begin have no batch to use.
        /// </summary>
        private SpriteBatch batch;
        private SpriteFont font;
        /// <summary>
        /// Source rectangle shared by all texture draws; it stays in effect until the next
        /// setRectangle or setIconRectangle call.
        /// </summary>
        private Rectangle rect;

        public Texture2D[] IBack, IHUD;
        public Texture2D[,] IGround;
        public Texture2D[] IBorder;
        public Texture2D IBuilding, IIcon;
        public Texture2D IDialogue, IInter;
        public Texture2D ICharac, IShadow, IStart;
        public Texture2D IPixel;
        public Texture2D[] ILevel;
        public Texture2D[] ICursor;
        public Texture2D[] IHead;
        public Texture2D IRelation;
        public Texture2D IKingdom;
        public Texture2D IMiniMap;
        public Texture2D IMiniArea;
        /// <summary>
        /// Size of one cell of IIcon, which Load treats as an 8 by 8 grid of icons.
        /// </summary>
        public Point iconRect;

        /// <summary>
        /// First dimension of IGround; the second dimension (3) is the detail level picked by
        /// MapDraw.getSize.
        /// </summary>
        public int groundNb = 3;

        public DrawSlave(Game1 G, Data D)
        {
            this.G = G; this.D = D;
            WM = D.getWindowManager();
            
            IBack = new Texture2D[4]; IHUD = new Texture2D[8];
            // IBorder gets one texture per neighbour direction, so its index matches the direction
            // passed to map.getVoisin.
            IGround = new Texture2D[groundNb, 3]; IBorder = new Texture2D[D.dirNb];
            ILevel = new Texture2D[6]; ICursor = new Texture2D[8]; IHead = new Texture2D[8];
        }

        public void Load(ContentManager content)
        {
            IBack[0] = content.Load<Texture2D>("HUD/back/donkey2");
            // The trial flag picks which background fills slot 1; both variants share that slot.
            if (!G.trial) IBack[1] = content.Load<Texture2D>("HUD/back/back");
            else IBack[1] = content.Load<Texture2D>("HUD/back/backDemo");
            IBack[2] = content.Load<Texture2D>("HUD/back/back2");
            IBack[3] = content.Load<Texture2D>("HUD/back/wood");

            IHUD[0] = content.Load<Texture2D>("HUD/4x1");
            IHUD[1] = content.Load<Texture2D>("HUD/2x1");
            IHUD[2] = content.Load<Texture2D>("HUD/1x1");
            IHUD[3] = content.Load<Texture2D>("HUD/1x2");
            IHUD[4] = content.Load<Texture2D>("HUD/1x4");
            IHUD[5] = content.Load<Texture2D>("HUD/4c1");
            IHUD[6] = content.Load<Texture2D>("HUD/2c1");
            IHUD[7] = content.Load<Texture2D>("HUD/1c1");
            ICharac = content.Load<Texture2D>("HUD/charac");
            IShadow = content.Load<Texture2D>("HUD/shadow");
            IRelation = content.Load<Texture2D>("HUD/relation");
            IKingdom = content.Load<Texture2D>("HUD/kingdom");
            IStart = content.Load<Texture2D>("HUD/start");

            font = content.Load<SpriteFont>("font");
            // Slots 0 to 3 take "HUD/cursor0".."cursor3" and slots 4 to 7 take
            // "HUD/cursor00".."cursor03", so ICursor needs exactly 8 entries.
            for(int i = 0; i < 4; i++)
            {
                ICursor[i] = content.Load<Texture2D>("HUD/cursor" + i);
                ICursor[i + 4] = content.Load<Texture2D>("HUD/cursor0" + i);
            }
            // Names join both indices, so ground type 1 at detail level 2 loads "ground/ground12".
            for (int i = 0; i < groundNb; i++)
                for(int j = 0; j < 3; j++)
                    IGround[i, j] = content.Load<Texture2D>("ground/ground" + i + j);
            for (int i = 0; i < D.dirNb; i++)
                IBorder[i] = content.Load<Texture2D>("ground/border" + i);
            for (int i = 0; i < 8; i++)
                IHead[i] = content.Load<Texture2D>("head/" + i);

            IIcon = content.Load<Texture2D>("HUD/Icon");
            // For a 512 by 512 icon sheet each cell is 64 by 64.
            iconRect = new Point(IIcon.Width / 8, IIcon.Height / 8);
            IBuilding = content.Load<Texture2D>("ground/building");
            IInter = content.Load<Texture2D>("HUD/inter");
            IPixel = content.Load<Texture2D>("HUD/pixel");
            IDialogue = content.Load<Texture2D>("HUD/dialogue");
            IMiniArea = content.Load<Texture2D>("HUD/miniArea");
            for (int i = 0; i < 6; i++)
                ILevel[i] = content.Load<Texture2D>("HUD/level" + i);
        }


        /* Rectangle */
        public void setRectangle(Texture2D image)
        {
            rect = new Rectangle(0, 0, image.Width, image.Height);
        }
        /// <summary>
        /// Splits the image into a maxX by maxY grid and selects cell (x, y); with a 300 by 400
        /// image and a 3 by 4 grid, cell (1, 2) starts at (100, 200) and is 100 by 100.
        /// </summary>
        public void setRectangle(Texture2D image, int x, int y, int maxX, int maxY)
        {
            int width = image.Width / maxX, height = image.Height / maxY;
            rect = new Rectangle(x * width, y * height, width, height);
        }

        /* Draw : image */
        internal void draw(Texture2D image, Vector2 pos)
        {
            doDraw(image, pos, rect, Color.White, 0, Vector2.Zero, 1);
        }
        internal void draw(Texture2D image, Vector2 pos, Color c, float scale)
        {
            doDraw(image, pos, rect, c, 0, Vector2.Zero, scale);
        }

        /* Draw : String */
        public void draw(string s, Vector2 pos)
        {
            doDraw(s, pos, Color.Black, 1);
        }
        public void draw(string s, Vector2 pos, Color c, float scale)
        {
            doDraw(s, pos, c, scale);
        }

        /* Draw */
        private void doDraw(Texture2D image, Vector2 pos, Rectangle rect,
            Color c, float rot, Vector2 origin, float scale)
        {
            // Callers pass positions in unscaled screen units; both position and scale are
            // multiplied here, so a layout keeps its proportions at any window scale.
            pos = new Vector2(pos.X * G.getScale(), pos.Y * G.getScale());
            batch.Draw(image, pos, rect, c, rot, origin, scale * G.getScale(), SpriteEffects.None, 0);
        }
        private void doDraw(string s, Vector2 pos, Color c, float scale)
        {
            pos = new Vector2(pos.X * G.getScale(), pos.Y * G.getScale());
            batch.DrawString(font, s, pos, c, 0, Vector2.Zero, scale * G.getScale(), SpriteEffects.None, 0);
        }


        /* Misc */
        public void setIconRectangle(int x, int y)
        {
            // Picks one cell of the 8 by 8 icon sheet; (3, 2) with 64 pixel cells starts at (192,
            // 128).
            rect = new Rectangle(x * iconRect.X, y * iconRect.Y, iconRect.X, iconRect.Y);
        }
        public Color getCampColor(int camp)
        {
            // Camps wrap every eight, so camp 9 is Cyan like camp 1; negative remainders match no
            // case and end up Black.
            camp %= 8;
            if (camp == 0) return Color.Yellow;
            if (camp == 1) return Color.Cyan;
            if (camp == 2) return Color.Magenta;
            if (camp == 3) return Color.Green;
            if (camp == 4) return Color.Blue;
            if (camp == 5) return Color.Red;
            if (camp == 6) return Color.White;
            return Color.Black;
        }

        /// <summary>
        /// Type 0 to 4 map straight to IHUD, 7 to 12 to ILevel[0] to ILevel[5], 13 to 15 to IHUD[5]
        /// to IHUD[7]; for example type 14 gives IHUD[6]. Types of 16 and above fall back to the
        /// one pixel texture.
        /// </summary>
        internal Texture2D getHUDPicture(int _type)
        {
            if (_type < 5) return IHUD[_type];
            if (_type < 13) return ILevel[_type - 7];
            if (_type < 16) return IHUD[_type - 13 + 5];
            return IPixel;
        }

        internal void begin(SpriteBatch _batch)
        {
            batch = _batch;
            // Immediate sort mode sends each draw in call order, so later calls cover earlier
            // ones; MapDraw relies on this to layer ground, border and decoration.
            batch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
        }

        internal void end(SpriteBatch batch)
        {
            // Ends the batch passed in, not the one stored by begin.
            batch.End();
        }

        internal Color getPacteColor(int camp1, int camp2)
        {
            // -1 means no camp; such borders get a neutral colour without a relation lookup.
            if (camp1 == -1 || camp2 == -1) return Color.DarkGoldenrod;

            int pacte = D.getTown().getRelation(camp1, camp2);
            // A relation value of zero or below counts as hostile and shows Crimson; any positive
            // value shows Blue.
            if (pacte <= 0) return Color.Crimson;
            return Color.Blue;
        }
    }
}
