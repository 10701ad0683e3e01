/*
 * Play the menus through a session: each test starts the game in Session.Play, steps it by frames,
 * moves a pad's cursor with Aim, presses buttons with Click, then reads pages, button states,
 * sound and save values back from the game. A pad has to claim the game with Claim before the main
 * menu (page 1) answers. The pages seen here are 0 the welcome page, 1 the main menu, 2 help, 3
 * options, 4 credits and 5 the map. Saves go under s.Saves in a folder named after the game, and
 * the options test keeps one such folder across two sessions so that the second start reads what
 * the first one wrote.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>Jobs 1 to 5: the start, the welcome page, the main menu, help, credits and options.</summary>
    public class MenuTests
    {
        [Fact]
        public void TheSplashGivesWayToTheWelcomePageWithACursorPerPad()
        {
            Session.Play(s =>
            {
                // 190 frames take the game past the splash; the assertion asks only that at least
                // three seconds have been counted.
                s.Frames(190);
                Assert.True(s.G.secondes >= 3);
                // Each frame draws with the same sprite batch.
                FieldInfo batch = typeof(Game1).GetField("batch", BindingFlags.NonPublic | BindingFlags.Instance);
                // The field is private, so it is read by reflection both before and after one more
                // frame.
                object first = batch.GetValue(s.G);
                s.Frames(1);
                Assert.Same(first, batch.GetValue(s.G));
                // Before any claim, all four pads sit on page 0 and each one counts as playing.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(0, s.M.getPage(i));
                    Assert.True(s.G.isPlaying(i));
                }
            });
        }

        [Fact]
        public void APadClaimsTheGameAndTheSaveIsLoaded()
        {
            Session.Play(s =>
            {
                // The save is written before Claim so that it is there when the game loads it: a
                // folder named after the game holds the game's name plus .sav, the layout a
                // storage container opens.
                string folder = Path.Combine(s.Saves, s.G.gameName);
                Directory.CreateDirectory(folder);
                using (FileStream file = File.Create(Path.Combine(folder, s.G.gameName + ".sav")))
                    new XmlSerializer(typeof(SaveInfo)).Serialize(file, new SaveInfo { music = 2, campaign = 3, _XBOXScale = 1 });
                // Pad 1 of the two attached claims the game: every cursor moves to the main menu,
                // and pad 1 becomes the only player.
                s.Claim(1);
                for (int i = 0; i < 4; i++)
                    Assert.Equal(1, s.M.getPage(i));
                Assert.Equal(1, s.G.getOnlyPlayer());
                Assert.Equal("Play", s.M.getButtonText(1, 0));
                // Music 2, campaign 3 and scale 1 come from the file just written.
                Assert.Equal(2, s.D.getSoundManager().getMusicVolume());
                Assert.Equal(3, s.G.campaign);
                Assert.Equal(1f, s.G.getXBOXScale());
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }, pads: 2);
        }

        [Fact]
        public void TheMainMenuLightsTheButtonUnderTheCursorAndPlayOpensTheMapPage()
        {
            Session.Play(s =>
            {
                s.Claim();
                // Button 1's top-left corner plus 20 pixels lands inside it, so getBFly reports 1
                // as the button under the cursor.
                Vector2 help = s.M.getButtonPos(0, 1);
                s.Aim((int)help.X + 20, (int)help.Y + 20);
                Assert.Equal(1, s.M.getBFly(0));
                // Clicking button 0 (Play) opens page 5 on an 18×18 map, with camp 0's tower
                // standing on camp 0's ground.
                s.Click(0);
                Assert.Equal(5, s.M.getPage(0));
                Assert.Equal(new Point(18, 18), s.G.mapSize);
                Assert.Equal(0, s.D.getMap().getCamp(s.Tower(0)));
            });
        }


        [Fact]
        public void TheTrialOffersBuyWhereTheFullVersionShowsTheCredits()
        {
            // Console output is captured for the first session and put back in finally, even if
            // that session fails, so that the guide's message can be checked afterwards.
            StringWriter console = new StringWriter();
            TextWriter was = Console.Out;
            Console.SetOut(console);
            try
            {
                Session.Play(s =>
                {
                    s.Claim();
                    // In trial, button 3 leaves the menu on page 1, and the guide's sign-in
                    // message is written to the console.
                    s.Click(3);
                    Assert.Equal(1, s.M.getPage(0));
                });
            }
            finally { Console.SetOut(was); }
            Assert.Contains("sign-in", console.ToString());
            Session.Play(s =>
            {
                // Leaving trial before the claim makes button 3 open the credits (page 4), whose
                // button 0 leads back to the main menu.
                Guide.IsTrialMode = false;
                s.Claim();
                s.Click(3);
                Assert.Equal(4, s.M.getPage(0));
                s.Click(0);
                Assert.Equal(1, s.M.getPage(0));
            });
        }

        [Fact]
        public void HelpShowsItsTextsAndBackReturns()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(1);
                Assert.Equal(2, s.M.getPage(0));
                // Page 2's first button reads Back.
                Assert.Equal("Back", s.M.getButtonText(0, 0));
                s.Click(0);
                Assert.Equal(1, s.M.getPage(0));
            });
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            Session.Play(s =>
            {
                bool exiting = false;
                // The Exiting event marks the end of the program; button 4 of the main menu raises
                // it.
                s.G.Exiting += (o, e) => exiting = true;
                s.Claim();
                s.Click(4);
                Assert.True(exiting);
            });
        }

        [Fact]
        public void OptionsAreSavedOnBackAndLoadedAtTheNextStart()
        {
            // A fresh temporary folder is shared by both sessions, so the second session reads
            // only what the first one saved.
            string saves = Path.Combine(Path.GetTempPath(), "diplomatie-test-" + Guid.NewGuid());
            Session.Play(s =>
            {
                s.Claim();
                s.Click(2);
                Assert.Equal(3, s.M.getPage(0));
                // Each click on options button 1 steps the music down by 2 and wraps from 0 to 8,
                // giving 4, 2, 0, 8, 6.
                int[] volumes = new int[5];
                for (int i = 0; i < 5; i++)
                {
                    s.Click(1);
                    volumes[i] = s.D.getSoundManager().getMusicVolume();
                }
                Assert.Equal(new[] { 4, 2, 0, 8, 6 }, volumes);
                // A sixth click lands on 4, which MediaPlayer hears as a volume of 0.4, a tenth of
                // the setting.
                s.Click(1);
                Assert.Equal(0.4f, MediaPlayer.Volume, 3);
                float scale = s.G.getXBOXScale();
                // LB adds 0.025 to the scale and RB takes 0.025 off, so one LB and two RBs end
                // 0.025 below the starting value.
                s.Press(VirtualPad.LeftShoulder);
                Assert.Equal(scale + 0.025f, s.G.getXBOXScale(), 3);
                s.Press(VirtualPad.RightShoulder);
                s.Press(VirtualPad.RightShoulder);
                Assert.Equal(scale - 0.025f, s.G.getXBOXScale(), 3);
                // The campaign is set by hand so that it is saved too; Back (button 0) writes the
                // save and returns to page 1.
                s.G.campaign = 2;
                s.Click(0);
                Assert.Equal(1, s.M.getPage(0));
            }, saves: saves);
            Session.Play(s =>
            {
                s.Claim();
                Assert.Equal(4, s.D.getSoundManager().getMusicVolume());
                Assert.Equal(2, s.G.campaign);
                // 0.875 is the starting value less 0.025, so the first session began at a scale of
                // 0.9.
                Assert.Equal(0.875f, s.G.getXBOXScale(), 3);
            }, saves: saves);
        }
    }
}
