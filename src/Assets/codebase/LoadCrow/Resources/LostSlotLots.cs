/*
 * Builds and animates a slot-machine screen whose reels show letter tiles drawn from a weighted
 * tilebag. AssignObjects finds the prefabs and screen parts by name and wires the spin button.
 * StartCall then measures the prefabs to size the grid, creates the reel and tile objects, fills
 * the back-end reel list from the bag and copies it to the GUI. Each SlotTile records its own
 * location, reelIndex and index; FillReels sets these values and SyncReels reads them. SpinReels
 * starts one coroutine per reel, which scrolls that reel's strip and then snaps it to a tile
 * boundary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LostSlotLots : App
{
    private GUIObject slotMachine;

    // Prefabs
    private GUIObject reelPrefab;
    private GUIObject tilePrefab;

    private GUIObject playerRack;
    private GUIObject healthIcon;
    private GUIObject spinButton;
    private GUIObject tilebagIcon;

    private Vector2 reelSize;
    private Vector2 tileSize;
    private float tileOffset;
    private float tileFullSize;
    private float reelMinY;
    private int NUM_REELS;
    private int NUM_TILES;
    private int VISIBLE_TILES;

    #region Game Objects

    private GUIObject[] reels;
    private GUIObject[,] tiles;
    private GUIObject[,] extraTiles;
    private int[] reelCounts;

    // GP->PL status tilebag
    private List<SlotTile> tilebag;
    private List<SlotTile> reelTiles;
    private List<SlotTile> inventory;
    private List<SlotTile> rackTiles;
    public const int LOC_BAG = 0;
    public const int LOC_REEL = 1;
    public const int LOC_RACK = 2;
    public const int LOC_INV = 3;

    #endregion

    #region Methods

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        // When no object named "Reel" was found, setup stops here and the arrays and lists stay
        // null.
        if (reelPrefab == null)
            return;

        reelSize = reelPrefab.rects[0].sizeDelta;
        tileSize = tilePrefab.rects[0].sizeDelta;
        tileOffset = tilePrefab.rects[0].anchoredPosition.y;
        // One tile slot is the tile height plus the offset above and below it; for example, height
        // 80 with offset 5 gives 90.
        tileFullSize = tileSize.y + tileOffset * 2;

        reelPrefab.Active(false);
        tilePrefab.Active(false);

        // The reel count is how many reel widths fit the machine's content rect. VISIBLE_TILES is
        // how many slots fit in one reel, for example a reel height of 270 over a slot of 90 gives
        // 3.
        NUM_REELS = Mathf.RoundToInt(slotMachine.rects[1].sizeDelta.x / reelSize.x);
        NUM_TILES = 6;
        VISIBLE_TILES = Mathf.RoundToInt(reelSize.y / tileFullSize);

        reels = new GUIObject[NUM_REELS];
        tiles = new GUIObject[NUM_REELS, NUM_TILES];
        // extraTiles mirror the first VISIBLE_TILES tiles and are placed after the last real tile,
        // so a scrolled strip shows the same letters when it wraps around.
        extraTiles = new GUIObject[NUM_REELS, VISIBLE_TILES];
        reelCounts = new int[NUM_REELS];

        tilebag = new List<SlotTile>();
        reelTiles = new List<SlotTile>();
        inventory = new List<SlotTile>();
        rackTiles = new List<SlotTile>();

        InitTilebag();

        // Create reels
        for (int i = 0; i < NUM_REELS; i++)
        {
            GameObject reel = Instantiate(reelPrefab.gameObject, slotMachine.rects[1]);
            GUIObject r = reel.GetComponent<GUIObject>();
            r.index = i;
            reel.SetActive(true);
            reels[i] = r;
            r.rects[0].anchoredPosition = new Vector2(reelSize.x * i, 0);

            // Create actual tiles in the reel
            for (int j = 0; j < NUM_TILES; j++)
            {
                GameObject tile = Instantiate(tilePrefab.gameObject, r.rects[1]);
                GUIObject t = tile.GetComponent<GUIObject>();
                tile.SetActive(true);
                t.index = j;
                tiles[i, j] = t;
                t.rects[0].anchoredPosition = new Vector2(0, tileOffset + tileFullSize * j);
                // Copying the indices into locals makes each lambda capture this iteration's
                // values rather than the shared loop variables' final values.
                int indI = i;
                int indJ = j;
                t.buttons[0].onClick.AddListener(() => { TileClicked(indI, indJ); });

                if (j < VISIBLE_TILES)
                {
                    GameObject tile2 = Instantiate(tilePrefab.gameObject, r.rects[1]);
                    t = tile2.GetComponent<GUIObject>();
                    tile2.SetActive(true);
                    t.index = j;
                    extraTiles[i, j] = t;
                    t.rects[0].anchoredPosition = new Vector2(0, tileOffset + tileFullSize * (j + NUM_TILES));
                    // A mirrored tile reports the same reel and slot as the real tile it copies.
                    t.buttons[0].onClick.AddListener(() => { TileClicked(indI, indJ); });
                }
            }

            Vector2 s = r.rects[1].sizeDelta;
            s.y = (NUM_TILES + VISIBLE_TILES) * tileFullSize;
            r.rects[1].sizeDelta = s;
        }

        // reelMinY is minus the strip's overflow below the window. With 6 tiles, 3 visible and
        // 90-unit slots, the strip is 810 high and the reel 270, so reelMinY is -540.
        reelMinY = reels[0].rects[1].sizeDelta.y - reelSize.y;
        reelMinY *= -1.0f;

        FillReels();
        SyncReels();
    }

    /// <summary>
    /// Initializes the private pool of tiles
    /// </summary>
    public void InitTilebag()
    {
        // The bag holds 117 tiles: 32 from the first loop, 48 from the second, 27 medium and 10
        // rare. Because FillReels draws uniformly, a letter's count sets how likely it is to be
        // drawn. The second argument is the tile's value.
        tilebag.Clear();

        // Probability of vowels/easy consonants (1-3 of each)
        for (int i = 0; i < 8; i++)
        {
            tilebag.Add(new SlotTile("A", 1));
            tilebag.Add(new SlotTile("E", 1));
            tilebag.Add(new SlotTile("O", 1));
            tilebag.Add(new SlotTile("I", 1));
        }
        for (int i = 0; i < 6; i++)
        {
            tilebag.Add(new SlotTile("N", 1));
            tilebag.Add(new SlotTile("S", 1));
            tilebag.Add(new SlotTile("T", 1));
            tilebag.Add(new SlotTile("R", 1));
            tilebag.Add(new SlotTile("D", 2));
            tilebag.Add(new SlotTile("L", 2));
            tilebag.Add(new SlotTile("G", 2));
            tilebag.Add(new SlotTile("U", 2));
        }

        // Medium letters
        for (int i = 0; i < 3; i++)
        {
            tilebag.Add(new SlotTile("B", 3));
            tilebag.Add(new SlotTile("C", 3));
            tilebag.Add(new SlotTile("F", 4));
            tilebag.Add(new SlotTile("H", 4));
            tilebag.Add(new SlotTile("M", 3));
            tilebag.Add(new SlotTile("P", 3));
            tilebag.Add(new SlotTile("V", 4));
            tilebag.Add(new SlotTile("W", 4));
            tilebag.Add(new SlotTile("Y", 4));
        }

        // Rare letters
        for (int i = 0; i < 2; i++)
        {
            tilebag.Add(new SlotTile("Q", 5));
            tilebag.Add(new SlotTile("J", 5));
            tilebag.Add(new SlotTile("K", 5));
            tilebag.Add(new SlotTile("Z", 5));
            tilebag.Add(new SlotTile("X", 5));
        }
    }

    /// <summary>
    /// Reinitializes cosmetically-shown tiles reels using current backend state
    /// </summary>
    public void FillReels()
    {
        // Renumbers the existing reel tiles per reel, in list order, to 0..count-1. It then tops
        // each reel up to NUM_TILES with random tiles removed from the bag, and stops filling when
        // the bag runs out. When the bag is empty from the start, even the renumbering is skipped.
        int i, j;
        int n = tilebag.Count;
        if (n > 0)
        {
            for (i = 0; i < NUM_REELS; i++)
                reelCounts[i] = 0;
            for (i = 0; i < reelTiles.Count; i++)
            {
                j = reelTiles[i].reelIndex;
                reelTiles[i].index = reelCounts[j];
                reelCounts[j]++;
            }

            for (i = 0; i < NUM_REELS; i++)
            {
                while (reelCounts[i] < NUM_TILES)
                {
                    // This can repeat letters on a given reel
                    if (n <= 0)
                        break;

                    // Drawing removes the tile, but the bag holds several copies of most letters,
                    // so one reel can still show a letter twice.
                    j = Random.Range(0, n);
                    SlotTile tile = tilebag[j];

                    tilebag.RemoveAt(j);
                    reelTiles.Add(tile);
                    tile.location = LOC_REEL;
                    tile.reelIndex = i;
                    tile.index = reelCounts[i];
                    reelCounts[i]++;
                    n--;
                }
            }
        }
    }

    /// <summary>
    /// Sets GUI of tiles via back-end tilebags and reels
    /// </summary>
    public void SyncReels()
    {
        // Every tile object is hidden first, so any slot without a backing SlotTile stays hidden
        // after the sync.
        for (int i = 0; i < NUM_REELS; i++)
        {
            for (int j = 0; j < NUM_TILES; j++)
            {
                tiles[i, j].Active(false);
                if (j < VISIBLE_TILES)
                    extraTiles[i, j].Active(false);
            }
        }

        for (int i = 0; i < reelTiles.Count; i++)
        {
            SlotTile tile = reelTiles[i];
            GUIObject t = tiles[tile.reelIndex, tile.index];
            t.texts[0].SetText(tile.letters, true);
            t.texts[1].SetText(tile.value.ToString(), true);
            t.Active(true);
            // Tiles in the first VISIBLE_TILES slots are also copied to their mirrors at the end
            // of the strip.
            if (tile.index < VISIBLE_TILES)
            {
                GUIObject t2 = extraTiles[tile.reelIndex, tile.index];
                t2.texts[0].SetText(t.texts[0].text, true);
                t2.texts[1].SetText(t.texts[1].text, true);
                t2.Active(true);
            }
        }
    }

    public void SpinReels()
    {
        for (int i = 0; i < NUM_REELS; i++)
            StartCoroutine(SpinReelCRT(i));
    }

    /// <summary>
    /// Reels start staggered: 0.25 s per reel index plus up to 0.5 s of random delay. Speed grows
    /// by accel each frame rather than each second. Since topspeed is 9 to 12 tile heights and
    /// accel is a fifth of one, top speed is reached after 45 to 60 frames. The spin changes only
    /// the strip's position, never the tile data.
    /// </summary>
    public IEnumerator SpinReelCRT(int reelInd)
    {
        GUIObject reel = reels[reelInd];
        Vector2 pos = reel.rects[1].anchoredPosition;
        float delay = reelInd * 0.25f + Random.Range(0f, 0.5f);
        float topspeed = tileSize.y * Random.Range(9f, 12f);
        float accel = tileSize.y / 5;
        float time = Random.Range(4f, 7f);
        float speed = 0f;
        yield return new WaitForSeconds(delay);
        while (time > 0)
        {
            time -= Time.deltaTime;

            if (speed < topspeed)
            {
                speed += accel;
                if (speed >= topspeed)
                    speed = topspeed;
            }
            
            pos.y -= speed * Time.deltaTime;
            // Subtracting the negative reelMinY jumps the strip back by its overflow; for example,
            // with reelMinY -540, a position of -545 becomes -5. Thanks to the mirrored tiles, the
            // jump is not visible.
            if (pos.y <= reelMinY)
                pos.y -= reelMinY;

            reel.rects[1].anchoredPosition = pos;
            yield return null;
        }

        speed = tileSize.y;
        // Floor on a negative value moves further down. For example, -130 with 90-unit slots gives
        // floor(-1.44) = -2, a target of -180. The reel then creeps there at one tile height per
        // second. If the reel is already on a boundary, the loop does not run.
        float targetPos = tileFullSize * Mathf.Floor(pos.y / tileFullSize);
        while (pos.y > targetPos)
        {
            pos.y -= speed * Time.deltaTime;
            if (pos.y <= targetPos)
            {
                // A target at or past the overflow limit is wrapped back by the same offset, so
                // the reel stops inside its range.
                if (targetPos <= reelMinY)
                    targetPos -= reelMinY;
                pos.y = targetPos;
            }

            reel.rects[1].anchoredPosition = pos;
            yield return null;
        }
    }

    /// <summary>
    /// Associate GUIObjects with a certain ID for later usage
    /// </summary>
    public override void AssignObjects()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GUIObject obj = objects[i];
            // Names must match exactly. A later object with the same name replaces the earlier
            // one, and each "SpinButton" match adds another spin listener.
            switch (obj.name)
            {
                case "SlotMachine":
                    slotMachine = obj;
                    break;
                case "Reel":
                    reelPrefab = obj;
                    break;
                case "SlotTile":
                    tilePrefab = obj;
                    break;
                case "Tilebag":
                    tilebagIcon = obj;
                    break;
                case "SpinButton":
                    spinButton = obj;
                    spinButton.buttons[0].onClick.AddListener(() => SpinReels());
                    break;
                case "Rack":
                    playerRack = obj;
                    break;
                case "Health":
                    healthIcon = obj;
                    break;
            }
        }
    }

    /// <summary>
    /// Receives the reel and slot indices captured when the tile was created; clicks on a mirrored
    /// tile arrive with the slot of the tile it copies.
    /// </summary>
    public void TileClicked(int reelInd, int tileInd)
    {
        GUIObject reel = reels[reelInd];
        GUIObject tile = tiles[reelInd, tileInd];
    }
    #endregion
}


// Struct of a tile in the generic tilebag-reel system
public class SlotTile
{
    public string letters;
    public int value;
    /// <summary>
    /// Holds one of the LOC_ constants; FillReels sets LOC_REEL when it draws the tile.
    /// </summary>
    public int location = 0; // 0: Tilebag, 1: Reel (GUI), 2: Rack, 3: Inventory
    public int reelIndex; // for location 1
    /// <summary>
    /// For a reel tile, this is the slot within its reel, and SyncReels uses it as the second tiles
    /// index.
    /// </summary>
    public int index; // index of reel/rack/inventory

    public SlotTile()
    { }

    public SlotTile(string l, int v)
    {
        letters = l;
        value = v;
    }
}
