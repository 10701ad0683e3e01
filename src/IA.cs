/*
 * Runs the computer side of the game when called, acting only on camps no human plays.
 * launchPlayerIA sets sell rates for each town with a nonzero AI level. It then makes a fixed
 * number of build attempts, each on one random map cell, which can create, upgrade or delete
 * buildings for the camp that owns the cell. launchDiplomatie picks two random camps among the
 * first eight and may toggle one gift between them through Town. Every step reads and writes the
 * shared Game1, Data, map and Town state. Later rules see what earlier rules in the same call have
 * already built or removed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie
{
    class IA // we verifiate what we should only do every one in x iterations
    {
        Game1 G;
        Data D;

        public IA(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
        }
        public void reset()
        {
            
        }
        /// <summary>
        /// Trade runs once for each town index that has a nonzero AI level and no human player. The
        /// build attempts that follow skip human-played camps but otherwise ignore the AI level,
        /// except in their first pass.
        /// </summary>
        public void launchPlayerIA()
        {
            for (int i = 0; i < D.getTown().getTownNb(); i++)
            {
                if (!G.isPlaying(i) && D.getTown().getAI(i) > 0)
                    launchTrade(i);

            }

            // The count depends on mapSize.X alone: a width of 100 gives 100*100/250 = 40
            // attempts, a width of 50 gives 2500/250 = 10, and widths of 15 or less give 0.
            int maxBuildIA = G.mapSize.X * G.mapSize.X / 250;
            for (int i = 0; i < maxBuildIA; i++)
                launchBuildIA();
        }
        
        /// <summary>
        /// Makes at most one change per call. Nothing happens when the first pick is played by a
        /// human, or when both picks land on the same camp.
        /// </summary>
        public void launchDiplomatie()
        {
            //we choose two opponent and change their relation
            Random r = D.getRandom();
            int campNb = D.getTown().getTownNb();            
            // Town keeps gifts only in an 8 by 8 table, so the picks are capped at eight even when
            // more towns exist.
            if (campNb > 8)
                campNb = 8;
            int camp1 = r.Next(campNb);
            if (!G.getGameControl().isPlaying(camp1))
            {
                int camp2 = r.Next(campNb);
                if (camp1 != camp2)
                    changeGift(camp1, camp2);
            }
        }
        /// <summary>
        /// Scans gift slots 0 and 1 only, and stops at the first slot that qualifies. A slot
        /// qualifies when camp2 already gives it to camp1, or when both camps hold some of resource
        /// i+2. If camp1 is not yet giving that slot, it starts only with a nonzero AI level and
        /// more than 100 of resource i+1, which pays for slot i in Town. The slot ends the scan
        /// even when that check fails. A one-sided gift from camp1 is withdrawn. When both camps
        /// give each other the slot, nothing changes and the scan moves on.
        /// </summary>
        private void changeGift(int camp1, int camp2)
        {
            Town T = D.getTown();
            if (T.getGroundNb(camp1) > 0 && T.getGroundNb(camp2) > 0) // we make sure they are not dead
            {
                //we see if we favorite one ressource and try to source our ennemy
                bool IAFavor = false;
                for (int i = 0; i < 2; i++)
                {
                    if (!IAFavor && (T.getGift(camp2, camp1, i) || (D.getTown().getRessource(camp1, i + 2) > 0 && D.getTown().getRessource(camp2, i + 2) > 0))) // camp2 need a city and ressource so we have not light up an empty war between AI
                    {
                        if (!T.getGift(camp1, camp2, i))
                        {
                            if (D.getTown().getAI(camp1) > 0 && D.getTown().getRessource(camp1, i + 1) > 100) // AI should gain positive ressource when exchangin gift
                                D.getTown().changeGift(camp1, camp2, i);
                            IAFavor = true;
                        }
                        else if (!T.getGift(camp2, camp1, i))
                        {
                            // camp1 already gives this slot here, so the toggle turns it off;
                            // Town.setGift applies a switch-off without any resource check.
                            D.getTown().changeGift(camp1, camp2, i);
                            IAFavor = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The rate for slot i depends on how far its stock outweighs slot i+1. Example: 30000 of
        /// slot 0 against 2000 of slot 1 passes 30000 &gt; 20000 and 30000 &gt; 25000, so the rate
        /// is 1000. Town.updateTrade then spends 1000 times the market capacity each turn while the
        /// stock covers it.
        /// </summary>
        private void launchTrade(int city)
        {
            for (int i = 0; i < 3; i++) // gold;power;stone    
            {
                int stock = D.getTown().getRessource(city, i);
                int stock2 = D.getTown().getRessource(city, i + 1);
                // A stock of 750 or less, or one not above ten times the next slot, always sets
                // the rate to 0, which replaces any earlier rate.
                if (stock > stock2 * 10)
                {
                    if (stock > 100000) //((1;3;10;33;100);333;1000;333;100;33;10;3;1)
                        D.getTown().setTrade(city, i, 10000);
                    else if (stock > 25000)
                        D.getTown().setTrade(city, i, 1000);
                    else if (stock > 5000)
                        D.getTown().setTrade(city, i, 100);
                    else if (stock > 750)
                        D.getTown().setTrade(city, i, 10);
                    else
                        D.getTown().setTrade(city, i, 0);

                }
                else
                    D.getTown().setTrade(city, i, 0);

            }
        }
        /// <summary>
        /// Makes one attempt on a random cell. It does nothing for cells whose camp is -1 or for
        /// human-played camps. Otherwise it applies a fixed sequence of upgrade, build, delete and
        /// tower rules, rereading the cell's decoration between rules because an earlier rule may
        /// have changed it.
        /// </summary>
        private void launchBuildIA()
        {
            Random r = D.getRandom();
            Point currentPoint = new Point(r.Next(G.mapSize.X), r.Next(G.mapSize.Y));
            int camp = D.getMap().getCamp(currentPoint);
            if (camp != -1 && !G.isPlaying(camp))
            {
                int build = D.getMap().getDeco(currentPoint);
                // This first pass runs only at AI level 1 or more and decoration below 4. It tries
                // type 12, then 9, then 6. Each needs getNbNearRessource for 4, 3 or 2 to be above
                // 2 on an empty cell, or above 3 on any other cell.
                if (D.getMap().isOnlyPower(currentPoint) && D.getTown().getAI(camp) >= 1 && build < 4)
                { // create a rich provider
                    //bridges
                    if ((D.getMap().getNbNearRessource(currentPoint, 4) > 2 && build == 0) || D.getMap().getNbNearRessource(currentPoint, 4) > 3)
                        D.createBuilding(camp, currentPoint, camp, 12);
                    else  if ((D.getMap().getNbNearRessource(currentPoint, 3) > 2 && build == 0) || D.getMap().getNbNearRessource(currentPoint, 3) > 3)
                        D.createBuilding(camp, currentPoint, camp, 9);
                    else if ((D.getMap().getNbNearRessource(currentPoint, 2) > 2 && build == 0) || D.getMap().getNbNearRessource(currentPoint, 2) > 3)
                        D.createBuilding(camp, currentPoint, camp, 6);
                }
                // A cell with decoration 3 or 4 is left out of every later rule.
                if(D.getMap().getDeco(currentPoint)!=3 && D.getMap().getDeco(currentPoint) != 4)
                {
                    build = D.getMap().getDeco(currentPoint);
                    // One nearby match from nearRessource is enough here, but only certain
                    // decorations may be replaced: 12 replaces 0, 10, 6 or 9; 9 replaces 0, 10 or
                    // 6; 6 replaces only 0 or 10. The else-if chain builds at most one. This pass
                    // does not check the AI level.
                    if (D.getMap().isOnlyPower(currentPoint) && D.getMap().getDeco(currentPoint) != 2)
                    {
                        //bridges
                        if (D.getMap().nearRessource(currentPoint, 4) && (build == 0 || build == 10 || build == 6 || build == 9))
                            D.createBuilding(camp, currentPoint, camp, 12);
                        else if (D.getMap().nearRessource(currentPoint, 3) && (build == 0 || build == 10 || build == 6))
                            D.createBuilding(camp, currentPoint, camp, 9);
                        else if (D.getMap().nearRessource(currentPoint, 2)  && (build == 0 || build == 10))
                            D.createBuilding(camp, currentPoint, camp, 6);
                    }
                    if ((D.getMap().isOnlyPower(currentPoint) && D.getMap().getDeco(currentPoint) != 2))
                    {
                        //buildings
                        if (build == 0 && D.getTown().getRessource(camp, 2) > D.getCost(camp,11).X*3/2 && D.getTown().getEmbassyNb(camp)<15) // if don't have a embassy
                        {
                            D.createBuilding(camp, currentPoint, camp, 10);
                        }
                        // Reread because an embassy created just above fills the cell, and the
                        // next rule must then see it as taken.
                        build = D.getMap().getDeco(currentPoint);
                        if (build == 0 && D.getTown().getRessource(camp, 1) > D.getCost(camp, 8).X*3/2)
                        {
                            D.createBuilding(camp, currentPoint, camp, 15);
                        }
                        build = D.getMap().getDeco(currentPoint);
                        if (build == 0 && D.getTown().getRessource(camp, 0) > D.getCost(camp, 5).X*3/2 && D.getTown().getMarketNb(camp) < 15)
                        {
                            D.createBuilding(camp, currentPoint, camp, 7);
                        }
                    }
                    //destruction
                    if (!D.getMap().isOnlyPower(currentPoint) && build >= 4)
                    {
                        build = D.getMap().getDeco(currentPoint);
                        if ((build == 6 || build == 9 || build == 12 || build == 7 || build == 10 || build == 13))
                        {
                            D.deleteBuilding(currentPoint, camp, build);
                        }
                    }
                    // These remove one market or one embassy from this cell while the camp holds
                    // more than 15, matching the cap of 15 that the build rules use.
                    if (build == 7 && D.getTown().getMarketNb(camp) > 15)
                    {
                        D.deleteBuilding(currentPoint, camp, build);
                    }
                    if (build == 10 && D.getTown().getEmbassyNb(camp) > 15)
                    {
                        D.deleteBuilding(currentPoint, camp, build);
                    }
                    //tower
                    if (D.getMap().isOnlyPower(currentPoint))
                    {
                        build = D.getMap().getDeco(currentPoint);
                        // Each tower type is deleted once the camp's influence on the cell passes
                        // its limit: 12 for type 5, 36 for type 8, 250 for type 11 and 1000 for
                        // type 14.
                        if ((build == 5 && D.getMap().getInfluence(currentPoint, camp) > 12) ||
                            (build == 8 && D.getMap().getInfluence(currentPoint, camp) > 36) ||
                            (build == 11 && D.getMap().getInfluence(currentPoint, camp) > 250) ||
                            (build == 14 && D.getMap().getInfluence(currentPoint, camp) > 1000))
                        {
                            D.deleteBuilding(currentPoint, camp, build);
                        }
                    }
                    // tower
                    build = D.getMap().getDeco(currentPoint);
                    // Tries the strongest tower first and falls to the next type whenever
                    // createBuilding returns false. Example: on a type 8 cell it tries 14, then
                    // 11, then 8, but not 5, because 8 is not below 8.
                    if ((D.getMap().onBorder(currentPoint) && (build == 0 || build > 4)) || build == 5 || build == 8 || build == 11)
                    {
                        bool b = false;
                        if (build < 14)
                            b = D.createBuilding(camp, currentPoint, camp, 14);
                        if (build < 14 && !b)
                            b =D.createBuilding(camp, currentPoint, camp, 11);
                        if (build < 11 && !b)
                            b = D.createBuilding(camp, currentPoint, camp, 8);
                        if (build < 8 && !b)
                            b = D.createBuilding(camp, currentPoint, camp, 5);
                    }
                    // A cell with ground 0 that is near resource 2, 3 or 4, or on a border, is
                    // passed to D.changeGround for the camp.
                    if (D.getMap().getGround(currentPoint) == 0)
                    {
                        if (D.getMap().nearRessource(currentPoint, 2) || D.getMap().nearRessource(currentPoint, 3)|| D.getMap().nearRessource(currentPoint, 4) || D.getMap().onBorder(currentPoint))
                            D.changeGround(camp, currentPoint, camp);
                    }
                }
            }
        }
    }
}
