using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace Diplomatie
{
    class SaveManager
    {
        //initalisation des objets local nécessaires au fonctionnement et des variables globales
        private Game1 G;
        private Data D;
        private SaveInfo SI;
        private string name = "LittleKingdom";
        public StorageDevice device;
        public bool search = false;
        private string path;

        ///<summary>
        ///constructeur par dédauts
        ///</summary>
        /// <param name="G"></param>
        /// <param name="D"></param>
        public SaveManager(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            this.SI = new SaveInfo();
            // Console storage needs the gamer services component before a StorageDevice can be
            // used; on Windows the save path is worked out once here.
            if (!G._XBOX)
                getPath();
            else
                G.Components.Add(new GamerServicesComponent(G));
        }

        /// <summary>
        /// fonction d'obtention du chemin exacte vers le jeu
        /// </summary>
        private void getPath()
        {
            // CodeBase is a URI; the first 6 characters cut off the scheme prefix left by
            // GetDirectoryName, giving a plain local path.
            path = Assembly.GetExecutingAssembly().GetName().CodeBase;
            path = Path.GetDirectoryName(path);
            path = path.Substring(6);
        }

        /// <summary>
        /// fonction pour getter le nom du fichier de sauvegarde WINDOWS
        /// </summary>
        /// <returns></returns>
        private string getFilename()
        {
            // The save file sits in the Content folder next to the executable.
            return path + "\\Content\\" + name + ".sav";
        }

        /// <summary>
        /// getter du container XBOX
        /// </summary>
        /// <param name="storageDevice"></param>
        /// <returns></returns>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            try
            {
                IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);
                // Blocks the calling thread until the container is open.
                result.AsyncWaitHandle.WaitOne();
                StorageContainer container = storageDevice.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();
                return container;
            }
            catch
            {   //si ça fail, on retourn vide
                // A null container makes the OpenFile call throw, which the callers' outer catch
                // handles.
                return null;
            }
        }

        /// <summary>
        /// fonction de chargement du jeu
        /// </summary>
        internal void charger()
        {
            if (!G._XBOX)
            {   //pour WINDOWS
                string filename = getFilename();
                if (System.IO.File.Exists(filename))
                {
                    try
                    {
                        // The stream is closed even when deserializing fails.
                        using (FileStream writeStream = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read))
                        {
                        XmlSerializer s = new XmlSerializer(typeof(SaveInfo));
                        // DTD processing is prohibited when reading the save XML.
                        SI = (SaveInfo)s.Deserialize(XmlReader.Create(writeStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                        // Game settings change only after the whole file is deserialized; a broken
                        // file leaves them untouched.
                        loadData();
                        }
                    }
                    catch {  }
                }
            }
            else //pour XBOX
            {
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = null;
                    try { 
                    container = OpenContainer(device, G.gameName);
                    // FileMode.Open throws when no save exists, which ends in the "no saves"
                    // catch; the container is disposed in any case, so that a save can open it.
                    Stream theFile = container.OpenFile(G.gameName + ".sav", FileMode.Open);
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(SaveInfo));
                            try
                            {
                                SI = (SaveInfo)serializer.Deserialize(XmlReader.Create(theFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }));
                                loadData();
                            }
                            catch { Console.Write("can't load\n"); }
                        }
                        finally
                        {
                            if (null != theFile)
                                theFile.Dispose();
                        }
                    }
                    catch { Console.Write("no saves\n"); }
                    finally
                    {
                        if (null != container)
                            container.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// fonction de sauvegarde du jeu
        /// </summary>
        internal void sauver()
        {   
            // SI is filled from the game before either platform writes it.
            saveData();
            if (!G._XBOX)
            {   //pour WINDOWS
                string filename = getFilename();
                try
                {
                    // File.Create overwrites any earlier save; failures are ignored silently.
                    FileStream writeStream = System.IO.File.Create(filename);
                    XmlSerializer s = new XmlSerializer(typeof(SaveInfo));
                    s.Serialize(writeStream, SI);
                    writeStream.Close();
                }
                catch{ }
            }
            else //pour xbox
                try
                {
                    if (device != null && device.IsConnected)
                    {
                        StorageContainer container = OpenContainer(device, G.gameName);
                        // FileMode.Create replaces the previous console save.
                        Stream theFile = container.OpenFile(G.gameName + ".sav", FileMode.Create);
                        try
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(SaveInfo));
                            try
                            {
                                serializer.Serialize(theFile, SI);
                            }
                            catch { Console.Write("can't save\n"); }
                        }
                        finally
                        {
                            if (null != theFile)   // make sure it gets disposed of properly
                                theFile.Dispose();
                        }
                        container.Dispose();
                    }
                }
                catch { }
        }

        /// <summary>
        /// fonction de chargement des variables globales au variables locales du jeu
        /// </summary>
        private void saveData()
        {
            // The fields written here must match those read back in loadData.
            SI.campaign = G.campaign;
            SI.music = D.getSoundManager().getMusicVolume();
            SI.sound = D.getSoundManager().getSoundVolume();
            SI._XBOXScale = G.getXBOXScale();
        }

        /// <summary>
        /// fonction de chargement des variables locales aux variables globales du jeu
        /// </summary>
        private void loadData()
        {
            G.campaign = SI.campaign;
            D.getSoundManager().setMusicVolume(SI.music);
            D.getSoundManager().setSoundVolume(SI.sound);
            G.setXBOXViewPortScale(SI._XBOXScale);
        }
    }
}
