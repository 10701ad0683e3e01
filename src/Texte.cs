/*
 * Loads the localised game strings and dialogue lines from content assets picked by G.langage, and
 * gives each dialogue a speaker vector. setDialogue uses these vectors and the per-dialogue
 * eventDone flags to decide whether a dialogue is queued into the four slots in D.dialogue.
 * isMenuDialogue reads the same vectors for the dialogue Data currently reports. reset() reloads
 * both tables and clears all eventDone flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    class Texte
    {
        Game1 G;
        Data D;
        string[] texte;
        /// <summary>
        /// One row per dialogue with six line strings.
        /// </summary>
        string[,] dialogue;
        int _DialNb = 0;
        bool[] eventDone;
        Vector3[] speaker;

        public Texte(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            reset();
        }

        internal void reset()
        {
            loadTexte();
            loadDialogue();
        }

        // Chargement des textes du jeu
        public void loadTexte()
        {
            // The asset path ends with G.langage, so each language is a separate content asset.
            OText IN = G.Content.Load<OText>("HUD/langage/text" + G.langage);
            int N = IN.nb;

            texte = new string[N];
            for (int i = 0; i < N; i++)
                texte[i] = IN.text[i];
        }

        // Chargement des dialogues du jeu
        public void loadDialogue()
        {
            OText IN = G.Content.Load<OText>("HUD/langage/Dial" + G.langage);

            // Entries come in groups of seven, of which only the first six are kept. With nb = 378
            // there are 54 dialogues; a remainder, as in nb = 380, is dropped. setSpeaker writes
            // indexes up to 53, so this count must be at least 54.
            _DialNb = IN.nb / 7;

            eventDone = new bool[_DialNb];
            dialogue = new string[_DialNb, 6];
            for (int i = 0; i < _DialNb; i++)
                for (int j = 0; j < 6; j++)
                    dialogue[i, j] = IN.text[i * 7 + j];

            // Runs after _DialNb is set because the speaker array is sized from it.
            setSpeaker();
        }

        public string getTexte(int phrase) { return texte[phrase]; }
        internal string getDialogue(int num, int ligne) { return dialogue[num, ligne]; }

        internal void setEventDone(int num)
        {
            // Dialogue 20 is never marked done, so it can be queued again every time.
            if (num != 20) eventDone[num] = true;
        }

        /// <summary>
        /// Queues val into the first slot of D.dialogue that holds -1, out of four. It returns
        /// false when the dialogue is already done, the game kind is not 3, the world does not
        /// match, or all four slots are taken. Queuing does not set eventDone, so the same dialogue
        /// can fill more than one slot until setEventDone is called.
        /// </summary>
        public bool setDialogue(int val)
        {
            if (!eventDone[val] && G.gameKind == 3 && inThisMission(val))
            {
                int i = 0;
                while (i < 4 && D.dialogue[i] != -1) { i++; }

                if (i != 4)
                {
                    D.dialogue[i] = val;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks a town statistic by type 0 to 3 for the given camp and resource; any other type
        /// gives 0.
        /// </summary>
        internal int getValue(int camp, int type, int ress)
        {
            if (type == 0) return D.getTown().getTotalRessource(camp, ress);
            if (type == 1) return D.getTown().getTradeStat(camp, ress);
            if (type == 2) return D.getTown().getGiftStat(camp, ress);
            if (type == 3) return D.getTown().getTowerNb(camp, ress);

            return 0;
        }

        private bool inThisMission(int val)
        {
            // A speaker X of -1 matches every world; this holds for 20, 21 and every index that
            // setSpeaker leaves at its default.
            if (G.worldType == (int)getSpeaker(val).X || getSpeaker(val).X == -1) return true;
            return false;
        }

        public Vector3 getSpeaker(int val) { return speaker[val]; }

        private void setSpeaker()
        {
            // Entries not listed below keep (-1, -1, -1). inThisMission compares X with
            // G.worldType and isMenuDialogue checks whether Y is 0.
            speaker = new Vector3[_DialNb];

            for (int i = 0; i < _DialNb; i++) speaker[i] = new Vector3(-1, -1, -1);
            speaker[0] = new Vector3(7, 0, -1);

            speaker[1] = new Vector3(7, 1, 0);
            speaker[2] = new Vector3(7, 1, 0);
            speaker[3] = new Vector3(7, 1, 0);
            speaker[4] = new Vector3(7, 1, 0);
            speaker[5] = new Vector3(7, 1, 0);
            speaker[6] = new Vector3(7, 1, 0);
            speaker[7] = new Vector3(7, 1, 1);
            speaker[22] = new Vector3(7, 1, 2);

            speaker[8] = new Vector3(0, 1, 0);
            speaker[9] = new Vector3(0, 1, 0);
            speaker[10] = new Vector3(0, 1, 0);
            speaker[11] = new Vector3(0, 1, 0);
            speaker[12] = new Vector3(0, 1, 0);
            speaker[13] = new Vector3(0, 1, 0);

            speaker[23] = new Vector3(0, 1, 5);
            speaker[24] = new Vector3(0, 1, 2);

            speaker[14] = new Vector3(1, 1, 1);

            speaker[15] = new Vector3(1, 1, 0);
            speaker[16] = new Vector3(1, 1, 0);
            speaker[17] = new Vector3(1, 1, 0);
            speaker[18] = new Vector3(1, 1, 0);
            speaker[19] = new Vector3(1, 1, 0);

            speaker[25] = new Vector3(1, 1, 4);
            speaker[26] = new Vector3(1, 1, 0);
            speaker[27] = new Vector3(2, 0, 4);
            speaker[28] = new Vector3(2, 0, 1);
            speaker[29] = new Vector3(2, 0, 2);
            speaker[30] = new Vector3(2, 0, 0);
            speaker[31] = new Vector3(2, 1, 0);
            speaker[32] = new Vector3(2, 1, 7);
            speaker[33] = new Vector3(3, 0, 0);
            speaker[34] = new Vector3(3, 0, 1);
            speaker[35] = new Vector3(3, 1, 2);
            speaker[36] = new Vector3(4, 0, 4);
            speaker[37] = new Vector3(4, 0, 0);
            speaker[38] = new Vector3(4, 0, 6);
            speaker[39] = new Vector3(4, 1, 4);
            speaker[40] = new Vector3(4, 1, 6);
            speaker[41] = new Vector3(5, 0, 3);
            speaker[42] = new Vector3(5, 0, 4);
            speaker[43] = new Vector3(5, 0, 3);
            speaker[44] = new Vector3(5, 0, 4);
            speaker[45] = new Vector3(5, 1, 3);
            speaker[46] = new Vector3(5, 1, 4);
            speaker[47] = new Vector3(5, 1, 3);
            speaker[48] = new Vector3(5, 1, 4);
            speaker[49] = new Vector3(5, 1, 3);
            speaker[50] = new Vector3(6, 0, 4);
            speaker[51] = new Vector3(6, 0, 3);
            speaker[52] = new Vector3(6, 0, 7);
            speaker[53] = new Vector3(6, 0, 0);

            speaker[20] = new Vector3(-1, 1, -1);
            speaker[21] = new Vector3(-1, 1, -1);
        }

        internal bool isMenuDialogue()
        {
            // D.getDialogue() returning -1 means no dialogue, and that case is reported as false.
            int val = D.getDialogue();

            if (val != -1 && speaker[val].Y == 0) return true;
            return false;
        }
    }
}
