/*
 * Plays background music through XNA's static MediaPlayer, which holds the playback state, and
 * sets the music and sound volume. load fills a three-song array. After that, updateSlow starts a
 * new random song whenever the player is stopped and menu page 0 is not showing. Volumes are
 * stored as integers and divided by 10 when they are passed to MediaPlayer or SoundEffect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Diplomatie
{
    class SoundManager
    {
        private Data D;
        private Game1 G;
        private Song[] song;
        private MediaLibrary sampleMediaLibrary;
        private SoundEffect[] Fx;
        /// <summary>
        /// Index of the song in use; chooseMusic and setMusic change it, and playback reads it.
        /// </summary>
        public int songNum = 0;
        private int  musicStart = 0;
        private int musicNb = 3;
        private int musicVolume = 6;
        private int soundVolume = 6;
        public SoundManager(Game1 G, Data D){
            this.G = G;
            this.D = D;
            song = new Song[musicNb];
            sampleMediaLibrary = new MediaLibrary();
            Fx = new SoundEffect[0];
        }
        internal void updateSlow()
        {
            // MediaState.Stopped is true both when a song has ended and when none has started yet.
            // No song is chosen while getPage(0) returns 0.
            if (MediaPlayer.State == MediaState.Stopped  && G.getMenu().getPage(0) != 0)
            {
                chooseMusic();
            }
        }
        internal void chooseMusic()
        {
            //we chose one of the music
            int num = D.getRandom().Next(musicNb);
            // Redraws until the pick differs from the current song, so the same track never plays
            // twice in a row. This needs musicNb above 1 to end. With songNum starting at 0, the
            // first pick is 1 or 2.
            while (this.songNum == num)
            {
                num = D.getRandom().Next(musicNb);
            }

            this.songNum = num;
            playMusic(songNum);
        }

        internal void load(ContentManager content)
        {
            // Must run before any playback, because the song entries stay null until these loads.
            song[0] = content.Load<Song>("music/Folk Round");
            song[1]= content.Load<Song>("music/Finding the Balance");
            song[2] = content.Load<Song>("music/Chee Zee Cave");
        }
        public void playMusic(){
            stopMusic();
            playMusic(this.songNum);
        }
        public void stopMusic()
        {
            // Errors from MediaPlayer are caught and written to the console instead of being
            // thrown on.
            try
            {
                MediaPlayer.Stop();
            }
            catch
            {
                Console.Write("MediaPlayer can't stop a song\n");
            }
        }
        internal void playMusic(int num)
        {
            try
            {
                this.musicStart = (int)G.secondes;
                
                MediaPlayer.Play(song[this.songNum]);
            }
            catch
            {
                Console.Write("MediaPlayer can't lauch a song\n");
            }
        }
        internal void playSound(int num)
        {
            Fx[num].Play();
        }
        internal void pauseMusic()
        {
            MediaPlayer.Pause();
        }
        internal void resumeMusic()
        {
            MediaPlayer.Resume();
        }
        internal void setMusic(int num)
        {
            // Playback restarts only when the index changes, so picking the current song leaves it
            // playing.
            if (num != this.songNum)
            {
                this.songNum=num;
                this.playMusic();
            }
        }
        internal void setMusicVolume(int music)
        {
            this.musicVolume = music;
            MediaPlayer.Volume = music / 10.0f;
        }
        internal void setSoundVolume(int sound)
        {
            this.soundVolume = sound;
            SoundEffect.MasterVolume = sound / 10.0f;
        }
        internal int getMusicVolume()
        {
            return this.musicVolume;
        }
        internal int getSoundVolume()
        {
            return this.soundVolume;
        }
        internal void changeMusicVolume()
        {
            // Each call lowers the volume by 2 and adds 10 once it drops below 0. Starting from 6
            // it goes 4, 2, 0, 8, 6.
            this.musicVolume -= 2;
            if (this.musicVolume < 0)
                this.musicVolume += 10;
            MediaPlayer.Volume = this.musicVolume / 10.0f;
        }
        internal void changeSoundVolume()
        {
            // Cycles the same way as the music volume.
            this.soundVolume -= 2;
            if (this.soundVolume < 0)
                this.soundVolume += 10;
            SoundEffect.MasterVolume = this.soundVolume / 10.0f;
        }
    }
}
