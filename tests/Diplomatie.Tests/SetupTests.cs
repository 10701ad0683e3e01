/*
 * Each test drives a fresh game through Session.Play with virtual pad presses and clicks on menu
 * buttons by index, then checks the game's public fields and its Data. Every test starts with
 * Claim, since the welcome page takes one A before the main menu answers. Some tests write fields
 * such as campaign, gameKind or mapSize directly, to reach a state that would take many clicks.
 * Pages are compared by number, as the game numbers them.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>Jobs 6, 7, 8, 14 and 16: the map page, the players page, a campaign's start, the pause page, the trial.</summary>
    public class SetupTests
    {
        [Fact]
        public void TheMapPageRegeneratesSwitchesAndPreviewsTheWorld()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(0);
                // Clone keeps a snapshot, so the comparison below still holds even if getGround
                // hands back the live array that the second Click(0) regenerates.
                int[,] first = (int[,])s.D.getMap().getGround().Clone();
                s.Click(0);
                // Cast<int> flattens both 2D arrays into sequences, so xUnit compares them cell by
                // cell.
                Assert.NotEqual(first.Cast<int>(), s.D.getMap().getGround().Cast<int>());
                Assert.Equal(3, s.G.gameKind);
                Assert.Equal(7, s.G.worldType);
                // While gameKind is 3, button 4 leaves worldType at 7; once button 3 has set
                // gameKind to 0, the same button moves worldType to 1.
                s.Click(4);
                Assert.Equal(7, s.G.worldType);
                s.Click(3);
                Assert.Equal(0, s.G.gameKind);
                s.Click(4);
                Assert.Equal(1, s.G.worldType);
                s.Click(5);
                Assert.Equal(new Point(24, 24), s.G.mapSize);
                Assert.Equal(3, s.D.getPlayerNb());
                s.Click(6);
                Assert.Equal(5, s.D.getPlayerNb());
                // Frames(1) draws its frame, so the minimap is rendered before it is read; the
                // 128*128 buffer must match the texture's size for GetData.
                s.Frames(1);
                Color[] preview = new Color[128 * 128];
                s.DS.IMiniMap.GetData(preview);
                Assert.Contains(Color.DarkBlue, preview);
                Assert.Contains(Color.LightGreen, preview);
                Assert.Contains(Color.DimGray, preview);
                // Each of the five camps must hold some ground after the preview.
                Assert.Equal(5, Enumerable.Range(0, 5).Count(camp => s.D.getTown().getGroundNb(camp) > 0));
                // The island's coast follows each side of a world wider than it is high.
                s.G.mapSize = new Point(24, 18);
                // reset runs after the new size is set, so the generator works on a 24x18 map.
                s.D.reset();
                s.G.worldType = 7;
                s.D.getGenerator().generate();
                Assert.Equal(0, s.D.getMap().getGround(new Point(23, 17)));
            });
        }

        [Fact]
        public void TheCampaignOffersOnlyTheUnlockedScenarios()
        {
            Session.Play(s =>
            {
                s.Claim();
                // The campaign value is set before the menu opens, so the page shows its
                // scenarios. Button 4 steps through them: 1, 7, 0, then back to 1, so three
                // scenarios are offered.
                s.G.campaign = 2;
                s.Click(0);
                int[] worlds = new int[4];
                worlds[0] = s.G.worldType;
                for (int i = 1; i < 4; i++)
                {
                    s.Click(4);
                    worlds[i] = s.G.worldType;
                }
                Assert.Equal(new[] { 1, 7, 0, 1 }, worlds);
            });
        }

        [Fact]
        public void ThePlayersPageSetsTheCampsAndASecondPadJoinsForASplitScreen()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(0);
                s.Click(3);
                s.Click(1);
                Assert.Equal(6, s.M.getPage(0));
                s.Click(2);
                Assert.Equal(1, s.D.getTown().getAI(0));
                s.Click(3);
                Assert.Equal(1, s.D.getTown().getTeam(0));
                // Pad 1 exists because Play gets pads: 2, and it joins with its own A.
                s.Press(VirtualPad.A, 1);
                Assert.True(s.G.isPlaying(1));
                s.Press(VirtualPad.Back, 1);
                Assert.False(s.G.isPlaying(1));
                s.Press(VirtualPad.A, 1);
                s.Click(0);
                Assert.False(s.G.inMenu);
                Assert.Equal(15, s.M.getPage(1));
                Assert.Equal(2, s.G.getPlayerNb());
                // With two players, masterScale doubles and getScale halves _Scale.
                Assert.Equal(2f, s.G.masterScale);
                Assert.Equal(s.G._Scale / 2, s.G.getScale());
                // The four quarters fill the screen's safe area.
                Viewport safe = s.G._ViewPortXBOX, first = s.G._ViewPortSplit[0], last = s.G._ViewPortSplit[3];
                Assert.Equal(new Point(safe.X, safe.Y), new Point(first.X, first.Y));
                // A gap of up to one pixel is allowed, since splitting the safe area into quarters
                // can round down.
                Assert.InRange(safe.X + safe.Width - (last.X + last.Width), 0, 1);
                Assert.InRange(safe.Y + safe.Height - (last.Y + last.Height), 0, 1);
                // On its end page a player leaves with its own A, not with another player's.
                s.M.setPage(1, 14);
                // Pad 0's A must not take pad 1 off its end page.
                s.Press(VirtualPad.A, 0);
                Assert.True(s.G.isPlaying(1));
                s.Press(VirtualPad.A, 1);
                Assert.False(s.G.isPlaying(1));
                Assert.Equal(1, s.G.getPlayerNb());
            }, pads: 2);
        }

        [Fact]
        public void ACampaignStartsAtOnceWithItsDialogues()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(0);
                s.Click(1);
                Assert.False(s.G.inMenu);
                Assert.Equal(15, s.M.getPage(0));
                Assert.Equal(new[] { 0, 1, 2, -1 }, s.D.dialogue);
                // B drops the first dialogue; the rest shift forward and -1 fills the freed slot.
                s.Press(VirtualPad.B);
                Assert.Equal(new[] { 1, 2, -1, -1 }, s.D.dialogue);
            });
        }

        [Fact]
        public void StartPausesAndThePausePageResumesOrEndsTheGame()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(0);
                s.Click(1);
                s.Press(VirtualPad.Start);
                Assert.True(s.G.pause);
                Assert.Equal(10, s.M.getPage(0));
                s.Press(VirtualPad.Back);
                Assert.False(s.G.pause);
                Assert.Equal(15, s.M.getPage(0));
                s.Press(VirtualPad.Start);
                // On the pause page, button 11 resumes play and button 12 sends the player to page
                // 14.
                s.Click(11);
                Assert.False(s.G.pause);
                Assert.Equal(15, s.M.getPage(0));
                s.Press(VirtualPad.Start);
                s.Click(12);
                Assert.False(s.G.pause);
                Assert.Equal(14, s.M.getPage(0));
            });
        }

        [Fact]
        public void TheTrialRefusesLargeWorldsAndEndsAfterTheThirdWorld()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.Click(0);
                s.Click(3);
                // Two clicks on button 5 make the world too large for the trial, so Start (button
                // 1) leaves the page at 5.
                s.Click(5);
                s.Click(5);
                Assert.False(s.D.isPlayable());
                s.Click(1);
                Assert.Equal(5, s.M.getPage(0));
                Assert.True(s.G.trial);

                // The trial's end is reached by setting the world by hand and joining camps 2 and
                // 5 to team 0; one update must then queue dialogues 20 and 21 and set campaign to
                // 5.
                s.G.gameKind = 3;
                s.G.worldType = 3;
                s.D.setWorld();
                s.G.inMenu = false;
                s.D.getTown().setTeam(2, 0);
                s.D.getTown().setTeam(5, 0);
                s.D.update();
                Assert.Contains(20, s.D.dialogue);
                Assert.Contains(21, s.D.dialogue);
                Assert.Equal(5, s.G.campaign);
            });
        }
    }
}
