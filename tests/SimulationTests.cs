/*
 * Checks the simulation rules that run without the setup screen: nation generation, bots taking
 * tiles and buying cores, who may fight, truces, wars with their allies and puppets, annexation,
 * destruction, achievement records and opinions. Most tests build a world with Worlds.Generate or
 * a small map drawn through World.Image. They then call the Events singleton or a nation's
 * NationLogic directly, and play frames where a rule works over time. Front, Take, Logic and
 * TileManagerCity are shared helpers. Front lays out a fixed two-nation front line, Take repeats
 * an attack until a tile falls, Logic finds a nation's bot component, and TileManagerCity adds a
 * city together with its neighbouring tiles.
 */
using System.Collections.Generic;
using System.Linq;
using BriveTor.DevTools.UndoRedoSystem;
using UnityEngine;
using Xunit;

public class SimulationTests
{
    [Fact]
    public void B2_GenerateNationsSpawnsNamedColouredNationsWithCapitalsAndCitiesOnLand()
    {
        Play.Start("SampleScene");
        // Each string is a row of map letters: an 8 by 4 coast with water in its upper-right
        // corner.
        Map.instance.CreateMapFromTexture(World.Image("Coast", "LLLLLLWW", "LLLLLLWW", "LLLLLLLW", "LLLLLLLL"));
        Settings.randomNationsToSpawn = 3;
        Settings.randomCitiesToSpawn = 2;
        Assert.True(Events.instance.GenerateNations());
        Play.Frames(1);

        Nation[] nations = Events.activeNations.ToArray();
        Assert.Equal(3, nations.Length);
        // Empty names are dropped before counting, so three distinct non-empty names are required.
        Assert.Equal(3, nations.Select(n => n.name).Where(name => name != "").Distinct().Count());
        Assert.Equal(3, nations.Select(n => (Color32)n.color).Distinct().Count());
        foreach (Nation nation in nations)
        {
            Assert.True(nation.capital.isLand);
            Assert.Same(nation, nation.capital.owner);
            Assert.True(nation.capital.city.isCapital);
            Assert.Equal((Color32)nation.color, (Color32)Map.instance.mainTexture.GetPixel(nation.capital.x, nation.capital.y));
        }
        // Five cities: the three capitals plus the two extra cities asked for.
        Assert.Equal(5, Events.allCities.Count);
        Assert.All(Map.grid.allTheList, t => Assert.Equal(t.isLand, t.owner != null));   // land is shared out, water is not
        // Exactly one NationLogic per generated nation is expected among the scene's objects.
        Assert.Equal(3, Object.FindObjectsOfType<NationLogic>().Count(l => nations.Contains(l.me)));
    }

    [Fact]
    public void B3_SteppingFramesBotsAtWarTakeEachOthersTilesAndEarnGold()
    {
        Nation[] nations = Worlds.Generate(2);
        Nation a = nations[0], b = nations[1];
        // Every tile's owner is recorded before the war so that a changed owner can be spotted
        // frame by frame.
        Dictionary<LandTile, Nation> before = Map.grid.allTheList.ToDictionary(t => t, t => t.owner);
        int[] gold = { a.gold, b.gold };
        Events.instance.TryWar(a, b);

        LandTile taken = null;
        // Up to 600 frames are played, stopping at the first frame in which any tile's owner
        // differs from the record.
        for (int frame = 0; frame < 600 && taken == null; frame++)
        {
            Play.Frames(1);
            taken = Map.grid.allTheList.FirstOrDefault(t => t.owner != before[t]);
        }

        Assert.NotNull(taken);
        // The tile must have moved from the old owner's tile list to the new owner's, and the map
        // must be repainted in the new colour.
        Assert.Contains(taken, taken.owner.tiles);
        Assert.DoesNotContain(taken, before[taken].tiles);
        Assert.Equal((Color32)taken.owner.color, (Color32)Map.instance.mainTexture.GetPixel(taken.x, taken.y));
        // The pair's tiles still total 200, so the capture moved a tile between them rather than
        // freeing one.
        Assert.Equal(200, a.tiles.Count + b.tiles.Count);
        Assert.True(a.income > 0 && b.income > 0);
        // Gold is compared as a whole pair against the starting values.
        Assert.NotEqual(gold, new[] { a.gold, b.gold });
    }

    /// <summary>A land map, three rows of six: column 0 free, Red holding columns 1-2, Blue 3-5, each with its capital on its far side.</summary>
    static (Nation red, Nation blue) Front()
    {
        Play.Start("SampleScene");
        Map.instance.CreateMapFromTexture(World.Image("Front", "LLLLLL", "LLLLLL", "LLLLLL"));
        Nation red = World.Nation("Red", Color.red), blue = World.Nation("Blue", Color.blue);
        // World.Give takes the first and last column: Red gets 1 to 2 and Blue gets 3 to 5.
        World.Give(red, 1, 2);
        World.Give(blue, 3, 5);
        // The cities at (1,1) and (5,1) sit in the middle row on each side's far edge.
        TileManager.Instance.AddCity(Map.grid[1, 1]);
        TileManager.Instance.AddCity(Map.grid[5, 1]);
        return (red, blue);
    }

    /// <summary>The attacker attacks the tile until it is taken, as a bot's attacks do.</summary>
    static void Take(LandTile tile, Nation attacker)
    {
        // At most five attacks are made, stopping as soon as the tile changes hands; the assert
        // fails the test if five were not enough.
        for (int i = 0; i < 5 && tile.owner != attacker; i++) tile.AttemptToTakeTile(attacker);
        Assert.Same(attacker, tile.owner);
    }

    [Fact]
    public void B3_ATileTakenBesideFreeLandWakesTheTilesAroundIt()
    {
        var (red, blue) = Front();
        LandTile corner = Map.grid[4, 2];                          // Blue's, diagonal to the first tile taken

        Take(Map.grid[3, 1], red);                                 // Red also borders the free column
        Assert.True(corner.safe);                                  // its own four sides are still Blue's
        Take(Map.grid[3, 2], red);
        Assert.False(corner.safe);                                 // now Red stands beside it
    }

    [Fact]
    public void B3_AFallenCoreMovesAtOnceAndItsOldOwnerIsReinforced()
    {
        var (red, blue) = Front();
        // A city placed on Blue's tile (3,1) is cored by Blue, so Blue has a core besides its city
        // at (5,1).
        TileManager.Instance.AddCity(Map.grid[3, 1]);
        blue.player.TryCore(Map.grid[3, 1].city);                  // a second core, not the capital
        // The town at (4,0) drops to health 1 after one hit, the value it must climb back from.
        TileManager.Instance.AddCity(Map.grid[4, 0]);
        Map.grid[4, 0].AttemptToTakeTile(red);                     // a town hit once
        Assert.Equal(1, Map.grid[4, 0].health);

        Take(Map.grid[3, 1], red);
        // The city's nation switches as soon as its tile is taken.
        Assert.Same(red, Map.grid[3, 1].city.nation);
        // Ten seconds' worth of frames at 60 each give the reinforcement time to happen.
        Play.Frames(60 * 10);

        Assert.Equal(2, Map.grid[4, 0].health);                    // the old owner's towns are garrisoned again
    }

    [Fact]
    public void B4_AnAttackTrucesTheAttackerWithTheDefendersAlliesNotItsOwn()
    {
        var (red, blue) = Front();
        Nation redAlly = World.Nation("Green", Color.green), blueAlly = World.Nation("Yellow", Color.yellow);
        // Each alliance is built from its leader and one member, and the same object is set on
        // both nations.
        red.alliance = redAlly.alliance = new Alliance(red, new() { redAlly }, false);
        blue.alliance = blueAlly.alliance = new Alliance(blue, new() { blueAlly }, false);

        Take(Map.grid[3, 1], red);

        Assert.True(red.HasTruceWith(blueAlly, out _));
        Assert.False(red.HasTruceWith(redAlly, out _));
    }

    /// <summary>
    /// Finds the bot component whose me field is the given nation; First throws if there is none,
    /// which fails the test.
    /// </summary>
    static NationLogic Logic(Nation nation) => Object.FindObjectsOfType<NationLogic>().First(l => l.me == nation);

    [Fact]
    public void B3_ABotBuysTheCoreItRecordsOnceItsGoldCoversIt()
    {
        Nation[] n = Worlds.Generate(2);
        Nation me = n[0];
        GameManager.instance.playerNation = n[1];                  // one bot buys
        City city = TileManagerCity(me, me.tiles.First(t => t.city == null && t != me.capital));
        // Gold is set to at least 200 plus the cost, so one purchase leaves exactly gold; for
        // example, a cost of 150 gives 200 + 150 = 350 and leaves 200.
        int cost = Logic(me).CorePurchaseCost(), gold = Mathf.Max(200, cost);
        me.gold = gold + cost;

        // Up to 50 frames are played, stopping once the city is a capital.
        for (int frame = 0; frame < 50 && !city.isCapital; frame++)
            Play.Frames(1);

        // The last undo history entry must be the purchase, recording this buyer and this city.
        var bought = Assert.IsType<PurchaseCoreAction>(UndoRedo.history[^1]);
        Assert.Equal((me, city), (bought.buyer, bought.city));
        Play.Frames(5);                                            // no city left to core: no more gold goes
        Assert.Equal(gold, me.gold);
    }

    [Fact]
    public void B3_AStrongestBotWithManyPuppetsWeighsFullUnificationEachPuppetOnce()
    {
        Nation[] n = Worlds.Generate(17);
        Nation me = n[0];
        // Sixteen puppets at combat efficiency 0 serve under a liege at 100.
        foreach (Nation puppet in n.Skip(1))
        {
            puppet.liege = me;
            me.puppets.Add(puppet);
            puppet.combatEfficiency = 0;
        }
        me.combatEfficiency = 100;                                 // the strongest
        (me.personality.conquestUrge, me.personality.peace) = (1, 0);
        me.checkFullUnificationTimer = 60 * 3;

        // Only this thread's allocations are counted, so work on other threads does not affect the
        // bound.
        long before = System.GC.GetAllocatedBytesForCurrentThread();
        Logic(me).ShouldTryFullUnification();
        Assert.True(System.GC.GetAllocatedBytesForCurrentThread() - before < 1_000_000);   // not a list doubled for each puppet
    }

    [Fact]
    public void B3_ABotsCombatEfficiencyGrowsInPercentFromAFloorOfATenth()
    {
        Nation[] n = Worlds.Generate(2);
        NationLogic logic = Logic(n[0]);
        n[0].persMilitaryDescent.meanuess = 0.5f;
        n[0].combatEfficiency = 40;
        logic.UpdateCombatEfficiency();
        Assert.Equal(46, n[0].combatEfficiency);                   // a tenth, 1.25 times at peace, by half the trait

        n[0].persMilitaryDescent.meanuess = 0;
        n[0].combatEfficiency = 2;
        // The timer is set to 1 before the second update, unlike the first.
        logic.combatEfficiencyTimer = 1;
        logic.UpdateCombatEfficiency();
        // From 2, with the trait at zero, the result is raised to 10.
        Assert.Equal(10, n[0].combatEfficiency);
    }

    [Fact]
    public void B4_WhoMayFight()
    {
        Nation[] n = Worlds.Generate(5);
        Events events = Events.instance;
        // A nation may not fight itself, even with the last argument true.
        Assert.False(events.NationsCanFight(n[0], n[0], true));

        events.DoAlliance(n[0], n[1]);
        Assert.False(events.NationsCanFight(n[0], n[1], true));

        n[3].liege = n[2];
        n[2].puppets.Add(n[3]);
        // The liege-puppet pair is refused in both directions and with either flag value.
        Assert.False(events.NationsCanFight(n[2], n[3], true));
        Assert.False(events.NationsCanFight(n[3], n[2], false));

        // The truce is stored only on n[4]'s list, yet the check made from n[0]'s side still sees
        // it.
        n[4].truces.Add(new Truce(n[4].id, n[0].id, 5));
        Assert.False(events.NationsCanFight(n[0], n[4], false));
        // A plain TryWar respects the truce and starts nothing.
        events.TryWar(n[0], n[4]);
        Assert.Empty(Events.activeWars);
        Assert.True(events.NationsCanFight(n[0], n[4], true));   // by hand a truce may be broken
        events.TryWar(n[0], n[4], true);
        Assert.False(events.NationsCanFight(n[0], n[4], true));  // already at war

        // Once n[2] is destroyed, no one may fight it.
        events.DestroyNation(n[2]);
        Assert.False(events.NationsCanFight(n[1], n[2], true));
    }

    [Fact]
    public void B4_TruceEndsWhenItsYearComes()
    {
        Nation[] n = Worlds.Generate(2);
        n[0].truces.Add(new Truce(n[0].id, n[1].id, 1));
        Assert.False(Events.instance.NationsCanFight(n[1], n[0], false));

        // Two years at 60 frames a second, plus one frame, are played.
        Play.Frames((int)(GameplaySettings.secondsPerYear * 60 * 2) + 1);

        Assert.Empty(n[0].truces);
        Assert.False(n[1].HasTruceWith(n[0], out _));
    }

    [Fact]
    public void B4_AnAttackThroughATruceEndsItAndRaisesAWarSoon()
    {
        Nation[] n = Worlds.Generate(2);
        Nation a = n[0], b = n[1];
        b.truces.Add(new Truce(b.id, a.id, 50));
        LandTile tile = b.tiles.First(t => t != b.capital);
        tile.AttemptToTakeTile(a);                                 // as a bot's attack takes a tile
        // The attacked side is flagged as raising an attack at once, before any frame is played.
        Assert.True(b.raisingAttack);
        // The war count is read now so that a new war can be detected after the delay.
        int wars = b.wars.Count;

        Play.Frames(60 * 13);                                      // the delayed answer, with its notifications

        // b's list no longer holds a truce with a.
        Assert.DoesNotContain(b.truces, t => t.GetOther(b) == a);
        Assert.True(b.wars.Count > wars);
    }

    [Fact]
    public void B4_ABotAlliesOnlyWhereTheAllianceRuleAllows()
    {
        Nation[] n = Worlds.Generate(3);
        Events.instance.TryWar(n[0], n[1], true);
        n[0].player.MakeAlliance(n[1]);                            // not with an enemy
        Assert.Empty(Events.alliances);
        // Retried up to 1000 times because the alliance forms only by chance; the loop stops at
        // the first success.
        for (int i = 0; i < 1000 && n[2].alliance == null; i++)
            n[0].player.MakeAlliance(n[2]);                        // by the distance chance
        Assert.Same(n[0].alliance, n[2].alliance);
    }

    [Fact]
    public void B4_TryWarBringsInAlliesAndPuppetsAndJoinsNeighboursWars()
    {
        Nation[] n = Worlds.Generate(5, 30, 10);
        Events events = Events.instance;
        Nation attacker = n[0], target = n[1], ally = n[2], puppet = n[3];
        // The target's ally and the attacker's puppet are linked by hand before the war.
        events.DoAlliance(target, ally);
        puppet.liege = attacker;
        attacker.puppets.Add(puppet);
        puppet.neighbours.Clear();                                 // not next to the target: it follows its liege

        events.TryWar(attacker, target);

        War war = Assert.Single(Events.activeWars);
        // Each side is a list of ids in join order: attacker then puppet, and target then ally.
        Assert.Equal(new[] { attacker.id, puppet.id }, war.attackers);
        Assert.Equal(new[] { target.id, ally.id }, war.defenders);
        Assert.True(ally.IsWarEnemyOf(attacker) && attacker.IsWarEnemyOf(ally) && puppet.IsWarEnemyOf(target));
        Assert.Contains(war, target.wars);

        Nation other = n[4];
        // Only other's neighbour list gains the attacker; the link is one-way.
        other.neighbours.Add(attacker);
        events.TryWar(other, target);                              // a neighbour of an attacker joins that war
        Assert.Single(Events.activeWars);
        Assert.Contains(other.id, war.attackers);
        events.TryWar(attacker, target);                           // no second war on the same side
        Assert.Single(Events.activeWars);
    }

    [Fact]
    public void B4_APuppetLeftAloneInItsAllianceFollowsItsLiegeToWar()
    {
        Nation[] n = Worlds.Generate(4);
        Events events = Events.instance;
        Nation attacker = n[0], target = n[1], puppet = n[2], ally = n[3];
        puppet.liege = attacker;
        attacker.puppets.Add(puppet);
        events.DoAlliance(puppet, ally);
        events.DestroyNation(ally, target);                        // the puppet's alliance keeps only the puppet

        events.TryWar(attacker, target);

        War war = Assert.Single(Events.activeWars);
        Assert.Contains(attacker.id, war.attackers);
    }

    [Fact]
    public void B4_AWarsOnlyDefenderLeavingEndsItForItsAttackers()
    {
        Nation[] n = Worlds.Generate(3);
        Nation leader = n[0], target = n[1], joiner = n[2];
        Events.instance.TryWar(leader, target);
        War war = Events.activeWars[0];
        Events.instance.JoinWar(joiner, war, false, false, false);

        Events.instance.DestroyNation(leader);                     // its defenders leave the war
        // One frame lets the war drop out of both the active list and the joiner's wars.
        Play.Frames(1);

        Assert.DoesNotContain(war, Events.activeWars);
        Assert.DoesNotContain(war, joiner.wars);
    }

    [Fact]
    public void B4_ASavedWarKeepsItsTypeGoalProgressAndOwnTruces()
    {
        Nation[] n = Worlds.Generate(2);
        Events.instance.TryWar(n[0], n[1]);
        War war = Events.activeWars[0];
        (war.warType, war.goal, war.progress) = (WarType.Rebel, 3, w => 2);
        war.truces.Add(new Truce(n[0].id, n[1].id, 5));

        var data = new GameData();
        Events.instance.SaveData(data, false);

        War saved = Assert.Single(data.wars);
        Assert.Equal((WarType.Rebel, 3, 2), (saved.warType, saved.goal, saved.progress(saved)));
        Truce truce = Assert.Single(saved.truces);
        // The saved truce must be a separate object from the live one, yet hold the same nations
        // and end year.
        Assert.NotSame(war.truces[0], truce);
        Assert.Equal((n[0], n[1], war.truces[0].endYear), (truce.na, truce.nb, truce.endYear));
    }

    [Fact]
    public void B4_ABotIntegratesAPuppetOnlyWhileNoNationObjects()
    {
        // Thirteen nations: me, two puppets, and the ten others whose opinions are set below.
        Nation[] n = Worlds.Generate(13);
        Nation me = n[0], liked = n[1], hated = n[2];
        foreach (Nation puppet in new[] { liked, hated })
        {
            puppet.liege = me;
            me.puppets.Add(puppet);
        }
        OpinionManager.UpdateOpinion(me, liked, 30);               // its liege would take it,
        foreach (City city in liked.cities)
            (city.borders, city.isBorder) = (me.cities.ToList(), true);   // it borders its liege alone,
        foreach (Nation other in n.Skip(3))
            OpinionManager.UpdateOpinion(other, liked, 10);        // and ten nations agree
        OpinionManager.UpdateOpinion(n[3], hated, -50);            // one objects to taking the other
        (me.persDistFear.meanuess, me.persInNonlover.meanuess) = (1000, 0);

        Logic(me).IntegratePuppets();

        // liked is absorbed, while hated stays a puppet of me.
        Assert.True(liked.destroyed);
        Assert.False(hated.destroyed);
        Assert.Same(me, hated.liege);
    }

    [Fact]
    public void B4_AlliancesAndUnionsForm()
    {
        Nation[] n = Worlds.Generate(6);
        Events events = Events.instance;
        events.DoAlliance(n[0], n[1]);
        Alliance alliance = Assert.Single(Events.alliances);
        Assert.Same(alliance, n[0].alliance);
        Assert.Same(alliance, n[1].alliance);
        Assert.NotEmpty(alliance.name);
        // The save is taken while the alliance still has two members.
        var saved = new GameData();
        events.SaveData(saved, false);
        events.DoAlliance(n[2], n[0]);                             // a third joins the alliance
        Assert.Equal(new[] { n[0], n[1], n[2] }, alliance.nations);
        Assert.Equal(new[] { n[0].id, n[1].id }, saved.alliances[0].ids);   // the save keeps the alliance as it was

        n[0].player.TryUnion();                                    // its leader makes it a union
        Assert.True(alliance.unified && n[1].IsInUnion());

        n[4].liege = n[3];
        n[3].puppets.Add(n[4]);
        events.DoManualUnion(n[4], new List<Nation> { n[3], n[5] }); // a puppet allies the others but its liege, and proposes the union to both
        Assert.Same(n[4].alliance, n[5].alliance);
        // The liege is left out of the alliance, yet still receives the proposal.
        Assert.Null(n[3].alliance);
        // The proposer's list holds itself and then both others, while the liege's list holds the
        // proposer and n[5].
        Assert.Equal(new[] { n[4], n[3], n[5] }, n[4].proposeUnionAllianceUnion);
        Assert.Equal(new[] { n[4], n[5] }, n[3].proposeUnionAllianceUnion);
    }

    [Fact]
    public void B4_ManualAnnexTakesACityAtATimeThenTheNation()
    {
        // With no extra cities, the city added next must be the last in b's list.
        Nation[] n = Worlds.Generate(2, 20, 10, extraCities: 0);
        Nation a = n[0], b = n[1];
        City extra = TileManagerCity(b, b.tiles.First(t => t.city == null && t != b.capital));
        City last = b.cities[^1];
        Assert.Same(extra, last);

        // The first annex takes only that last city and its tiles; b survives.
        Events.instance.ManualAnnex(a, b);
        Assert.Same(a, extra.nation);
        Assert.Contains(extra, a.cities);
        Assert.All(extra.tilesWithin, t => Assert.Same(a, t.owner));
        Assert.False(b.destroyed);

        Events.instance.ManualAnnex(a, b);                         // the capital goes, and with it the nation
        Assert.True(b.destroyed);
        Assert.Same(a, b.annexor);
        Assert.Contains(b, a.annexedNations);
        Assert.Empty(b.tiles);
        // a then holds all 200 tiles.
        Assert.Equal(200, a.tiles.Count);
        Assert.DoesNotContain(b, Events.activeNations);
    }

    /// <summary>
    /// AddCity runs first so the tile's city is set; the filter then skips that tile and hands the
    /// city only the nation's city-less tiles next to it.
    /// </summary>
    static City TileManagerCity(Nation nation, LandTile tile)
    {
        TileManager.Instance.AddCity(tile);
        tile.city.tilesWithin.AddRange(nation.tiles.Where(t => t.city == null && Map.IsNeighbour(t, tile)));
        return tile.city;
    }

    [Fact]
    public void B4_CheckPuppetActionsPaysDebtsAndAnnexes()
    {
        Nation[] n = Worlds.Generate(2);
        Nation a = n[0], b = n[1];
        Events.instance.TryWar(a, b);
        a.gold = 100;
        b.gold = -30;
        // Returns false on this first pass after covering b's debt from a's gold: 100 becomes 70
        // and -30 becomes 0.
        Assert.False(Events.instance.CheckPuppetActions(Events.activeWars[0]));
        Assert.Equal((70, 0), (a.gold, b.gold));                  // the attacker pays the broke defender's debt

        a.art = 11;
        Play.Frames(90);                                           // past the annexation cooldown
        Events.instance.CheckPuppetActions(Events.activeWars[0]);
        Assert.True(b.destroyed);
        Assert.Same(a, b.annexor);
    }

    [Fact]
    public void B4_AnnexUnionAnnexesTheDefeatedVassalsAndTheLastWarsDefender()
    {
        Nation[] n = Worlds.Generate(4);
        n[1].leader = "Vassal King";
        // One defeated vassal group holds n[1] and n[3], and only n[1] has a leader name.
        n[0].defeatedVassals.Add(new List<Nation> { n[1], n[3] });
        Events.instance.TryWar(n[0], n[2], true);
        n[0].liegeWarDefenseCallCounter = 1;
        n[0].gold = 50;

        Events.instance.AnnexUnion(n[0]);

        Assert.True(n[1].destroyed);                               // a vassal with a leader is annexed
        Assert.False(n[3].destroyed);
        Assert.True(n[2].destroyed);                               // the defender, its one city seized
        Assert.Equal(0, n[0].gold);                                // after all the gold went to it
        Assert.Empty(n[0].defeatedVassals);
        Assert.Equal(0, n[0].liegeWarDefenseCallCounter);
    }

    [Fact]
    public void B4_AnnexUnionOverTwoWarsAnnexesEachPassAndResetsAfterThem()
    {
        Nation[] n = Worlds.Generate(4);
        Nation attacker = n[0], vassal = n[1], older = n[2], newer = n[3];
        // older gets a second city, and both of its cities must go within the one AnnexUnion call.
        TileManagerCity(older, older.tiles.First(t => t.city == null && t != older.capital));
        vassal.leader = "Vassal King";
        attacker.defeatedVassals.Add(new List<Nation> { vassal });
        Events.instance.TryWar(attacker, older, true);
        // The newer war is made with CreateWarObject rather than TryWar, and its defender must
        // survive.
        Events.instance.CreateWarObject(attacker, newer);
        attacker.liegeWarDefenseCallCounter = 2;

        Events.instance.AnnexUnion(attacker);

        Assert.True(vassal.destroyed);
        Assert.True(older.destroyed);                              // a city a pass: both of the older war's defender's
        Assert.False(newer.destroyed);
        Assert.Empty(attacker.defeatedVassals);
        Assert.Equal(0, attacker.liegeWarDefenseCallCounter);
    }

    [Fact]
    public void B4_AnnexUnionStopsOnceAnAnnexEndsAWarItCounts()
    {
        Nation[] n = Worlds.Generate(3);
        Nation attacker = n[0], older = n[1], newer = n[2];
        // An empty vassal group, so only the wars are annexed.
        attacker.defeatedVassals.Add(new List<Nation>());
        Events.instance.TryWar(attacker, older, true);
        Events.instance.CreateWarObject(attacker, newer);
        attacker.liegeWarDefenseCallCounter = 2;

        Events.instance.AnnexUnion(attacker);                      // the first pass takes the older defender's one city

        Assert.True(older.destroyed);
        // Only the newer war remains, with newer as its first defender.
        Assert.Equal(newer.id, Assert.Single(Events.activeWars).defenders[0]);
        Assert.Empty(attacker.defeatedVassals);
    }

    [Fact]
    public void B5_ADestroyedNationKeepsItsRecordAndPassesItsLandOn()
    {
        // Nations are sorted by tile count: the smallest is the puppet, dead is the first other
        // nation with a nonzero id, and killer is the last one left.
        Nation[] n = Worlds.Generate(3).OrderBy(x => x.tiles.Count).ToArray();
        Nation puppet = n[0], dead = n.First(x => x.id != 0 && x != puppet), killer = n.Last(x => x != dead && x != puppet);
        puppet.liege = killer;
        killer.puppets.Add(puppet);
        // One year at 60 frames a second, plus one frame, passes with the puppet under its liege.
        Play.Frames((int)(GameplaySettings.secondsPerYear * 60) + 1); // a year as a puppet
        List<LandTile> land = dead.tiles.ToList();
        List<City> cities = dead.cities.ToList();
        Events.instance.DestroyNation(dead, killer);

        Assert.True(dead.destroyed);
        Assert.Same(dead, Events.GetN(dead.id));                   // the record stays in allNations
        Assert.DoesNotContain(dead, Events.activeNations);
        // The last life entry records the year of death and the killer's id.
        Assert.Equal(((int)Timeline.year, killer.id), (dead.lives[^1].e, dead.lives[^1].k));
        Assert.Equal(killer.id, dead.killerId);
        Assert.Contains(dead.id, killer.killedIds);
        Assert.All(land, t => Assert.Same(killer, t.owner));
        Assert.All(cities, c => Assert.Same(killer, c.nation));
        Assert.Equal(Events.instance.lastWorldNation.name, Events.instance.achievementData.fastestNationDebuff.attributeTimeCut);

        Events.instance.AddToEventLog(killer, "won", TextType.CitySeize);
        // The largest-armies record must go to the puppet, with the year's seconds as its value.
        Events.instance.GetAchievementStats(false);
        var record = Events.instance.achievementData.largestNationArmies;
        Assert.Equal((puppet.name, (int)GameplaySettings.secondsPerYear), (record.recordHolder, record.record));
    }

    [Fact]
    public void B5_ANationDestroyedWithoutKillerLeavesItsLandFreeAndItsWarsEnd()
    {
        Nation[] n = Worlds.Generate(3);
        Events.instance.TryWar(n[0], n[1]);
        List<LandTile> land = n[0].tiles.ToList();
        Events.instance.DestroyNation(n[0]);
        Play.Frames(1);

        Assert.All(land, t => Assert.Null(t.owner));
        Assert.DoesNotContain(Events.allCities, c => c.nation == n[0]);
        Assert.Empty(Events.activeWars);
        Assert.False(n[1].IsAtWar());
        // With no killer given, the last life's killer id is -1.
        Assert.Equal(-1, n[0].lives[^1].k);
    }

    [Fact]
    public void B5_AGameWithFewerPuppetsKeepsTheStoredPuppetRecord()
    {
        Worlds.Generate(1);
        var record = Events.instance.achievementData.customContributions.itsChopinTime;
        (record.playerAchievement, record.playerName) = (40, "Earlier");
        Events.instance.AddToEventLog(Events.activeNations[0], "won", TextType.CitySeize);

        Events.instance.GetAchievementStats(false);

        Assert.Equal((40, "Earlier"), (record.playerAchievement, record.playerName));
    }

    [Fact]
    public void B5_ACopyOfTheAchievementDataKeepsItsOwnListsAndRecords()
    {
        Worlds.Generate(1);
        AchievementData data = Events.instance.achievementData;
        data.IncrementAchievement("level_up_actions", 2);
        data.Unlock(Achievement.TOGETHER);
        data.sessionHistory.Add(new Session { longestArmies = 5 });

        // Every later change is made on the copy, and the asserts read the original to show that
        // nothing is shared.
        AchievementData copy = data.DeepCopy();
        copy.IncrementAchievement("level_up_actions", 3);
        copy.unlocked.Clear();
        copy.sessionHistory[0].longestArmies = 9;
        copy.largestNationArmies.record = 7;

        // The copy's counter is 2 + 3 = 5, while the original keeps 2.
        Assert.Equal(5, copy.progress["level_up_actions"]);
        Assert.Equal(2, data.progress["level_up_actions"]);
        Assert.Equal(new[] { Achievement.TOGETHER }, data.unlocked);
        Assert.Equal(5, data.sessionHistory[0].longestArmies);
        Assert.Equal(0, data.largestNationArmies.record);
        Assert.Equal(float.MaxValue, copy.fastestNationDebuff.attributeTimeCutAchievement);
    }

    [Fact]
    public void B6_OpinionsAreClampedAndToldToBothNations()
    {
        Nation[] n = Worlds.Generate(2);
        var heard = new List<string>();
        n[0].opinionUpdated += (other, change) => heard.Add($"0:{other.id}:{change}");
        n[1].opinionUpdated += (other, change) => heard.Add($"1:{other.id}:{change}");

        OpinionManager.UpdateOpinion(n[0], n[1], 30f);            // no opinion yet: it starts at the change
        OpinionManager.UpdateOpinion(n[0], n[1], 90f);
        // 30 + 90 = 120 is clamped to 100.
        Assert.Equal(100f, OpinionManager.GetOpinion(n[0], n[1])); // clamped to the range
        Assert.Equal(100f, n[0].opinions[n[1]]);
        // 100 - 250 = -150 is clamped to -100.
        OpinionManager.UpdateOpinion(n[0], n[1], -250f);
        Assert.Equal(-100f, OpinionManager.GetOpinion(n[0], n[1]));
        // Each update fires the event on both nations with the raw change, not the clamped value,
        // n[0] first; Distinct drops any repeats.
        Assert.Equal(new[] { "0:1:30", "1:0:30", "0:1:90", "1:0:90", "0:1:-250", "1:0:-250" }, heard.Distinct());
    }
}
