/*
 * Holds the economy of every camp: resource stocks and lifetime totals, production counts, tower,
 * market and embassy counts, sell rates, gifts, AI levels and teams. Arrays have 16 camp slots.
 * Camps 8 to 15 pair with camps 0 to 7, and AI levels, teams, gifts and statistics are stored once
 * per pair and read modulo 8. Each call to updateLow adds production, executes sales and, for the
 * first eight camps only, pays gifts, town by town. When a camp's last tower goes, its sales are
 * cleared, and so are its pair's gifts if neither half has ground left.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie
{
    class Town
    {
        Game1 G;
        Data D;
        
        /// <summary>
        /// One past the highest camp given to addTown. Every per-town loop runs to this value, so
        /// lower camps are included even if never added.
        /// </summary>
        int townNb; //number of town

        //resource
        int[,] ressource; // the ressources that we got 
        int[,] towerNb; // number of tower for each lvl

        int[] marketNb; // number of market
        int[] embassyNb; // number of embassy

        int[] camp; // collum of campagn number
        /// <summary>
        /// Only addRessource raises this; useRessource spends stock without lowering it.
        /// </summary>
        int[,] totalRessources; // the ressources that we got in total
        /// <summary>
        /// Rates set in this class are 0, 1, 10, 100 and 1000, plus any value passed to setTrade. A
        /// sale spends rate times market capacity of slot j and gains the rate in slot j+1.
        /// </summary>
        int[,] trade; // the ressource we sell - 0-not selling;1-selling ressources(= n gold for 10n ressources (res1*10,res2,res3) ) 
        /// <summary>
        /// Indexed as [giver pair, receiver pair, slot]; slot r is paid in resource r+1.
        /// </summary>
        bool[,,] gift;  // the ressource we offer - 0-not given;1-given ressources(= n gifts for n ressources (res1+1,res2,res3) )
        /// <summary>
        /// Also serves as the alive check: gift payments and resetTown treat 0 or less as gone.
        /// </summary>
        int[] groundNb;
        int[] wood;
        int[] stone;
        int[] gold;
        /// <summary>
        /// Each mill adds 10 of resource 0 per turn, or 20 when production is doubled.
        /// </summary>
        int[] mill;

        int[] AI; // the AI in each city ; 0-no AI;1-capital AI;2-empire AI
        int[] team; // the team assigned to each camp, -1 no team
        /// <summary>
        /// Both columns grow by amounts rather than by counts: column 0 by the stock spent, column
        /// 1 by the rate before any doubling.
        /// </summary>
        int[,] tradeNb; // number of time we sold five ressource first collum we sell ressources/ second collum we get gold
        int[,] giftNb; // number of time we buy five ressource first collum we get gifts / second collum we get ressources from other


        public Town(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            this.reset();
        }
        public void reset()
        {
            townNb = 0;
            // 16 slots: arrays per camp use all of them, arrays per pair use the first 8.
            int campsNb = 8 * 2; // one for each AI
            ressource = new int[campsNb, 4]; // 4 possibilities (ground, wood, stone, gold)
            totalRessources = new int[campsNb, 4];
            camp = new int[campsNb];
            groundNb= new int[campsNb];
            wood = new int[campsNb];
            stone = new int[campsNb];
            gold = new int[campsNb];
            mill = new int[campsNb];
            towerNb = new int[campsNb, 4]; // 4 possibilities (lvl1, lvl2,lvl3,lvl4)

            marketNb = new int[campsNb];
            embassyNb = new int[campsNb];

            trade = new int[campsNb, 3]; // camp, ressource , quantity
            gift = new bool[campsNb/2, campsNb / 2, 3]; // camp1 * campsNb/2, camp2*campsNb/2 ressource
            tradeNb = new int[campsNb / 2, 2];
            giftNb = new int[campsNb / 2, 2];

            team = new int[campsNb / 2];
            AI = new int[campsNb / 2];
            for(int i=0; i < campsNb / 2; i++)
            {
                AI[i] = 0;
                // Each pair starts on its own team, so getTeamValue gives -2 between any two
                // different pairs until teams change.
                team[i] = i;
            }
            // Pairs 0 to 3 start with AI level 0, pairs 4 to 6 with level 1 and pair 7 with level
            // 2.
            AI[4] = 1; // default personality
            AI[5] = 1; // default personality
            AI[6] = 1; // default personality
            AI[7] = 2; // default personality
            
        }
        /// <summary>
        /// Called by changeTower when no towers remain. It clears the camp's sell rates and shows
        /// fixed dialogues. The dialogue checks use the raw index, so only camps 1, 2 and 4 to 7
        /// trigger any.
        /// </summary>
        private void resetTown(int camp)
        {
            // The gift table has only eight rows, so gifts are cleared for the pair index.
            int cur = camp % 8;
            // Gifts exist between the first eight camps only.
            for (int i = 0 ; i < this.townNb && i < 8; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // This test does not depend on i or j, so either every gift of the pair in
                    // both directions is cleared or none is.
                    if (getGroundNb(cur) <= 0 && getGroundNb(cur+8) <= 0) // first we test that one of the both player is alive
                    {
                        gift[cur,i,j] = false;
                        gift[i,cur,j] = false;
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                trade[camp, i] = 0;
            }
            if (camp == 1)
            {
                D.getTexte().setDialogue(47);
            }
            if (camp == 2)
            {
                D.getTexte().setDialogue(35);
                D.getTexte().setDialogue(46);
            }
            if (camp == 6)
            {
                D.getTexte().setDialogue(39);
            }
            if (camp == 4)
            {
                D.getTexte().setDialogue(40);
            }
            if (camp == 5)
            {
                D.getTexte().setDialogue(48);
            }
            if (camp == 6)
            {
                D.getTexte().setDialogue(45);
            }
            if (camp == 7)
            {
                D.getTexte().setDialogue(31);
                D.getTexte().setDialogue(32);
                D.getTexte().setDialogue(49);
            }
        }
        /// <summary>
        /// Production is added before sales and gifts within each camp, so this turn's output can
        /// be spent at once. Because camps run in index order, gifts paid to a higher-numbered camp
        /// can be sold by it in the same turn.
        /// </summary>
        internal void updateLow() // each turn
        {
            for (int i = 0; i < townNb; i++)
            {
                this.updateRessources(i);
                this.updateTrade(i);
                if (i < 8)
                    this.updateGift(i);
            }
        }
        /// <summary>
        /// For each slot that pair i gives, each half holding at least the capacity in resource j
        /// pays that amount. If neither half can pay, the gift is cancelled. Otherwise the
        /// receivers are paid once, whether one half or both paid.
        /// </summary>
        private void updateGift(int i)
        {
            // The capacity uses camp i's own embassy count. For example, 3 embassies give 20-3 =
            // 17 per turn.
            int capa = getEmbassyCapacity(i);
            for (int camp2 = 0; camp2 < 8; camp2++)
            {
                for (int j = 1; j < 4; j++)
                {
                    if (getGift(i, camp2, j - 1))
                    {
                        int testNb = 0; // make sure we have atleast one city to reduce gift
                        if (ressource[i, j] >= capa)
                        {
                            this.useRessource(i, j, capa);
                            testNb++;
                        }
                        if (ressource[i + 8, j] >= capa)
                        {
                            this.useRessource(i + 8, j, capa);
                            testNb++;
                        }
                        if (testNb == 0)
                            this.setGift(i, camp2, j - 1, false);
                        else
                        {
                            // Counted once per gift and turn, even when both halves paid.
                            giftNb[i, 0] += capa;
                            this.setEnnemyGain(i, camp2, j, capa);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pays the quantity in resource ress to each half of pair j that still has ground. If
        /// neither half has ground, the gift from i in slot ress-1 is cancelled instead.
        /// </summary>
        private void setEnnemyGain(int i, int j, int ress, int quantity)
        {
            int testNb = 0;
            if (getGroundNb(j) > 0)
            {
                this.addRessource(j, ress, quantity);
                testNb++;
            }
            if (getGroundNb(j+8) > 0)
            {
                this.addRessource(j+8, ress, quantity);
                testNb++;
            }
            if (testNb == 0)
                this.setGift(i, j, ress - 1, false);
            else
                giftNb[j, 1]+=quantity;
        }
        /// <summary>
        /// For a slot with rate r, a stock strictly above r times the market capacity is spent, and
        /// r of slot j+1 is gained, or 2r at pair AI level 2 or more. Example: rate 10 with 2
        /// markets gives a capacity of 18. Then 180 is spent only when more than 180 is held, and
        /// it yields 10, or 20 when doubled.
        /// </summary>
        private void updateTrade(int i)
        {
            for (int j = 0; j < 3; j++)
            {
                if (trade[i, j] != 0)
                {
                    int ress = trade[i, j];
                    if (ressource[i, j] > ress*getMarketCapacity(i))
                    {
                        this.useRessource(i, j, ress * getMarketCapacity(i));
                        // Statistics are per pair, so both halves add into the same row.
                        this.tradeNb[i%8, 0]+=ress * getMarketCapacity(i);
                        if (getAI(i) < 2)
                            this.addRessource(i, j + 1, ress);
                        else
                            this.addRessource(i, j + 1, ress * 2); // we make sure that empire can gain power that till the end of item crafting
                        this.tradeNb[i % 8, 1]+=ress ;
                    }
                }
            }
        }
        /// <summary>
        /// Estimates the per-turn change of one resource. It starts from production, subtracts a
        /// running sale of this type, adds the gain from selling the type below, subtracts the
        /// embassy capacity for each outgoing gift in slot type-1, and adds each giver's capacity
        /// for incoming gifts. Example for type 1: wood 5, a sale of slot 0 at rate 10 and one
        /// outgoing gift at capacity 17 give 5 + 10 - 17 = -2. AI doubling is not included.
        /// </summary>
        public int getGathered(int num, int type)
        {
            int materiel = 0;
            if (type == 0)
                materiel = groundNb[num] + 10 * mill[num];
            else if (type == 1)
                materiel = wood[num];
            else if (type == 2)
                materiel = stone[num];
            else
                materiel = gold[num];
            if (type != 3 && trade[num, type] != 0 && this.ressource[num, type] > trade[num, type] * this.getMarketCapacity(num)) //we sell 3 an other type -1 gold into 3 ressource
                materiel -= trade[num, type] * this.getMarketCapacity(num);
            if (type != 0 && trade[num, type - 1] != 0 && this.ressource[num, type - 1] > trade[num, type - 1] * this.getMarketCapacity(num))
                materiel += trade[num, type - 1];
            if (type > 0)
            {
                // Outgoing gifts are checked against all eight receivers; incoming ones only
                // against known towns, capped at eight.
                for (int i = 0; i < 8; i++)
                {
                    if (gift[num % 8, i, type - 1])
                        materiel -= this.getEmbassyCapacity(num);
                }
                int campNb = townNb;
                if(campNb>8)
                    campNb=8;
                for (int i = 0; i < campNb; i++)
                {
                    if (gift[i, num % 8, type - 1])
                        materiel += this.getEmbassyCapacity(i);
                }
            }
            return materiel;
        }
        /// <summary>
        /// The doubled branch applies only to camps with pair AI level 2 or more that no human
        /// plays. Example: 4 ground and 2 mills give 24 of resource 0 normally and 44 when doubled;
        /// the ground count itself is not doubled.
        /// </summary>
        private void updateRessources(int i)
        {
            if (!(getAI(i) >= 2 && !G.getGameControl().isPlaying(i)))
            {
                this.addRessource(i, 0, groundNb[i] + 10 * mill[i]);
                this.addRessource(i, 1, wood[i]);
                this.addRessource(i, 2, stone[i]);
                this.addRessource(i, 3, gold[i]);
            }
            else
            {
                this.addRessource(i, 0, groundNb[i] + 20 * mill[i]); //let avoid to multiply each of the resource when calculation materiel
                this.addRessource(i, 1, 2 * wood[i]);
                this.addRessource(i, 2, 2 * stone[i]);
                this.addRessource(i, 3, 2 * gold[i]);
            }
        }
        internal int getTownNb()
        {
            return townNb;
        }
        internal int getRessource(int num, int ress)
        {
            return ressource[num, ress];
        }
        /// <summary>
        /// No lower bound is kept here; updateGift and updateTrade check the stock before they
        /// spend.
        /// </summary>
        internal void useRessource(int _num, int _ress, int _quantity)
        {
            ressource[_num, _ress] -= _quantity;
        }
        internal void addRessource(int _num, int _ress, int _quantity)
        {
            totalRessources[_num, _ress] += _quantity;
            ressource[_num, _ress] += _quantity;
        }
        internal int getTotalRessource(int num, int ress)
        {
            return totalRessources[num, ress];
        }
        /// <summary>
        /// Returns the first town index whose camp entry equals camp1, or -1 when none below townNb
        /// does.
        /// </summary>
        internal int searchAlliedTown(int camp1)
        {
            for (int i = 0; i < townNb; i++)
            {
                if (this.camp[i] == camp1)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Moves one level count by one, then calls resetTown if every level is exactly zero. A
        /// negative count at any level prevents the reset.
        /// </summary>
        internal void changeTower(int camp, bool add, int level)
        {
            if (add == true)
            {
                towerNb[camp, level]++;
            }
            else
            {
                towerNb[camp, level]--;
            }

            //test if there no tower left
            bool towerLeft = true;
            for (int i = 0; i < 4; i++)
            {
                if (towerNb[camp, i] != 0)
                {
                    towerLeft = false;
                }
            }
            if (towerLeft)
            {
                this.resetTown(camp);
            }

        }
        /// <summary>
        /// Grants 1.5 times the building cost in resource 0 and widens townNb. Adding camp 9 first
        /// sets townNb to 10, so camps 0 to 8 also enter every town loop.
        /// </summary>
        internal void addTown(int camp)
        {
            addRessource(camp, 0, D.buildingCost*3/2);
            if (camp >= townNb)
            {
                townNb = camp + 1;
            }
        }
        internal void changeGround(int camp, int val)
        {
            this.groundNb[camp] += val;
        }
        internal void changeWood(int camp, bool add)
        {
            if (add == true)
            {
                wood[camp]++;
            }
            else
            {
                wood[camp]--;
            }
        }
        internal void changeStone(int camp, bool add)
        {
            if (add == true)
            {
                stone[camp]++;
            }
            else
            {
                stone[camp]--;
            }
        }
        internal void changeGold(int camp, bool add)
        {
            if (add == true)
            {
                gold[camp]++;
            }
            else
            {
                gold[camp]--;
            }
        }
        internal void changeMill(int camp, bool add)
        {
            if (add == true)
                mill[camp]++;
            else
                mill[camp]--;
        }
        /// <summary>
        /// Negative counts read as 0.
        /// </summary>
        internal int getTowerNb(int camp, int level)
        {
            if (towerNb[camp, level] < 0)
                return 0;
            return towerNb[camp, level];
        }
        internal int getTrade(int camp, int ress)
        {
            return trade[camp, ress];
        }
        internal void setTrade(int num, int ress, int val)
        {
            if (val != trade[num, ress])
            {
                trade[num, ress] = val;
            }
        }
        /// <summary>
        /// Cycles a rate 0 → 1 → 10 → 100 → 1000 → 0; any other nonzero value is multiplied by 10.
        /// Camp 0 starting a sale shows dialogue 11.
        /// </summary>
        internal void changeTrade(int num, int ress)
        {
            if (trade[num, ress] == 0)
            {
                setTrade(num, ress, 1);
                if (num == 0)
                    D.getTexte().setDialogue(11);
            }
            else
            {
                if (trade[num, ress] == 1000)
                    setTrade(num, ress, 0);
                else
                    setTrade(num, ress, trade[num, ress] * 10);
            }
        }
        /// <summary>
        /// Gives a rate's step, 0 to 4, in the changeTrade cycle; values outside the cycle give -1.
        /// </summary>
        internal int getTradeOrder(int camp, int ress)
        {
            int val = getTrade(camp, ress);
            if (val == 0)
                return 0;
            if (val == 1)
                return 1;
            if (val == 10)
                return 2;
            if (val == 100)
                return 3;
            if (val == 1000)
                return 4;
            return -1;
        }
        /// <summary>
        /// Team value plus one for each active gift in either direction. Same team with two gifts
        /// each way gives 1 + 4 = 5; different teams with one gift gives -2 + 1 = -1.
        /// </summary>
        public int getRelation(int camp, int camp2)
        {
            camp %= 8;
            camp2 %= 8;
            int nb = getTeamValue(camp, camp2);

            for (int i = 0; i < 3; i++)
            {
                if (gift[camp, camp2, i] == true)
                    nb++;
                if (gift[camp2, camp, i] == true)
                    nb++;
            }
            return nb;
        }
        internal bool getGift(int num, int camp2, int ress)
        {
            num %= 8;
            camp2 %= 8;
            return gift[num, camp2, ress];
        }
        internal  void changeGift(int num, int camp2, int ress)
        {
            num %= 8;
            camp2 %= 8;
            setGift(num, camp2, ress, !gift[num, camp2, ress]);
        }
        /// <summary>
        /// Turning a gift on needs the giver to hold at least its embassy capacity of resource
        /// ress+1, otherwise the request is ignored. Turning it off always applies and calls the
        /// map's updateCamp. After either, a positive relation between camps 0 and 4 shows
        /// dialogues 25 and 26.
        /// </summary>
        internal void setGift(int num, int camp2, int ress, bool val)
        {
            num %= 8;
            camp2 %= 8;
            int necessaryResource = this.getEmbassyCapacity(num);
            if (val && necessaryResource <= ressource[num, ress+1])
            {
                if(num==0){
                    D.getTexte().setDialogue(18);
                    D.getTexte().setDialogue(19);
                }
                gift[num, camp2, ress] = val;
            }
            if (!val) // gift canceled
            {
                gift[num, camp2, ress] = val;
                D.getMap().updateCamp();
            }
            if (getRelation(0, 4) > 0)
            {
                D.getTexte().setDialogue(25);
                D.getTexte().setDialogue(26);
            } 
        }
        internal int getMarketNb(int num)
        {
            return marketNb[num];
        }
        internal int getEmbassyNb(int num)
        {
            return embassyNb[num];
        }
        internal void changeEmbassy(int num, bool add)
        {
            if (add) embassyNb[num]++;
            else embassyNb[num]--;
        }
        internal void changeMarket(int num, bool add)
        {
            if (add) marketNb[num]++;
            else marketNb[num]--;
        }
        /// <summary>
        /// Falls by one per embassy with a floor of 5: 0 embassies give 20, 12 give 8, and 15 or
        /// more give 5.
        /// </summary>
        internal int getEmbassyCapacity(int num)
        {
            int capacity = 20 - embassyNb[num];
            if (capacity < 5)
                capacity = 5; // asymptote
            return capacity;
        }
        /// <summary>
        /// Follows the same curve as the embassy capacity, using the market count.
        /// </summary>
        internal int getMarketCapacity(int num)
        {
            int capacity = 20 - marketNb[num];
            if (capacity < 5)
                capacity = 5; // asymptote
            return capacity;
        }
        /// <summary>
        /// Counts the slots, 0 to 3, that pair num gives to pair camp2.
        /// </summary>
        internal int getGiftValue(int num,int camp2)
        {
            num %= 8;
            camp2 %= 8;
            int a = 0;
            for (int i = 0; i < 3; i++)
            {
                if (gift[num, camp2, i] == true)
                    a++;
            }
            return a;
        }
        internal void setAI(int num, int val)
        {
            num %= 8;
            if (AI[num] != val)
            {
                AI[num] = val;
            }
        }
        internal int getAI(int num)
        {
            num %= 8;
            return AI[num];
        }
        /// <summary>
        /// Cycles the pair's AI level 0 → 1 → 2 → 0.
        /// </summary>
        internal void changeIA(int num)
        {
            num %= 8;
            AI[num]++;
            if (AI[num] == 3)
                AI[num] = 0;
        }
        internal void setTeam(int num, int val)
        {
            num %= 8;
            team[num] = val;
        }
        internal int getTeam(int num)
        {
            num %= 8;
            return team[num];
        }
        /// <summary>
        /// Cycles teams 0 to 7; a team of -1 moves to 0.
        /// </summary>
        internal void changeTeam(int num)
        {
            num %= 8;
            team[num]++;
            if (team[num] == 8)
                team[num] = 0;
        }
        /// <summary>
        /// The same pair gives 1, a -1 team on either side gives 0, equal teams give 1 and
        /// different teams give -2.
        /// </summary>
        internal int getTeamValue(int num,int camp2)
        {
            num %= 8;
            camp2 %= 8;
            if (num == camp2)
            {
                return 1;
            }
            if (team[num] == -1 || team[camp2] == -1)
            {
                return 0;
            }
            else if (team[num] > -1 && team[num] == team[camp2])
            {
                return 1;
            }
            else if (team[num] > -1 && team[num] != team[camp2])
            {
                return -2;
            }
            return 0;
        }
        internal int getGroundNb(int num)
        {
            return groundNb[num];
        }
        /// <summary>
        /// Column 0 holds the stock spent on sales, column 1 the amount gained.
        /// </summary>
        internal int getTradeStat(int camp, int way)
        {
            return tradeNb[camp, way];
        }
        internal int getGiftStat(int camp, int way)
        {
            return giftNb[camp, way];
        }
        /// <summary>
        /// cost.X is the amount and cost.Y the resource index; holding exactly the amount is
        /// enough.
        /// </summary>
        internal bool hasEnoughRessource(int camp, Point cost)
        {
            if (getRessource(camp, cost.Y) >= cost.X)
                return true;
            return false;
        }
    }
}
