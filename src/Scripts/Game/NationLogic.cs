/*
 * Drives one nation's per-frame behaviour as a MonoBehaviour bound to a Nation by Initialize. Dead
 * nations only refresh gold and revolt percentage. Living bot nations also attack, move and
 * integrate puppets, and when the Should* predicates pass their probability rolls they gift
 * puppets, form alliances, support allies, attempt unions, start unification wars and buy cores.
 * Most predicates and actions re-check that the owning player is a bot, and each action that
 * changes the game is followed by an UndoRedo.PerformedAction call. Luck changes arrive through
 * the player's luckChanged event, which Initialize wires and OnDisable removes.
 */
using BriveTor;
using BriveTor.DevTools.UndoRedoSystem;
using BriveTor.ExtensionMethods;
using BriveTor.Rendering;
using BriveTor.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class NationLogic : MonoBehaviour
{
    /// <summary>
    /// The nation this component acts for. It stays null until Initialize runs, so Initialize must
    /// come before the first Update or OnDisable.
    /// </summary>
    public Nation me;
    /// <summary>
    /// Passed by reference to ShouldWait in Attack, so its value can change between frames. It
    /// starts at the attack cooldown.
    /// </summary>
    public float attackTimer = Const.ATTACK_COOLDOWN;
    /// <summary>
    /// Passed by reference to TimerManager.DoesNotPass in UpdateCombatEfficiency. It starts at the
    /// base interval.
    /// </summary>
    public float combatEfficiencyTimer = Const.BASE_TIME_TO_INCREASE_COMBAT_EFFICIENCY;
    public void Initialize(Nation _nation)
    {
        me = _nation;
        // OnDisable removes this same handler; a second Initialize without a disable in between
        // would register LuckChanged twice.
        me.player.luckChanged += LuckChanged;
    }

    public void OnDisable()
    {
        me.player.luckChanged -= LuckChanged;
    }

    public void Update()
    {
        // Dead nations keep updating gold and revolt percentage, but that method returns at once
        // for non-bot players, so only dead bots change here.
        if (me.isDead)
        {
            UpdateGoldAndRevoltPercentage();
            return;
        }

        if (me.player.who == Who.Bot)
        {
            UpdateGoldAndRevoltPercentage();

            // Attack repeats these checks and adds stricter ones of its own, such as needing more
            // than 4 troops.
            if (me.armySize > 0 && me.wars.Count > 0)
                Attack();
            
            Move();

            if (me.puppets.Count >= 1)
                IntegratePuppets();

            if (ShouldTryDisband())
            {
                me.player.Gift(me.puppets.Random());
                UndoRedo.PerformedAction(); // Ignore undo
            }

            if (ShouldTryAlliance())
            {
                // Only the first nation the iterator yields is considered. When none is offered,
                // no alliance is made and nothing is recorded.
                Nation bestTarget = me.IterateBestPerceivedUnallied().FirstOrDefault();
                if (bestTarget != null)
                {
                    me.player.MakeAlliance(bestTarget);
                    UndoRedo.PerformedAction();
                }
            }
            if (ShouldSupportAlly())
            {
                // SupportAlly may return null, in which case no war starts.
                WarAction action = me.SupportAlly();
                if (action != null)
                {
                    action.War();
                    UndoRedo.PerformedAction();
                }
            }
            if (ShouldTryUnion())
            {
                me.player.TryUnion();
                UndoRedo.PerformedAction();
            }
            if (ShouldTryFullUnification())
            {
                Nation weakest = me.IterateReachable().FirstOrDefault();
                if (weakest != null)
                {
                    Events.instance.TryWar(me, weakest);
                    UndoRedo.PerformedAction(new FullUnificationWarAction(WarPrompt.Instance, me, weakest), true);
                }
            }

            // A core is bought only when gold is at least 200 and covers CorePurchaseCost, fewer
            // than 4 cores exist, and a randomly drawn own city is not the capital. A capital draw
            // or a null draw fails the condition and skips this frame.
            if (me.gold >= 200 && me.gold >= CorePurchaseCost() && me.player.cores.Count < 4 && me.cities.Random() is City core && !core.isCapital)
            {
                me.player.TryCore(core);
                UndoRedo.PerformedAction(new PurchaseCoreAction(me, core), true);
                me.gold -= CorePurchaseCost();
            }
        }
    }

    public void Attack()
    {
        // Any one of these ends the attack for this frame: the timer check, no wars, no cities, an
        // army of 4 or fewer, or the player's isCrushing flag.
        if (ShouldWait(ref attackTimer) || me.wars.Count <= 0 || me.cities.Count <= 0 || me.armySize <= 4 || me.player.isCrushing)
            return;

        List<City> cities = me.cities.Where(city => city.isBorder && !city.nation.HasTruceWith(me, out _) && city.nation.borderCities.Count >= 2 || true).ToList();

        if (cities.Count <= 0 || cities == null)
            return;

        City source = cities.Random();

        // The enemies in all current wars, ordered from smallest army to largest.
        List<Nation> weakestToStrongest = me.wars.Select(w => w.EnemyOf(me)).OrderBy(n => n.armySize).ToList();
        if (weakestToStrongest.Count <= 0 || weakestToStrongest == null)
            return;

        // Picks the smallest-army enemy that still holds at least one city.
        Nation selectedConquest = weakestToStrongest.Where(conquest => conquest.cities.Count > 0).FirstOrDefault();
        if (selectedConquest == null)
            return;

        List<City> nations = selectedConquest.cities;

        // The target is that enemy's city nearest to the source. Squared distance orders cities
        // the same way as true distance.
        City target = nations.MinObject(n => (source.pos - n.pos).sqrMagnitude);

        if (target == null)
            return;

        // Outside the editor bots always attack. Inside it they attack only when DevConfig enables
        // botsAttack.
        if (!Application.isEditor || DevConfig.Instance.botsAttack)
        {
            me.player.TransferTroopsForcibly(source, target, source.army / 2);
            UndoRedo.PerformedAction(); // Ignore undo
        }
    }

    public void Move()
    {
        // Candidate players are active nations with at least one city whose first ten reachable
        // nations include a bot.
        List<Player> activePlayers = Events.activeNations.Select(n => n.player).Where(p => p.nation != null && p.nation.cities.Count > 0 && p.nation.IterateReachable().Take(10).Count(n => n.isBot) > 0).ToList();
        if (activePlayers.Count <= 0)
            return;

        Player botPlayer = activePlayers.RandomObject();
        List<City> botCities = botPlayer.nation.IterateReachable().Take(10).Where(n => n.isBot).SelectMany(n => n.cities).ToList();

        Player playerPlayer = activePlayers.RandomObject();
        List<City> playerCities = playerPlayer.nation.cities;

        Player ourPlayer = me.player;
        List<City> ourCities = me.borderCities;

        List<City> anyCities = new();
        Events.allCities.Each(c => anyCities.Add(c));

        City chosenOne = FindCityToTake();

        // Each candidate list gets a weight: random draws in 0..1, 0..10, 0..20 and 0..25, and a
        // fixed 30 for the single city from FindCityToTake. List keys are compared by reference.
        Dictionary<List<City>, float> choices = new()
        {
            { botCities, UnityEngine.Random.Range(0f, 1f) },
            { playerCities, UnityEngine.Random.Range(0f, 10f) },
            { ourCities, UnityEngine.Random.Range(0f, 20f) },
            { anyCities, UnityEngine.Random.Range(0f, 25f) },
            { new List<City> { chosenOne }, 30f },
        };

        if (me.debug)
            choices.ToList().Each(c => Debug.Log(c.Key.Count > 1 ? $"Average location {{ {c.Key.Average(city => city.pos.sqrMagnitude)} }} points to {c.Value}" : $"City location {{ {c.Key[0].pos.sqrMagnitude} }} points to {c.Value}"), "move_debug_choices");

        // The list with the highest weight wins.
        List<City> selected = choices.MaxBy(kvp => kvp.Value).Key;
        // A one-element list yields its city, which is null when FindCityToTake found none. A
        // longer list yields the city closest to the world origin.
        City finalSelection = selected.Count == 1 ? selected.First() : selected.MinObject(c => c.pos.sqrMagnitude);
        if (finalSelection == null) return;
        GameObject newMarker = new($"{me.name}'s Selection");
        PuppetHandleIcon ic = newMarker.AddComponent<PuppetHandleIcon>();
        LayoutElement layoutEl = newMarker.AddComponent<LayoutElement>();
        Image img = newMarker.AddComponent<Image>();
        // A RectTransform exists by now because LayoutElement and Image both require one.
        RectTransform rectTransform = ic.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(1.5f, 1.5f);
        Button btn = newMarker.AddComponent<Button>();
        btn.targetGraphic = img;
        BulkOutlineForGraphics outline = newMarker.AddComponent<BulkOutlineForGraphics>();
        outline.outlineColor = me.color;
        // Clicking the marker makes the camera follow the capital of the nation owning the chosen
        // city, read at click time.
        btn.onClick.AddListener(() => FindObjectOfType<CameraFollowZoom>().SetFollowPosition((Vector3)finalSelection.nation.capital.position));
        FullCityIcon cityMarker = finalSelection.SetMarkerAt(newMarker);
        outline.useRendererColor = true;
        cityMarker.SkipTransition();
        UIUtils.FollowGameWorldPosition cityFollower = cityMarker.gameObject.GetOrAddComponent<UIUtils.FollowGameWorldPosition>();
        cityFollower.screenCamera = UIManager.Instance.cityIconsCamera;
        cityFollower.inputWorldPosition = null;
        // The icon tracks the chosen city instead of a fixed world position.
        cityFollower.inputCity = finalSelection;

        CanvasGroup cityMarkerCG = cityMarker.GetComponent<CanvasGroup>();
        // Removes any CanvasGroup on the city icon. The fade below runs on a CanvasGroup on the
        // marker.
        if (cityMarkerCG != null)
            cityMarkerCG.DestroyImmediate();

        CanvasGroup markerCG = rectTransform.GetOrAddComponent<CanvasGroup>();
        markerCG.FadeInOut(half: true);
    }

    public bool ShouldTryDisband()
    {
        if (me.player.who != Who.Bot)
            return false;
        if (me.isDead)
            return false;
        if (me.puppets.Count <= 0)
            return false;

        // Continues only if three things hold: the personality's exertPower is non-zero, the
        // nation's exertPower share of player power is below a tenth of it, and a chance roll
        // weighted by a quarter of it succeeds. For example, a personality value of 4 needs a
        // share under 0.4 and rolls with weight 1.
        bool should = !Mathf.Approximately(me.personality.exertPower, 0f) && (me.exertPower / me.player.power) < me.personality.exertPower / 10f && AIManager.Instance.Chance(me.personality.exertPower * 0.25f, Const.CHANCE_FREQUENCY, Time.deltaTime);
        if (!should)
            return false;

        // Weak puppets are those soon to disband with allegiance below 20 or luck below -50.
        // Stable puppets are those not soon to disband.
        int pupsOverThreshold = me.puppets.Where(puppet => me.WillSoonDisband(puppet)).Count(puppet => (puppet.allegiance[me] < 20f) || (puppet.luck < -50));
        int pupsUnderThreshold = me.puppets.Count(puppet => !me.WillSoonDisband(puppet));
        // Continues only when stable puppets outnumber weak ones: 1 weak and 3 stable gives -2 and
        // continues, while 2 and 2 gives 0 and stops.
        if (pupsOverThreshold - pupsUnderThreshold >= 0)
            return false;
        if (!AIManager.Instance.Chance(50, Const.CHANCE_FREQUENCY, Time.deltaTime))
            return false;

        return true;
    }
    public bool ShouldTryFullUnification()
    {
        if (me.player.who != Who.Bot)
            return false;

        // The urge must be non-negative. For example, conquestUrge 0.5 and peace 3 give 4 - 3 = 1
        // and pass.
        float urge = me.personality.conquestUrge * 8 - me.personality.peace;
        if (urge < 0)
            return false;

        if (TimerManager.Instance.DoesNotPass(ref me.checkFullUnificationTimer, 60 * 3))
            return false;

        // Stops when the nation is alone or hasEnhancedDefenseTo is non-empty. Only the strongest
        // nation continues.
        if (me.isAlone || me.player.hasEnhancedDefenseTo.Count > 0)
            return false;
        if (!me.isStrongest)
            return false;
        // Gathers living nations that are not stronger, not allied and not superior, then adds own
        // puppets without duplicates. The list only gates the decision: an empty one returns
        // false.
        List<Nation> attackable = new();
        foreach (Nation nation in Events.activeNations)
        {
            if (nation.isDead)
                continue;
            if (nation.IsStrongerThan(me))
                continue;
            if (nation.IsAlliedTo(me))
                continue;
            if (nation.IsSuperiorTo(me))
                continue;
            attackable.Add(nation);
        }
        foreach (Nation puppet in me.puppets)
            if (!attackable.Contains(puppet))
                attackable.Add(puppet);
        if (attackable.Count <= 0)
            return false;
        List<Nation> possibleEnemies = me.IterateReachable().ToList();

        if (possibleEnemies.Count <= 0)
            return false;

        // The final roll uses half of persInitAggro.meanuess as its weight.
        return AIManager.Instance.Chance(me.persInitAggro.meanuess / 2f, Const.CHANCE_FREQUENCY, Time.deltaTime);
    }
    public bool ShouldTryUnion()
    {
        if (me.player.who != Who.Bot)
            return false;
        return me.ud.Chance(50, Const.CHANCE_FREQUENCY, Time.deltaTime);
    }

    public void IntegratePuppets()
    {
        if (me.isDead)
            return;
        if (me.player.who != Who.Bot)
            return;
        if (me.puppets.Count <= 0)
            return;
        if (Application.isEditor && !DevConfig.Instance.botsIntegrate)
            return;

        // Eligible puppets are not soon to disband and not already marked by this nation in
        // debuffInIntegration. They also need allegiance of at least 20 and must be bot-controlled
        // or have luck of at least -50.
        List<Nation> integratable = me.puppets.Where(puppet => !me.WillSoonDisband(puppet) && !puppet.debuffInIntegration.Contains(me) && me.allegiance[puppet] >= 20 && (puppet.player.who == Who.Bot || puppet.luck >= -50)).ToList();
        if (integratable.Count <= 0)
            return;

        // Sorting ascending by city count and then reversing puts the largest puppets first. Ties
        // have no guaranteed order, since List.Sort is unstable.
        integratable.Sort((n1, n2) =>
        {
            if (n1.cities.Count > n2.cities.Count)
                return 1;
            else if (n1.cities.Count < n2.cities.Count)
                return -1;
            else
                return 0;
        });
        integratable.Reverse();

        // Finds the first puppet whose border cities touch exactly one distinct nation.
        // selectedIndex counts the puppets skipped before it; reaching the list length means none
        // qualified.
        int selectedIndex = 0;
        foreach (Nation integratableNation in integratable)
        {
            List<Nation> borderNations = new();
            foreach (City borderCity in integratableNation.borderCities)
            {
                foreach (City neighborCity in borderCity.borders)
                {
                    if (borderNations.Contains(neighborCity.nation))
                        continue;
                    borderNations.Add(neighborCity.nation);
                }
            }
            int borderNationAmount = borderNations.Count;
            if (borderNationAmount != 1)
            {
                selectedIndex += 1;
                continue;
            }
            break;
        }
        if (selectedIndex >= integratable.Count)
            return;

        Nation selectedNation = integratable[selectedIndex];
        // Marks the chosen puppet so the eligibility filter excludes it on later calls.
        selectedNation.debuffInIntegration.Add(me);

        int puppetsModified = 0;

        // Each puppet of this nation is put to every other active player. Enumerable.All stops at
        // the first false predicate, so later players are neither asked nor have their opinions
        // changed.
        foreach (Nation puppet in me.puppets)
        {
            bool willIntegrate = Events.activeNations.Select(n => n.player).Where(p => p != puppet.player).All(player =>
            {
                Nation playerNation = player.nation;
                // Read before UpdateOpinion below, whereas intolerable is read after it.
                bool opinion = playerNation.opinions[puppet] >= 5;
                float dist = (playerNation.pos - puppet.pos).sqrMagnitude;
                // A player counts as far when its squared distance to the puppet exceeds two terms
                // added together: the puppet's squared distance to this capital times twice
                // persDistFear.meanuess, plus that meanuess. For example, 100 and 0.5 give a limit
                // of 100 * 1 + 0.5 = 100.5.
                bool distCheck = dist > ((puppet.pos - me.capital.pos).sqrMagnitude * (me.persDistFear.meanuess * 2)) + (me.persDistFear.meanuess);
                // Far players shift their opinion of the puppet by four times persDistIn.meanuess,
                // near players by one times.
                playerNation.UpdateOpinion(puppet, (distCheck) ? (me.persDistIn.meanuess * 4) : (me.persDistIn.meanuess));
                bool doesntLikePuppet = me.opinions[puppet] < 5 && AIManager.Instance.ChanceWithoutRandom((int)(me.persInNonlover.meanuess * 100), Const.CHANCE_FREQUENCY, Time.deltaTime);

                // puppetsModified is shared by all puppets and players in this call. The check
                // comes before up to three increments, so the counter can end at 12.
                if (puppetsModified < 10)
                {
                    if (opinion)
                    {
                        puppetsModified += 1;
                        OpinionManager.UpdateOpinion(me, playerNation, -me.opinions[playerNation] * me.persLossLike.meanuess);
                        puppet.luck += (int)puppet.ud.GetFromDistribution(me.luckDistByPersonality);
                    }
                    if (doesntLikePuppet)
                    {
                        puppetsModified += 1;
                        OpinionManager.UpdateOpinion(me, playerNation, -me.opinions[playerNation] * me.persLossDislike.meanuess);
                    }
                    if (distCheck)
                    {
                        puppetsModified += 1;
                        playerNation.AddTemporaryPressure(puppet, UnityEngine.Random.Range(-50f, -1f), 60, 60, Const.opinionRange);
                    }
                }

                bool intolerable = playerNation.opinions[puppet] < 0;
                // A player vetoes only when opinion, doesntLikePuppet and distCheck are all false
                // and its updated opinion of the puppet is negative.
                return opinion || doesntLikePuppet || distCheck || !intolerable;
            });

            if (willIntegrate)
            {
                if (GameLogic.instance.selectedNation == me)
                    Logger.Error("All your neighbors agreed with your plan to take " + puppet.name + ". Integrating it...", Logger.Category.GameEvents);
                
                puppet.player.lastIntegrated = "Integrated By " + me.player.name;
                // lastIntegrated is written even when Const.integrationPrevented skips the
                // integration in the editor.
                if (!Application.isEditor || !Const.integrationPrevented)
                    me.player.Integrate(puppet);
            }
        }
    }

    public void UpdateGoldAndRevoltPercentage()
    {
        if (me.player.who != Who.Bot)
            return;

        // Adds combatEfficiency for each puppet with allegiance of at least 20 on every call,
        // which means every frame from Update. Efficiency 10 with 3 such puppets adds 30.
        me.gold += me.combatEfficiency * me.puppets.Where(puppet => puppet.allegiance[me] >= 20f).Count();

        float cruelty = me.loyalistPeopleImportance; // Super strong resistance
        float compassion = -me.loyalistPeopleImportance; // Enables treason chance
        float luck = me.player.CheckLuck() / 100f; // Fate
        float loot = me.persLootCaptured.meanuess;
        float lootInv = 1 - me.persLootCaptured.meanuess; // General hesitance to revolt
        // The reference nation is the strongest overlord when a liege exists. Otherwise it is the
        // most powerful provider of a Puppetry loyalty.
        Nation mostPowerful = me.liege != null ? me.strongestOverlord : me.player.loyalties.IterateAll().Where(kvp => kvp.type == LoyaltyType.Puppetry).OrderByDescending(loyalty => loyalty.provider.power).Select(loyalty => loyalty.provider).FirstOrDefault();
        float power;
        // With no reference nation, the division throws on null and power falls back to 0.
        try
        {
            power = me.power / mostPowerful.power; // <1 nervousness -- >1 confidence
        }
        catch (NullReferenceException)
        {
            power = 0f;
        }
        // A ratio of 0 gives 2 / (1 + 1) = 1, and the clamp keeps the result within 0..1.
        power = Mathf.Clamp01(2 / (1f + Mathf.Exp(-power)));
        float rand = UnityEngine.Random.Range(0f, 18f);
        // The terms plus a random 0..18 are divided by 4, so the random part alone adds 0 to 4.5
        // points.
        me.revoltPercentage = ((cruelty * 2) + (luck * lootInv) + (loot / 4) + (lootInv / 8) + (compassion * (1 - loot) / 2) + (power / 6) + (rand)) / 4;
        // Dominant nations are forced to 0 after the computation.
        if (me.isDominant)
            me.revoltPercentage = 0;

        Logger.Error(me.revoltPercentage, Logger.Category.GameEvents);
    }
    public void UpdateCombatEfficiency()
    {
        // Military power related
        if (me.player.who != Who.Bot)
            return;
        if (TimerManager.Instance.DoesNotPass(ref combatEfficiencyTimer, Const.BASE_TIME_TO_INCREASE_COMBAT_EFFICIENCY))
            return;

        bool atWar = me.wars.Count > 0;

        // The step is 10, multiplied by 1.25 at peace and by persMilitaryDescent.meanuess. With
        // meanuess 1, peace gives RoundToInt(12.5) = 12, because halves round to even, and war
        // gives 10.
        me.ModifyCE(Mathf.RoundToInt(0.1f * 100 * (!atWar ? 1.25f : 1) * me.persMilitaryDescent.meanuess));   // the nation keeps it in percent
        // Efficiency never drops below 10.
        me.combatEfficiency = Mathf.Max(me.combatEfficiency, 10);
    }

    public City FindCityToTake()
    {
        // Returns a random puppet's city nearest to this nation. The null-conditional yields null
        // when no puppet is drawn.
        return me.puppets.Random()?.cities.MinObject(c => (c.pos - me.pos).sqrMagnitude);
    }

    public bool PuppetWillRevolt(Nation puppet)
    {
        // The score is 100 for a revolting puppet or 0 otherwise, minus allegiance. It reaches 100
        // only for a revolting puppet with allegiance of 0 or below; for example, allegiance -5
        // gives 105.
        float revoltPercentage = (puppet.revolt ? 100 : 0) - puppet.allegiance[me];
        float reqRevPerc = 100;
        // Luck below -100 disbands regardless of the score. Disbanding happens here as a side
        // effect, before true is returned.
        if (puppet.luck < -100 || revoltPercentage >= reqRevPerc)
        {
            me.Disband(puppet);
            return true;
        }
        else
        {
            return false;
        }
    }
    public void LuckChanged(Nation obj)
    {
        if (me.player.who != Who.Bot)
            return;
        // Only the exact minimum luck value releases the puppets; every other luck change is
        // ignored.
        if(me.player.luck == Const.MIN_LUCK)
        {
            foreach (Nation nation in me.puppets)
            {
                me.Disband(nation);
            }
            Logger.Log("As nobody wanted to be controlled by me, I had no choice but to release my puppets.", Logger.Category.GameEvents);
        }
    }

    public bool ShouldSupportAlly()
    {
        if (me.player.who != Who.Bot)
            return false;
        // The chance weight is warMentality times 50.
        return me.ud.Chance(me.mentality.warMentality * 50, Const.CHANCE_FREQUENCY, Time.deltaTime);
    }
    public bool ShouldTryAlliance()
    {
        if (me.player.who != Who.Bot)
            return false;

        if (me.player.hasEnhancedDefenseTo.Count > 0)
            return false;

        return me.ud.Chance(50, Const.CHANCE_FREQUENCY, Time.deltaTime);
    }

    /// <summary>
    /// The int cast applies before the doubling: a squared magnitude of 150.7 becomes 150 and costs
    /// 300.
    /// </summary>
    public int CorePurchaseCost() => (int)me.capital.pos.sqrMagnitude * 2;
    

    public bool ShouldSkipCity(City city)
    {
        return false;
    }
}
