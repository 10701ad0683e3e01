using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    /// <summary>
    /// A language asset (HUD/langage/textN, DialN): nb entries, one string each.
    /// </summary>
    public class OText
    {
        public int nb;
        public string[] text;
    }

    /// <summary>
    /// Reads an OText from its .xnb: the entry count, then each entry as a string.
    /// </summary>
    public class OTextReader : ContentTypeReader<OText>
    {
        protected override OText Read(ContentReader input, OText existingInstance)
        {
            OText asset = new OText();
            asset.nb = input.ReadInt32();
            asset.text = new string[asset.nb];
            for (int i = 0; i < asset.nb; i++)
                asset.text[i] = input.ReadString();
            return asset;
        }
    }
}
