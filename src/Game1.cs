namespace Diplomatie
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;
  
  using Microsoft.Xna.Framework.Input; //pour accéder aux périphériques d'entrée
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Media;
  using System;

  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Storage;
    /*
     * Little Kingdom la classe principale
     * ici en plus des classes de base d'affichage et d'évènement
     * je manipule les classes relatives aux données et aux joueurs
     */
    
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        private Data D;
        private DataDraw DDraw;
        private DrawSlave DS;
        private GameControl GControl;
        private SaveManager SM;
        private Menu M;
        //
        private GraphicsDeviceManager GManager;
        private SpriteBatch batch;
        //
        public string gameName="Little Kingdom";
        public int slow = 0;
        public float secondes = 0;
        public int langage = 0;
        public bool pause = false;
        public bool inMenu = true;
        //
        public float masterScale = 1;
        public float _Scale=1;
        public Rectangle _ScreenSize;
        public Viewport _ViewPort, _ViewPortXBOX;
        public Viewport[] _ViewPortSplit;
        public Point mapSize, world = new Point(0, 0);
        public Vector2 miniMapPos = new Vector2(5, 5);
        private Vector2 caseSize;
        //
        public int gameKind = 3; 
        public int worldType = 7;
        public int campaign = 0;

        private float _PCScale,_XBOXScale=.9f;
        //
        public bool trial = false;
        public bool _XBOX=true;
        public Game1()
        {
            //initialisation des variables XNA
            Content.RootDirectory = "Content";
            Window.Title = gameName;
            GManager = new GraphicsDeviceManager(this);
        }
        // définit l'affichage sur la 360 où l'image doit être réduite
        public void setXBOXViewPortScale(float val)
        {
            // Stores the absolute value, then reuses the int overload with a step of 0 so
            // clamping, the centred rectangle, the scale and the split viewports are all rebuilt
            // in one place.
            _XBOXScale = val;
            setXBOXViewPortScale(0);
        }
        public void setXBOXViewPortScale(int val)
        {

            // Each call moves the scale by 0.025 per unit of val; 0 only recomputes the derived
            // rectangles.
            _XBOXScale += val * 0.025f;
            if (_XBOXScale > 1) _XBOXScale = 1;
            if (_XBOXScale < 0.8f) _XBOXScale = 0.8f;
            float coef = 1- _XBOXScale;
            // The 0.025 step is clamped so the safe area stays between 80% and 100% of the
            // viewport; the inset is centred, e.g. 800x600 at 0.9 gives a 40,30 offset and a
            // 720x540 area.
            _ScreenSize = new Rectangle((int)(_ViewPort.Width*coef/2f),
            (int)(_ViewPort.Height*coef/2f),
            (int)(_ViewPort.Width-_ViewPort.Width*coef),(int)(_ViewPort.Height-_ViewPort.Height*coef)) ;
             _ViewPortXBOX = new Viewport(_ScreenSize);
            // The drawing scale combines the resolution scale with the safe-area reduction, so
            // _PCScale must be set before this runs.
            _Scale = _PCScale * _XBOXScale;
            // The split viewports are derived from _ViewPortXBOX, so they must be rebuilt after it
            // changes.
            setSplitViewPort();
        }
        private void setScreenSize()
        {
            _ScreenSize = new Rectangle(0, 0, 800, 600); //défaut 
            // Keeps the widest 4:3 mode that fits the current desktop mode; if none qualifies the
            // 800x600 default stays.
            foreach (DisplayMode item in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                if (item.AspectRatio > 1.3f && item.AspectRatio < 1.35f   // 4:3
                    && item.Width > _ScreenSize.Width 
                    && item.Width <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width
                    && item.Height <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height
                   )
                {
                    _ScreenSize.Width=item.Width;
                    _ScreenSize.Height = item.Height;
                }
            }
            GManager.PreferredBackBufferWidth = _ScreenSize.Width;
            GManager.PreferredBackBufferHeight = _ScreenSize.Height;
            if (!_XBOX)
                GManager.IsFullScreen = true;
            // The back buffer size must be applied before the viewport is assigned and before
            // scales are derived from _ScreenSize.
            GManager.ApplyChanges();
            GManager.GraphicsDevice.Viewport = new Viewport(_ScreenSize);
            // All art is laid out for a 600-pixel height, so e.g. a 1024x768 mode gives a scale of
            // 1.28.
            _PCScale = _ScreenSize.Height / 600.0f;
            _Scale = _PCScale;
            _ViewPort = new Viewport(_ScreenSize);
            // _ViewPort has to be set first because the safe-area inset is computed from its size.
            if (_XBOX)
                setXBOXViewPortScale(0);
            else
                setSplitViewPort();
        }
        private void setSplitViewPort()
        {
            Viewport a = _ViewPort;
            if (_XBOX)
                a = _ViewPortXBOX;
            _ViewPortSplit = new Viewport[4];
            for (int i = 0; i < 4; i++)
            {
                _ViewPortSplit[i].Width = (int)(a.Width / 2.0f);
                _ViewPortSplit[i].Height = (int)(a.Height / 2.0f);
            }
            // Each quarter is half the safe area's width and height, from its corner, so with a
            // 40,30 inset the first quarter starts at 40,30.
            _ViewPortSplit[0].X = a.X;
            _ViewPortSplit[0].Y = a.Y;
            _ViewPortSplit[1].X = a.X+ (int)(a.Width / 2.0f);
            _ViewPortSplit[1].Y = a.Y;
            _ViewPortSplit[2].X = a.X; 
            _ViewPortSplit[2].Y = a.Y+ (int)(a.Height / 2.0f);
            _ViewPortSplit[3].X = a.X+ (int)(a.Width / 2.0f);
            _ViewPortSplit[3].Y = a.Y+ (int)(a.Height / 2.0f);

        }
        /// <summary>
        /// Order matters: Menu needs DataDraw, and the screen size must exist before the case size
        /// and any later scale use.
        /// </summary>
        internal void FirstInit() // méthode appelé par le main.cs
        {
            D = new Data(this); //structure de données
            DDraw = new DataDraw(this, D); //structure d'affichage
            GControl = new GameControl(this,D); //gestion du controle (clavier, souris, joystick)
            M = new Menu(this, D,DDraw); //gestion du menu
            SM = new SaveManager(this,D); //gestion des Sauvegardes 
            DS = DDraw.getDrawSlave();    // appel de transfert GFX
            setScreenSize();
            mapSize = new Point(64, 64);
            setCaseSize();
            // le reste d'initialisation se fera en fonction de ce qui sera choisi dans le menu

        }
        protected override void Initialize()
        {

            base.Initialize();
        }
        protected override void LoadContent()
        {
            // FirstInit must have run before this, since these objects are created there and not
            // in Initialize.
            DDraw.Load(Content); //chargement de tous les GFX
            D.load(Content);  // chargement de tous les SFX
            M.init();
        }
        protected override void UnloadContent(){}

        protected override void Update(GameTime gameTime)
        {
            
            GControl.checkControl(); // récupère les actions de chaque joueur 
            // slow is a frame counter; it is reduced modulo 60 on each multiple of 60, which keeps
            // the later %10 and %60 tests aligned and stops it overflowing.
            slow++; //évite de faire tout à la vitesse du jeu et de tout ralentir
            // si on est une xbox , on check le mode démo et la pause sur l'ecran de démarrage
            if (_XBOX)
            { 
                trial = Guide.IsTrialMode; 
                if(Guide.IsVisible){
                    // The system guide pauses play only outside menus, since setPause also changes
                    // the menu page.
                    if(!inMenu)
                    setPause(true); 
                }
            }
            if (D.noDialogue()) // si il n y a pas de fenêtre de dialogue 
                                // on gère les actions du jeux et la diplomatie
            {

                // At about 60 updates per second, every 10 frames is about a sixth of a second;
                // game actions and AI stop while paused or while a dialog window is open.
                if ( slow % 10 == 0 && !pause) // toutes les 10 itérations =0.16seconde
                {
                    //on récupère toutes les actions
                   D.update();
                    //on demande à l'IA d'analyser les évènements
                    D.getIA().launchPlayerIA();

                }
            if (slow % 60 == 0) // toutes les secondes
            {
                // After this, slow is 0, so the %10 and %60 checks further down still fire in this
                // same frame.
                slow %= 60;
                if (!inMenu && !pause) // si on est pas en menu on calcul les événements diplomatiques
                {
                    //on fait réfléchir l'IA pour les actions automatiques des joueurs contrôlés par l'IA
                    D.getIA().launchDiplomatie();
                    //on exécute les actions logiques de chaque joueur (attaque,défend,déplace,etc...)
                    D.updateLow();
                }
            }
                // on récupère toutes les actions des windows
                D.getWindowManager().update();
            }
            // The minimap and the sound check run even with a dialog open or the game paused.
            if (slow % 10 == 0) // toutes les 10 itérations =0.16seconde
                // on reconstruit le cache de la minimap si un archer "voit" des élements
                D.rebuildMiniMap(); 

            if (slow % 60 == 0) // toutes les secondes
            {
                D.getSoundManager().updateSlow(); // on coupe les sons non en boucle qui ont duré trop longtemps
                secondes++;
            }

            base.Update(gameTime);
        }
        public void setPause(bool inPause)
        {
            pause = inPause;
            // Page 10 is shown on pause and page 15 on resume; the menu reacts to these page
            // numbers.
            if (inPause) // si on demande un pause, on prévient via le menu
                M.setPage(10);
            else
                M.setPage(15);
        }
        public bool getPause()
        {
            return pause;
        }
        protected override void Draw(GameTime gameTime) // méthode graphique
        {

            // The SpriteBatch is created on the first frame and used again for every frame.
            if (batch == null) batch = new SpriteBatch(GraphicsDevice); // on construit le sprite batch
            DS.begin(batch); // on prépare l'affichage
            //cas PC
            if (!_XBOX) //on affiche une image de back taillé pour maximiser l'image
            {
                batch.GraphicsDevice.Viewport = _ViewPort;
                // On PC the scale is recomputed from the viewport each frame, which overrides any
                // value set by the safe-area code.
                _Scale = batch.GraphicsDevice.Viewport.Height / 600.0f;
                DS.setRectangle(DS.IBack[1]);
                if (M.getPage(0) < 5) // en jeux (gotpartialscreen) on utilise un back différent
                    DS.draw(DS.IBack[1], Vector2.Zero, Color.White, 1f);
                else
                    DS.draw(DS.IBack[2], Vector2.Zero, Color.White, 1f);
            }
            else 
            {
            //cas XBOX on affiche une image qui peut être devenu un cadre si le mode partial screen est actif
                batch.GraphicsDevice.Viewport = _ViewPort;
                DS.setRectangle(DS.IBack[1]);
                DS.draw(DS.IBack[0], Vector2.Zero, Color.White, 1f);
                // The background fills the full screen, then everything else is clipped to the
                // safe area.
                batch.GraphicsDevice.Viewport = _ViewPortXBOX;
            }
            //ensuite on affiche le jeux ou le menu
            if (M.getPage(0) == 0) // en page 0 affiche le Welcome screen
            {
                DDraw.DrawWelcome();
                drawCursor(-1);
            }
            else
                if (inMenu) // sinon on lance le menu
                {
                    DDraw.DrawMenu(0);
                    drawCursor(-1);
                }
            else// si on est dans le jeux on l'affiche
            {
                for (int i = 0; i < 4; i++)
                {
                     // With one player, only the active player is drawn over the full viewport;
                     // with more, each of the four quarters gets its viewport and unused quarters
                     // show a background.
                     if (getGameControl().getPlayerNb() == 1 && getGameControl().isPlaying(i))
                                    DDraw.DrawGame(i);
                    else
                    if (getGameControl().getPlayerNb() != 1)
                    { 
                        base.GraphicsDevice.Viewport = _ViewPortSplit[i];
                        if (getGameControl().isPlaying(i))//si le joueur participe au jeux
                            DDraw.DrawGame(i);
                        else
                        { //sinon on affiche un back
                            DS.setRectangle(DS.IBack[0]);
                            DS.draw(DS.IBack[0], Vector2.Zero, Color.White, 1f);
                        } //puis les curseurs de chacun
                    }  
                    drawCursor(i);
                }
            }

            DS.end(batch); //fin d'envoi vers le GFX
            base.Draw(gameTime);
        }
        private void drawCursor(int val)
        { // pour chaque joueur on affiche le curseur approprié si on est dans le bon mode d'affichage
            for (int i = 0; i < 4; i++)
            { // on checke si le joueur joue et si on dessine le menu ou le jeu ( dans ce cas on affiche tout)
                // val -1 draws every playing player's cursor; a player whose menu page is 0 always
                // gets a cursor.
                if ((getGameControl().isPlaying(i) && (val == i || val == -1)) || M.getPage(i) == 0)
                {
                    Point P = getGameControl().getMousePos(i);
                    int type = D.getCursorType(i, P); //on récupère le curseur en fonction du terrain pour le joueur
                    DS.setRectangle(DS.ICursor[type]); //rectangle des curseurs
                    DS.draw(DS.ICursor[type], new Vector2(P.X, P.Y)); //on dessine le curseur à la bonne position
                }
            }
        }
        //par défaut AccesseurMutateur
        internal Menu getMenu()
        {
            return M;
        }
        internal SaveManager getSaveManager(){
            return SM;
        }
        internal void setLangage(int val)
        {
            D.getTexte().loadTexte(); // relit le fichier de langue
            M.reset();    // reconstruit les menus
            M.init();
        }
        internal void selectMasterScale() // appelée à la création du menu, modifie la masterScale
        {
            // Two doublings and one halving from the current value; from 1 this gives 2 for a
            // single player and 4 is capped, leaving the multiplayer case at 2 as well.
            if (getGameControl().getPlayerNb() == 1)
            {
                updateMasterScale(1);
                updateMasterScale(1);
                updateMasterScale(-1);
            }
            else
            {
                updateMasterScale(1);
                updateMasterScale(1);
            }
            for (int i = 0; i < 4; i++) 
                D.getWindowManager().movePos(i, new Point(1, 0)); // décalage pour glisser du haut vers la gauche
        }

        internal void updateMasterScale(int val)
        {
            Point[] P = new Point[4];
            bool[] bigger = new bool[4];
            for (int i = 0; i < 4; i++) //pour chaque joueurs on récupère la position initiale
            {
                P[i] = D.getWindowManager().getPos(i);
                bigger[i] = false;
                // Before halving, each window position is moved to its screen centre and halved,
                // so the same map point stays centred.
                if (val < 0 && masterScale > 0.5f)
                {
                    Point a= D.getWindowManager().getScreenSize();
                    P[i] =new Point(P[i].X + a.X / 2,
                                              P[i].Y + a.Y/ 2);
                    //on change la position pour compenser et avoir la même position pour tous
                    P[i] = new Point((int)(P[i].X / 2.0f), (int)(P[i].Y / 2.0f));
                    D.getWindowManager().setPos(i, P[i]);
                }
                //on note les joueurs dont il faudra dupliquer la position
                if (val > 0 && masterScale < 2)
                    bigger[i] = true;
            }
            // masterScale only takes powers of two between 0.5 and 2; a request past either bound
            // leaves it, and the saved positions, unchanged.
            if (val > 0 && masterScale < 2)
            {
                masterScale *= 2;
            }
            else if (val < 0 && masterScale > 0.5f)
            {
                masterScale /= 2;
            }
            setCaseSize(); // on reconstruit la taille des cases
            // The window manager is reset after the new case size, and the doubled positions are
            // written back afterwards so the reset does not overwrite them.
            D.getWindowManager().reset();
            for (int i = 0; i < 4; i++)
            {//on duplique la position si il faut
                if (val <= 0 || !bigger[i])
                    continue;
                Point a = D.getWindowManager().getScreenSize();
                // Same centring as when shrinking, in reverse: centre offset is added and the
                // position doubled.
                P[i] = new Point(P[i].X + a.X / 2,
                                          P[i].Y + a.Y / 2);
                P[i] = new Point(2 * P[i].X, 2 * P[i].Y);
                D.getWindowManager().setPos(i, P[i]);
            }
            for (int i = 0; i < 4; i++) //décalage pour glisser du haut vers la gauche
                D.getWindowManager().movePos(i, new Point(1, 0));
        }
        private void setCaseSize() //reconstruit la taille des cases 
        {
            // A map cell is 32x24 at scale 1, e.g. 64x48 at masterScale 2.
            caseSize = new Vector2(32*masterScale,24*masterScale);
        }
        internal Point getScreenSize() //renvoie la taille de l'écran en pixel
        {
            return new Point(_ScreenSize.Width, _ScreenSize.Height);
        }
        internal GameControl getGameControl()
        {
            return GControl;
        }
        internal float getScale() //pour des raison d'optimisation d'affichage lorsqu'il y a 4 joueurs
            //on réduit la taille des textures
        {
            // With several players each view is half size, so textures are drawn at half scale.
            if (inMenu || getGameControl().getPlayerNb() == 1)
                return _Scale;
            else
                return _Scale/2.0f;
        }
        internal Vector2 getCaseSize()
        {
            return caseSize;
        }
        internal bool isPlaying(int player)
        {
            return getGameControl().isPlaying(player);
        }
        internal int getPlayerNb()
        {
            return getGameControl().getPlayerNb();
        }
        internal int getOnlyPlayer() //renvoie le joueur actif dans le cas d'une partie 1 joueur
        {
            return getGameControl().getOnlyPlayer();
        }
        internal GraphicsDevice getGraphics()
        {
            return GManager.GraphicsDevice;
        }
        public void searchDevice()
        {   //routine 360 pour les sauvegardes
            // The flag stops a second selector opening while one is pending; it is cleared in the
            // callback whatever the result.
            if (!SM.search)
            {
                SM.search = true;
                StorageDevice.BeginShowSelector(this.foundDevice, null);
            }
        }
        private void foundDevice(IAsyncResult r)
        { //routine 360 pour les sauvegardes
            // The chosen device is stored and the save loaded only when the async call has
            // completed.
            if (r.IsCompleted)
            {
                SM.device = StorageDevice.EndShowSelector(r);
                SM.charger();
            }
            SM.search = false;
        }
        internal float getXBOXScale()
        {
            return _XBOXScale;
        }
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            // No signed-in profile on that controller means no purchase.
            if (gamer == null)
                return false;
            if (!gamer.IsSignedInToLive) // routine XBOX 360
                return false;
            return gamer.Privileges.AllowPurchaseContent;
        }
        internal void launchMarket(int player)
        {
            // The marketplace and sign-in screens are only opened when the guide is not already
            // showing; a player who cannot buy is sent to sign-in instead.
            if (CanPlayerBuyGame(GControl._Player[player]) && !Guide.IsVisible)//on vérifie que le joueur peut 
                //acheter un jeu
                Guide.ShowMarketplace(GControl._Player[player]);
            else
                if(!Guide.IsVisible) //et on vérifie que l'interface n'est pas déjà affichée
                Guide.ShowSignIn(1, true);//si il ne peut pas on affiche la bannière de signup xbox live
        }
    }
}
