using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    /// <summary>
    /// Hex grid with offset rows: odd rows sit half a tile to the left, so neighbour X depends on
    /// row parity. All per-tile arrays are sized by reset() and must be rebuilt after G.mapSize
    /// changes.
    /// </summary>
    class Map
    {        
        //initialisation des objets local aux objets nécessaires au fonctionnement
        private Game1 G;
        private Data D;
        private Random R;
        //les tableaux des détails de terrain, des camps sur le terrain et du type de sol
        private int[,] deco, camp, ground;
        //les tableaux des voisins de chaques cases du jeu et des influences des villes sur le jeux
        private Point[, ,] voisin;
        /// <summary>
        /// Third index is the camp, 0 to 15; a camp number taken modulo 8 is compared in onBorder
        /// and isOnlyPower.
        /// </summary>
        private int[, ,] influence;
       /// constructeur par défaut
        /// <param name="G"></param>
        /// <param name="D"></param>
        public Map(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            this.R = new Random();
        }

        /// reset la map de jeux

        internal void reset()
        {
            //Taille du tableau
            ground = new int[G.mapSize.X, G.mapSize.Y];
            deco = new int[G.mapSize.X, G.mapSize.Y];
            camp = new int[G.mapSize.X, G.mapSize.Y];
            // Only directions 0 to 5 are given neighbours by initVoisin; any direction from 6 up
            // to D.dirNb stays at (-1,-1) and callers skip it because X is -1.
            voisin = new Point[G.mapSize.X, G.mapSize.Y, D.dirNb];
            influence = new int[G.mapSize.X, G.mapSize.Y, 16];
            // Neighbours are built before init(); neither depends on the other, but both need the
            // arrays allocated just above.
            initVoisin();   //on initialise les voisins
            init();     //on initialise la map
        }

        /// <summary>
        /// fonction des initialisations de la map
        /// </summary>
        /// 
        private void init()
        {
            //pour toutes les cases de la map
            for (int X = 0; X < G.mapSize.X; X++)
                for (int Y = 0; Y < G.mapSize.Y; Y++)
                {
                    //on reset toutes les variables
                    deco[X, Y] = Data.NONE;
                    ground[X, Y] = Data.NONE;
                    // -1 means no owner; setCamp, updateCamp and onBorder all test for it.
                    camp[X, Y] = -1;
                    for (int C = 0; C < 16; C++)
                        influence[X, Y, C] = 0;
                }
        }

        /// <summary>
        /// fonction des initalisations des voisins
        /// </summary>
        private void initVoisin()
        {
            //pour chaques cases de la map
            for (int Xt = 0; Xt < G.mapSize.X; Xt++)
                for (int Yt = 0; Yt < G.mapSize.Y; Yt++)
                {
                    //on reset les six premiers voisins
                    for (int i = 0; i < 6; i++)
                        voisin[Xt, Yt, i] = new Point(-1, -1);

                    // Directions: 0 up-left, 1 up-right, 2 left, 3 right, 4 down-left, 5
                    // down-right. Example: from (3,2), an even row, up-left is (3,1) and up-right
                    // (4,1); from (3,3), an odd row, up-left is (2,2) and up-right (3,2).
                    for (int i = 0; i < D.dirNb; i++) //pour toutes les directions (haut-haut gauche-haut droite - gauche - droitre - bas gauche - bas droite)
                    {
                        //ont reset le voisins
                        voisin[Xt, Yt, i] = new Point(-1, -1);

                        //puis on calcul chaques voisin
                        //ypairs
                        if (i == 0 && Yt > 0)
                        {
                            // Even rows take the same X for the left diagonal and X+1 for the
                            // right; odd rows take X-1 and the same X. A neighbour that would fall
                            // off the map stays at (-1,-1).
                            if (Yt % 2 == 0)
                                voisin[Xt, Yt, i] = new Point(Xt, Yt - 1);
                            else if (Yt % 2 == 1 && Xt > 0)
                                voisin[Xt, Yt, i] = new Point(Xt - 1, Yt - 1);
                        }
                        // The else binds to the inner if, so an odd row always gets (X, Y-1) here,
                        // even at the right edge.
                        if (i == 1 && Yt > 0)
                            if (Yt % 2 == 0 && Xt < G.mapSize.X - 1)
                                voisin[Xt, Yt, i] = new Point(Xt + 1, Yt - 1);
                            else if (Yt % 2 == 1)
                                voisin[Xt, Yt, i] = new Point(Xt, Yt - 1);
                        //xpairs
                        if (i == 2 && Xt > 0)
                            voisin[Xt, Yt, i] = new Point(Xt - 1, Yt);
                        if (i == 3 && Xt < G.mapSize.X - 1)
                            voisin[Xt, Yt, i] = new Point(Xt + 1, Yt);
                        //ypairs
                        if (i == 4 && Yt < G.mapSize.Y - 1)
                        {
                            if (Yt % 2 == 0)
                                voisin[Xt, Yt, i] = new Point(Xt, Yt + 1);
                            else if (Yt % 2 == 1 && Xt > 0)
                                voisin[Xt, Yt, i] = new Point(Xt - 1, Yt + 1);
                        }
                        if (i == 5 && Yt < G.mapSize.Y - 1)
                            if (Yt % 2 == 0 && Xt < G.mapSize.X - 1)
                                voisin[Xt, Yt, i] = new Point(Xt + 1, Yt + 1);
                            else if (Yt % 2 == 1)
                                voisin[Xt, Yt, i] = new Point(Xt, Yt + 1);
                    }
                }
        }

        /// getter du type de terrain
        /// <param name="pos"></param>
        /// <returns>le type du terrain</returns>
        /// 
        internal int getGround(Point pos)
        {
            return ground[pos.X, pos.Y];
        }
        /// <summary>
        /// Returns (-1,-1) when there is no neighbour in that direction; test X before indexing
        /// with the result.
        /// </summary>
        internal Point getVoisin(Point pos, int dir)
        {
            return voisin[pos.X, pos.Y, dir];
        }

        /// setter du type de terrain
        /// <param name="pos"></param>
        /// <param name="val"></param>
        internal void setGround(Point pos, int val)
        {
            ground[pos.X, pos.Y] = val;
        }

        /// setter du type de décors
        /// <param name="pos"></param>
        /// <param name="val"></param>
        internal void setDeco(Point pos, int val)
        {
            //si il y a bien du sol
            if (ground[pos.X, pos.Y] != Data.NONE) deco[pos.X, pos.Y] = val;
        }

        //retourne la valeur de bool de si la case est predifinie ou non
        /// <param name="pos"></param>
        /// <returns></returns>
        internal bool inBorder(Point pos)
        {
            // Valid range is 0 to mapSize-1 on both axes.
            if (!(pos.X >= 0 && pos.Y >= 0 && pos.X <= G.mapSize.X - 1 && pos.Y <= G.mapSize.Y - 1))
                return false;
            return true;
        }

        //renvoie la valeur de bool de si la case du decors est prédéfinie ou non
        /// <param name="pos"></param>
        /// <returns></returns>
        internal bool isDecoFree(Point pos)
        {
            // A deco above 4 counts as a building and blocks the tile; values up to 4 leave it
            // free. Empty ground is never free.
            return inBorder(pos) && !(deco[pos.X, pos.Y] > 4) && !(ground[pos.X, pos.Y] == Data.NONE);
        }

        //renvoie si la case est entièrement libre
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool isFree(Point pos)
        {
            if (!isDecoFree(pos)) return false;
            return true;
        }

        // renvoie la valeur du decors sur la case
        /// <param name="pos"></param>
        /// <returns></returns>
        internal int getDeco(Point pos)
        {
            return deco[pos.X, pos.Y];
        }

        //renvoie le tableau du ground
        /// <returns></returns>
        internal int[,] getGround()
        {
            return ground;
        }

        //renvoie le tableau du decors
        /// <returns></returns>
        internal int[,] getDeco()
        {
            return deco;
        }

        //renvoie le decalage entre les deux point
        /// <param name="last"></param>
        /// <param name="actual"></param>
        /// <returns></returns>
        public Point getDecalage(Point last, Point actual)
        {
            // Per-axis absolute difference in raw array coordinates, ignoring the hex row shift.
            Point tmp = new Point(last.X - actual.X, last.Y - actual.Y);
            if (tmp.X < 0)
                tmp.X = -tmp.X;
            if (tmp.Y < 0)
                tmp.Y = -tmp.Y;
            return tmp;
        }

        //renvoie le plus grand decalage des deux point
        /// <param name="last"></param>
        /// <param name="actual"></param>
        /// <returns></returns>
        public int getMaxDecalage(Point last, Point actual)
        {
            // Chebyshev distance on the array grid, e.g. (1,1) to (4,3) gives 3.
            Point tmp = getDecalage(last, actual);
            if (tmp.X > tmp.Y)
                return tmp.X;
            else
                return tmp.Y;
        }

        //renvoie la distance entre les deux point
        /// <param name="last"></param>
        /// <param name="actual"></param>
        public int getDistance(Point last, Point actual)
        {
            // Manhattan distance on the array grid, e.g. (1,1) to (4,3) gives 5; not a hex step
            // count.
            Point tmp = new Point(last.X - actual.X, last.Y - actual.Y);
            if (tmp.X < 0)
                tmp.X = -tmp.X;
            if (tmp.Y < 0)
                tmp.Y = -tmp.Y;
            return tmp.X + tmp.Y;
        }

        /// <summary>
        /// renvoie un décalage en fonction d'une direction
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        internal Point getDirection(int dir)
        {
            // Square-grid offsets with 8 directions, a different numbering from the hex neighbours
            // in voisin; an unknown dir falls back to up-left.
            if (dir == 0) //up left
                return new Point(-1, -1);
            else if (dir == 1) //up
                return new Point(0, -1);
            else if (dir == 2) //up right
                return new Point(1, -1);
            else if (dir == 3) // left
                return new Point(-1, 0);
            else if (dir == 4) // right
                return new Point(1, 0);
            else if (dir == 5) //dwn left
                return new Point(-1, 1);
            else if (dir == 6) // dwn
                return new Point(0, 1);
            else if (dir == 7) //dwn right
                return new Point(1, 1);
            else
                return new Point(-1, -1); 
        }

        /// getter du camp de la case
        /// <param name="pos"></param>
        /// <returns></returns>
        internal int getCamp(Point pos)
        {
            return camp[pos.X, pos.Y];
        }

        /// <summary>
        /// fonction de la génération d'une zone renvoyé en parémtre 
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="groundType"></param>
        /// <param name="decoType"></param>
        /// <param name="dist"></param>
        public void generateArea(Point pos, int groundType, int decoType, int dist)
        {
            // Covers a square of side 2*dist+1 in array coordinates, not a hex ring; tiles off the
            // map are skipped.
            for (int X = pos.X - dist; X <= pos.X + dist; X++)
                for (int Y = pos.Y - dist; Y <= pos.Y + dist; Y++)
                {
                    //on getter la position
                    Point tmp = new Point(X, Y);
                    if (inBorder(tmp))
                    {
                        //on change le type du sol seulement sur les cases de ce type de sol
                        if (groundType != -1 && ground[X, Y] == Data.stoneGround)
                            ground[X, Y] = groundType;
                        //on change le type du décors si il y a bien un décors
                        if (decoType != -1)
                            deco[X, Y] = decoType;
                    }
                }
        }

        /// setter du camp d'une case et vérifie éventuellement un changement de la ville
        /// <param name="_pos"></param>
        /// <param name="_camp"></param>
        internal void setCamp(Point _pos, int _camp)
        {
            //si une ville il y a eu changement de la ville
            if (camp[_pos.X, _pos.Y] != -1)
                D.getTown().changeGround(camp[_pos.X, _pos.Y], -1);
            //si la ville existe
            if (_camp != -1)
                D.getTown().changeGround(_camp, 1);
            camp[_pos.X, _pos.Y] = _camp;
        }

        /// <summary>
        /// fonction de transfert de ville recursive qui verifie si les cases alentours sont libres
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dec"></param>
        /// <returns></returns>
        internal bool isOwnerFreeArea(Point pos, int dec)
        {
            // dec is the radius: the tile itself plus every tile within dec+1 hex steps must be
            // unowned. Tiles are revisited along several paths, so cost grows as 6^dec.
            bool tmp = camp[pos.X, pos.Y] == -1;
            //pour chaques cases autour
            if (dec >= 0)
                for (int i = 0; i < D.dirNb; i++)
                {
                    Point v = getVoisin(pos, i);
                    if (v.X != -1) tmp = tmp && isOwnerFreeArea(v, dec - 1);  //on appelle si les cases ont des tailles
                }
            return tmp;
        }

        /// <summary>
        /// fonction qui regarde si les positions sont bien sur la map
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        internal Point inBorderValue(Point pos)
        {
            //on bloque les position
            if(pos.X < 0)
                pos.X = 0;
            if (pos.Y < 0)
                pos.Y = 0;
            if (pos.X > G.mapSize.X - 1)
                pos.X = G.mapSize.X - 1;
            if (pos.Y > G.mapSize.Y - 1)
                pos.Y = G.mapSize.Y - 1;

            //on renvoie la position "verifier"
            return pos;
        }

        /// <summary>
        /// ajoute l'influence d'un camp autour d'une position, jusqu'à la distance donnée
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="camp"></param>
        ///<param name="dist"></param>
        /// <param name="val"></param>
        public void setInfluence(Point pos, int camp, int dist, int val)
        {
            //si l'on peut continuer la recursif
            if (dist >= 0)
            {
                //on set l'influence dans le camp sélectionné
                influence[pos.X, pos.Y, camp] += val;
                //vérification des voisins
                for (int i = 0; i < D.dirNb; i++)
                {
                    Point v = getVoisin(pos, i);
                    if (v.X != -1)
                        setInfluence(v, camp, dist - 1, val);
                }
            }

        }

        public void updateCamp()
        {
            //pour toutes les cases on vérifie si changement de camp, de sol, de ville et du decors
            for (int X = 0; X < G.mapSize.X; X++)
                for (int Y = 0; Y < G.mapSize.Y; Y++)
                {
                    Point pos = new Point(X, Y); //on getter la position
                    int owner = camp[pos.X, pos.Y]; //on getter le owner actuel de la case
                    // o.X is the winning camp and o.Y how many camps share the top influence; o.Y
                    // 0 means no influence at all.
                    Point o = getNewOwner(pos, owner); //on getter le nouveau owner

                    int deco = this.deco[X, Y];
                    //influence libre
                    if (o.Y == 1)
                    {
                        // An uncontested winner takes the tile if it is unowned or the current
                        // owner has relation below 1 with the winner; allies never take tiles from
                        // each other.
                        if (owner != o.X && (owner == -1 || D.getTown().getRelation(owner, o.X) < 1))
                        {
                            //set le camp
                            setCamp(pos, o.X);
                            //set la ville
                            if (deco > 4)
                            {
                                // Building is removed from the old owner before being given to the
                                // new one.
                                if (owner != -1) //set l'ancienne ville la détruire si le propriétaire la quitte
                                    D.changeBuilding(pos, owner, deco, false);
                                if (o.X != -1)  //on set la nouvelle ville si l'on en rentre une
                                    D.changeBuilding(pos, o.X, deco, true);
                            }
                        }

                    }   //influence contesté
                    else
                    {
                        // A tie or no influence frees an owned tile, unless the tile is tied with
                        // a camp the owner has relation 1 or more with.
                        if (owner != -1)    //si la case appartient à un camp, il la perd
                        {
                            if (o.Y == 0 || D.getTown().getRelation(owner, o.X) < 1)
                            {
                                setCamp(pos, -1);
                                if (deco > 4) //set l'ancienne ville la détruire si le propriétaire la quitte
                                    D.changeBuilding(pos, owner, deco, false);
                            }
                        }
                    }
                }
        }


        /// <summary>
        /// fonction qui réemet le nouveau owner d'une case
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        private Point getNewOwner(Point pos, int owner)
        {
            Point rtn = new Point();
            int tmp = 0;
            for (int i = 0; i < 16; i++)
            {
                // Only positive influence counts; all zero returns (0,0), with camp 0 not meaning
                // an owner.
                if (influence[pos.X, pos.Y, i] > tmp)
                {
                    tmp = influence[pos.X, pos.Y, i];
                    rtn.X = i;
                    rtn.Y = 1;
                }
                else if (tmp != 0 && tmp == influence[pos.X, pos.Y, i])
                {
                    // In a tie another camp is preferred over the current owner, so updateCamp
                    // checks the relation against a rival, not against itself.
                    if (i != owner) rtn.X = i;
                    rtn.Y += 1;
                }
            }
            return rtn;
        }

        /// getter du camp de la case en function de la position
        /// <param name="pos"></param>
        /// <param name="camp"></param>
        /// <returns></returns>
        internal int getInfluence(Point pos, int camp)
        {
            return this.influence[pos.X, pos.Y, camp];
        }

        /// <summary>
        /// fonction renvoyant si une case est sur la border du camp où il est
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool onBorder(Point pos)
        {
            int camp = getCamp(pos);
            //si il y a influence
            if (camp != -1)
            {
                //on vérifie pour toutes les cases autour si il y a une autre influence
                for (int i = 0; i < D.dirNb; i++)
                {
                    Point v = getVoisin(pos, i);
                    if (v.X != -1)
                    {
                        int tmp = getCamp(v);
                        // A tile is on the border if any neighbour is unowned or held by a camp of
                        // another modulo-8 group with relation below 1.
                        if (tmp == -1 || (camp % 8 != tmp % 8 && D.getTown().getRelation(camp, tmp) < 1))
                            return true;
                    }
                }
            }
            return false;
        }

        /// renvoie le nombre de detail de terrain valable avec val autour d'une position en function du terrain
        /// <param name="pos"></param>
        /// <param name="val"></param>

        internal int getNbNearRessource(Point pos, int val)
        {
            int tmp = 0;
            for (int i = 0; i < D.dirNb; i++)
            { //pour toutes les cases autour
                Point v = getVoisin(pos, i);
                if (v.X != -1)
                {
                    //on vérifie les conditions sur ce type de terrain
                    if(deco[v.X, v.Y] == val && ground[v.X, v.Y] != Data.NONE)
                        tmp += 1;
                }
            }
            return tmp;
        }

        /// renvoie si il y a une ressource valable autour d'une case en function du terrain
        /// <param name="pos"></param>
        /// <param name="val"></param>

        internal bool nearRessource(Point pos, int val)
        {
            bool tmp = false;
            for(int i = 0; i < D.dirNb; i++) //pour les 6 directions
            {
                Point v = getVoisin(pos, i); //on chope la case voisine
                if (v.X != -1) //on vérifie que c'est une case existante
                {
                    // Unlike getNbNearRessource, this rejects stone ground rather than empty
                    // ground.
                    if (deco[v.X, v.Y] == val && ground[v.X, v.Y] != Data.stoneGround)
                        tmp = true;
                }
            }
            return tmp;
        }

        //fonction retournant si une case a uniquement sous son influence une ville
        /// <param name="pos"></param>
        /// <returns></returns>
        internal bool isOnlyPower(Point pos)
        {
            int camp = -1;
            // Only camps below the town count are checked; true also when no camp has influence.
            for(int i = 0; i < D.getTown().getTownNb(); i++)
            {
                if(this.influence[pos.X, pos.Y, i] > 0)
                {
                    if (camp == -1)
                        camp = i;
                    else if (i % 8 != camp % 8)
                        return false;
                }
            }
            return true;
        }
    }
}
