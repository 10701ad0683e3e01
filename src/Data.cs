/*
 * Holds the shared game state and the rules that tie the map, towns and windows together. The
 * constructor builds each manager with a back reference to this object. setWorld starts a game:
 * setCampaign fixes sizes, teams and AI for campaign levels, setGameInfo sizes the map, reset
 * clears state, Generator fills the map, and addCity places each camp's start, regenerating the
 * world until every city fits. During play, building requests pass isConstructionOk and
 * createBuilding, which charge Town resources and apply building effects through changeBuilding.
 * update checks victory and defeat for each local player, and a four-slot queue feeds campaign
 * dialogue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Diplomatie
{
    class Data
    {
        Game1 G;

        //contient tout les manager diplo
        WindowManager WM;
        SoundManager SM;

        //contient le random
        Random R;

        //tout diplo
        Map map;
        Generator Gen;
        IA ia;
        Texte Txt;
        Town T;
        
        /// <summary>
        /// Queue of up to four pending dialogue ids, head at index 0; reset fills it with -1, which
        /// marks an empty slot, and checkDialogue pops the head.
        /// </summary>
        public int[] dialogue;
        /// <summary>
        /// False while the minimap has to be redrawn; rebuildMiniMap clears it, miniMapDone sets
        /// it, and setWorld clears it after each new world.
        /// </summary>
        bool _MiniMap = false;

        /// <summary>
        /// Per-player menu cursor, -1 when unset; changeCursorMenu keeps it between 11 and a
        /// maximum that depends on the open menu page.
        /// </summary>
        int[] cursorMenu;

        //nombre de direction possible 6 ou 8
        public int dirNb = 6;

        // Empty value of the ground and deco grids: ground NONE is water, deco NONE is no deco.
        public const int NONE = 0;
        // Ground that holds no deco (Generator.deleteDeco clears it) and is not the empty one.
        public const int stoneGround = 4;

        //info cost
        public int buildingCost = 250;
        /// <summary>
        /// Added to buildingCost once per building of the same kind the camp already owns; getCost
        /// applies it to types 5, 7, 8, 10, 11 and 14.
        /// </summary>
        public int evolveCost = 50;
        /// <summary>
        /// Flat price of type 13 and of changeGround, always charged in resource 0.
        /// </summary>
        public int terraCost = 5000;

        //tableau par joueur
        public Point[] caseSelect;
        /// <summary>
        /// Four slots, one per local player index 0 to 3, written by checkEndGame: endGame marks a
        /// finished game and victory tells whether it was won.
        /// </summary>
        public bool[] endGame;
        public bool[] victory;

        /// <summary>
        /// Per-player arrays have four slots; caseSelect starts at (-1, -1) and cursorMenu at -1,
        /// both meaning nothing selected.
        /// </summary>
        public Data(Game1 G)
        {
            this.G = G;

            WM = new WindowManager(G, this);
            SM = new SoundManager(G, this);

            R = new Random();

            //diplo
            map = new Map(G, this);
            Gen = new Generator(G, this);
            ia = new IA(G, this);
            Txt = new Texte(G, this);
            T = new Town(G, this);
            dialogue = new int[4];
            cursorMenu = new int[4];

            caseSelect = new Point[4];

            endGame = new bool[4];
            victory = new bool[4];
            caseSelect = new Point[4];
            for (int i = 0; i < 4; i++)
            {
                cursorMenu[i] = -1;
                caseSelect[i] = new Point(-1, -1);
            }
        }

        /// <summary>
        /// Clears per-player state, then resets map, windows, AI, text and towns; Generator and
        /// SoundManager keep their state. Town's reset also drops teams and AI set by setCampaign,
        /// so setWorld applies the campaign again after calling this.
        /// </summary>
        public void reset()
        {
            for (int i = 0; i < 4; i++)
            {
                dialogue[i] = -1;
                cursorMenu[i] = -1;
                caseSelect[i] = new Point(-1, -1);
                endGame[i] = false;
                victory[i] = false;
            }

            map.reset();
            WM.reset();

            ia.reset();
            Txt.reset();
            T.reset();
        }

        internal Map getMap()
        {
            return map;
        }

        internal WindowManager getWindowManager()
        {
            return WM;
        }

        internal SoundManager getSoundManager()
        {
            return SM;
        }

        internal Random getRandom()
        {
            return R;
        }
        internal Generator getGenerator()
        {
            return Gen;
        }
        internal Texte getTexte()
        {
            return Txt;
        }

        internal Town getTown()
        {
            return T;
        }

        internal IA getIA()
        {
            return ia;
        }

        internal Point getCaseSelect(int player)
        {
            
            return caseSelect[player];
        }

        public void rebuildMiniMap()
        {
            _MiniMap = false;

        }

        public void miniMapDone()
        {
            _MiniMap = true;

        }

        public bool getMiniMap()
        {
            return _MiniMap;
        }

        /// <summary>
        /// Converts a pixel position into a cell of the offset grid. With caseSize (64, 48) and pos
        /// (100, 60): y = (60 - 8) / 48 = 1, an odd row, so x = 100 / 64 = 1; on even rows half a
        /// cell width is taken off X first.
        /// </summary>
        internal Point getCaseFromPos(Vector2 pos)
        {
            Vector2 caseSize = G.getCaseSize();
           

            int x = 0;
            // The row is found first because even rows are shifted half a cell to the right; the
            // int cast truncates toward zero.
            int y = (int)((pos.Y - caseSize.Y / 6) / caseSize.Y);
            if (y%2==1)
                x = (int)(pos.X / caseSize.X);
            else
                x = (int)((pos.X - caseSize.X / 2) / caseSize.X);

            return new Point(x, y);
        }

        /// <summary>
        /// Number of camps for the current world. Each size index world.X has a cap from maxNb, and
        /// world.Y scales between 2 and that cap. With world.X = 1 and world.Y = 2: (9 - 2) / 4 * 2
        /// + 2 = 5.5, giving 5; with world.Y = 4 it reaches the cap of 9.
        /// </summary>
        internal int getPlayerNb()
        {
            int[] maxNb = { 6, 9, 16, 16, 16 };

            float max = (maxNb[G.world.X] - 2) / 4f;
            max = max * G.world.Y + 2;
            if (max > maxNb[G.world.X])
                max = maxNb[G.world.X];

            return (int)max;

        }

        /// <summary>
        /// Returns the price as X = amount and Y = resource index, as read by Town.useRessource and
        /// getRessource. Example: type 8 for a camp owning two level-1 towers costs 250 + 50 * 2 =
        /// 300 of resource 1. Types without a case cost buildingCost of resource 0.
        /// </summary>
        public Point getCost(int camp, int type)
        {
            Point cost = new Point(buildingCost, 0);

            if (type == 5)
                cost.X = buildingCost + evolveCost * T.getTowerNb(camp,0);
            if (type == 8)
            {
                cost.X = buildingCost + evolveCost * T.getTowerNb(camp, 1);
                cost.Y =1;
            }
            if (type == 11)
            {
                cost.X = buildingCost + evolveCost * T.getTowerNb(camp, 2);
                cost.Y = 2;
            }
            if (type == 14)
            {
                cost.X = buildingCost + evolveCost * T.getTowerNb(camp, 3);
                cost.Y = 3;
            }
            if (type == 7)
                cost.X = buildingCost + evolveCost * T.getMarketNb(camp);

            if (type == 10)
            {
                cost.X = buildingCost + evolveCost * T.getEmbassyNb(camp);
                cost.Y=1;
            }

            // For type 10 the later check below leaves cost.Y at 2, replacing the 1 set above.
            if (type == 9 ||type ==15)
                cost.Y = 1;
            if (type == 12 || type == 10)
                cost.Y = 2;

            if (type== 13)
                cost.X = terraCost;

            return cost;
        }

        /// <summary>
        /// Picks a square map size from the size index world.X, from 18 for 0 up to 64 for 4; any
        /// other value leaves G.mapSize unchanged.
        /// </summary>
        internal void setGameInfo()
        {
          

            if (G.world.X == 0)
            {
                G.mapSize = new Point(18, 18);
                
            }
            if (G.world.X == 1)
            {
                G.mapSize = new Point(24, 24);
               
            }
            if (G.world.X == 2)
            {
                G.mapSize = new Point(36,36);
                
            }
            if (G.world.X == 3)
            {
                G.mapSize = new Point(48, 48);
                
            }
            if (G.world.X == 4)
            {
                G.mapSize = new Point(64, 64);
                
            }
           
        }


        /// <summary>
        /// Builds a new world and retries the whole generation until every active camp gets a
        /// starting city, then queues the campaign's opening dialogue and marks the minimap for
        /// redraw.
        /// </summary>
        internal void setWorld()
        {
            bool worldOk = false;
            while (!worldOk)
            {
                worldOk = true;

                // setCampaign runs first so that G.world holds the level's size before setGameInfo
                // reads it.
                if (G.gameKind == 3)
                    setCampaign();

                setGameInfo();
                reset();

                // Applied again because reset() has just reset Town, which erases the teams and AI
                // set by the first call.
                if (G.gameKind == 3)
                    setCampaign();

                Gen.generate();

                int nb = getPlayerNb();

                // Camps with team -1 are skipped, and outside gameKind 0 only camps below 8 get
                // cities unless worldType is 6. Once one addCity fails, the && short-circuit skips
                // the remaining camps and the loop regenerates.
                for (int i = 0; i < nb; i++)
                    if (T.getTeam(i) != -1
                    && (G.gameKind == 0 || i < 8 || G.worldType == 6))
                        worldOk = worldOk && addCity(i);
            }

            // Queues each level's opening dialogues through Texte.setDialogue; the ids depend on
            // worldType, and a level without a case queues nothing.
            if (G.gameKind == 3)
            {
                if (G.worldType == 7)
                {
                    Txt.setDialogue(0);
                    Txt.setDialogue(1);
                    Txt.setDialogue(2);
                }

                if (G.worldType == 0)
                    Txt.setDialogue(8);

                if (G.worldType == 1)
                    Txt.setDialogue(14);

                if (G.worldType == 2)
                {
                    Txt.setDialogue(27);
                    Txt.setDialogue(28);
                    Txt.setDialogue(29);
                    Txt.setDialogue(30);
                }

                if (G.worldType == 3)
                {
                    Txt.setDialogue(33);
                    Txt.setDialogue(34);
                }


                if (G.worldType == 4)
                {
                    Txt.setDialogue(36);
                    Txt.setDialogue(37);
                    Txt.setDialogue(38);
                }

                if (G.worldType == 5)
                {
                    Txt.setDialogue(41);
                    Txt.setDialogue(42);
                    Txt.setDialogue(43);
                    Txt.setDialogue(44);
                }

                if (G.worldType == 6)
                {
                    Txt.setDialogue(50);
                    Txt.setDialogue(51);
                    Txt.setDialogue(52);
                    Txt.setDialogue(53);
                }
            }

            rebuildMiniMap();
        }

        /// <summary>
        /// Picks a random land cell with no owner within radius 2 and founds the camp's city there.
        /// It gives up after 500 rejected picks and returns false so setWorld can regenerate.
        /// </summary>
        private bool addCity(int camp)
        {
            int nbPass=0;
            // R.Next(size - 6) + 3 keeps cities three cells from every edge: on an 18-wide map x
            // ranges from 3 to 14.
            Point pos = new Point(R.Next(G.mapSize.X-6)+3, R.Next(G.mapSize.Y-6)+3);

            while ((!map.isOwnerFreeArea(pos, 2)
                
                || map.getGround(pos) == 0)
                && nbPass < 500)
            {
                pos = new Point(R.Next(G.mapSize.X-6)+3, R.Next(G.mapSize.Y-6)+3);
                nbPass++;
            }

            // nbPass equals 500 only when every retry was rejected.
            if (nbPass != 500)
            {
                setCity(pos, camp);
                
                // One random neighbour becomes ground 1 with deco 2, so each city starts next to a
                // deco-2 cell, which changeSawMill and isConstructionOk count as wood.
                Point posTemp = map.getVoisin(pos, R.Next(dirNb));
                posTemp = map.getVoisin(pos, R.Next(dirNb));
                map.setGround(posTemp, 1);
                map.setDeco(posTemp, 2);

                return true;
            }
            else
                return false;
        }

       
        

        /// <summary>
        /// Registers a town for the camp, centres a window on it for the four local camps, gives
        /// the cell to the camp and builds a level-0 tower through createBuilding, so that method's
        /// allied-ground, cost and ground checks still apply.
        /// </summary>
        public void setCity(Point pos, int camp)
        {
            T.addTown(camp);

            if (camp < 4)
                WM.setPos(camp, new Point((int)(pos.X * G.getCaseSize().X), (int)(pos.Y * G.getCaseSize().Y)));

            map.setCamp(pos, camp);
            createBuilding(camp,pos, camp, 5);
        }

        internal void load(ContentManager content)
        {
            SM.load(content);
        }

        /// <summary>
        /// End-of-game checks run only while the game is shown, not in menus.
        /// </summary>
        internal void update()
        {
            if (!G.inMenu)
                checkEndGame();

            

        }

        /// <summary>
        /// Leaves play for menu page 1 and unpauses so the menu can be used.
        /// </summary>
        public void setEndGame()
        {
            G.pause = false;
            G.inMenu = true;
            G.getMenu().setPage(1);
           
        }

        internal void updateLow()
        {
            T.updateLow();
        }

        /// <summary>
        /// For each local player: a loss when their town owns no ground, a win when every other
        /// town that still owns ground has a relation above 0 with them. Flags are recomputed every
        /// call, so a player who neither wins nor loses gets both flags cleared.
        /// </summary>
        private void checkEndGame()
        {
            bool[] win = new bool[4];
            bool[] lose = new bool[4];

            for (int i = 0; i < 4; i++)
            {
                if (G.isPlaying(i))
                {
                    win[i] = true;
                    lose[i] = true;

                    // The player index i is also used as their town index here, so j == i is the
                    // player's own town.
                    for (int j = 0; j < T.getTownNb(); j++)
                    {
                        if (i != j && T.getGroundNb(j) != 0)
                            if (T.getRelation(i, j) <= 0)
                                win[i] = false;
                    }

                    if (T.getGroundNb(i) != 0)
                        lose[i] = false;

                    if (lose[i])
                    {
                        // Pauses only when the defeat is new, so a loss already recorded does not
                        // pause again on every update.
                        if (!(endGame[i] && !victory[i]))
                            G.setPause(true);

                        endGame[i] = true;
                        victory[i] = false;
                    }
                    else
                    if (win[i])
                    {
                        // The victory flag makes this run once per win: it raises G.campaign,
                        // queues dialogue 20, pauses and saves. Example: winning worldType 2 with
                        // campaign 3 sets campaign to 4; with campaign 5 it stays 5.
                        if (G.gameKind == 3 && !victory[i])
                        {
                            if (G.worldType == 7 && G.campaign == 0)
                            {
                                G.campaign = 1;
                                Txt.setDialogue(20);
                            }
                            else
                                if (G.worldType != 7 && G.campaign <= G.worldType + 1)
                                {
                                    // G.campaign only grows; the check above stops a replayed
                                    // earlier level from lowering it.
                                    G.campaign = G.worldType + 2;
                                    Txt.setDialogue(20);
                                }

                            if (G.trial && G.worldType == 3)
                                Txt.setDialogue(21);

                            G.setPause(true);
                            G.getSaveManager().sauver();
                        }
                        endGame[i] = true;
                        victory[i] = true;
                    }
                    else
                    {
                        endGame[i] = false;
                        victory[i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the head dialogue as done in Texte, shifts the queue left by one and frees the
        /// last slot; does nothing when the queue is empty.
        /// </summary>
        internal void checkDialogue()
        {
            if (dialogue[0]!=-1)
            {
                Txt.setEventDone(dialogue[0]);

                for (int i = 0; i < 3; i++)
                    dialogue[i]=dialogue[i+1];

                dialogue[3] = -1;
            }


        }

        /// <summary>
        /// True only when no dialogue is queued and the first menu's page is not 14.
        /// </summary>
        internal bool noDialogue()
        {
            if (dialogue[0] != -1)
                return false;

            if (G.getMenu().getPage(0) == 14)
                return false;

            return true;
        }

        public int getDialogue()
        {
            return dialogue[0];
        }

        /// <summary>
        /// Builds type on pos for team when the cell is allied ground, is ground 1 and does not
        /// already hold that type, paying the price computed for the cell's owning camp. The new
        /// building's effects are added before the replaced building's effects are removed.
        /// </summary>
        public bool createBuilding(int player, Point pos, int team, int type)
        {
            int ground = map.getGround(pos);
            int deco = map.getDeco(pos);

            if (isAlliedGround(pos, team, type))
            {
                // The price and effects use the cell's owner, which can differ from team on an
                // allied cell.
                int camp = map.getCamp(pos);
                Point cost=getCost(camp, type);
                bool ok = T.hasEnoughRessource(team, cost);

                if (ok && ground==1 && deco!=type)
                {
                    T.useRessource(team, cost.Y, cost.X);

                    // Adding first matters: changeBuilding skips an add once the cell's camp
                    // differs from camp, and removing an old tower first would rerun
                    // map.updateCamp without its influence.
                    changeBuilding(pos, camp, type, true);
                    map.setDeco(pos, type);

                    // Deco values from 5 up are buildings, so their effects are taken back; lower
                    // deco values are simply overwritten.
                    if (deco >= 5)
                        changeBuilding(pos, camp, deco, false);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the cell's deco and removes the building's effects for camp.
        /// </summary>
        public void deleteBuilding(Point pos, int camp, int type)
        {
            map.setDeco(pos, 0);
            changeBuilding(pos, camp, type, false);
        }

        /// <summary>
        /// Applies or removes a building's effect by type: towers 5, 8, 11 and 14 are levels 0 to
        /// 3, types 6, 9 and 12 count nearby deco, and 7, 10 and 15 update Town counters. Types
        /// without a case, such as 13, have no effect.
        /// </summary>
        public void changeBuilding(Point pos, int camp, int type, bool add)
        {
            // An add is skipped when pos is not owned by camp; removals always go through.
            if (!(add && map.getCamp(pos)!=camp))
            {



                if (type == 5)
                    changeTower(pos, camp, add, 0);

                if (type == 6)
                    changeSawMill(pos, camp, add);

                if (type == 7)
                    T.changeMarket(camp, add);

                if (type == 8)
                    changeTower(pos, camp, add, 1);

                if (type == 9)
                    changeCarrier(pos, camp, add);

                if (type == 10)
                    T.changeEmbassy(camp, add);

                if (type == 11)
                    changeTower(pos, camp, add, 2);

                if (type == 12)
                    changeMine(pos, camp, add);

                if (type == 14)
                    changeTower(pos, camp, add, 3);

                if (type == 15)
                    T.changeMill(camp, add);
            }
        }



        /// <summary>
        /// Calls changeWood once for each neighbour holding deco 2; three such neighbours give
        /// three calls. changeCarrier and changeMine do the same for deco 3 with stone and deco 4
        /// with gold.
        /// </summary>
        public void changeSawMill(Point pos, int camp, bool add)
        {
            for (int i = 0; i < dirNb; i++)
            {
                Point posTemp = map.getVoisin(pos, i);

                // getVoisin returns X == -1 for a direction that leaves the map.
                if (posTemp.X == -1 || map.getDeco(posTemp) != 2)
                    continue;

                T.changeWood(camp, add);
            }
        }

        public void changeCarrier(Point pos, int camp, bool add)
        {
            for (int i = 0; i < dirNb; i++)
            {
                Point posTemp = map.getVoisin(pos, i);

                if (posTemp.X == -1 || map.getDeco(posTemp) != 3)
                    continue;

                T.changeStone(camp, add);
            }
        }

        public void changeMine(Point pos, int camp, bool add)
        {
            for (int i = 0; i < dirNb; i++)
            {
                Point posTemp = map.getVoisin(pos, i);

                if (posTemp.X == -1 || map.getDeco(posTemp) != 4)
                    continue;

                T.changeGold(camp, add);
            }
        }

        /// <summary>
        /// Adds or removes a tower's influence at pos with strength 2 + level, so 2 for level 0 up
        /// to 5 for level 3, then updates the Town tower count and recomputes cell owners through
        /// map.updateCamp.
        /// </summary>
        public void changeTower(Point pos, int camp, bool add, int level)
        {
            if (add)
                map.setInfluence(pos, camp, 2 + level, 1);
            else
                map.setInfluence(pos, camp, 2 + level, -1);
            T.changeTower(camp, add, level);
            map.updateCamp();
        }

        /// <summary>
        /// Costs terraCost of resource 0 and swaps ground 0 with ground 1 on a cell with no
        /// building; a refused change charges nothing.
        /// </summary>
        public void changeGround(int player, Point pos, int team)
        {
            Point cost = new Point(terraCost, 0);
            bool ok = T.hasEnoughRessource(team, cost);

            int deco = map.getDeco(pos);

            if (ok && deco < 5)
            {
                T.useRessource(team, 0, terraCost);

                int ground = map.getGround(pos);
                map.setGround(pos, 1 - ground);
            }
        }

        /// <summary>
        /// Cursor position in world pixels: window origin plus mouse position, with 100 taken off X
        /// before converting to a cell.
        /// </summary>
        public Point getCursorCase(int player)
        {
            Vector2 pos=new Vector2();
            pos.X = WM.getStart(player).X + G.getGameControl().getMousePos(player).X - 100;
            pos.Y = WM.getStart(player).Y + G.getGameControl().getMousePos(player).Y;
            return getCaseFromPos(pos);
        }


        /// <summary>
        /// True when the build may go there: allied ground, land unless type is 13, a deco 2, 3 or
        /// 4 neighbour for types 6, 9 and 12, and an empty deco for type 13.
        /// </summary>
        public bool isConstructionOk(int player, Point pos, int build)
        {
            if (isAlliedGround(pos,player,build))
                if (build == 13 || map.getGround(pos) != 0)
                 if (build != 6 || map.getNbNearRessource(pos, 2) != 0)
                    if (build != 9 || map.getNbNearRessource(pos, 3) != 0)
                        if (build != 12 || map.getNbNearRessource(pos, 4) != 0)
                            if (build != 13 || map.getDeco(pos) == 0)
                                return true;
            return false;
        }

        /// <summary>
        /// True when camp may build type on pos. The camp's own cells, compared modulo 8, always
        /// pass; cells of a camp with a relation above 0 pass only when empty or when type upgrades
        /// the tower there, such as type 14 over deco 5, 8 or 11. Cells off the map or owned by no
        /// camp fail.
        /// </summary>
        public bool isAlliedGround(Point pos, int camp, int type)
        {
            if (map.inBorder(pos))
            {
                int campTemp = map.getCamp(pos);

                // Camps 0 and 8 compare equal here, so camps eight apart share ground.
                if (camp % 8 == campTemp % 8)
                    return true;

                if (campTemp != -1)
                {
                    int rel = T.getRelation(camp,campTemp);

                    // With the same-camp case returned above, this refuses any owner whose
                    // relation with camp is 0 or below.
                    if (camp != campTemp && rel <= 0)
                        return false;
                    else
                    {
                        int deco = map.getDeco(pos);

                        if (deco == 0)
                            return true;

                        if (deco == 5 && type == 8)
                            return true;

                        if ((deco == 5 || deco == 8) && type == 11)
                            return true;

                        if ((deco == 5 || deco == 8 || deco == 11) && type == 14)
                            return true;

                        return false;
                    }
                }
            }  

            return false;
        }

        /// <summary>
        /// Maps an index from 0 to 15 to a fixed display label, with a fallback string for any
        /// other value.
        /// </summary>
        internal string getPlayerName(int val)
        {
            if (val == 0)
                return "Lord Wealth";
            if (val == 1)
                return "Lord Brave";
            if (val == 2)
                return "Chief Honor";
            if (val == 3)
                return "King Wise";
            if (val == 4)
                return "Queen Calm";
            if (val == 5)
                return "Lord Peace";
            if (val == 6)
                return "Queen Beauty";
            if (val == 7)
                return "Lord Smart";
            if (val == 8)
                return "Kirua";
            if (val == 9)
                return "Negi";
            if (val == 10)
                return "Natsu";
            if (val == 11)
                return "Merlin";
            if (val == 12)
                return "Pug";
            if (val == 13)
                return "Sonja";
            if (val == 14)
                return "Jaxom";
            if (val == 15)
                return "Teach";

            return "BUG";
        }

        /// <summary>
        /// Sets up a campaign level from worldType: world size, the team of each camp and its AI
        /// level. A team of -1 removes the camp from setWorld's city placement.
        /// </summary>
        internal void setCampaign()
        {
            T.reset();

            if (G.worldType == 7)
            {

                G.world.X = 0;
                G.world.Y = 1;

                T.setAI(1, 1);
                T.setAI(2, 0);

                T.setTeam(1, 0);
                T.setTeam(2, 1);

            }          

            if (G.worldType == 0)
            {

                // For worldType 0, world (0, 4) gives getPlayerNb (6 - 2) / 4 * 4 + 2 = 6 camps;
                // removing camps 1, 3 and 4 below leaves 0, 2 and 5 in play.
                G.world.X = 0;
                G.world.Y = 4;

                for (int i = 0; i < 6; i++)
                {
                    T.setAI(i, 0);
                    T.setTeam(i, i);
                }

                T.setTeam(1, -1);
                T.setTeam(3, -1);
                T.setTeam(4, -1);
            }

            if (G.worldType == 1)
            {

                G.world.X = 0;
                G.world.Y = 4;

                T.setTeam(1, -1);
               
                T.setTeam(3, -1);
                
                T.setAI(0, 0);
                T.setTeam(0, 0);

                T.setAI(2, 0);
                T.setTeam(2, 2);

                T.setAI(4, 2);
                T.setTeam(4, 2);

                T.setAI(5, 0);
                T.setTeam(5, 1);

            }

       

            if (G.worldType == 2)
            {

                G.world.X = 1;
                G.world.Y = 4;

               
                T.setTeam(3, -1);
                T.setTeam(4, -1);
                T.setTeam(6, -1);
                T.setTeam(8, -1);

                T.setAI(0, 0);
                T.setTeam(0, 0);

                T.setAI(1, 1);
                T.setTeam(1, 0);

                T.setAI(2, 1);
                T.setTeam(2, 1);

                T.setAI(5, 1);
                T.setTeam(5, 2);

                T.setAI(7, 1);
                T.setTeam(7, 3);
                
            }

            if (G.worldType == 3)
            {

                G.world.X = 0;
                G.world.Y = 4;

                T.setTeam(1, -1);
                T.setTeam(3, -1);
                T.setTeam(4, -1);

                T.setAI(2, 1);
                T.setTeam(2, 1);
                
                T.setAI(5, 2);
                T.setTeam(5, 2);
                
            }

            if (G.worldType == 4)
            {

                G.world.X = 1;
                G.world.Y = 4;

                for (int i = 0; i < 8; i++)
                {
                    T.setTeam(i, i);
                }

                T.setTeam(1, -1);
                T.setTeam(3, -1);
                T.setTeam(7, -1);

                T.setAI(2, 1);
                T.setAI(4, 2);
                T.setAI(5, 1);
                T.setAI(6, 2);

            }

            if (G.worldType == 5)
            {

                G.world.X = 1;
                G.world.Y = 4;

                T.setTeam(0, 0);

                for (int i = 1; i < 8; i++)
                {                   
                        T.setAI(i, 2);
                        T.setTeam(i, i);
                }

                T.setTeam(3, -1);
                T.setTeam(4, -1);

            }

            if (G.worldType == 6)
            {

                // world.X 2 with world.Y 4 allows 16 camps, and setWorld places cities for camps 8
                // and up only on this level.
                G.world.X = 2;
                G.world.Y = 4;


                T.setAI(0, 0);
                T.setTeam(0, 0);

                for (int i = 1; i < 8; i++)
                {
                    T.setAI(i, 2);
                }

       
                T.setTeam(1, 1);
                T.setTeam(2, 2);
                T.setTeam(3, 1);
                T.setTeam(4, 2);
                T.setTeam(5, 2);
                T.setTeam(6, 1);
                T.setTeam(7, 3);

            }
        }

        /// <summary>
        /// Cursor style: when a build is pending (caseSelect.X == -2, type in caseSelect.Y) and
        /// temp.X lies strictly between 100 and 700, returns 1 if allowed and affordable, 2 if
        /// allowed but too costly, 3 if not allowed; otherwise 4 + player.
        /// </summary>
        internal int getCursorType(int player, Point temp)
        {
            if (!G.inMenu)
            {
                Point pos = getCursorCase(player);

                int val = caseSelect[player].Y;

                if (caseSelect[player].X == -2 && temp.X> 100 && temp.X < 700)
                {


                    // The price here uses the player's own counts, while createBuilding uses the
                    // owner of the target cell.
                    Point cost = getCost(player, val);
                    if (isConstructionOk(player, pos, val))
                    {
                        if (getTown().getRessource(player, cost.Y) >= cost.X)
                            return 1;

                        return 2;
                    }

                    return 3;
                }
            }           

            return 4 + player; 
        }

        /// <summary>
        /// Outside trial mode every world is playable; in trial only size index 0, or index 1 with
        /// world.Y below 3.
        /// </summary>
        public bool isPlayable()
        {
            if (!G.trial)
                return true;

            else
            {
                if (G.world.X == 0)
                    return true;
             
                if (G.world.X == 1 && G.world.Y < 3)
                    return true;

                return false;
            }
        }

        internal void resetCursorMenu(int player)
        {
             cursorMenu[player]=-1;
            
        }
        internal void setCursorMenu(int player, int val)
        {
            cursorMenu[player] = val;
        }
        /// <summary>
        /// Moves the cursor by val and clamps it: never below 11, at most 18 on menu page 11 and 16
        /// on page 12. Example: 11 moved by -1 gives 10, clamped back to 11.
        /// </summary>
        internal void changeCursorMenu(int player, int val)
        {
             cursorMenu[player]+= val;
             if (cursorMenu[player] < 11)
                 cursorMenu[player] = 11;

             if (G.getMenu().getPage(player) == 11)
                 if (cursorMenu[player] > 18)
                     cursorMenu[player] = 18;     
             
             if (G.getMenu().getPage(player) == 12)
                 if (cursorMenu[player] > 16)
                     cursorMenu[player] = 16;     
        }
        internal int getCursorMenu(int player)
        {
            return cursorMenu[player];
        }
    }
}
