/*
 * Play whole moves of a one-player free game with the pad. Each test starts one with FreeGame and
 * often lays down a bare world with chosen cities through BlankWorld. It then holds or presses
 * virtual pad buttons, aims at cases and steps frames, and checks map cases, resources and pages.
 * Camp 0 is the player and resources are numbered from 0. Spent measures what a camp has paid by
 * comparing its total with what it holds. Sixty frames stand for one second of game time, the step
 * at which income, trades and gifts are paid.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>Jobs 9 to 13 and 15, played in a free game of one player on a world set by the test.</summary>
    public class PlayTests
    {
        static readonly Point Home = new Point(8, 8);

        /// <summary>The player's city, and a rival's far from it, so that nobody has won.</summary>
        static readonly Point[] TwoCities = { Home, new Point(15, 15) };

        /// <summary>What a camp has paid out of a resource so far.</summary>
        static int Spent(Town T, int camp, int ress)
        {
            // Total received less current stock: a camp that has paid nothing gives 0, and a 250
            // purchase raises the result by 250.
            return T.getTotalRessource(camp, ress) - T.getRessource(camp, ress);
        }

        [Fact]
        public void TheViewZoomsScrollsAtTheEdgeAndFollowsTheMinimap()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                // The zoom starts at 1; one wheel notch up doubles it, and cases grow from 32×24
                // to 64×48.
                Assert.Equal(1f, s.G.masterScale);
                s.Wheel(1);
                Assert.Equal(2f, s.G.masterScale);
                Assert.Equal(new Vector2(64, 48), s.G.getCaseSize());
                // (50,50) falls on the minimap. Holding A there for two frames moves the view,
                // then A is let go so that later presses start from a released button.
                s.Aim(50, 50);
                s.Hold(VirtualPad.A, 0, 2);
                VirtualPad.Press(0, VirtualPad.A, false);
                Point mouse = s.G.getGameControl().getMousePos(0), view = s.D.getWindowManager().getPos(0);
                // The view is centred on the point of the map under the cursor (5 pixels a case).
                Assert.Equal((mouse.X - 5) / 5, (view.X + 300) / 64);
                Assert.Equal((mouse.Y - 5) / 5, (view.Y + 300) / 48);
                // At the right edge of the screen the view scrolls 4 pixels a frame, so 20 pixels
                // over 5 frames.
                s.Aim(800, 300);
                int x = s.D.getWindowManager().getPos(0).X;
                s.Frames(5);
                Assert.Equal(x + 20, s.D.getWindowManager().getPos(0).X);

                // Cases with no deco draw nothing of the building sheet.
                s.BlankWorld();
                // A 3×4 texture of a single colour replaces the building sheet, so any pixel of
                // that colour in the output could only have come from it.
                GraphicsDevice device = s.G.GraphicsDevice;
                Color sheet = new Color(250, 5, 250);
                s.DS.IBuilding = new Texture2D(device, 3, 4);
                s.DS.IBuilding.SetData(Enumerable.Repeat(sheet, 12).ToArray());
                // DDraw and its map drawer are private; they are read by reflection so that
                // highDraw can be called directly into an 800×600 render target.
                object draw = typeof(Game1).GetField("DDraw", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.G);
                MapDraw map = (MapDraw)typeof(DataDraw).GetField("map", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(draw);
                RenderTarget2D target = new RenderTarget2D(device, 800, 600);
                device.SetRenderTarget(target);
                SpriteBatch batch = new SpriteBatch(device);
                s.DS.begin(batch);
                map.highDraw(0);
                s.DS.end(batch);
                device.SetRenderTarget(null);
                Color[] drawn = new Color[800 * 600];
                // The target is read back after it is unbound; the bare world has no deco, so the
                // colour must be absent.
                target.GetData(drawn);
                Assert.DoesNotContain(sheet, drawn);
            });
        }

        [Fact]
        public void LBChoosesABuildingThatIsBuiltPaidAndRemoved()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                s.BlankWorld(TwoCities);
                Town T = s.D.getTown();
                Map map = s.D.getMap();
                // Resource deco 2 goes on (9,9) and (7,10). On odd row 9 the neighbours of (8,9)
                // are (7,8), (8,8), (7,9), (9,9), (7,10) and (8,10), so both lie beside the site.
                map.setDeco(new Point(9, 9), 2);
                map.setDeco(new Point(7, 10), 2);
                T.addRessource(0, 0, 200);
                // Holding LB for one frame opens the building page (11); A picks the highlighted
                // building while LB is still held, and LB is released after that.
                s.Hold(VirtualPad.LeftShoulder, 0, 1);
                Assert.Equal(11, s.M.getPage(0));
                s.Press(VirtualPad.A);
                VirtualPad.Press(0, VirtualPad.LeftShoulder, false);
                // caseSelect (-2,6) holds the chosen building, type 6; (-1,-1) means nothing is
                // chosen.
                Assert.Equal(new Point(-2, 6), s.D.caseSelect[0]);
                s.AimAt(new Point(8, 9));
                Assert.Equal(1, s.D.getCursorType(0, s.G.getGameControl().getMousePos(0)));
                int spent = Spent(T, 0, 0);
                // Building type 6 costs 250 of resource 0 and gathers one resource 1 for each
                // deco-2 case beside it, which makes 2 here.
                s.Press(VirtualPad.A);
                Assert.Equal(6, map.getDeco(new Point(8, 9)));
                Assert.Equal(spent + 250, Spent(T, 0, 0));
                Assert.Equal(2, T.getGathered(0, 1));
                // The first B drops the selection; a second B on the built case removes the
                // building and its gathering.
                s.Press(VirtualPad.B);
                Assert.Equal(new Point(-1, -1), s.D.caseSelect[0]);
                s.Press(VirtualPad.B);
                Assert.Equal(0, map.getDeco(new Point(8, 9)));
                Assert.Equal(0, T.getGathered(0, 1));
            });
        }

        [Fact]
        public void RBSetsATradeThatSellsEachSecondAndTerraformingTurnsWaterToLand()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                s.BlankWorld(TwoCities);
                Town T = s.D.getTown();
                // 6000 of resource 0 covers one second of trade (200) plus the terraforming
                // (5000).
                T.addRessource(0, 0, 5000 + 1000);
                // RB opens the trade page (12); three Ups and two As set a trade of 10 on resource
                // 0.
                s.Hold(VirtualPad.RightShoulder, 0, 1);
                Assert.Equal(12, s.M.getPage(0));
                for (int i = 0; i < 3; i++)
                    s.Press(VirtualPad.Up);
                s.Press(VirtualPad.A);
                s.Press(VirtualPad.A);
                Assert.Equal(10, T.getTrade(0, 0));
                // Five Downs and A choose terraforming, which caseSelect shows as (-2,13), type
                // 13.
                for (int i = 0; i < 5; i++)
                    s.Press(VirtualPad.Down);
                s.Press(VirtualPad.A);
                VirtualPad.Press(0, VirtualPad.RightShoulder, false);
                Assert.Equal(new Point(-2, 13), s.D.caseSelect[0]);
                int spent = Spent(T, 0, 0);
                // One second of a trade of 10 takes 10 × 20 of resource 0 and brings in 10 of
                // resource 1.
                s.Frames(60);
                Assert.Equal(spent + 10 * 20, Spent(T, 0, 0));
                Assert.Equal(10, T.getRessource(0, 1));

                Point water = new Point(9, 8);
                // Ground 0 is water and ground 1 is land; A on the water case terraforms it for
                // 5000.
                s.D.getMap().setGround(water, 0);
                s.AimAt(water);
                spent = Spent(T, 0, 0);
                s.Press(VirtualPad.A);
                Assert.Equal(1, s.D.getMap().getGround(water));
                Assert.Equal(spent + 5000, Spent(T, 0, 0));
            });
        }

        [Fact]
        public void AnotherCampsCaseOpensItsOfferingsAndAGiftIsPaidEachSecond()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                s.BlankWorld(TwoCities);
                Town T = s.D.getTown();
                // 100 of resource 1 funds the gift, which then pays 20 of it each second.
                T.addRessource(0, 1, 100);
                s.AimAt(new Point(15, 15));
                // A on a rival's city opens its offerings (page 13), with caseSelect (-3,1) naming
                // camp 1.
                s.Press(VirtualPad.A);
                Assert.Equal(13, s.M.getPage(0));
                Assert.Equal(new Point(-3, 1), s.D.caseSelect[0]);
                // Rivals start at relation -2; button 11 starts gift kind 0 and lifts the relation
                // to -1.
                Assert.Equal(-2, T.getRelation(0, 1));
                s.Click(11);
                Assert.True(T.getGift(0, 1, 0));
                Assert.Equal(-1, T.getRelation(0, 1));
                s.Frames(60);
                // After one second, 20 has moved: camp 0 keeps 100 - 20 = 80 and camp 1 holds 20.
                Assert.Equal(80, T.getRessource(0, 1));
                Assert.Equal(20, T.getRessource(1, 1));
            });
        }

        [Fact]
        public void TimePaysIncomeEachSecondAndAICampsTrade()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                s.BlankWorld(TwoCities);
                Town T = s.D.getTown();
                // Camp 1 gets AI level 1 and 10000 of resource 0 to sell.
                T.setAI(1, 1);
                T.addRessource(1, 0, 10000);
                s.Frames(10);
                // Within ten frames, the AI sets a trade of 100 on resource 0.
                Assert.Equal(100, T.getTrade(1, 0));
                int food = T.getRessource(0, 0);
                s.Frames(60);
                // Income is one resource 0 for each owned case every second; camp 1's trade of 100
                // brings it 100 of resource 1.
                Assert.Equal(food + T.getGroundNb(0), T.getRessource(0, 0));
                Assert.Equal(100, T.getRessource(1, 1));
            });
        }

        [Fact]
        public void APlayerWithNoGroundLosesAndTheEndPageLeadsBackToTheMenu()
        {
            Session.Play(s =>
            {
                s.FreeGame();
                s.BlankWorld(TwoCities);
                // Removing the city (type 5) at Home leaves camp 0 without a single case.
                s.D.deleteBuilding(Home, 0, 5);
                Assert.Equal(0, s.D.getTown().getGroundNb(0));
                // Ten frames let the game notice the loss: the game ends without victory and shows
                // end page 10.
                s.Frames(10);
                Assert.True(s.D.endGame[0]);
                Assert.False(s.D.victory[0]);
                Assert.Equal(10, s.M.getPage(0));
                // A moves from page 10 to page 14, and a second A goes back to the main menu.
                s.Press(VirtualPad.A);
                Assert.Equal(14, s.M.getPage(0));
                s.Press(VirtualPad.A);
                Assert.True(s.G.inMenu);
                Assert.Equal(1, s.M.getPage(0));
            });
        }
    }
}
