/*
 * Saved settings: music and sound volume, campaign flag, scale factor.
 */
using Microsoft.Xna.Framework;

namespace Diplomatie
{
    public class SaveInfo{

        public int music = 6;
        public int sound = 6;

        public int campaign = 0; // 0-not complete, 1-complete

        public float _XBOXScale = 0.95f;
        

    }
}
