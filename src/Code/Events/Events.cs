/*
 * Drives the life of nations in the world simulation: Awake builds the nations, TryWar sends an
 * attacker into a fitting active war or opens a new one, and CheckPuppetActions and AnnexUnion
 * settle wars through donations and annexes. ManualAnnex takes one city per call; once the loser
 * has no cities, NaturalAnnex moves its cities across and DestroyNation unlinks it from lieges,
 * puppets, alliances and wars. DoAlliance and DoManualUnion build alliances, and the Spawn methods
 * make the display objects. All of them share activeNations, allNations, activeWars, war_global
 * and achievementData, which GetAchievementStats reads to update records at the end.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using UnityEngine;
using static GameplaySettings;
using TMPro;
using UnityEngine.SceneManagement;
using System.Linq;
using Object = UnityEngine.Object;
using static EventUtils;
using static Utils;


public partial class Events : MySingleton<Events>
{
    //------------------
    // REFERENCES in SCENE
    // ----------------
    [SerializeField] public GameObject nationPrefab;
    /// <summary>
    /// Name label prefab; SpawnNationObjects makes one per nation and parents it under
    /// nationNameCanvas.
    /// </summary>
    [SerializeField] public GameObject namePrefab;
    /// <summary>
    /// Label prefab that SpawnAllianceName makes for each new alliance.
    /// </summary>
    [SerializeField] public GameObject allianceNamePrefab;
    /// <summary>
    /// City prefab that SpawnCityObject makes under cityCanvas and links back to its tile.
    /// </summary>
    [SerializeField] public GameObject cityPrefab;

    [SerializeField] public GameObject nuke;

    /// <summary>
    /// Parent for every spawned city object, so city objects sit apart from the nation name labels.
    /// </summary>
    [SerializeField] public Transform cityCanvas;
    [SerializeField] public Transform nationNameCanvas;
    [SerializeField] public Transform nationLogicParent;


    /// <summary>
    /// Game time used as the start time of puppets that lack one, and compared with the
    /// fastest-nation record when a nation is destroyed.
    /// </summary>
    [NonSerialized] public float inGameTime = 0;
    [NonSerialized] public int startYear;
    [NonSerialized] public int startMonth;
    public float monthScaleStartTime = 0;


    // ========================
    // INIT
    // ========================  


    public bool smallToBigAchGotten = false;
    /// <summary>
    /// Reset to zero in Awake, together with smallToBigAchGotten.
    /// </summary>
    public float startWarTimer = 0;

    /// <summary>
    /// base.Awake runs first so the singleton is set up before any state is built. Run flags are
    /// then reset and warPossibilities gets one empty list per entry of
    /// idsToSetToUnclickableAfterWarPossibility. achievementData is assigned before GenerateNations
    /// is called.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        smallToBigAchGotten = false;
        startWarTimer = 0;
        // Example: with farmingSpeed and metalSpeed both 0, soldierTime is 0.4; each speed adds
        // its own modifier times its value.
        soldierTime = 0.4f + Settings.farmingSpeed * farmingSpeedModifier + Settings.metalSpeed * metalSpeedModifier;


        // Each possible war gets its own list, which keeps warPossibilities index-aligned with
        // idsToSetToUnclickableAfterWarPossibility.
        for (int i = 0; i < idsToSetToUnclickableAfterWarPossibility.Count; i++)
        {
            warPossibilities.Add(new List<int>());
        }

        // A new AchievementData is used when GameData.Inst is null or holds no achData.
        achievementData = GameData.Inst?.achData ?? new AchievementData();
        GenerateNations();
    }


    /// <summary>
    /// Scans every session in sessionHistory for the nation's entry. The nation is removed when its
    /// recorded attacker has an army of zero or less, or when there is no attacker (a negative
    /// value); in that second case the pre-achievement checks run first. After each removal the
    /// scan starts over with a fresh count, so it ends only after a full pass removes nothing. A
    /// session whose attacker still has an army keeps the nation.
    /// </summary>
    public void ClearNationFromSessionHistory(Nation nation)
    {
        // The count is cached, so it must be read again after each removal changes sessionHistory.
        int loopMax = achievementData.sessionHistory.Count;
        for (int i = 0; i < loopMax; i++)
        {
            Session session = achievementData.sessionHistory[i];
            // damagedNationData is indexed by nation id, and the Stats constants pick fields such
            // as the attacker id and the army size from each nation's list.
            List<int> damagedNationData = session.damagedNationData[nation.id];
            if (damagedNationData[Stats.ATTACKER] >= 0)
            {
                int attackerNationId = damagedNationData[Stats.ATTACKER];
                if (session.damagedNationData[attackerNationId][Stats.ARMYSIZE] <= 0)    // MAKE SURE WE DONT REMOVE PUPPETS OF NATIONS WE HE ATTACKED (BUT ATTACKER HAS ALREADY BITTEN THE DUST (Morroco burning Spain))
                {
                    session.RemoveFromSessionHistory(this, nation.id); // invoked with the attacker id

                    loopMax = achievementData.sessionHistory.Count;
                    // Setting i to -1 makes the loop's i++ start the next pass at session 0.
                    i = -1;                                                     // EXTREMELY NESSESSARY TO SET I BACK TO -1 ON THIS ONE
                }
                else
                {
                    // DO NOTHING BECAUSE THE ATTACKER HAS DIED BUT DIED FROM ATTACKING THE NATION WE ARE CURRENTLY REMOVING
                }
            }
            else
            {
                // LAST SESSION OF GAME FROM SIM DEATH, TOO LAZY TO CONVERT TO JSON CONVETION
                achievementData.DoAllPreAchievementChecks(session);


                session.RemoveFromSessionHistory(this, nation.id);
                loopMax = achievementData.sessionHistory.Count;
                i = -1;
                
            }

          
        }
    }

    /// <summary>
    /// Maps an id after the entry deletedId has been removed from an id-indexed list. Example with
    /// deletedId 3: id 3 gives -1 (gone), id 5 shifts down to 4, and id 2 stays 2.
    /// </summary>
    public int RemoveOrFixId(int idToCheck, int deletedId)
    {
        if (idToCheck == deletedId)
            return -1;
        if (deletedId < idToCheck)
            return idToCheck - 1;
        return idToCheck;
    }



    /// <summary>
    /// With an attacker, the nation is annexed into it: power score, cities, land value and either
    /// the leader or a vassal entry pass to the attacker. The nation is also cut from its liege and
    /// its alliance. Without an attacker, peace values are set for the defenders of the first
    /// non-rebel war that the nation leads. In both cases the achievement records are updated,
    /// RecordDeath is called, liege and puppet links in allNations are cleared, and the nation is
    /// removed from activeNations and from every war. Any war that is left with an empty side is
    /// dropped.
    /// </summary>
    public void DestroyNation(Nation nation, Nation attacker = null)
    {     
 
        

        if (attacker != null)   // MANUAL DIRECT SO NO WAR EXISTS
        {

            nation.isAnnexed = true;
            nation.annexor = attacker;
            attacker.annexedNations.Add(nation);
            // The attacker's annexedPowerScore takes in the whole power score of the nation.
            attacker.annexedPowerScore += nation.powerScore;
            
            if (nation.liege != null)
            {
                // The former liege gives back its annex credit and its puppet link, so the
                // nation's power is not counted for both the liege and the attacker.
                Nation liege = nation.liege;

                // make sure the liege doesnt get a double annex
                liege.annexedNations.Remove(nation);
                liege.annexedPowerScore -= nation.powerScore;

                nation.liege = null;

                liege.puppets.Remove(nation);
            }

            

            // GIVE LEADER TO ATTACKER
            if (nation.leader == "" && nation.imageName != "flag_default")
            {
                // A nation with no leader but a flag of its own becomes the attacker's vassal. Any
                // other nation gives its leader to famousRulers, and a leader is drawn at random
                // first if it has none.
                attacker.vassals.Add(nation);
                HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.GainedPuppet, attacker.id, nation.id);
            }
            else
            {
                if (nation.leader == "")
                    nation.leader = GetRandomLeader(nation);
                attacker.famousRulers.Add(nation.leader);
            }

            // PLUS CITIES
            foreach (City city in nation.cities)
            {
                // Each city is credited to the attacker as annexed, and annexedKlout gains that
                // city's landValue.
                attacker.annexedCities.Add(city);
                attacker.annexedKlout += city.landValue;
            }



            // REMOVE FROM ALLIANCE
            if (nation.alliance != null)
            {


                // Both the nation object and its id are removed, which keeps allies and allyIds in
                // step.
                nation.alliance.allies.Remove(nation);
                nation.alliance.allyIds.Remove(nation.id);

                nation.alliance = null;
            }



            
        }
        else   // DO A MAJOR CLEANING ONLY IF THIS NATION IS NOT CAUSED BY A NATION
        {
           
            foreach (int warId in nation.attackingWarIds)
            {
                // attackingWarIds are used as indexes into activeWars.
                war_global = activeWars[warId];


                // Only a non-rebel war in which this nation is the first attacker counts, and the
                // break stops after the first such war.
                if (war_global.warType != WarType.Rebel && war_global.attackers[0] == nation.id)
                {
                    List<Nation> nats = FilterPuppets(war_global.defenders, false);
                    foreach (Nation n in nats)
                        SetCivilWarPeaceValues(n);
                    break;
                }

            }
        }







        // FIRST GET ACHIEVEMENT STUFF
        if (nation.slowestWarDays > achievementData.removeWarsNationIslands.warDurationAchievement)
        {
            achievementData.removeWarsNationIslands.warDuration = nation.data_displayName;
            achievementData.removeWarsNationIslands.warDurationAchievement = nation.slowestWarDays;
        }

        if (nation.fastestWarDays < achievementData.removeWarsNationIslands.warTimelyAchievement && nation.fastestWarDays > 0)
        {
            achievementData.removeWarsNationIslands.warTimely = nation.data_displayName;
            achievementData.removeWarsNationIslands.warTimelyAchievement = nation.fastestWarDays;
        }

        if (nation.closestVictoryPercent < achievementData.removeWarsNationIslands.warClosenessAchievement && nation.closestVictoryPercent > 0)
        {
            achievementData.removeWarsNationIslands.warCloseness = nation.data_displayName;
            achievementData.removeWarsNationIslands.warClosenessAchievement = nation.closestVictoryPercent;
        }



        RecordDeath(nation, attacker);
        // MAKE DESTROY BUT DONT REMOVE ALL INDEXES
        foreach (Nation n in allNations)
        {
            // Entries of allNations can be null, so they are skipped.
            if (n != null)
            {
                if (n.liege == nation)
                    n.liege = null;

                if (n.puppets.Contains(nation))
                    n.puppets.Remove(nation);
            }
        }
        activeNations.Remove(nation);

        // The id is taken out of both sides of every war before the empty-side sweep below.
        foreach (War war in activeWars)
        {
            if (war.attackers.Contains(nation.id))
                war.attackers.Remove(nation.id);
            if (war.defenders.Contains(nation.id))
                war.defenders.Remove(nation.id);
        }
        

        // Example: a war with attackers [4] and defenders [7] loses attacker 4 here, so its
        // attacker list becomes empty and the war is removed.
        activeWars.RemoveAll(x => x.attackers.Count == 0 || (x.defenders.Count == 0));



        // FINISH ACHIEVEMENT
        if (nation.id != 0)
        {
            if (activeNations.Count > 0 && inGameTime < achievementData.fastestNationDebuff.attributeTimeCutAchievement)
            {
                achievementData.fastestNationDebuff.attributeTimeCut = lastWorldNation.data_displayName;
                achievementData.fastestNationDebuff.attributeTimeCutAchievement = inGameTime;
            } 
        }
    }


    /// <summary>
    /// After NationsCanFight passes, puppets of the attacker (and allies of those puppets) next to
    /// the target or its liege are pulled in through recursive calls. Active wars are then sorted:
    /// wars whose defenders include the target or its liege come first, then wars against the
    /// attacker's own liege. The attacker joins every war in the first non-empty group; if both
    /// groups are empty, a new war is created. The call ends early if the attacker is already an
    /// attacker in any active war.
    /// </summary>
    public void TryWar(Nation attacker, Nation target, bool manualAttack = false, bool toDeath = false)
    {
        // if you try to war a puppet, and it has a independent ally, redirect
        
        if (!NationsCanFight(attacker, target, manualAttack))
            return;

        
                
        if (attacker.puppets.Count > 0)           // IF ANY OF ATTACKERS PUPPETS HAVE ALLIES, BRING THEM TO JOIN THE ATTACKERS SIDE
        {
            for (int i = 0; i < attacker.puppets.Count; i++)
            {
                Nation puppet = attacker.puppets[i];

                if (puppet.alliance != null && puppet.alliance.allies.Count > 1)
                {
                    // Determine the other nation in the alliance
                    var otherNation = puppet.alliance.allies[0].id == puppet.id
                        ? puppet.alliance.allies[1]
                        : puppet.alliance.allies[0];

                    // Ensure the other ally is not the same as the attacker and is adjacent to the target
                    if (otherNation.id != attacker.id && (puppet.neighbourIds.Contains(target.id) || (target.liege != null && puppet.neighbourIds.Contains(target.liege.id))))
                    {
                        // The recursive calls pass manualAttack as false, so the allies and
                        // puppets that are drawn in count as non-manual attacks.
                        TryWar(otherNation, target, false, toDeath);
                    }
                }


                // Automatically join the offensive war if their neighbor approaches their liege (unless toDeath is true)
                if (!toDeath && (puppet.neighbourIds.Contains(target.id) || (target.liege != null && puppet.neighbourIds.Contains(target.liege.id))))
                {
                    TryWar(puppet, target, false, toDeath);
                }
            }
        }



        // 1. NATION SEIZES ENEMY CITIES WHEN AT WAR
        // 2. NATION SEIZES UNPROTECTED TERRITORY WHEN AT WAR <-- overview to this part of code

        List<War> targetedWars = new List<War>();
        List<War> targetedHipWars = new List<War>();

        // create a list of wars
        // - have at least one attacker
        // - contain the target defending (if the target isnt a puppet) else contain the target or its liege defending
        foreach (War war in activeWars) 
        {
            bool addWar = false;
            // The attacker's own membership is checked in every active war, even wars that would
            // not be added, so any attacking role ends the call.
            foreach (Nation attackerNation in war.GetAttackers())
            {
                if (attacker == attackerNation)
                {
                    // REJOIN A WAR ON SAME SIDE
                    return;
                }
                    

                // A war can only be joined if a neighbour or a puppet of the attacker is already
                // attacking in it.
                if (attacker.neighbours.Contains(attackerNation) || attacker.puppets.Contains(attackerNation))
                {
                    addWar = true;
                }
            }

            if (addWar)
            {
                foreach (Nation defenderNation in war.GetDefenders())
                {
                    // The first defender that matches decides: a war that is against the target or
                    // its liege is filed only under targetedWars, even when the attacker's liege
                    // also defends it.
                    if ((target == defenderNation || (target.liege != null && target.liege == defenderNation)))
                    {
                        targetedWars.Add(war);
                        break;
                    }

                    else if (attacker.liege == defenderNation)
                    {
                        targetedHipWars.Add(war);
                        break;
                    }
                }
            }
        }




        // PREFER JOIN ON TARGETD WARS OF HCOICE, IF THE WAR JOIN IS NOT AS NEIGH. BUT AS A PUPP OF A NATION NEIGH TO THE TARGET
        // determine if the nation attacked a puppet, in which case joining a non-targeted war of the puppetmaster is not allowed
        if (targetedWars.Count > 0)
        {

            foreach (War war in targetedWars)
            { 
                // The third argument is true only when the target is the war's first defender.
                JoinWar(attacker, war, target.id == war.defenders[0], toDeath, manualAttack);  // OBVIOUSLY the nation joins, and not the puppet if he is a puppet
                // BY NOT HANLING THE PUPPET OF THE NATION MAKES US VULREABLE TO A SNEAK ATTACK
                // OR NOT IF WE HENCE DECIDE HE CANT JOIN WAR FOR THAT REASON

            }
            

        }

        else if (targetedHipWars.Count > 0)
        {
            foreach (War war in targetedHipWars)
            {
                JoinWar(attacker, war, false, toDeath, manualAttack);  // OBVIOUSLY the nation joins, and not the puppet if he is a puppet


            }
        }
        else
        {
              
            // war_global keeps the new war for code that reads it later.
            War war = CreateWarObject(attacker, target);
            war_global = war;

            // add others to war
            if (!toDeath && attacker.liege == null)
            {
                      
                AssignWar(war);

            }
        }

    }

    /// <summary>
    /// Annexes every vassal with a leader in the latest entry of defeatedVassals, so that list must
    /// hold at least one entry. It then checks up to liegeWarDefenseCallCounter of the most recent
    /// wars with CheckPuppetActions. When no puppets are reported, the attacker is still at war,
    /// and no rebel war blocks the annex, the first defender of one chosen war receives a donation
    /// and is annexed. At the end the cash shortage, the defeated lists and the counter are all
    /// reset.
    /// </summary>
    public void AnnexUnion(Nation attacker)
    {
        Debug.Log("ANNEX UNION!!!!!!!!!!!!!!!!!!");


        // ANNEX REAL VASSALS (THOSE STILL IN WARS)        
        foreach (Nation vassal in attacker.defeatedVassals[attacker.defeatedVassals.Count - 1])
        {
            if (vassal.leader != "")
                DestroyNation(vassal, attacker);
        }


        // ANNEX REBELS
        

        bool independentPuppetsExist = false;
        // The bound is checked again on each pass because annexes can drop wars. Example: with 5
        // active wars and a counter of 2, wars 4 and then 3 are checked, and the annex target is
        // war 3 (index 5 - 2) on both passes.
        for (int i = 0; i < attacker.liegeWarDefenseCallCounter && attacker.liegeWarDefenseCallCounter <= activeWars.Count; i++)   // until an annex ends one of the wars counted
        {
            independentPuppetsExist = CheckPuppetActions(activeWars[activeWars.Count - 1 - i]);
            // only annex when no independentPuppetsExist
            if (!independentPuppetsExist)
            {
                bool annex = true;
                if (!attacker.atWar)
                {
                    annex = false;  // attacker isnt at war anymore
                    Debug.Log("ignore annex after war, because attacker isnt at war anymore");
                }
                else
                {
                    foreach (War w in attacker.attackingWars)
                    {
                        // One rebel war among the attacker's attacking wars blocks the annex when
                        // lastWarRebelsAreDefenders is set.
                        if (w.warType == WarType.Rebel && lastWarRebelsAreDefenders)
                        {
                            annex = false;
                            break;
                        }
                    }
                    

                }


                if (annex)
                {

   
                    // The donation and the annex use the same war index on every pass, so only the
                    // loop condition changes between passes.
                    DoDonation(attacker, GetN(activeWars[activeWars.Count - attacker.liegeWarDefenseCallCounter].defenders[0]), true);   // TAKE LAST OF LIEGE SETUP USED IDEALLY

   

                    ManualAnnex(attacker, GetN(activeWars[activeWars.Count - attacker.liegeWarDefenseCallCounter].defenders[0]), false);   // TAKE LAST OF LIEGE SETUP USED IDEALLY
                    // REVERT ALL OTHER VASSALS          
                    foreach (Nation vassal in attacker.defeatedVassals[attacker.defeatedVassals.Count - 1])
                    {
                        if (vassal.leader != "") // new cede
                        {
                            UpdatePowerStats(vassal);
                            vassal.atWar = false;
                        }

                    }

                }
                

            }
        }
        attacker.cashShortage = false;

        // no annex, reset  (FOR NOW)
        attacker.defeatedPuppets.Clear();
        attacker.defeatedVassals.Clear();

        attacker.liegeWarDefenseCallCounter = 0;
        
       

    }

    /// <summary>
    /// Runs only while the war is active. For each real attacker that is not dying, it donates to
    /// broke cash-using defenders and, once the cooldown has passed, annexes one city from each
    /// real defender that qualifies. It may then break the independent liege's alliance when that
    /// alliance holds both a defender and this attacker. The return value is true when at least one
    /// real attacker has puppets.
    /// </summary>
    public bool CheckPuppetActions(War war)
    {
        bool puppetsExist = false;

        // unless both is broke, or unless all are independent



        if (war.atWar)        // SOMETIMES DISBAND A WAR HAPPENS CHIOCES ARE MADE BEFORE DONATIONS AND SEIZING OF CITIES
        {
            List<Nation> myAttackers = FilterRealNations(war.attackers);
            List<Nation> myDefenders = FilterRealNations(war.defenders);


            // keep in mind they may be a puppet.
            foreach (Nation attackerNation in myAttackers)
            {

                if (!attackerNation.dieing)
                {
                    foreach (var defender in war.GetDefenders())
                    {
                        // A donation needs more than 10 cash on the attacker's side and negative
                        // cash on a defender that uses cash.
                        if (attackerNation.cash > 10 && defender.cash < 0 && defender.iscash)
                        {
                            DoDonation(attackerNation, defender, false);
                        }
                    }
                }


                // The dying flag is read again before annexing, after the donations above have
                // run.
                if (!attackerNation.dieing)
                {

                    // The cooldown starts at 1, is multiplied by artificialReduceCooldown for
                    // artificial nations, and is replaced outright by earlySplurgeCooldown with
                    // the EarlySplurge trove. So EarlySplurge wins even for an artificial nation.
                    int annexCooldown = 1;
                    if (attackerNation.isArtificial)
                        annexCooldown = annexCooldown * artificialReduceCooldown;
                    if (attackerNation.treasureTroves.Contains(GameplaySettings.TreasureTrove.EarlySplurge))
                        annexCooldown = earlySplurgeCooldown;

                    if (attackerNation.officialLongestFirstPeak + annexCooldown < currentTimeDouble)
                    {

                        foreach (Nation defenderNation in myDefenders)
                        {

                            // An annex needs more than 10 art and a defender whose
                            // vassalsMatchingNumCities is zero or less; each ManualAnnex call
                            // takes a single city.
                            if (attackerNation.art > 10 && defenderNation.vassalsMatchingNumCities <= 0)
                            {

                                ManualAnnex(attackerNation, defenderNation);
                            }
                        }
                    }

                }



                // keep it this way so annexes take precidence
                if (!attackerNation.empire.puppetsAutoBreakAlly)
                {
                    foreach (var defender in war.GetDefenders()) // ONLY DEBUG HAS 2
                    {
                        if (attackerNation.liege != null && attackerNation.liege.isIndependent)
                        {
                            // The liege's alliance is broken only when it holds both the defender
                            // and this attacker.
                            if (attackerNation.liege.alliance != null && attackerNation.liege.alliance.allies.Contains(defender) && attackerNation.liege.alliance.allies.Contains(attackerNation))
                            {
                                ManualBreakAlly(attackerNation.liege);
                            }

                        }
                    }
                }




                if (attackerNation.puppets.Count > 0)
                {

                    puppetsExist = true;


                    foreach (var defender in war.GetDefenders())
                    {
                        // QUIT IF CAN
                        if (war.atWar && myAttackers.Count > 1 && attackerNation.cash < 0 && attackerNation.autoResign && puppetsExist == false)
                        {
                            // puppet could just also do perm peace with attacker the defenders.


                            Truce truce = new Truce(attackerNation.id, 0, 0);
                            war.truces.Add(truce);
                            attackerNation.ceaseFireDict[0] = 0;



                            int id;
                            // An attacker with id 0 is written as 1 in the mirrored truce and in
                            // the defender's cease-fire entry.
                            if (attackerNation.id > 0)
                                id = attackerNation.id;
                            else
                                id = 1;
                            {
                                Truce truce2 = new Truce(0, id, 0);
                                war.truces.Add(truce2);
                                defender.ceaseFireDict[id] = 0;
                            }

                        }
                        // if no cities, no money, remove aut quitting effectively killing the nation
                        else if (war.atWar && myAttackers.Count > 1 && myDefenders.Count == 0)
                        {
                            // Auto-resign is switched off when no real defenders remain and more
                            // than one real attacker is left.
                            attackerNation.autoResign = false;
                        }




                   
                    }



                }

            }
            
        }

        return puppetsExist;

    }

    /// <summary>
    /// Counts the independent nations on each side that still have art above 0 or cash of 0 or
    /// more. The result is true only when both counts are zero. Example: an independent attacker
    /// with 0 art and -5 cash facing only a puppet defender with 100 cash gives true, because
    /// puppets are not counted.
    /// </summary>
    public bool BothAreBroke(War war)
    {

        int localAttackersThatAreIndependentWithAnArtLeftOrCashGood = 0;
        int localDefendersThatAreIndependentWithAnArtLeftOrCashGood = 0;
        foreach (Nation n in war.GetAttackers())
            if (n.isIndependent && (n.art > 0 || n.cash >= 0))
                localAttackersThatAreIndependentWithAnArtLeftOrCashGood++;
        foreach (Nation n in war.GetDefenders())
            if (n.isIndependent && (n.art > 0 || n.cash >= 0))
                localDefendersThatAreIndependentWithAnArtLeftOrCashGood++;


        return localAttackersThatAreIndependentWithAnArtLeftOrCashGood == 0 && localDefendersThatAreIndependentWithAnArtLeftOrCashGood == 0;

    }

    // CITIES AND AREA

    public void ManualAnnex(Nation a, Nation b, bool overrideRightfulOwner = true) // called repeatedly so  there is an officalkill check
    {
        // Takes b's last city with SeizeTerritory and logs a message for each other living active
        // nation. The message depends on whether a now holds the city and how the observer relates
        // to a and b. Once b has no cities left, NaturalAnnex finishes it off. Example: b with
        // three cities needs three calls, and the third one leads to NaturalAnnex.
        string aName = ShortenName(a.data_displayName);
        string bName = ShortenName(b.data_displayName);

        string aAdj = a.adj;
        string bAdj = b.adj;
        // When both nations share an adjective but have different names, a's adjective is blanked
        // so the two are told apart by name.
        if (aAdj == bAdj && aName != bName)
            aAdj = "";

        if (b.cities.Count > 0)
        {
            City city = b.cities[b.cities.Count - 1];
            SeizeTerritory(a, b, city);

            foreach (Nation n in activeNations)
            {
                if (n != a && n != b && n.officiallyDying == false)
                {
                    if (n.liege == null)
                    {
                        string s;
                        // If the city ended up in a's list it counts as seized; if not, the
                        // messages say it was lost or destroyed.
                        if (a.cities.Contains(city))
                        {
                            if (n == a.liege || a.puppets.Contains(n))
                            {

                                s = "<b>" + aAdj + " " + aName + "</b>Has rescued<b>" + bAdj + " " + bName + " " + city.cityName + "</b> from " + city.cityName + "'s rightful overlords, the <b>" + bAdj + " " + bName + "</b>!";
                                AddToEventLog(n, s, TextType.CityFriendlyRescue);

                            }
                            else if (n.isGenocidal)
                            {

                                s = "<b>" + aAdj + " " + aName + "</b>Has captured<b>" + bAdj + " " + bName + " " + city.cityName + "</b> from the clutches of the <b>" + bAdj + " " + bName + " " + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityCapture);


                            }
                            else
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has seized<b>" + bAdj + " " + bName + " " + city.cityName + "</b> !";
                                AddToEventLog(n, s, TextType.CitySeize);


                            }


                        }
                        else
                        {
                            if (n == b.liege)
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has decimated<b>" + bAdj + " " + bName + " </b>!";
                                AddToEventLog(n, s, TextType.CityLostHS);


                            }
                            else if (b.puppets.Contains(n))
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has forced<b>" + bAdj + " " + bName + " " + city.cityName + "</b> to part ways with its vassals!";
                                AddToEventLog(n, s, TextType.CityLostVassals);


                            }
                            else if (n.isGenocidal)
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has obliterated <b>" + bAdj + " " + bName + " " + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityDecimate);

                            }
                            else
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has destroyed the <b>" + bAdj + " " + bName + " " + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityDestroyed);

                            }
                        }

                    }
                    else if (n.liege != null && n.liege != b && n.liege != a)
                    {
                        string s;
                        if (a.cities.Contains(city))
                        {
                            if (n == a.liege || a.puppets.Contains(n))
                            {

                                s = "<b>" + aAdj + " " + aName + "</b>Has rescued<b>" + bAdj + " " + bName + " " + city.cityName + "</b> from the pussy-cat overlords, the <b>" + bAdj + " " + bName + "</b>!";
                                AddToEventLog(n, s, TextType.CityFriendlyRescue);

                            }
                            else if (n.isGenocidal)
                            {

                                s = "<b>" + aAdj + " " + aName + "</b>Has declared war on the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and captured their vassal <b>" + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityCapture);


                            }
                            else
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has declared war on the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and seized their vassal <b>" + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CitySeize);


                            }


                        }
                        else
                        {
                            if (n == b.liege)
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has defeated the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and obliterated two of their nations!";
                                AddToEventLog(n, s, TextType.CityLostHS);


                            }
                            else if (b.puppets.Contains(n))
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has declared war on the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and forced their vassal<b>" + city.cityName + "</b> to part ways with the pussy-cats and its overlord!";
                                AddToEventLog(n, s, TextType.CityLostVassals);


                            }
                            else if (n.isGenocidal)
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has declared war on the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and obliterated their vassal  <b>" + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityDecimate);

                            }
                            else
                            {
                                s = "<b>" + aAdj + " " + aName + "</b>Has declared war on the pussy-cat overlord <b>" + bAdj + " " + bName + "</b>, and destroyed their vassal <b>" + city.cityName + "</b>!";
                                AddToEventLog(n, s, TextType.CityDestroyed);

                            }
                        }




                    }
                    else
                    {

                        // Here the observer's liege is a or b, and a message is logged only when
                        // the observer is also b's liege.
                        if (n == b.liege)
                        {
                            string s = "<b>" + aAdj + " " + aName + "</b>Has defeated <b>" + bAdj + " " + bName + "</b>, and secured a massive victory for the the rallying<b>" + n.adj + " " + n.data_displayName + "</b>!";
                            AddToEventLog(n, s, TextType.CityLostHS);
                        }


                    }

                }
            }

            // MUST KEEP THIS LINE LAST, BEcause the loss would be the name of the nation, not the new name
            if (overrideRightfulOwner)
                a.LoseCityDialogue(city);

        }

        // If a has no cities left, it is flagged as officially killed.
        if (a.cities.Count == 0)
            a.officiallyKilled = true;

        if (b.cities.Count == 0)
            NaturalAnnex(a, b);

    }    

    /// <summary>
    /// Gives every city in b's cities_pastEyesOnly to a and clears its revolt state. Nation id 0
    /// adds the cities straight into its own city list (without duplicates); any other nation
    /// records them as annexedCities. b is marked as annexed by a, then DestroyNation(b, a) runs
    /// and the city-neighbour rebuild is queued.
    /// </summary>
    public void NaturalAnnex(Nation a, Nation b)   // cleanup
    {
        // FOR NOW THIS IS ALL CALLED IN MANNUAL ANNEX

                
            
        if (a.id == 0)
        {
            foreach (City city in b.cities_pastEyesOnly)
            {
                city.ownerId = a.id;
                city.revolting = false;
                city.revoltProgress = 0;
                a.cities.AddDistinct(city);
                city.revoltLoss = false;
            }

            b.isAnnexed = true;
            b.annexor = a;
            a.annexedNations.Add(b);
        }
        else
        {
            foreach(City city in b.cities_pastEyesOnly)
            {
                city.ownerId = a.id;
                a.annexedCities.Add(city);
                city.revolting = false;
                city.revoltProgress = 0;
                city.revoltLoss = false;

            }

            b.isAnnexed = true;
            b.annexor = a;
            a.annexedNations.Add(b);
        }

        DestroyNation(b, a);
        
        ClearUnneededSetupData();
    }

    /// <summary>
    /// AssignCityNeighbors goes to SkipManager's queue instead of being called here.
    /// </summary>
    public void ClearUnneededSetupData()
    {
        SkipManager.AddFuncToQueue(0, 0, 6, () => AssignCityNeighbors());


    }


    /// <summary>
    /// Does nothing if either nation is dying. Otherwise it records a's top nation (its liege, or a
    /// itself) in b's stats, even when the two are already allied. If neither nation has an
    /// alliance, a new alliance is made with a first, then named, given a label and logged. If only
    /// one has an alliance, the other joins it. If both already belong to alliances, membership
    /// does not change.
    /// </summary>
    public void DoAlliance(Nation a, Nation b)
    {

        if (a.dieing || b.dieing)
            return;

        // The stats entry is keyed by id, so repeated calls overwrite it instead of adding more
        // entries.
        b.liegesHaveJoinedAllianceStats[(a.liege ?? a).id] = a.liege ?? a;

        if (!a.IsAlliedTo(b))
        {

            if (a.alliance == null && b.alliance == null)
            {

                Alliance newAlliance = new Alliance();
                alliances.Add(newAlliance);

                newAlliance.allies.Add(a);
                newAlliance.allyIds.Add(a.id);
                newAlliance.allies.Add(b);
                newAlliance.allyIds.Add(b.id);
                // Both nations hold the same Alliance object.
                a.alliance = b.alliance = newAlliance;

                (a.liege ?? a).allianceHistory.Add(b.liege ?? b);

                newAlliance.NameAfterLeader(true);

                SpawnAllianceName(newAlliance);
                HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.FormedAlliance, newAlliance.name, a.id, b.id, a.id);
            }
            else
            {
 
                if (a.alliance == null)
                {
                    b.alliance.allies.Add(a);
                    b.alliance.allyIds.Add(a.id);
                    a.alliance = b.alliance;
                    (a.liege ?? a).allianceHistory.Add(b.liege ?? b);

                    HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.JoinedAlliance, a.id, a.alliance.name);
                }
                else if (b.alliance == null)
                {
                    a.alliance.allies.Add(b);
                    a.alliance.allyIds.Add(b.id);
                    b.alliance = a.alliance;
                    (b.liege ?? b).allianceHistory.Add(a.liege ?? a);
                    HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.JoinedAlliance, b.id, b.alliance.name);
                }
                 
            }
        }
    }

    /// <summary>
    /// Changes the caller's list by putting a at index 0. Then every ordered pair that does not
    /// involve a's liege is allied. Example: a with [b, c] gives the list [a, b, c]; (a, b) creates
    /// the alliance, (a, c) adds c, and the other pairs leave membership unchanged because both
    /// members already have an alliance. Each listed nation, a included, is then added once to a's
    /// proposal list, and all but a's liege to the list of a's top nation.
    /// </summary>
    public void DoManualUnion(Nation a, List<Nation> nations)
    {

        nations.Insert(0, a); // so any alliance a is in will have consertist code of ordering.

        // each nation will get its liege added to its alliance history

        foreach (Nation n in nations)     // make all nations allied
            foreach (Nation b in nations)
                if (n != b && n != a.liege && b != a.liege)
                    DoAlliance(n, b);


        foreach (Nation n in nations)
        {
            if (!a.proposeUnionAllianceUnion.Contains(n))
                a.proposeUnionAllianceUnion.Add(n);

            if (n != a.liege && !(a.liege ?? a).proposeUnionAllianceUnion.Contains(n))
                (a.liege ?? a).proposeUnionAllianceUnion.Add(n);

        }







    }





    /// <summary>
    /// Builds a bounding box from the tile indexes of the chosen cities; the start values assume
    /// indexes between 0 and 10000. A special core city on its own gives a box of zero size.
    /// Example: tiles (3,5) and (7,2) give x 3, y 2, width 4 and height 3. With no cities the
    /// minimums stay at 10000, so the sizes come out negative.
    /// </summary>
    BoundsInt CalculateNationBounds(Nation nation, bool baseOnCoreCity, City specialCoreCity = null)
    {
        int xMax = 0;
        int xMin = 10000;
        int yMax = 0;
        int yMin = 10000;

        List<City> cityList = new List<City>();
        if (baseOnCoreCity)
        {
            if (specialCoreCity != null)
                cityList.Add(specialCoreCity);
            else
            {
                if(nation.capitalCity != null)
                    cityList.Add(nation.capitalCity);
                // The capital comes first and each other city is added once, so the capital is not
                // counted twice.
                foreach (var city in nation.cities)
                    if(!cityList.Contains(city))
                        cityList.Add(city);
            }
                
        }
        else
        {
            if(nation.capitalCity != null)
                cityList.Add(nation.capitalCity);
            cityList = nation.cities;
        }

        foreach (City city in cityList)
        {


            xMax = Math.Max(xMax, city.tile.xIndex);
            xMin = Math.Min(xMin, city.tile.xIndex);
            yMax = Math.Max(yMax, city.tile.yIndex);
            yMin = Math.Min(yMin, city.tile.yIndex);


        }
        return new BoundsInt(xMin, yMin, 0, xMax - xMin, yMax - yMin, 0); ;
    }

    /// <summary>
    /// Makes a display-only Nation copy of n as a child of Events, with a name label under
    /// nationNameCanvas, and links the copy back through n.displayReference. nameUI is assigned
    /// before Init runs. The copy is placed at the centre of the bounds in world units: with x 3,
    /// xMax 7 and a tile size of 10, it sits at (3 + 2) * 10 + 5 = 55.
    /// </summary>
    public void SpawnNationObjects(Nation n)
    {
        GameObject newNation = Instantiate(nationPrefab, transform.position + new Vector3(500, 0), Quaternion.identity);
        newNation.transform.SetParent(transform);
        newNation.GetComponent<Nation>().isNationObjectForDisplayOnly = true;
        newNation.GetComponent<Nation>().displayNationObjectOrAlliance = false;
        newNation.GetComponent<Nation>().myAlliance = null;
        newNation.GetComponent<Nation>().friendNationRepresentingAlliance = n;

        GameObject nameObject = Instantiate(namePrefab, transform.position + new Vector3(500, 0), Quaternion.identity);
        nameObject.transform.SetParent(nationNameCanvas);
        TextMeshProUGUI nameUIText = nameObject.GetComponent<TextMeshProUGUI>();
        newNation.GetComponent<Nation>().nameUI = nameUIText;



        newNation.GetComponent<Nation>().Init(n.id, false, staticNationRef: n);

        // SETUP NAMEBLOCK
        nameObject.GetComponent<RectTransform>().localScale = new Vector2(0.08f, 0.08f);
        // The pivot at bottom centre makes the label's base line up with the position of the
        // nation object.
        nameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);
        nameUIText.overflowMode = TextOverflowModes.Overflow;

        // Union labels are black and all other labels are white.
        if (n.isUnion)
            nameUIText.color = Color.black;
        else
            nameUIText.color = Color.white;

        // Nations with the special split are centred on their capital and cities; the others use
        // their city bounds and also get the display name as their flag name.
        if (n.getsSpecialSplit)
        {
            BoundsInt b = CalculateNationBounds(n, true);

            Vector3 cellMiddle = new Vector3((b.x + ((float)b.xMax - b.x) / 2) * worldTileSize + (worldTileSize / 2), (b.y + ((float)b.yMax - b.y) / 2) * worldTileSize + (worldTileSize / 2), 0);
            

            newNation.transform.localPosition = cellMiddle;

        }
        else
        {


            BoundsInt b = CalculateNationBounds(n, false);

            Vector3 cellMiddle = new Vector3((b.x + ((float)b.xMax - b.x) / 2) * worldTileSize + (worldTileSize / 2), (b.y + ((float)b.yMax - b.y) / 2) * worldTileSize + (worldTileSize / 2), 0);



            newNation.transform.localPosition = cellMiddle;

            newNation.GetComponent<Nation>().data_flagName = n.data_displayName;
        }




        n.displayReference = newNation.GetComponent<Nation>();

    }


    /// <summary>
    /// The text component is stored on the alliance so its name can be changed later without
    /// looking for the label.
    /// </summary>
    public void SpawnAllianceName(Alliance alliance)
    {
        GameObject allianceName = Instantiate(allianceNamePrefab, transform.position + new Vector3(500, 0), Quaternion.identity);
        allianceName.transform.SetParent(nationNameCanvas);
        allianceName.GetComponent<TextMeshProUGUI>().text = alliance.data_displayName;
        alliance.displayName = allianceName.GetComponent<TextMeshProUGUI>();
    }




    /// <summary>
    /// The tile and the city are linked in both directions: Init gets the tile, and the tile's city
    /// field is set to the new object.
    /// </summary>
    public void SpawnCityObject(LandTile t, string name, int rightfulOwnerId = 0, int revoltProgress = 0)
    {
        GameObject newCity = Instantiate(cityPrefab, transform.position + new Vector3(500, 0), Quaternion.identity);
        newCity.transform.SetParent(cityCanvas);
        newCity.GetComponent<City>().Init(t, name, rightfulOwnerId, revoltProgress);
        t.city = newCity.GetComponent<City>();
    }



    // ========================
    // DATA SAVING AND LOADING
    // ========================  




    public void GetAchievementStats(bool useSavefileData, bool randomSim = false)
    {
        // Stats are read only when there is speedrun history and a last world nation.
        if (speedrunLogHistory.Count == 0)  // idk why this happens, but the solution is to get back to the mainmenu and in 
            return;

        if (lastWorldNation == null)
            return;



        bool fromNonRandom = true;

        // Either of these two treasure troves counts as an event, which opens up the player
        // achievements below.
        bool eventHasOccured = lastWorldNation.treasureTroves.Contains(TreasureTrove.EarlySplurge) || lastWorldNation.treasureTroves.Contains(TreasureTrove.VoidWalkers);


        // The same as: not using save-file data, or the last nation is removing a puppet;
        // otherwise fromNonRandom becomes false.
        if ((useSavefileData && lastWorldNation.removingPuppet) || !useSavefileData)
        {
            //CHECK FOR FUNNY PLAYER ACHIEVEMENTS
            if (((lastWorldNation.puppets.Count >= 35 && eventHasOccured) || achievementData.customContributions.itsChopinTime.playerAchievement >= 35) && speedrunLastNationId == 0 && lastWorldNation.puppets.Count > achievementData.customContributions.itsChopinTime.playerAchievement)
            {
                achievementData.customContributions.itsChopinTime.playerAchievement = lastWorldNation.puppets.Count;
                achievementData.customContributions.itsChopinTime.playerName = PlayerPrefs.GetString("Player name", "Player");
            }
            if ((Settings.difficulty == 1.5f || lastWorldNation.isArtificial || (lastWorldNation.vassalsGiven >= 5 && eventHasOccured)) && speedrunLastNationId == 0)
            {
                achievementData.customContributions.birdHouse.playerName = PlayerPrefs.GetString("Player name", "Player");
                achievementData.customContributions.birdHouse.playerAchievement = lastWorldNation.vassalsGiven;
            }

        }
        else
            fromNonRandom = false;

        // DIRECT FROM GAME / SWITCHED PLAYER

        Dictionary<int, float>[] longestWarTimeCopy = lastWorldNation.longestWarTime;
        int[] longestConcurrentWarsCopy = lastWorldNation.longestConcurrentWars;
        

        // Indexed by nation id. A puppet's start time is set to now if it has none, and only its
        // total duration is stored here.
        float[] longestTimeOfPuppetCopy = new float[allNations.Count];
        foreach (Nation puppet in lastWorldNation.puppets)
        {
            float eachCurrTime = inGameTime;
            if (puppet.puppetStartedDuration == 0)
                puppet.puppetStartedDuration = eachCurrTime;
            if (puppet.puppetTotalDuration > longestTimeOfPuppetCopy[puppet.id])
                longestTimeOfPuppetCopy[puppet.id] = puppet.puppetTotalDuration;
        }




        int cashLast5YearsCopy = 0;
        // Sums only the positive values among the first 10 entries. Example: 5, -3, 2 and zeros
        // give 7.
        for (int i = 0; i < 10; i++)
        {
            if (lastWorldNation.cashRecord[i] > 0)
                cashLast5YearsCopy += lastWorldNation.cashRecord[i];
        }

        int artLast5YearsCopy = 0;
        for (int i = 0; i < 10; i++)
        {
            if (lastWorldNation.artRecord[i] > 0)
                artLast5YearsCopy += lastWorldNation.artRecord[i];
        }


        // SEE IF WE BROKE ANY RECORDS!!!

        if (achievementData.longestConcurrentWars.nation != lastWorldNation.data_displayName)
        {
            bool warExists = false;
            foreach (int wars in longestConcurrentWarsCopy)
            {
                if (wars > 0)
                {
                    warExists = true; break;
                }
            }
            if (warExists)
            {
                int achIdCopy = achievementData.longestConcurrentWars.nationId;
                string achNationCopy = achievementData.longestConcurrentWars.nation;
                int achRecordCopy = achievementData.longestConcurrentWars.record;
                bool achCopyResult = achievementData.longestConcurrentWars.sessionBeatsRecord;

                int[] recordWarsArt = lastWorldNation.longestConcurrentWars;
                // Both arrays and activeNations are read at every index below enemyNations.Count,
                // so all three must be at least that long.
                int[] previousWarsArt = speedrunLongestConcurrentWarsExistsEarlierDict.ToArray();
                for (int i = 0; i < enemyNations.Count; i++)
                {
                    if (recordWarsArt[i] > previousWarsArt[i])
                    {
                        achievementData.longestConcurrentWars.recordHolder = activeNations[i].data_displayName;
                        achievementData.longestConcurrentWars.record = recordWarsArt[i];
                        achievementData.longestConcurrentWars.nation = lastWorldNation.data_displayName;
                    }
                }

                // With save-file data and an event, the earlier record is put back, but
                // sessionBeatsRecord always ends as false.
                if (useSavefileData && eventHasOccured)
                {
                    //EXCEPT THIS RUN DEFEATED A NATION BY THE NAME, AND THEN THE NEXT RUN APPLIED A RETROACTIVE SESSION TO ACHIEVEMENTS
                    achievementData.longestConcurrentWars.nationId = achIdCopy;
                    achievementData.longestConcurrentWars.nation = achNationCopy;
                    achievementData.longestConcurrentWars.record = achRecordCopy;
                    achievementData.longestConcurrentWars.sessionBeatsRecord = achCopyResult;

                    achievementData.longestConcurrentWars.sessionBeatsRecord = false;
                }
            }
        }

        // MUST DO HERUISTICS BEFROE AND MAKE SIM ACH COMPARISON AFTER RECORDS DEFEATED
        foreach (Nation activeNation in activeNations)
        {
            // The break ends the loop over every remaining nation, not just this one.
            if (useSavefileData && activeNation.data_displayName == lastWorldNation.data_displayName)
                break;

            // Entry 7 holds the five-year cash record and entry 8 the five-year art record, each
            // kept for the nation named in it.
            if (ArchetypeAchievements[7].nation == activeNation.data_displayName)  // archetypeName, id, souce.statusquo, righttorevenge, averager, genocide
            {
                if (ArchetypeAchievements[7].achievement < cashLast5YearsCopy)
                {
                    ArchetypeAchievements[7].sessionBeatsRecord = true;
                    ArchetypeAchievements[7].achievement = cashLast5YearsCopy;
                    ArchetypeAchievements[7].nation = lastWorldNation.data_displayName;
                    ArchetypeAchievements[7].date = System.DateTime.Today;
                }
            }
            else if (ArchetypeAchievements[8].nation == activeNation.data_displayName)
            {
                if (ArchetypeAchievements[8].achievement < artLast5YearsCopy)
                {
                    ArchetypeAchievements[8].sessionBeatsRecord = true;
                    ArchetypeAchievements[8].achievement = artLast5YearsCopy;
                    ArchetypeAchievements[8].nation = lastWorldNation.data_displayName;
                    ArchetypeAchievements[8].date = System.DateTime.Today;
                }
            }
            // END HERUISTICS BEFROE AND MAKE SIM ACH COMPARISON AFTER RECORDS DEFEATED

            if (achievementData.largestNationArmies.nation != lastWorldNation.data_displayName && longestTimeOfPuppetCopy[activeNation.id] > 0)   // CHILD NATION
            {
                if (longestTimeOfPuppetCopy[activeNation.id] > achievementData.largestNationArmies.record)
                {
                    int achIdCopy = achievementData.largestNationArmies.nationId;
                    string achNationCopy = achievementData.largestNationArmies.nation;
                    int achRecordCopy = achievementData.largestNationArmies.record;
                    bool achCopyResult = achievementData.largestNationArmies.sessionBeatsRecord;

                    achievementData.largestNationArmies.recordHolder = activeNation.data_displayName;
                    achievementData.largestNationArmies.nationId = lastWorldNation.id;
                    achievementData.largestNationArmies.record = (int)longestTimeOfPuppetCopy[activeNation.id];
                    achievementData.largestNationArmies.nation = lastWorldNation.data_displayName;

                    // When loading from a save with a puppet being removed, the earlier record is
                    // restored and sessionBeatsRecord is cleared.
                    if (useSavefileData && lastWorldNation.removingPuppet)
                    {
                        //EXCEPT THIS RUN DEFEATED A NATION BY THE NAME, AND THEN THE NEXT RUN APPLIED A RETROACTIVE SESSION TO ACHIEVEMENTS
                        achievementData.largestNationArmies.nationId = achIdCopy;
                        achievementData.largestNationArmies.nation = achNationCopy;
                        achievementData.largestNationArmies.record = achRecordCopy;
                        achievementData.largestNationArmies.sessionBeatsRecord = achCopyResult;

                        achievementData.largestNationArmies.sessionBeatsRecord = false;
                    }
                }

            }

            // SO WE KNOW IF WE NEED TO STOP CALCULATIONS EARLY
            int vsNationId = -1;
            int loopMax = achievementData.sessionHistory.Count;
            if (!useSavefileData && loopMax > 0)  // random simmed games are the only ones that properly add themselves to sessions
            {
                vsNationId = activeNation.id;
            }

            // FOR ALL NORMAL ACHIEVEMENTS

            for (int i = 0; i < loopMax; i++)
            {
                if (useSavefileData && i == loopMax - 1 && vsNationId == activeNation.id)
                    break;

                Session session = achievementData.sessionHistory[i];
                List<int> nationData = session.damagedNationData[activeNation.id];


                // Sessions with no data for this nation are skipped.
                if (nationData.Count == 0)
                    continue;

                if (speedrunLogHistory.Count > 0)
                    nationData[Stats.ARMYWARS] = (int)longestWarTimeCopy[0][activeNation.id];

                if (longestTimeOfPuppetCopy[activeNation.id] > 0)   // CHILD NATION
                {
                    // LONGESTARMIES can only go up, and a session is recalculated only when the
                    // data did not come from a non-random run.
                    if (nationData[Stats.LONGESTARMIES] < (int)longestTimeOfPuppetCopy[activeNation.id])
                    {
                        nationData[Stats.LONGESTARMIES] = (int)longestTimeOfPuppetCopy[activeNation.id];
                        if (!fromNonRandom)
                        {
                            session.Recalculate(nationData, this);

                        }
                    }
                }
            }
        }


    }

}
