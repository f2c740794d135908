/*
 * Models one map cell: its terrain, links to its four orthogonal neighbours, its owner and city,
 * and the flags that decide whether it must answer its owner's attack and move events. Ownership
 * changes mostly go through UpdateOwner, which keeps the nations' tile lists and terrain counters
 * in step, queues a redraw, registers the tile with hostile neighbouring owners and wakes nearby
 * unsafe tiles. Conquest, annexation, painting and revolts build on it or write owner directly.
 * Most mutating methods lock Map.instance, and C# locks are re-entrant, so they can call one
 * another while holding it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LandTile : ILandTileListener {

    /// <summary>
    /// When true, UpdateCallbacks puts the tile into the neighbouring owner's toAdd queue, which
    /// Nation.InsertAIPaths applies later; when false it goes straight into that owner's listeners
    /// list.
    /// </summary>
    public static bool _insertDelegatesDuringSafetyCheck;

    /// <summary>
    /// New tiles start as land; every terrain setter here, including the terrain and
    /// levelOfDevelopment aliases, writes through the type property to this field.
    /// </summary>
    public Terrain _type = Terrain.land;
    public bool _isLand;
    public bool _isOwnable;

    public Terrain type {
        get { return _type; }
        set { _type = value; }
    }
    public readonly int x;
    public readonly int y;
    /// <summary>
    /// Orthogonal neighbour links, null past the map edge; every neighbourhood walk here skips
    /// nulls and reaches diagonals by chaining, e.g. pright?.pup.
    /// </summary>
    public LandTile pright;
    public LandTile pleft;
    public LandTile pup;
    public LandTile pdown;

    public City city;
    /// <summary>
    /// Cached result of UpdateRevoltSafety, set by WakeUp and the reset methods; isSafe() is a
    /// different, wider test that is recomputed on each call.
    /// </summary>
    public bool safe;
    /// <summary>
    /// Reset to 10 when a tile is annexed, seized, killed or nuked, 0 for a new nation's tile and 5
    /// after a revolt; Nation.GoldFromLandScaled only counts values above 10.
    /// </summary>
    public int landValue;
    public bool occupied;

    public bool isLand {
        get { return _isLand; }
        set { _isLand = value; }
    }

    public bool isOwnable {
        get { return _isOwnable; }
        set { _isOwnable = value; }
    }

    /// <summary>
    /// True for land that has an owner; the isOwnable flag is not consulted, so UpdateCallbacks and
    /// OnNationAttack test it separately.
    /// </summary>
    public bool isOwnableLand() {
        return isLand && owner != null;
    }

    /// <summary>
    /// Chooses terrain from the red channel alone: r × 255 is truncated to an int, so r = 0.5 gives
    /// 127, matches no case and falls through to the default branch.
    /// </summary>
    public void SetType(Color color) {
        switch ((int)(color.r * 255)) {
            case 0:
                SetType(Terrain.land);
                break;
            case 47:
                SetType(Terrain.forest);
                break;
            case 95:
                SetType(Terrain.hills);
                break;
            case 119:
                SetType(Terrain.Grassland);
                break;
            case 143:
                SetType(Terrain.desert);
                break;
            case 191:
                SetType(Terrain.tundra);
                break;
            case 215:
                SetType(Terrain.Mountains);
                break;
            case 239:
                SetType(Terrain.water);
                break;
            default:
                // Both sides are rounded to Color32 first, so only an exact byte match with this
                // fixed colour blended 42% toward white gives a crossing; any other unmatched
                // colour becomes neutral.
                if (((Color32)Color.Lerp(new Color(1f, 0.75294117647f, 0.79607843137f, 1f), Color.white, 0.42f)).Equals((Color32)color)) {
                    SetType(Terrain.crossing);
                } else {
                    SetType(Terrain.neutral);
                }
                break;
        }
    }
    public void SetType(Terrain terrain) {
        type = terrain;
    }
    public Vector2Int position {
        get {
            return new Vector2Int(x, y);
        }
    }

    private System.Action _cachedNationAttack;
    private System.Action _onOwnerChanged;
    public event System.Action cachedNationAttack {
        add { _cachedNationAttack += value; }
        remove { _cachedNationAttack -= value; }
    }
    public event System.Action onOwnerChanged {
        add { _onOwnerChanged += value; }
        remove { _onOwnerChanged -= value; }
    }
    /// <summary>
    /// Every assignment fires cachedNationAttack and then onOwnerChanged, even when the value is
    /// unchanged or null; writing _owner directly skips both events.
    /// </summary>
    public Nation owner {
        get {
            return _owner;
        }
        set { 
            _owner = value;
            _cachedNationAttack?.Invoke();
            _onOwnerChanged?.Invoke();
        }
    }
    /// <summary>
    /// Captured just before owner changes in UpdateOwner, SeizeTile, KillTile, NukeTile and the
    /// nation setter; ConquestThisTile reads it after a transfer to drop truces and to detect that
    /// the loser has no cities left.
    /// </summary>
    public Nation previousOwner;
    public Nation _owner;
    /// <summary>
    /// Hits a non-capital tile absorbs: ConquestThisTile decrements it, transfers the tile at 0 and
    /// resets it to 2, so two successful attempts take a fresh tile. KillTile and NukeTile reroll
    /// it to 1 or 2, because Random.Range with int arguments excludes the maximum.
    /// </summary>
    public int health = 2;
    /// <summary>
    /// UpdateNeighbours only raises it through Mathf.Max: at least 1 for the nation's tiles next to
    /// a crossing, at least 5 for such tiles within the capital's city. Nation.UpdateColor compares
    /// it against 5.
    /// </summary>
    public int traversal;

    /// <summary>
    /// Removes from owner.listeners every tile in MapCreator.safetyCheck and every tile the map
    /// reports as owned by owner, so it acts on those whole sets rather than on this tile alone.
    /// </summary>
    public void RemoveObserver(Nation owner) {
        lock (Map.instance) {
            foreach (LandTile t in MapCreator.safetyCheck)
                owner.listeners.RemoveAll(x => x == t);
            foreach (LandTile t in Map.instance.FindLandTilesWithOwner(owner))
                owner.listeners.RemoveAll(x => x == t);
        }
    }

    /// <summary>
    /// Queues the same two tile sets into owner.toAdd without checking for duplicates;
    /// Nation.InsertAIPaths skips tiles already listed when it applies the queue.
    /// </summary>
    public void AddObserver(Nation owner) {
        lock (Map.instance) {
            foreach (LandTile t in MapCreator.safetyCheck)
                owner.toAdd.Add(t);
            foreach (LandTile t in Map.instance.FindLandTilesWithOwner(owner))
                owner.toAdd.Add(t);
        }
    }

    /// <summary>
    /// Must run while owner still holds the old nation: it removes the tile from that nation's list
    /// and decrements that nation's counter for the current type, then credits newNation, which
    /// must not be null. UpdateOwner calls it before reassigning owner.
    /// </summary>
    public void UpdateInTileLists(Nation newNation) {
        lock (Map.instance) {
            owner?.tiles.RemoveAll(x => x == this);
            owner?.RemoveFromTileCount(this);
            newNation.tiles.Add(this);
            newNation.AddToTileCount(this);
        }
    }

    /// <summary>
    /// Acts only when this tile is a crossing, and then nation.capital and its city must be
    /// non-null. Mathf.Max keeps traversal from dropping, so a tile already at 5 stays at 5 after
    /// the pass that sets 1.
    /// </summary>
    public void UpdateNeighbours(Nation nation) {
        if (type == Terrain.crossing) {
            foreach (LandTile l in nation.tiles) {
                if (Map.IsNeighbour(l, this))
                    l.traversal = Mathf.Max(l.traversal, 1);
            }
            foreach (LandTile l in nation.capital.city.tilesWithin) {
                if (Map.IsNeighbour(l, this))
                    l.traversal = Mathf.Max(l.traversal, 5);
            }
        }
    }

    /// <summary>
    /// For each tile the map reports as neighbouring newOwner without being owned by it, this tile
    /// is registered with that tile's owner when the tile is ownable and owned, and its owner
    /// either differs from this tile's owner and is not yet listening, or is not allied to it.
    /// </summary>
    public void UpdateCallbacks(Nation newOwner, bool onlyAddCallbackIfUnsafe) {
        lock (Map.instance) {
            if (onlyAddCallbackIfUnsafe && isSafe()) return;
            List<LandTile> enemyses = Map.instance.FindNeighbouringLandTilesWithoutOwner(newOwner);
            foreach (LandTile tile in enemyses) {
                if (_insertDelegatesDuringSafetyCheck) {
                    if (tile.isOwnable && tile.owner != owner && tile.owner != null && !tile.owner.listeners.Contains(this)) tile.owner.toAdd.Add(this);
                    if (tile.isOwnable && owner != null && tile.owner != null && !tile.owner.IsAlliedTo(owner)) tile.owner.toAdd.Add(this);
                } else {
                    if (tile.isOwnable && tile.owner != owner && tile.owner != null && !tile.owner.listeners.Contains(this)) tile.owner.listeners.Add(this);
                    if (tile.isOwnable && owner != null && tile.owner != null && !tile.owner.IsAlliedTo(owner)) tile.owner.listeners.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// Wakes tiles whose owner differs from this tile's, or any owned land when this tile is
    /// unowned. Tiles already passing isSafe() are skipped, and with onlyEnemies so are allied
    /// ones. The orthogonal four are scanned again among the eight, so they can be queued twice; a
    /// second WakeUp only recomputes the same cached flag.
    /// </summary>
    public void AlertSurroundingOwnedTiles(bool onlyEnemies = false) {
        lock (Map.instance) {
            // Use queue here to avoid recursion
            Queue<LandTile> tilesToWakeUp = new Queue<LandTile>(50);

            // First, collect all direct neighbours
            LandTile[] neighbours = new LandTile[4] { pright, pleft, pup, pdown };
            foreach (LandTile neighbour in neighbours) {
                if ((neighbour != null) && neighbour.isLand && ((owner == null) ? neighbour.owner != null : neighbour.owner != owner)) {
                    if (neighbour.isSafe()) continue;
                    if (onlyEnemies && owner != null && neighbour.owner != null && owner.IsAlliedTo(neighbour.owner)) continue;
                    tilesToWakeUp.Enqueue(neighbour);
                }
            }

            // Now expand out to the diagonal neighbours
            neighbours = new LandTile[8] { pright, pleft, pup, pdown, pright?.pup, pleft?.pup, pright?.pdown, pleft?.pdown };
            foreach (LandTile neighbour in neighbours) {
                if ((neighbour != null) && neighbour.isLand && ((owner == null) ? neighbour.owner != null : neighbour.owner != owner)) {
                    if (neighbour.isSafe()) continue;
                    if (onlyEnemies && owner != null && neighbour.owner != null && owner.IsAlliedTo(neighbour.owner)) continue;
                    tilesToWakeUp.Enqueue(neighbour);
                }
            }

            // Safecheck the queued tiles                    
            while (tilesToWakeUp.Count > 0) {
                LandTile tileToCheck = tilesToWakeUp.Dequeue();
                if (!tileToCheck.isSafe()) {
                    tileToCheck.WakeUp();
                }
            }

            // Capital tiles among the eight neighbours get their safe flag recomputed, or cleared
            // when this tile has no owner.
            foreach (LandTile l in neighbours)
                if ((l != null) && l.city != null && l.city.isCapital)
                    if (owner != null)
                        l.safe = l.UpdateRevoltSafety();
                    else
                        l.safe = false;
        }
    }

    public void WakeUp() {
        safe = UpdateRevoltSafety();
    }

    /// <summary>
    /// Order matters. The tile lists are updated while owner still holds the old nation,
    /// previousOwner is captured, and the assignment fires the tile events. newOner must not be
    /// null, because the tile then enters its toRemove queue, and the next InsertAIPaths drops it
    /// from the new owner's own listeners. Map refresh, callback registration and alerts depend on
    /// the flags.
    /// </summary>
    public void UpdateOwner(Nation newOner, bool tileLists, bool neighbours, bool updateMap, bool alertSurroundings, bool updateCallbacks = true, bool onlyAddCallbackIfUnsafe = false) {
        lock (Map.instance) {
            if (tileLists) UpdateInTileLists(newOner);
            if (neighbours) UpdateNeighbours(newOner);
            previousOwner = owner;
            owner = newOner;
            owner.toRemove.Add(this);
            city?.UpdateLandValue();
            if (updateMap) Map.instance.AddToUpdateTiles(this);
            if (updateCallbacks) UpdateCallbacks(newOner, onlyAddCallbackIfUnsafe);
            if (alertSurroundings) AlertSurroundingOwnedTiles();
        }
    }
    /// <summary>
    /// Hands the tile to attacker as a cleared, ownable non-land tile. It unsubscribes from the old
    /// owner's events and resets the fields. It then runs UpdateOwner with tile lists and map
    /// refresh, but with no neighbour, alert or callback work, and finally recomputes safe.
    /// </summary>
    public void AnnexTile(Nation attacker) {
        lock (Map.instance) {
            lock (this) {
                owner?.nationAttack -= OnNationAttack;
                owner?.nationMove -= OnNationAttack;
                type = Terrain.neutral;
                isOwnable = true;
                isLand = false;
                city = null;
                safe = false;
                landValue = 10;
                occupied = false;
                UpdateOwner(attacker, true, false, true, false, false);
                safe = UpdateRevoltSafety();
            }
        }
    }

    /// <summary>
    /// Frees the tile without touching any nation's tile list or terrain counters, then hands it to
    /// the settling lists.
    /// </summary>
    public void SeizeTile(Nation nation) {
        lock (Map.instance) {
            lock (this) {
                isOwnable = false;
                isLand = false;
                type = Terrain.neutral;
                city = null;
                safe = false;
                landValue = 10;
                occupied = false;
                previousOwner = owner;
                owner = null;
                // AddDistinct keeps the tile from entering settlingTiles twice; when the settle
                // queue exists, the tile goes to its head.
                Map.instance.settlingTiles.AddDistinct(this);
                safe = UpdateRevoltSafety();
                if (Map.instance._settleQueue != null)
                    Map.instance._settleQueue.AddFirst(this);
            }
        }
    }

    /// <summary>
    /// Clears the tile to unowned non-land and queues it in the old owner's toRemove list, so the
    /// next InsertAIPaths drops it from that owner's listeners.
    /// </summary>
    public void KillTile() {
        lock (Map.instance) {
            lock (this) {
                owner?.nationAttack -= OnNationAttack;
                owner?.nationMove -= OnNationAttack;
                isOwnable = false;
                isLand = false;
                type = Terrain.neutral;
                city = null;
                safe = false;
                landValue = 10;
                occupied = false;
                if (owner != null) owner.toRemove.Add(this);
                previousOwner = owner;
                owner = null;
                safe = UpdateRevoltSafety();
                health = Random.Range(1, 3);
            }
        }
    }

    /// <summary>
    /// Runs exactly the same steps as KillTile.
    /// </summary>
    public void NukeTile() {
        lock (Map.instance) {
            lock (this) {
                owner?.nationAttack -= OnNationAttack;
                owner?.nationMove -= OnNationAttack;
                isOwnable = false;
                isLand = false;
                type = Terrain.neutral;
                city = null;
                safe = false;
                landValue = 10;
                occupied = false;
                if (owner != null) owner.toRemove.Add(this);
                previousOwner = owner;
                owner = null;
                safe = UpdateRevoltSafety();
                health = Random.Range(1, 3);
            }
        }
    }

    /// <summary>
    /// A nation without tiles is replaced before use. When it has no capital city, a random free
    /// city's nation is used. Otherwise it is the nation of a random city whose nation holds more
    /// than one capital, or a free city's nation when no such city exists.
    /// </summary>
    public void SetupTile(Nation nation, bool currentOccupation) {
        lock (Map.instance) {
            if (nation.tiles.Count == 0)
                nation = nation.GetCoreCount() == 0 ? MapCreator.freeCities.GetRandom().nation : (Events.allCities.Where(x => x.nation.GetCoreCount() > 1).Count() == 0 ? MapCreator.freeCities : Events.allCities.Where(x => x.nation.GetCoreCount() > 1)).ToList().GetRandom().nation;
            NewNationOnTile(nation);
            // Set after NewNationOnTile, which clears occupied, so the RemoveCB predicate sees the
            // caller's value; an occupied tile stops answering its owner's events.
            occupied = currentOccupation;
            if (currentOccupation)
                owner.RemoveCB(this, x => x.occupied);
        }
    }
    /// <summary>
    /// Turns the tile into plain ownable land of nation with land value 0, registers it with
    /// TileManager as a city, then applies the nation's queued listener changes without rebuilding
    /// the list.
    /// </summary>
    public void NewNationOnTile(Nation nation) {
        lock (this) {
            type = Terrain.land;
            isLand = true;
            isOwnable = true;
            owner = nation;
            safe = false;
            landValue = 0;
            occupied = false;
            TileManager.Instance.AddCity(this);
            nation.InsertAIPaths(nation.raisingAttack, false);
        }
    }
    public bool PaintTile(Nation nation) {
        lock (Map.instance) {
            lock (this) {
                if (type == Terrain.tundra || type == Terrain.desert || type == Terrain.hills || type == Terrain.forest || type == Terrain.crossing) {
                    return false;
                }
            }
            // Owned land is transferred with full bookkeeping and reset to plain land with no
            // city; unowned land is only claimed, with tile lists and map refresh.
            if (isOwnableLand()) {
                UpdateOwner(nation, true, true, true, false, true);
                city?.UpdateLandValue();
                isLand = true;
                type = Terrain.land;
                isOwnable = true;
                safe = false;
                city = null;
            } else if (isLand && owner == null) {
                UpdateOwner(nation, true, false, true, false, false);
                safe = false;
                Map.instance.AddToUpdateTiles(this);
            }
            // A nation left without cities gets one on this tile. It goes to the nation itself
            // when it has no neighbours. Otherwise it goes to a random neighbour with more than
            // one capital, or to a free city's nation when no nation anywhere has more than one
            // capital.
            if (nation.cities.Count == 0) {
                if (nation.neighbours.Count == 0) {
                    NewNationOnTile(nation);
                } else {
                    NewNationOnTile(Events.allCities.Where(x => x.nation.GetCoreCount() > 1).Count() == 0 ? MapCreator.freeCities.GetRandom().nation : nation.neighbours.Where(x => x.GetCoreCount() > 1).ToList().GetRandom());
                }
            }
            // Returns false when the tile has no path to any capital; the changes made above stay
            // in place.
            if (!Map.IsPathToAnyCap(this)) return false;
            safe = UpdateRevoltSafety();
            return true;
        }
    }
    /// <summary>
    /// Works like PaintTile's owned branch, but with no terrain refusal and no path check, so it
    /// always returns true. Unowned land is not claimed, and the city fallback takes any neighbour.
    /// Queued listener changes are applied at the end.
    /// </summary>
    public bool BucketTile(Nation nation) {
        lock (Map.instance) {
            if (isOwnableLand()) {
                UpdateOwner(nation, true, true, true, false, true);
                city?.UpdateLandValue();
                isLand = true;
                type = Terrain.land;
                isOwnable = true;
                safe = false;
                city = null;
            }
            if (nation.cities.Count == 0) {
                if (nation.neighbours.Count == 0) {
                    NewNationOnTile(nation);
                } else {
                    Nation nationToSet = nation.neighbours.GetRandom();
                    NewNationOnTile(nationToSet);
                }
            }
            nation.InsertAIPaths(nation.raisingAttack, false);
            return true;
        }
    }

    /// <summary>
    /// Already-safe tiles return at once and keep their cached flag; otherwise the flag is forced
    /// true and the tile stops answering its owner's events.
    /// </summary>
    public void MakeSafe() {
        lock (Map.instance) {
            if (isSafe()) return;
            safe = true;
            if (owner != null)
                owner.RemoveCB(this);
        }
    }

    public void UpdateSafetyAndAlertEnemies() {
    }

    /// <summary>
    /// Assigns revolt through the owner setter, so no tile list or counter changes here, then
    /// subscribes the tile to revolt's attack and move events.
    /// </summary>
    public void RevoltOnTile(Nation revolt) {
        lock (Map.instance) {
            isOwnable = true;
            isLand = true;
            owner = revolt;
            safe = false;
            landValue = 5;
            occupied = false;
            revolt.AddConquestCB(this);
        }
    }

    /// <summary>
    /// True when every existing orthogonal neighbour is land with the same owner. Unlike isSafe(),
    /// a non-land neighbour makes it false: an edge tile with three same-owner land neighbours is
    /// safe, but one with a water neighbour is not.
    /// </summary>
    public bool UpdateRevoltSafety() {
        foreach (LandTile tile in new LandTile[] { pright, pleft, pup, pdown }) {
            if (tile == null) continue;
            if (tile.isLand && tile.owner == owner) continue;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Wakes the eight surrounding tiles that are ownable and fail isSafe(); tiles of this tile's
    /// own nation are included, since only isOwnable is tested.
    /// </summary>
    public void WakeUpEnemies() {
        foreach (LandTile tile in new LandTile[] { pright, pleft, pup, pdown, pright?.pup, pleft?.pup, pright?.pdown, pleft?.pdown }) {
            if (tile == null) continue;
            if (!tile.isOwnable) continue;
            if (tile.isSafe()) continue;
            tile.WakeUp();
        }
    }

    /// <summary>
    /// Ignores non-land tiles and tests two rings: the four orthogonal neighbours, then the four
    /// tiles two steps away in straight lines and the four diagonals. Any land with a different
    /// owner in either ring makes it false; unowned versus owned counts as different. An inner tile
    /// whose only foreign land lies two steps to the right is unsafe.
    /// </summary>
    public bool isSafe() {
        // Check if any neighbour is not same nation
        foreach (LandTile tile in new LandTile[] { pright, pleft, pup, pdown }) {
            if (tile == null) continue;
            if (!tile.isLand) continue;
            if (tile.owner == owner) continue;
            return false;
        }
        // ---> This tile is surrounded by all self land tiles
        // Now check 2nd degree neighbours to determine if tile is safe or not
        foreach (LandTile tile in new LandTile[] { pright?.pright, pleft?.pleft, pdown?.pdown, pup?.pup, pup?.pleft, pup?.pright, pright?.pdown, pleft?.pdown }) {
            if (tile == null) continue;
            if (!tile.isLand) continue;
            if (tile.owner == owner) continue;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Handler attached to the owner's nationAttack and nationMove events. Unowned or non-ownable
    /// tiles return at once. An owned land tile that is unsafe unsubscribes itself from its owner
    /// and wakes its neighbours, while a safe one stays subscribed.
    /// </summary>
    public void OnNationAttack() {
        if (owner == null) return;
        if (!isOwnable) return;
        if (isOwnableLand() && !isSafe()) {
            owner.RemoveCB(this);
            WakeUpEnemies();
        } else if (!isOwnableLand()) {
            Debug.Log("This should never happen!!!");
        }
    }

    /// <summary>
    /// Guards run in order: peace, not owned land, the attacker's own or an unowned tile, the
    /// owner's last capital or last city, and a puppet, master or truce link via IsThirdParty. Only
    /// after all of them pass are stress, wars and ally reactions applied and the tile conquered.
    /// </summary>
    public void AttemptToTakeTile(Nation attacker) {
        if (GameManager.instance.peace) return;
        lock (Map.instance) {
            if (!isOwnableLand()) return;
            if (owner == attacker || owner == null) return;
            // Safety check to avoid taking all land tiles
            if (owner.GetCoreCount() == 1 && isTheCapital()) return;
            // Avoid removing last city...
            if (owner.cities.Count <= 1 && isTheCapital()) return;
            if (IsThirdParty(this, attacker)) return;

            // The stress penalty and the rest of this block are skipped only when all of these
            // hold: the HQ radar exists, the selected land has this tile's city, that land is one
            // of the HQs, and the player holds a PenaltyRemover. The penalty is 30 when taking the
            // tile would steal gold, else 20.
            if(HqRadarAbility.Instance == null || Map.instance.selectedLand == null || Map.instance.selectedLand.city == null || Map.instance.selectedLand.city != city || (HqRadarAbility.Instance.GetHqs().Contains(Map.instance.selectedLand) == false) || PlayerInventory.HeldItem is not PenaltyRemover)
            {
                int penalty = ConquestWouldCauseStealing(attacker) ? 30 : 20;
                // An attacker with no cities unlocks one of two achievements, depending on whether
                // any nation still holds more than one capital; the else belongs to the inner if.
                if (attacker.GetCityCount() == 0)
                    if (Events.allCities.Where(x => x.nation.GetCoreCount() > 1).Count() == 0)
                        Events.instance.achievementData.Unlock(Achievement.TOGETHER);
                    else
                        Events.instance.achievementData.Unlock(Achievement.OUTCAST);
                attacker.stress += penalty;
                if (attacker == GameManager.instance.playerNation) NotificationOverlay.Instance.AddStressGained(penalty);
                if (attacker == GameManager.instance.playerNation && NationTransfer.instance.gameObject.activeSelf) {
                    NationTransfer.instance.ReinitTable();
                }

                if (attacker == GameManager.instance.playerNation) {
                    if (city != null && isTheCapital()) {
                        // The war's counter counts the attacker's tiles still owned by the
                        // defender. Attacking the capital passes the attacker's tile count minus 2
                        // and 99999, otherwise 4 and 20.
                        attacker.wars.Add(new War(owner, war => attacker.tiles.Where(t => t.owner == owner).Count(), attacker.tiles.Count - 2, 99999f));
                    } else {
                        attacker.wars.Add(new War(owner, war => attacker.tiles.Where(t => t.owner == owner).Count(), 4, 20f));
                    }
                    // Runs only when the player's first war starts: the defender gains 8 stress,
                    // and each of the defender's non-player war enemies not yet fighting the
                    // attacker reacts.
                    if (attacker.wars.Count == 1) {
                        bool m = false;
                        List<int> l = owner.GetWarEnemies();
                        l.Add(attacker.id);
                        foreach (int i in l)
                            if (i == GameManager.instance.playerNation.id)
                                m = true;
                        if (!m)
                            InteractablePopup.AddPopup(
                                $"<color=white>Alert!<br><size=4><color={owner.GetHexColor()}>{owner.name}</color> are mad that you are attacking <color={attacker.GetHexColor()}>{owner.name}</color>! Their allies may join the battle too.",
                                null,
                                new InteractablePopup.OptionEvent("<color=red>MESSAGE ACCEPTED!", () => { }),
                                0f, 0.95f);
                        owner.stress += 8;
                        foreach (int i in owner.GetWarEnemies()) {
                            Nation n = Events.GetN(i);
                            if (n == GameManager.instance.playerNation) continue;
                            if (!n.IsWarEnemyOf(attacker)) {
                                // Added stress falls linearly to 0 at efficiency 1.0: at 0.55,
                                // (0.55 − 0.4) / 0.6 = 0.25 gives 1.5 × 50 = 75, and just above
                                // 0.4 adds almost 100. At 0.4 or below nothing is added.
                                if (n.getCE01() > 0.4f) n.stress += Mathf.RoundToInt(Mathf.LerpUnclamped(2f, 0f, (n.getCE01() - 0.4f) / 0.6f) * 50f);
                                // Only a nation whose capital lies within
                                // RaidCargoAbility.RequiredDistance of the defender's capital
                                // intervenes. It gets a two-choice popup, an alliance with the
                                // attacker, raised attacks on both sides, unity changes set to −1,
                                // all its truces dissolved and a war against the attacker.
                                if (Vector2.Distance(n.capital.position, owner.capital.position) < RaidCargoAbility.RequiredDistance) {
                                    // The second option's text shows 72 / (9 − the nation's
                                    // capital count), rounded; one capital gives 72 / 8 = 9.
                                    InteractablePopup.AddPopup(new(
                                        new(
                                            $"Hey! You can't do that to my ally, <color={attacker.GetHexColor()}>{owner.name}, <color=white>I am much closer to them than you!",
                                            n.capital.position.ToString()
                                        ),
                                        new(
                                            $"<color=white>Reinforcements Sent",
                                            n.capital.position.ToString()
                                        ),
                                        new InteractablePopup.OptionEvent("<color=red>I'll back off a bit, target other tiles.", () => {
                                            attacker.stress += 20;
                                        }),
                                        new InteractablePopup.OptionEvent($"<color=green>I'll let you have this tile and {Mathf.RoundToInt(72f / (9f - n.GetCoreCount()))} others at the same offensive power instead.", () => {
                                            attacker.wars.Add(new War(owner, war => attacker.tiles.Where(t => t.owner == owner).Count(), Mathf.RoundToInt(72f - ((9f - n.GetCoreCount()) * RaidCargoAbility.RequiredDistance)), 30f));
                                        })
                                    ));
                                    n.alliance = new Alliance(n, new() { attacker }, true);
                                    attacker.raisingAttack = true;
                                    n.raisingAttack = true;
                                    n.unityChange = -1f;
                                    attacker.unityChange = -1f;

                                    // Iterates a copy because each truce is removed from this
                                    // list, and from the other party's list, inside the loop.
                                    foreach (Truce truce in new List<Truce>(n.truces)) {
                                        n.truces.Remove(truce);
                                        truce.nb.truces.Remove(truce);
                                    }

                                    n.wars.Add(
                                        new War(
                                            attacker,
                                            war => n.tiles.Where(t => t.owner == attacker).Count(),
                                            Mathf.RoundToInt(72f - ((9f - n.GetCoreCount()) * RaidCargoAbility.RequiredDistance)),
                                            30f
                                            )
                                        );
                                }
                            }
                        }
                    }
                }
            }

            // Captured before ConquestThisTile, which can replace owner.
            Nation defender = owner;
            ConquestThisTile(attacker);

            // Every other member of the defender's alliance gets one shared Truce object with the
            // attacker. It is added to both nations' lists and ends 8 years after the current
            // timeline year.
            if (defender.alliance != null) {
                foreach (Nation nation in defender.alliance.nations) {
                    if (nation == defender) continue;

                    Truce t = new() {
                        na = attacker,
                        nb = nation,
                        endYear = Timeline.year + 8f,
                        joinWarForDefensiveAlliances = true
                    };

                    attacker.truces.Add(t);
                    nation.truces.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// A capital falls at once, after every tile of its owner loses one health. Other tiles lose
    /// one health per call and change hands only at 0. After a transfer, a loser with no cities
    /// left that is not a union is marked destroyed and credited to the attacker. Surroundings are
    /// alerted on every call, even without a transfer.
    /// </summary>
    public void ConquestThisTile(Nation attacker) {
        lock (Map.instance) {
            if (isOwnableLand()) {
                if (city != null && isTheCapital()) {
                    Map.instance.FindLandTilesWithOwner(owner).ForEach(t => t.health--);
                    MoveCapitalToNewCore(attacker);
                    UpdateOwner(attacker, true, true, true, true);
                    if (city != null) city.UpdateLandValue();
                    attacker.truces.RemoveAll(x => x.nb == previousOwner && x.breakTruceOnAttack);
                    previousOwner.truces.RemoveAll(x => x.na == previousOwner && x.breakTruceOnAttack);
                } else {
                    health--;
                    if (health <= 0) {
                        if (city != null) {
                            city.safe = false;
                            if (city.isCapital) {
                                MoveCapitalToNewCore(attacker);
                            } else {
                                if (GameManager.instance.playerNation == attacker) NotificationOverlay.Instance.AddConquest(city);
                            }
                        }
                        UpdateOwner(attacker, true, true, true, true);
                        health = 2;
                        if (city != null) city.UpdateLandValue();
                        if (previousOwner.GetCityCount() == 0 && !previousOwner.isUnion) { // This is nation death
                            if (attacker == GameManager.instance.playerNation) {
                                PlayerInventory.Add(Item.KILL);
                                if (Events.allCities.Count < 30) Events.instance.achievementData.Unlock(Achievement.OWN_OVERLORD);
                                NotificationOverlay.Instance.AddKill(previousOwner);
                                foreach(var selected in Map.instance.selected.ToList()) {
                                    selected.SpawnFlagBurn(attacker.color);
                                }
                            }
                            previousOwner.killerId = attacker.id;
                            attacker.killedIds ??= new();
                            previousOwner.destroyed = true;
                            attacker.killedIds.Add(previousOwner.id);
                        }
                    }
                }
            }
            AlertSurroundingOwnedTiles();
        }
    }

    /// <summary>
    /// Called while owner is still the losing nation. Gold moves first if the conquest counts as
    /// stealing. The tile then leaves the loser's callbacks when occupied or not land, the city
    /// goes to attacker, and starting units are scheduled for both sides: delay 0 for the player, a
    /// random 4–9 otherwise. The loser's remaining cities are marked unsafe and any fill in
    /// progress is cancelled.
    /// </summary>
    public void MoveCapitalToNewCore(Nation attacker) {
        if (ConquestWouldCauseStealing(attacker)) {
            if (owner == GameManager.instance.playerNation) {
                NotificationOverlay.Instance.AddStealingMoneyWarning();
            }
            attacker.gold += owner.gold;
            if (attacker == GameManager.instance.playerNation) NotificationOverlay.Instance.AddMoneyStolen(owner.gold, owner);
            owner.gold = 0;

        }
        owner.RemoveCB(this, x => x.occupied || !x.isLand);
        city.nation = attacker;
        // Captured now because callers reassign owner right after this returns, while the delayed
        // action runs later.
        Nation oldOwner = owner;
        GameManager.instance.DelayAction(() => {
            city.AddStartingUnits();
            oldOwner.AddStartingUnits();
        }, attacker == GameManager.instance.playerNation ? 0f : Random.Range(4f, 9f));
        List<LandTile> tiles = Map.instance.FindLandTilesWithOwner(oldOwner);
        foreach (LandTile tile in tiles) {
            if (tile.city == null) continue;
            tile.city.safe = false;
        }
        Map.instance.CancelFill();
    }

    /// <summary>
    /// True only when all of these hold: owned land with a capital city, owner not the attacker,
    /// more than one city, attacker outside the owner's alliance by BelongsToAllianceLimited, gold
    /// above 35 and exactly one capital. Gold 36 with two cities and one capital gives true; gold
    /// 35 gives false.
    /// </summary>
    public bool ConquestWouldCauseStealing(Nation attacker) {
        if (!isOwnableLand()) return false;
        if (city == null || owner == null || owner == attacker) return false;
        if (!city.isCapital || owner.cities.Count <= 1) return false;
        if (owner.alliance != null && owner.alliance.BelongsToAllianceLimited(owner, attacker)) return false;
        if (owner.gold <= 35) return false;
        return owner.GetCoreCount() == 1 ? true : false;
    }

    /// <summary>
    /// Subscribes OnNationAttack to both owner events for land tiles other than crossings; each
    /// call adds another subscription.
    /// </summary>
    public void SetupInitialDelegates() {
        if (owner == null) return;
        lock (this) {
            if (isLand && type != Terrain.crossing) {
                owner.nationAttack += OnNationAttack;
                owner.nationMove += OnNationAttack;
            }
        }
    }

    public override string ToString() {
        return "(" + x + ", " + y + ")";
    }

    /// <summary>
    /// Compares coordinates with the nation's capital tile, so a capital city on another tile of
    /// the same nation does not count.
    /// </summary>
    public bool isTheCapital() {
        return city != null && city.isCapital && city.nation != null && city.nation.capital != null && position.x == city.nation.capital.x && position.y == city.nation.capital.y;
    }

    /// <summary>
    /// Returns true, blocking the attack, when the owner is puppet or master to attacker or has a
    /// truce with it. A truce also sets the owner's raisingAttack. It schedules, 4.5–12.5 later,
    /// stress and unity costs, truce removal on both sides, notifications, a war, and raisingAttack
    /// cleared 0.1 later. That action reads tile.owner when it runs.
    /// </summary>
    public bool IsThirdParty(LandTile tile, Nation attacker) {
        if (tile.owner == null) return false;
        if (tile.owner.IsPuppetOrMasterTo(attacker)) return true;
        if (tile.owner.truces.Any(t => t.GetOther(tile.owner) == attacker)) {
            tile.owner.raisingAttack = true;
            GameManager.instance.DelayAction(() => {
                attacker.stress += 10;
                attacker.unityChange -= 0.03f;
                tile.owner.truces.RemoveAll(x => x.GetOther(tile.owner) == attacker);
                attacker.truces.RemoveAll(x => x.GetOther(tile.owner) == attacker);

                NotificationOverlay.Instance.AddTruceTimesOut(false, tile.owner);
                NotificationOverlay.Instance.AddTruceTimesOut(true, tile.owner);

                tile.owner.wars.Add(new War(attacker, war => attacker.tiles.Where(t => t.owner == owner).Count(), 4, 30));
                GameManager.instance.DelayAction(() => { tile.owner.raisingAttack = false; }, 0.1f);
            }, Random.Range(4.5f, 12.5f));
            // Attacking one's own alliance leader under truce also ends the attacker's membership
            // at once and drops every member's truces with it.
            if (tile.owner == attacker.alliance?.leader) {
                foreach (Nation mem in attacker.alliance.nations)
                    if (mem != attacker)
                        mem.truces.RemoveAll(x => x.GetOther(mem) == attacker);
                attacker.alliance = null;
                attacker.stress += 5;
                attacker.unityChange -= 0.01f;
            }
            return true;
        }
        return false;
    }

    public LandTile GetRandomNeighbour() {
        LandTile[] tiles = new LandTile[] { pright, pleft, pup, pdown };
        List<LandTile> effectiveTiles = new();
        for (int i = 0; i < 4; i++)
            if (tiles[i] != null)
                effectiveTiles.Add(tiles[i]);
        return effectiveTiles.GetRandom();
    }

    public bool IsWithinCity(City city) {
        return city.tilesWithin.Contains(this);
    }

    /// <summary>
    /// Only coordinates are set; until the neighbour links are assigned, every neighbourhood test
    /// sees an isolated tile.
    /// </summary>
    public LandTile(int x, int y) {
        this.x = x;
        this.y = y;
    }

    // Other names for this tile's facts
    public Terrain terrain { get => type; set => type = value; }
    /// <summary>
    /// Goes through the owner setter, so assigning fires the tile's events just as owner does.
    /// </summary>
    public Nation hostNation { get => owner; set => owner = value; }
    public int z => y;
    /// <summary>The owner; setting it hands the tile over (or frees it) with the nations' tile lists in step.</summary>
    public Nation nation {
        get => owner;
        set {
            // Also returns when null is set on an unowned tile, so the clearing branch below
            // always has a current owner to update.
            if (value == owner) return;
            // A new owner goes through UpdateOwner with tile lists and map refresh, but with no
            // neighbour, alert or callback work.
            if (value != null) { UpdateOwner(value, true, false, true, false, false); return; }
            owner.tiles.Remove(this);
            owner.RemoveFromTileCount(this);
            previousOwner = owner;
            owner = null;
            Map.instance.AddToUpdateTiles(this);
        }
    }
    public LandArea area => LandArea.Of(this);
    public List<LandTile> neighbours => new[] { pright, pleft, pup, pdown }.Where(t => t != null).ToList();
    /// <summary>The sea this tile is part of, or null for land.</summary>
    public LandTile sea => type == Terrain.Water ? this : null;
    /// <summary>Tiles that merge into their neighbours' areas.</summary>
    public bool isContinous, isMergeable;
    public bool isOnScreen {
        get {
            Camera camera = Camera.main;
            if (camera == null) return false;
            // Projects the grid point (x, y, 0) through the main camera. The screen bounds include
            // the edges, and without a main camera the tile counts as off screen.
            Vector3 screen = camera.WorldToScreenPoint(new Vector3(x, y, 0));
            return screen.x >= 0 && screen.y >= 0 && screen.x <= Screen.width && screen.y <= Screen.height;
        }
    }

    public void SetTerrain(Terrain terrain) {
        type = terrain;
        // Land means the terrain comes before CrossingTile in the enum's declaration order.
        isLand = terrain < Terrain.CrossingTile;
        if (TerrainEditor.grid != null) TerrainEditor.grid[x, y] = terrain;
        Map.instance.AddToUpdateTiles(this);
    }

    /// <summary>
    /// Discards landType and behaves like the one-argument overload.
    /// </summary>
    public void SetTerrain(Terrain terrain, Map.LandType landType) => SetTerrain(terrain);

    /// <summary>No city lies within <paramref name="distance"/> tiles (of this tile's nation only, when <paramref name="inNation"/>).</summary>
    public bool HasSufficientDistanceFromSettlements(int distance, bool inNation) =>
        !Events.allCities.Any(c => (!inNation || c.nation == owner) && Vector2.Distance(c.tile.position, position) < distance);

    public bool HasSettlementAt() => city != null;
    public City GetCurrentSettlement() => city;
    public List<City> currentSettlements => city == null ? new List<City>() : new List<City> { city };

    /// <summary>The tile touches land of another owner; <paramref name="borders"/> gets those tiles.</summary>
    public static bool CheckIsBorder(LandTile tile, ref List<LandTile> borders) {
        // Overwrites borders on every call. Non-land neighbours never count, but unowned land next
        // to an owned tile does: an owned tile with one unowned land neighbour and three of its
        // own returns true with one border tile.
        borders = tile.neighbours.Where(n => n.isLand && n.owner != tile.owner).ToList();
        return borders.Count > 0;
    }

    public int xIndex => x;
    public int yIndex => y;
    public Vector2Int pos => position;

    /// <summary>The terrain as the editor's development code: 0 forest, 1 hills, 2 grassland, 3 desert, 4 mountains, 5 crossing, 6 ice, 7 congo; -1 for others.</summary>
    public int levelOfDevelopment {
        // Only 0–7 round-trip. Other codes set Empty, and terrains without a code, such as plain
        // land, read back as -1.
        get => type switch {
            Terrain.Forest => 0, Terrain.Hills => 1, Terrain.Grassland => 2, Terrain.Desert => 3,
            Terrain.Mountains => 4, Terrain.CrossingTile => 5, Terrain.Ice => 6, Terrain.Congo => 7, _ => -1,
        };
        set => type = value switch {
            0 => Terrain.Forest, 1 => Terrain.Hills, 2 => Terrain.Grassland, 3 => Terrain.Desert,
            4 => Terrain.Mountains, 5 => Terrain.CrossingTile, 6 => Terrain.Ice, 7 => Terrain.Congo, _ => Terrain.Empty,
        };
    }

    public uint index;
    public int id;
    /// <summary>"City" on a city's tile.</summary>
    public string name;
    public TileRendering tileRendering = new TileRendering();
    /// <summary>0 unowned, 5 given back by land reform, 10 and more always shown.</summary>
    public int eraOwned;
    public int era;
    public float elevation;
    /// <summary>Which crossing this is: below 2 a standard one.</summary>
    public int crossingHost;
    public int strategicLocation;
    public HashSet<LandTile> isNearList = new HashSet<LandTile>();
    public HashSet<LandTile> isNearBlackList = new HashSet<LandTile>();
    public bool highlighted;

    public Color GetTrueTileColor() {
        // Owned tiles use the owner's DisplayColor, which for a union may be a puppet's colour;
        // unowned tiles use the terrain colour.
        return owner != null ? owner.DisplayColor : type.GetColor();
    }

    public bool InSelectedCountry(Nation selected) {
        return owner == selected;
    }

    /// <summary>Draws the tile on the map in the current map mode.</summary>
    public void DrawOnMap() {
        // The colour cache is row-major: with a texture 512 pixels wide, tile (3, 2) sits at index
        // 2 × 512 + 3 = 1027. Unity shows SetPixel changes only after Texture2D.Apply.
        Map map = Map.instance;
        tileRendering.terrainColor = type.GetColor();
        tileRendering.color = map.GetColor(this, GameLogic.instance?.selectedNation);
        map.mainColorMap[y * map.mainTexture.width + x] = tileRendering.color;
        map.mainTexture.SetPixel(x, y, tileRendering.color);
    }

    public void HighlightRow(bool on, Vector3 center) {
        highlighted = on;
    }

    public void Highlight() {
        highlighted = true;
    }

    public void UnHighlight() {
        highlighted = false;
    }

    /// <summary>The tile shows the colour of the nation that burned its flag until it is drawn again.</summary>
    public void SpawnFlagBurn(Color color) {
        // Writes only the texture, so mainColorMap still holds the previous colour for this tile.
        Map.instance.mainTexture.SetPixel(x, y, color);
    }

    /// <summary>The tile's owner goes to war with <paramref name="enemy"/> over its land.</summary>
    public void DeclareWarOn(Nation enemy, bool declare) {
        if (!declare || owner == null) return;
        owner.wars.Add(new War(enemy, war => war.dIntiArea - enemy.tiles.Count, 4, 30f));
    }
}
