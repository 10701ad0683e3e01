/*
 * Check single game rules by calling the same methods the game calls, mostly without pad input. A
 * test sets up the world through the session, either with BlankWorld and chosen cities or with a
 * campaign world chosen by gameKind and worldType and built by setWorld. It then changes towns,
 * teams and cases directly and runs one step such as updateLow, update or checkButton. The result
 * is compared with worked numbers. Camps, resources, building types and pages are plain integers:
 * camp 0 is the player, type 5 is a city, and resource 0 is the one paid for each owned case.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>The rules the jobs rest on, each called as the game calls it.</summary>
    public class RuleTests
    {
        [Fact]
        public void TheTrialAllowsOnlySmallWorlds()
        {
            Session.Play(s =>
            {
                // One frame lets the game read trial mode from the guide into G.trial.
                s.Frames(1);
                Assert.True(s.G.trial);
                // In trial only small worlds pass: (0,4) and (1,2) are playable, while (1,3),
                // (2,0) and (4,4) are refused.
                foreach (Point ok in new[] { new Point(0, 4), new Point(1, 2) })
                {
                    s.G.world = ok;
                    Assert.True(s.D.isPlayable());
                }
                foreach (Point refused in new[] { new Point(1, 3), new Point(2, 0), new Point(4, 4) })
                {
                    s.G.world = refused;
                    Assert.False(s.D.isPlayable());
                }
                // Leaving trial and stepping one frame makes even (4,4), still the world set,
                // playable.
                Guide.IsTrialMode = false;
                s.Frames(1);
                Assert.True(s.D.isPlayable());
            });
        }

        [Fact]
        public void TheNumberOfCampsGrowsWithTheWorldAndIsCapped()
        {
            Session.Play(s =>
            {
                int[] camps = new int[5];
                // For world (1,y) the count runs 2, 3, 5, 7, 9 as y goes from 0 to 4, while world
                // (0,6) gives only 6.
                for (int y = 0; y < 5; y++)
                {
                    s.G.world = new Point(1, y);
                    camps[y] = s.D.getPlayerNb();
                }
                Assert.Equal(new[] { 2, 3, 5, 7, 9 }, camps);
                s.G.world = new Point(0, 6);
                Assert.Equal(6, s.D.getPlayerNb());
            });
        }

        [Fact]
        public void ACampaignWorldHasItsTeamsCitiesAndDialogues()
        {
            Session.Play(s =>
            {
                // Kind 3, world 2: a 24×24 map where camps 0 and 1 share team 0, camps 2, 5 and 7
                // each have a team of their own, and camps 3, 4 and 6 have none (-1).
                s.G.gameKind = 3;
                s.G.worldType = 2;
                s.D.setWorld();
                Town T = s.D.getTown();
                Assert.Equal(new Point(24, 24), s.G.mapSize);
                Assert.Equal(new[] { 0, 0, 1, -1, -1, 2, -1, 3 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }.Select(T.getTeam));
                // Only the camps with a team get cities, and the dialogues queued are 27 to 30.
                foreach (int camp in new[] { 0, 1, 2, 5, 7 })
                    Assert.True(T.getGroundNb(camp) > 0);
                foreach (int camp in new[] { 3, 4, 6 })
                    Assert.Equal(0, T.getGroundNb(camp));
                Assert.Equal(new[] { 27, 28, 29, 30 }, s.D.dialogue);
            });
        }

        [Fact]
        public void AButtonIsHitInsideWhenActiveAndTheListCursorOverridesIt()
        {
            Session.Play(s =>
            {
                s.Claim();
                Vector2 pos = s.M.getButtonPos(0, 1), size = s.M.getButtonSize(0, 1);
                // A point 8 pixels inside the bottom-right corner still hits button 1.
                s.Aim((int)(pos.X + size.X) - 8, (int)(pos.Y + size.Y) - 8);
                Assert.Equal(1, s.M.getBFly(0));
                // A point 10 pixels right of the right edge hits nothing, so getBFly gives -1.
                s.Aim((int)(pos.X + size.X) + 10, (int)pos.Y + 10);
                Assert.Equal(-1, s.M.getBFly(0));
                s.Aim((int)pos.X + 10, (int)pos.Y + 10);
                // BInactif is private. Marking [1,1] makes checkButton ignore the button even
                // though the cursor is inside it.
                bool[,] inactive = (bool[,])typeof(Menu).GetField("BInactif", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.M);
                inactive[1, 1] = true;
                s.M.checkButton(0);
                Assert.Equal(-1, s.M.getBFly(0));
                // On pages 11 and 12, a list cursor set to 13 wins over the pointer, so getBFly
                // gives 13.
                foreach (int page in new[] { 11, 12 })
                {
                    s.M.setPage(0, page);
                    s.D.setCursorMenu(0, 13);
                    s.M.checkButton(0);
                    Assert.Equal(13, s.M.getBFly(0));
                }
            });
        }

        [Fact]
        public void TheZoomStaysBetweenHalfAndTwice()
        {
            Session.Play(s =>
            {
                s.BlankWorld();
                // Starting from 1, each -1 halves the zoom down to 0.5 and no lower, and each +1
                // doubles it up to 2 and no higher. So three steps up from 0.5 stop at 2, and
                // cases go from 16×12 to 64×48.
                s.G.updateMasterScale(-1);
                s.G.updateMasterScale(-1);
                Assert.Equal(0.5f, s.G.masterScale);
                Assert.Equal(new Vector2(16, 12), s.G.getCaseSize());
                for (int i = 0; i < 3; i++)
                    s.G.updateMasterScale(1);
                Assert.Equal(2f, s.G.masterScale);
                Assert.Equal(new Vector2(64, 48), s.G.getCaseSize());
            });
        }
        [Fact]
        public void PricesGrowWithWhatTheCampOwnsAndAreChargedToTheirResource()
        {
            Session.Play(s =>
            {
                s.BlankWorld();
                Town T = s.D.getTown();
                // getCost gives (price, resource index). A city costs 250, and 300 once the camp
                // owns one.
                Assert.Equal(new Point(250, 0), s.D.getCost(0, 5));
                s.D.setCity(new Point(8, 8), 0);
                Assert.Equal(new Point(300, 0), s.D.getCost(0, 5));
                // Types 6 to 15 cost 250, except type 13 at 5000. Each is charged to its listed
                // resource: type 10, for example, reads resource[4] = 2.
                int[] resource = { 0, 0, 1, 1, 2, 2, 2, 0, 3, 1 };
                for (int type = 6; type <= 15; type++)
                    Assert.Equal(new Point(type == 13 ? 5000 : 250, resource[type - 6]), s.D.getCost(0, type));
                // Owning a market and an embassy raises types 7 and 10 to 300 while their resource
                // stays the same.
                T.changeMarket(0, true);
                T.changeEmbassy(0, true);
                Assert.Equal(new Point(300, 0), s.D.getCost(0, 7));
                Assert.Equal(new Point(300, 2), s.D.getCost(0, 10));
            });
        }

        [Fact]
        public void BuildingNeedsOwnOrAlliedGroundAndTheResourceBesideIt()
        {
            Session.Play(s =>
            {
                s.BlankWorld();
                Map map = s.D.getMap();
                // Team 2 joins camp 0's team, while camp 1 stays a rival.
                s.D.getTown().setTeam(2, 0);
                s.D.setCity(new Point(4, 4), 0);
                s.D.setCity(new Point(12, 12), 1);
                s.D.setCity(new Point(4, 12), 2);
                // (5,4) is camp 0's own ground beside its city, (8,8) belongs to nobody, and
                // (13,12) is the rival's.
                Assert.True(s.D.isAlliedGround(new Point(5, 4), 0, 6));
                Assert.False(s.D.isAlliedGround(new Point(8, 8), 0, 6));
                Assert.False(s.D.isAlliedGround(new Point(13, 12), 0, 6));
                // On an ally's ground: an empty case, or one of its towers raised a level.
                Assert.True(s.D.isAlliedGround(new Point(5, 12), 0, 6));
                Assert.True(s.D.isAlliedGround(new Point(4, 12), 0, 8));
                Assert.False(s.D.isAlliedGround(new Point(4, 12), 0, 5));
                // Once deco 6 stands on (5,12), the case is no longer empty and type 8 is refused
                // there.
                map.setDeco(new Point(5, 12), 6);
                Assert.False(s.D.isAlliedGround(new Point(5, 12), 0, 8));

                Point site = new Point(5, 4);
                // Type 6 needs deco 2 beside the site. On even row 4, (5,4) has the neighbours
                // (5,3), (6,3), (4,4), (6,4), (5,5) and (6,5), so deco 2 on (6,4) is enough.
                Assert.False(s.D.isConstructionOk(0, site, 6));
                map.setDeco(new Point(6, 4), 2);
                Assert.True(s.D.isConstructionOk(0, site, 6));
                // Deco 2 beside the site does not satisfy types 9 or 12.
                Assert.False(s.D.isConstructionOk(0, site, 9));
                Assert.False(s.D.isConstructionOk(0, site, 12));
                // Terraforming (type 13) is refused on land and allowed on water (ground 0), where
                // a city (type 5) is refused.
                Assert.False(s.D.isConstructionOk(0, new Point(6, 4), 13));
                Point water = new Point(3, 4);
                map.setGround(water, 0);
                Assert.False(s.D.isConstructionOk(0, water, 5));
                Assert.True(s.D.isConstructionOk(0, water, 13));
            });
        }

        [Fact]
        public void TowersClaimTheCasesAroundThemAndGiveThemBackWhenRemoved()
        {
            Session.Play(s =>
            {
                s.BlankWorld(new Point(8, 8));
                Town T = s.D.getTown();
                Map map = s.D.getMap();
                // A city claims its own case and two rings around it, 1 + 6 + 12 = 19 cases;
                // (10,8) is two cases away and (11,8) three.
                Assert.Equal(19, T.getGroundNb(0));
                Assert.Equal(0, map.getCamp(new Point(10, 8)));
                Assert.Equal(-1, map.getCamp(new Point(11, 8)));
                T.addRessource(0, 1, 250);
                // Tower type 8 costs 250 of resource 1 and claims further out, reaching (13,8).
                Assert.True(s.D.createBuilding(0, new Point(10, 8), 0, 8));
                Assert.Equal(0, T.getRessource(0, 1));
                Assert.Equal(0, map.getCamp(new Point(13, 8)));
                map.setDeco(new Point(13, 8), 2);
                T.addRessource(0, 0, 250);
                // Type 6 at (12,8), whose even-row neighbours include (13,8) with its deco 2,
                // gathers 1 resource 1.
                Assert.True(s.D.createBuilding(0, new Point(12, 8), 0, 6));
                Assert.Equal(1, T.getGathered(0, 1));
                // Removing the tower brings the count back to 19, leaves (13,8) neutral and stops
                // the gathering there.
                s.D.deleteBuilding(new Point(10, 8), 0, 8);
                Assert.Equal(19, T.getGroundNb(0));
                Assert.Equal(-1, map.getCamp(new Point(13, 8)));
                Assert.Equal(0, T.getGathered(0, 1));
            });
        }

        [Fact]
        public void IncomeIsPaidEachSecondAndTradesSellFromAStockAboveTheirCost()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.BlankWorld(new Point(4, 4), new Point(12, 12));
                Town T = s.D.getTown();
                // A food a case and ten a mill; an empire (AI 2) that no pad plays gets its mills and
                // its other resources twice.
                T.changeMill(0, true);
                T.changeWood(0, true);
                T.setAI(1, 2);
                T.changeMill(1, true);
                T.changeWood(1, true);
                // Worked: camp 0 gets 19 for its cases plus 10 for the mill, and 1 resource 1 from
                // wood. Camp 1, at AI 2, gets 19 + 20 and 2.
                int food0 = T.getRessource(0, 0), food1 = T.getRessource(1, 0);
                T.updateLow();
                Assert.Equal(food0 + 19 + 10, T.getRessource(0, 0));
                Assert.Equal(1, T.getRessource(0, 1));
                Assert.Equal(food1 + 19 + 20, T.getRessource(1, 0));
                Assert.Equal(2, T.getRessource(1, 1));
                // Wood is turned off so that later changes to resource 1 come only from trading.
                T.changeWood(0, false);

                int[] sizes = new int[5];
                for (int i = 0; i < 5; i++)
                {
                    // Each changeTrade steps the size through 1, 10, 100 and 1000, then back to 0.
                    T.changeTrade(0, 1);
                    sizes[i] = T.getTrade(0, 1);
                }
                Assert.Equal(new[] { 1, 10, 100, 1000, 0 }, sizes);
                // A trade of 1 on resource 1 costs 20 of it per unit sold. A stock of exactly 20
                // sells nothing; 21 sells one, leaving 1 and bringing in 1 of resource 2.
                T.setTrade(0, 1, 1);
                T.addRessource(0, 1, 19);
                T.updateLow();
                Assert.Equal(20, T.getRessource(0, 1));
                T.addRessource(0, 1, 1);
                T.updateLow();
                Assert.Equal(1, T.getRessource(0, 1));
                Assert.Equal(1, T.getRessource(0, 2));
            });
        }

        [Fact]
        public void GiftsNeedTheirCapacityAndRelationsFollowTeamsAndGifts()
        {
            Session.Play(s =>
            {
                s.BlankWorld(new Point(4, 4), new Point(12, 12), new Point(4, 12));
                Town T = s.D.getTown();
                // Rival camp 1 gives -2. Once camp 2 shares camp 0's team it gives 1, and with no
                // team (-1) it gives 0.
                Assert.Equal(1, T.getTeamValue(0, 8));
                Assert.Equal(-2, T.getTeamValue(0, 1));
                T.setTeam(2, 0);
                Assert.Equal(1, T.getTeamValue(0, 2));
                T.setTeam(2, -1);
                Assert.Equal(0, T.getTeamValue(0, 2));

                // A gift with no stock to pay it is refused; with 20 each of resources 1 and 2,
                // kinds 0 and 1 both start.
                T.setGift(0, 1, 0, true);
                Assert.False(T.getGift(0, 1, 0));
                T.addRessource(0, 1, 20);
                T.addRessource(0, 2, 20);
                T.setGift(0, 1, 0, true);
                T.setGift(0, 1, 1, true);
                Assert.Equal(0, T.getRelation(0, 1));
                Assert.Equal(0, T.getRelation(1, 0));
                // A gift that cannot be paid stops and gives nothing, even beside one that is paid.
                T.useRessource(0, 2, 20);
                // updateLow pays the gifts: kind 0 still moves 20 of resource 1 to camp 1, and
                // kind 1, left without resource 2, ends.
                T.updateLow();
                Assert.True(T.getGift(0, 1, 0));
                Assert.False(T.getGift(0, 1, 1));
                Assert.Equal(20, T.getRessource(1, 1));
                Assert.Equal(0, T.getRessource(1, 2));
            });
        }

        [Fact]
        public void AlliesKeepTheirCasesWhereARivalTakesThem()
        {
            Session.Play(s =>
            {
                // The same layout is built twice on a fresh world, once with camp 1 in camp 0's
                // team and once without.
                foreach (bool allied in new[] { true, false })
                {
                    s.BlankWorld();
                    if (allied)
                        s.D.getTown().setTeam(1, 0);
                    s.D.setCity(new Point(6, 8), 0);
                    s.D.setCity(new Point(9, 8), 1);
                    // (8,8) is two cases from camp 0's city and one from camp 1's. A rival's later
                    // city takes the case, while an ally's leaves it with camp 0.
                    Assert.Equal(allied ? 0 : 1, s.D.getMap().getCamp(new Point(8, 8)));
                }
            });
        }

        [Fact]
        public void ACampaignIsWonWhenAlliedWithEveryCampStillAliveAndTheWinIsSaved()
        {
            Session.Play(s =>
            {
                s.Claim();
                s.G.gameKind = 3;
                s.G.worldType = 0;
                s.D.setWorld();
                s.G.inMenu = false;
                // In campaign world 0, camp 2 joining camp 0's team is not enough while camp 5
                // still holds ground.
                s.D.getTown().setTeam(2, 0);
                s.D.update();
                Assert.False(s.D.endGame[0]);
                Point city = s.Tower(5);
                // Removing camp 5's city (type 5) leaves it no case. Update then declares the win,
                // which pauses the game, raises the campaign to 2, queues dialogue 20 and writes
                // the save.
                s.D.deleteBuilding(city, 5, 5);
                Assert.Equal(0, s.D.getTown().getGroundNb(5));
                s.D.update();
                Assert.True(s.D.victory[0]);
                Assert.True(s.G.pause);
                Assert.Equal(2, s.G.campaign);
                Assert.Contains(20, s.D.dialogue);
                Assert.Contains("<campaign>2</campaign>", File.ReadAllText(Path.Combine(s.Saves, s.G.gameName, s.G.gameName + ".sav")));

                // Progress never goes back: winning an earlier world again keeps the later unlock.
                s.G.campaign = 5;
                // Replaying world 0 with camps 2 and 5 both joined wins at once, and the campaign
                // stays at 5 instead of dropping to 2.
                s.D.setWorld();
                s.G.inMenu = false;
                s.D.getTown().setTeam(2, 0);
                s.D.getTown().setTeam(5, 0);
                s.D.update();
                Assert.True(s.D.victory[0]);
                Assert.Equal(5, s.G.campaign);
            });
        }

        [Fact]
        public void ABeatenCampLosesItsGiftsAndTradeAndItsDialogueIsQueued()
        {
            Session.Play(s =>
            {
                s.G.gameKind = 3;
                s.G.worldType = 5;
                s.D.setWorld();
                // Four calls to checkDialogue move past what setWorld queued, so getDialogue
                // afterwards returns the one queued by camp 6's defeat, 45.
                for (int i = 0; i < 4; i++)
                    s.D.checkDialogue();
                Town T = s.D.getTown();
                Map map = s.D.getMap();
                T.addRessource(0, 1, 100);
                T.addRessource(6, 1, 100);
                // Camp 6 gets gifts both ways and a trade of 10, all of which its defeat must
                // cancel.
                T.setGift(0, 6, 0, true);
                T.setGift(6, 0, 0, true);
                T.setTrade(6, 0, 10);
                // Camp 6 loses every case, then the tower on the last one, as Map.updateCamp does it.
                Point tower = s.Tower(6);
                for (int x = 0; x < s.G.mapSize.X; x++)
                    for (int y = 0; y < s.G.mapSize.Y; y++)
                        if (map.getCamp(new Point(x, y)) == 6)
                            map.setCamp(new Point(x, y), -1);
                // Removing the tower (type 5) on the last case is the step that clears the gifts
                // and the trade.
                s.D.changeBuilding(tower, 6, 5, false);
                Assert.False(T.getGift(0, 6, 0));
                Assert.False(T.getGift(6, 0, 0));
                Assert.Equal(0, T.getTrade(6, 0));
                Assert.Equal(45, s.D.getDialogue());
            });
        }


        [Fact]
        public void NeighboursStopAtTheEdgesAndCasesFollowTheStaggeredRows()
        {
            Session.Play(s =>
            {
                s.BlankWorld();
                Map map = s.D.getMap();
                Point none = new Point(-1, -1);
                // Even rows sit half a case right: (0,0) has no neighbour above or on its left.
                Assert.Equal(new[] { none, none, none, new Point(1, 0), new Point(0, 1), new Point(1, 1) },
                    Enumerable.Range(0, 6).Select(d => map.getVoisin(new Point(0, 0), d)));
                // Odd rows sit on the left: at the right edge, (17,1) still has the case above it.
                Assert.Equal(new[] { new Point(16, 0), new Point(17, 0), new Point(16, 1), none, new Point(16, 2), new Point(17, 2) },
                    Enumerable.Range(0, 6).Select(d => map.getVoisin(new Point(17, 1), d)));
                // Direction 5 is down-right; the bottom-right case (17,17) has nothing there on
                // the 18×18 map.
                Assert.Equal(none, map.getVoisin(new Point(17, 17), 5));
                // Cases of 32x24, rows read a sixth of a case lower.
                Assert.Equal(new Point(3, 5), s.D.getCaseFromPos(new Vector2(100, 130)));
                Assert.Equal(new Point(2, 4), s.D.getCaseFromPos(new Vector2(100, 120)));
                Assert.Equal(new Point(2, 0), s.D.getCaseFromPos(new Vector2(100, 27)));
                Assert.Equal(new Point(3, 1), s.D.getCaseFromPos(new Vector2(100, 28)));
            });
        }
    }
}
