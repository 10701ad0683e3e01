/*
 * Stores fixed per-type unit statistics in parallel arrays indexed by unit type. The constructor
 * fills them once through setInfo, and each getter reads one array by index.
 */
namespace Diplomatie
{
    class PersoInfo
    {
        int[] STR;
        int[] DEX;
        int[] DEF;
        int[] EYE;
        int[] typeAttack;
        int[] shootGraph;
        int[] ressource;
        /// <summary>
        /// Length of every stat array; valid type indices are 0 to 35.
        /// </summary>
        int typeNb = 36;

        public PersoInfo()
        {
            STR=new int[typeNb];
      	    DEX=new int[typeNb];
	        DEF=new int[typeNb];
	        EYE=new int[typeNb];
            typeAttack = new int[typeNb];
            shootGraph = new int[typeNb];
            ressource = new int[typeNb];

            setInfo();
            
        }

        /// <summary>
        /// Gives every type STR 2, DEX 2, DEF 2, EYE 4 and ressource -1; type 0 alone has
        /// typeAttack 0 and shootGraph 0, all other types 1.
        /// </summary>
        private void setInfo()
        {
            for (int i = 0; i < typeNb; i++)
            {
                shootGraph[i] = 1;
                ressource[i] = -1;
                if (i == 0)
                {
                    shootGraph[i] = 0;
                    STR[i] = 2;
                    DEX[i] = 2;
                    DEF[i] = 2;
                    EYE[i] = 4;
                    typeAttack[i] = 0;
                }
                else  
                {
                    STR[i] = 2;
                    DEX[i] = 2;
                    DEF[i] = 2;
                    EYE[i] = 4;
                    typeAttack[i] = 1;

                }
            }
        }

        /// <summary>
        /// The getters do no range check, so an index outside 0 to 35 throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal int getSTR(int num)
        {
            return STR[num];
        }

        internal int getDEX(int num)
        {
            return DEX[num];
        }

        internal int getDEF(int num)
        {
            return DEF[num];
        }

        internal int getEYE(int num)
        {
            return EYE[num];
        }

        internal int getTypeAtt(int num)
        {
            return typeAttack[num];
        }

        internal int getShootGraph(int num)
        {
            return shootGraph[num];
        }

        internal int getRessource(int num)
        {
            return ressource[num];
        }


        
    }
}
