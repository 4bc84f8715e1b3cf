/*
 * Runs a grid-based tile-linking board in a Unity scene. It lays out cell positions from the
 * screen size, spawns pooled bun, frame and corner sprites, and passes most rule decisions to a
 * GameLogic instance. The setup order is SetGameTableSize, then ShowGameTable, then
 * StartGameTable: the first computes GridPos and a padded LinkManager.BoardPos, the second places
 * frames and asks GameLogic for cell types, and the third spawns buns from those types. While
 * LoadingController.gameStatus.playStatus is Play, Update runs CheckTable, which applies the level
 * mode's fall or refill routine until LoadingController.runningBunCount reaches zero. Touches go
 * through OnBunHit into gameLogic.TouchLogic, special effects mark cells Die through the
 * SetGridCell methods, and GetScoreLogic turns removed-cell counts into score and target progress
 * held in static LoadingController state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BunTableController : MonoBehaviour {
    public static float normalScreenWidth = 480f;
    /// <summary>
    /// Reference height for scaling: SetGameTableSize divides Screen.height by this, so a
    /// 1600-pixel-tall screen gives normalScale 2.
    /// </summary>
    public static float normalScreenHeight = 800f;
    /// <summary>
    /// These static defaults are overwritten by SetGameTableSize from the chosen GameSizeItem, and
    /// the loops in this class then treat them as the live board size; being static, they are
    /// shared by every instance.
    /// </summary>
    public static float normalGridWidth = 60;
    public static int normalGridColumnCount = 8;
    public static int normalGridRowCount = 9;
    public static int normalBunTypeCount = 5;
    public GameObject bunPrefab;
    public GameObject bunFramePrefab;
    public GameObject bunCorner;
    public GameObject effectTypeA;
    public GameObject effectType;
    public GameObject effectStageClear;
    public GameObject effectFlame;
    public GameObject effectExplode;

    public Color setColor;

    /// <summary>
    /// Replaced by the size's bunScale in SetGameTableSize, then applied to buns directly and to
    /// corners, effect floors and push sprites with extra multipliers.
    /// </summary>
    public static Vector3 normalScaleVector3 = new Vector3(0.25f, 0.25f, 0.25f);
    /// <summary>
    /// World positions of each playable cell centre, filled by SetGameTableSize; the array is sized
    /// by the maximum constants, so only the first columns by rows entries are set for a given
    /// level.
    /// </summary>
    public Vector3[,] GridPos = new Vector3[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];
    /// <summary>
    /// Screen-pixel centre of cell (0,0) while GridPos is filled; SetGameTableSize then shifts both
    /// values back one cell to serve as the origin of the padded board.
    /// </summary>
    private float posLeft;
    private float posBottom;
    private float time;
    /// <summary>
    /// Latched to true while any bun is still running, so CheckTable keeps calling the mode routine
    /// every frame until the board settles.
    /// </summary>
    private bool isDirty;
    // 处理游戏的核心逻辑
    private GameLogic gameLogic = new GameLogic();
    /// <summary>
    /// Created in Awake on the surviving instance; ShowGameTable deactivates every object in the
    /// bun, frame and corner pools before laying out a new table.
    /// </summary>
    protected GameObjectPool poolSpriteBun;
    protected GameObjectPool poolSpriteFrame;
    protected GameObjectPool poolSpriteCorner;
    protected GameObjectPool poolEffectTypeA;
    protected GameObjectPool poolEffectTypeB;
    private Camera myFrontCamera;
    /// <summary>
    /// Counts successful touches made within 2 seconds of lastScoreTime; Update zeroes it once that
    /// window has passed, and CheckCombos reads it.
    /// </summary>
    private int combosNum;
    private float lastScoreTime;
    protected GridCell[,] GridCells = new GridCell[Const.MAX_COLS_COUNT, Const.MAX_ROWS_COUNT];

    /// <summary>
    /// Cells currently shown as a hint; SetTipsShow fills it and ClearTip marks them Tiped and
    /// empties it.
    /// </summary>
    public List<GridCell> tipList;

    /// <summary>
    /// Ratio of the real screen height to normalScreenHeight, used to scale grid spacing in screen
    /// pixels.
    /// </summary>
    private float normalScale = 1f;

    //audio define
    public AudioClip audioClipGameStart;
    public AudioClip audioClipCoins;
    public AudioClip audioClipButton;
    public AudioClip audioClipBombexplosion;
    public AudioClip audioClipBlockturn;
    public AudioClip audioClipScoreadded;
    public AudioClip audioClipTimeadded;
    public AudioClip audioClipElectricity;
    public AudioClip audioClipDiggerRolling;
    public AudioClip audioClipTargetboard;
    public AudioClip audioClipRollingAward;
    public AudioClip audioClipBlockshint;
    public AudioClip audioClipBlocksmatched;
    public AudioClip audioClipBoosterfire;
    public AudioClip audioClipBoostergain;
    public AudioClip audioClipUnlock;
    public AudioClip audioClipRocketReady;
    public AudioClip audioClipRocketFly;
    public AudioClip audioClipRocketExplosion;
    public AudioClip audioClipSwap;
    public AudioClip audioClipLaser;
    public AudioClip audioClipBlockSelect;
    public AudioClip audioClipGather1;
    public AudioClip audioClipGather2;
    public AudioClip audioClipDismissFour;
    public AudioClip audioClipFruitBomb;

    //音量大小
    private float volume = 1.0f;
    //sound distance
    public float maxDistance = 500f;

    /// <summary>
    /// Set in Awake; Instance returns null before the first Awake has run.
    /// </summary>
    private static BunTableController instance = null;

    public static BunTableController Instance { get { return BunTableController.instance; } }


    #region Audio Control

    /// <summary>
    /// Every Play method follows the same pattern: refresh maxDistance on the attached AudioSource,
    /// then PlayOneShot the clip at the current volume, so several effects can overlap on the one
    /// source without stopping background music.
    /// </summary>
    public void PlayFruitBomb() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipFruitBomb, volume);
    }

    public void PlayDismissFour() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipDismissFour, volume);
    }

    public void PlayGather1() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipGather1, volume);
    }
    public void PlayGather2() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipGather2, volume);
    }

    public void PlayBlockSelect() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBlockSelect, volume);
    }

    public void PlayLaser() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipLaser, volume);
    }

    public void PlaySwap() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipSwap, volume);
    }

    public void PlayRocketReady() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipRocketReady, volume);
    }

    public void PlayRocketExplosion() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipRocketExplosion, volume);
    }

    public void PlayRocketFly() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipRocketFly, volume);
    }

    public void PlayGameStart() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipGameStart, volume);
    }

    public void PlayCoins() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipCoins, volume);
    }

    public void PlayButton() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipButton, volume);
    }

    public void PlayBombexplosion() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBombexplosion, volume);
    }

    public void PlayBlockturn() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBlockturn, volume);
    }

    public void PlayScoreadded() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipScoreadded, volume);
    }

    public void PlayTimeadded() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipTimeadded, volume);
    }

    public void PlayElectricity() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipElectricity, volume);
    }

    public void PlayDiggerRolling() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipDiggerRolling, volume);
    }

    public void PlayTargetboard() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipTargetboard, volume);
    }

    public void PlayRollingAward() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipRollingAward, volume);
    }

    public void PlayBlockshint() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBlockshint, volume);
    }

    public void PlayBlocksmatched() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBlocksmatched, volume);
    }

    public void PlayBoosterfire() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBoosterfire, volume);
    }

    public void PlayBoostergain() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipBoostergain, volume);
    }

    public void PlayUnlock() {
        audio.maxDistance = this.maxDistance;
        audio.PlayOneShot(audioClipUnlock, volume);
    }

    #endregion

    /// <summary>
    /// Keeps a single controller: a later copy destroys only its own component, not its GameObject,
    /// and creates no pools.
    /// </summary>
    void Awake() {
        // Make sure it's the only one in the scene
        if ((BunTableController.instance != null) && (BunTableController.instance != this)) {
            UnityEngine.Object.Destroy(this);
        } else {
            // Set the static instance pointer
            BunTableController.instance = this;
            // This is the maxnum sprites be loaded at most times
            this.poolSpriteBun = new GameObjectPool(bunPrefab, (uint)(Const.MAX_COLS_COUNT * Const.MAX_ROWS_COUNT * 2));
            this.poolSpriteFrame = new GameObjectPool(bunFramePrefab, (uint)(Const.MAX_COLS_COUNT * Const.MAX_ROWS_COUNT));
            this.poolSpriteCorner = new GameObjectPool(bunCorner, (uint)(Const.MAX_COLS_COUNT * Const.MAX_ROWS_COUNT));
            this.poolEffectTypeA = new GameObjectPool(effectTypeA, 64);
            this.poolEffectTypeB= new GameObjectPool(effectType, 64);
        }
    }

    void Start() {
        // Combo count carried between levels is reset when this controller starts.
        LoadingController.comboNumber = 0;
        // Background music plays only when the stored isMutedBg value is 1; any other value,
        // including the default 0 that PlayerPrefs returns for a missing key, pauses it.
        if (PlayerPrefs.GetInt("isMutedBg") == 1) {//bg music
        audio.Play();
        }else {
        audio.Pause();
        }

        // Sound effects are at full volume only when isMuted is 0; any other stored value silences
        // every Play method.
        if (PlayerPrefs.GetInt("isMuted") == 0) {
            volume = 1.0f;
        }else {
            volume = 0.0f;
        }

        PlayGameStart();
    }

    #region Custom Methods
    public GridCell[,] GameGrid { get { return this.GridCells; } }

    /// <summary>
    /// Runs the board only in Play; other states such as Waiting during layout or Moving during a
    /// scroll skip table checks, idle timing and combo expiry.
    /// </summary>
    void Update() {
        if (LoadingController.gameStatus.playStatus != PlayStatus.Play) {
            return;
        }
        
        CheckTable();
        // CheckTable can run logic that changes playStatus, so the status is tested again before
        // the idle timer grows.
        if (LoadingController.gameStatus.playStatus == PlayStatus.Play)
        {
            LoadingController.lastMoveTime += Time.deltaTime;
        }else
        {
            LoadingController.lastMoveTime = 0;
        }

        // Combo window: two seconds after lastScoreTime with no new streak start, the streak count
        // drops to zero.
        if (Time.time - lastScoreTime > 2)
        {
            combosNum = 0;
        }
        // After 5 seconds without the timer being reset, a hint is shown and the timer starts
        // over, so hints repeat at most every 5 seconds.
        if (LoadingController.lastMoveTime >= 5)
        {
            this.SetTipsShow();
            LoadingController.lastMoveTime = 0;
        }

    }

    /// <summary>
    /// 设置游戏大小界面
    /// </summary>
    /// <param name="curSize">Current size.</param>
    public void SetGameTableSize(GameSizeItem curSize) {
        // Setting Waiting first stops Update and OnBunHit from acting on a half-built layout.
        LoadingController.gameStatus.playStatus = PlayStatus.Waiting;

        gameLogic.CurSize = curSize;
        normalGridWidth = curSize.gridWidth;
        normalGridColumnCount = curSize.columns;
        normalGridRowCount = curSize.rows;
        normalBunTypeCount = curSize.bunTypeCount;

        // For example, a 1280-pixel-tall screen gives 1280 / 800 = 1.6.
        normalScale = Screen.height / normalScreenHeight;

        // Centres the grid horizontally and moves to the first cell's centre. Example: width 720,
        // gridWidth 60, 8 columns, scale 1.6: the grid spans 768 pixels, (720 - 768) / 2 = -24,
        // plus half a cell (48) gives 24.
        posLeft = (Screen.width - normalGridWidth * normalGridColumnCount * normalScale) / 2 + normalGridWidth * normalScale / 2;
        // Half a cell above the board's bottom edge, where the edge is GameLevelController's
        // bottom offset scaled like the grid.
        posBottom = normalGridWidth * normalScale / 2 + GameLevelController.Instance.normalBoardBottomPos * normalScale;

        normalScaleVector3 = new Vector3(curSize.bunScale, curSize.bunScale, curSize.bunScale);

        // One extra ring of cells around the playable grid, so BoardPos[i + 1, j + 1] lands on the
        // same screen point as GridPos[i, j].
        gameLogic.LinkManager.BoardPos = new Vector3[normalGridColumnCount + 2, normalGridRowCount + 2];

        for (int i = 0; i < normalGridColumnCount; i++) {
            for (int j = 0; j < normalGridRowCount; j++) {
                float sx = posLeft + i * (normalGridWidth * normalScale);
                float sy = posBottom + j * (normalGridWidth * normalScale);
                // ScreenToWorldPoint reads the z component as distance from the camera, and this
                // object's z is passed in.
                GridPos[i, j] = GameLevelController.Instance.GameCamera.ScreenToWorldPoint(new Vector3(sx, sy, this.gameObject.transform.position.z));
            }
        }

        // Shifting one cell left and down makes index 0 of BoardPos the outer ring; after this,
        // posLeft and posBottom no longer describe cell (0,0).
        posLeft = posLeft - (normalGridWidth * normalScale);
        posBottom = posBottom - (normalGridWidth * normalScale);

        for (int i = 0; i < normalGridColumnCount+2; i++) {
            for (int j = 0; j < normalGridRowCount+2; j++) {
                float sx = posLeft + i * (normalGridWidth * normalScale);
                float sy = posBottom + j * (normalGridWidth * normalScale);
                gameLogic.LinkManager.BoardPos[i, j] = GameLevelController.Instance.GameCamera.ScreenToWorldPoint(new Vector3(sx, sy, this.gameObject.transform.position.z));
            }
        }

        // LinkManager's dimensions include the ring, so an 8 by 9 board gives Col 10 and Row 11.
        gameLogic.LinkManager.Col = normalGridColumnCount + 2;
        gameLogic.LinkManager.Row = normalGridRowCount + 2;
    }

    /// <summary>
    /// Resets the previous table and lays out new frames. Existing buns are set to Born and frame
    /// links dropped, every pooled bun, frame and corner is reset and deactivated, then one frame
    /// is spawned per padded board position. Only the inner frames are bound to GameLogic cells.
    /// InitTableBunTypes runs last and fills the cell types that StartGameTable reads.
    /// </summary>
    public void ShowGameTable() {
        for (int i = 0; i < normalGridColumnCount; i++) {
            for (int j = 0; j < normalGridRowCount; j++) {
                if (null != gameLogic.GameGrid[i, j].Bun) {
                    gameLogic.GameGrid[i, j].Bun.Status = BunState.Born;
                }
                if (null != gameLogic.GameGrid[i, j].Frame) {
                    gameLogic.GameGrid[i, j].Frame = null;
                }
            }
        }
        this.poolSpriteBun.ForEach(DisableGameObject);
        this.poolSpriteFrame.ForEach(DisableGameObject);
        this.poolSpriteCorner.ForEach(DisableGameObject);
        for (int x = 0; x < normalGridColumnCount+2; x++) {
            for (int y = 0; y < normalGridRowCount + 2; y++) {
                GameObject goFrame = this.CreateNewFrameWithPos(gameLogic.LinkManager.BoardPos[x, y]);
                // Frames use the bun scale unchanged; the 1.0 factors leave each component as it
                // is.
                goFrame.transform.localScale = new Vector3(normalScaleVector3.x * 1.0f, normalScaleVector3.y * 1.0f, normalScaleVector3.z * 1.0f);
                goFrame.GetComponent<SpriteBunFrame>().setFrameBackground(SpriteBunFrame.BUN_BACK_EMPTY);

                // CreateNewFrameWithPos applies the position as local coordinates under this table
                // with z 1, so the frame's real world position can differ from the computed one;
                // writing it back keeps BoardPos aligned with what is drawn.
                gameLogic.LinkManager.BoardPos[x, y] = goFrame.transform.position;

                // Only inner frames map to playable cells, offset by one: frame (1,1) belongs to
                // GameGrid[0,0] and frame (8,9) to GameGrid[7,8] on an 8 by 9 board; ring frames
                // stay unbound.
                if (x > 0 && y > 0 && x < normalGridColumnCount+1 && y < normalGridRowCount + 1) {
                    gameLogic.GameGrid[x-1, y-1].Frame = goFrame.GetComponent<SpriteBunFrame>();
                }
            }
        }
        gameLogic.InitTableBunTypes();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGameTable() {
        List<SpriteBun> tempBunList = new List<SpriteBun>();
        for (int i = 0; i < normalGridColumnCount; i++) {
            for (int j = 0; j < normalGridRowCount; j++) {
                GameObject go = this.CreateNewBunWithGridXY(i, j);
                SpriteBun bun = go.GetComponent<SpriteBun>();
                bun.Col = i;
                bun.Row = j;
                bun.Type = gameLogic.GameGrid[i, j].Type;
                bun.Status = BunState.Born;
                gameLogic.GameGrid[i, j].Bun = bun;
                gameLogic.GameGrid[i, j].Bun.transform.localScale = normalScaleVector3;

                // Candidates for TempToolAdd are buns whose Set is above zero and whose action is
                // not Locked.
                if (bun.Type.Set > 0 && bun.Type.Action != BunAction.Locked) {
                    tempBunList.Add(bun);
                }

                GameObject goCorner = this.CreateNewCornerWithGridXY(i, j);
                goCorner.transform.localScale = normalScaleVector3 *1.8f;
                // Parenting happens before localPosition is set, so the (8, -16, -6) offset is
                // measured in the bun's own scaled space.
                goCorner.transform.parent = bun.transform;
                goCorner.transform.localPosition = new Vector3(8, -16, -6);
                gameLogic.GameGrid[i, j].Bun.CornerSprite = goCorner.GetComponent<tk2dSprite>();


                Vector3 tPosition = bun.transform.localPosition;
                GameObject goEffect = this.CreateNewBunEffectBackWithGridXY(i, j);
                goEffect.transform.localScale = normalScaleVector3*1.2f;
                // Here localPosition is set while the sprite is still parented to the table, so it
                // sits one unit behind the bun in table space; reparenting onto the bun afterwards
                // keeps that world position, because setting Transform.parent preserves it.
                goEffect.transform.localPosition = new Vector3(tPosition.x, tPosition.y, tPosition.z+1);
                goEffect.transform.parent = bun.transform;
                bun.BunEffectFloor = goEffect.GetComponent<tk2dSprite>();
                // Hidden until updateEffectGroup switches it on through SetBackFloorActive.
                bun.BunEffectFloor.gameObject.SetActive(false);
            }
        }
        StartCoroutine(LoadTableToFullScreenWithDelay());

        TempToolAdd(tempBunList);
    }

    //临时道具处理,格子加2，变十字，变花形
    public void TempToolAdd(List<SpriteBun> temp) {
        CoinDbo coinDbo = new CoinDbo();
        if (temp.Count>0 && coinDbo.ConsumeTool(CoinDbo.KEY_TEMP_TOOL_STEP,1)) {
            LoadingController.gameTarget.Rest += 2;
        }
        if (temp.Count>0 && coinDbo.ConsumeTool(CoinDbo.KEY_TEMP_TOOL_CROSS,1)) {
            System.Random ran = new System.Random();
            // Next's upper bound is exclusive, so key ranges from 0 to Count - 1.
            int key = ran.Next(0, temp.Count);
            temp[key].Type = new TypeSet(BunEffect.Cross, BunType.Other, BunAction.Move, 0);
            temp[key].Type.Effect = BunEffect.Cross;
            temp.RemoveAt(key);
        }
        if (temp.Count>0 && coinDbo.ConsumeTool(CoinDbo.KEY_TEMP_TOOL_BOMB,1)) {
            System.Random ran = new System.Random();
            int key = ran.Next(0, temp.Count);
            temp[key].Type = new TypeSet(BunEffect.Bomb, BunType.Other, BunAction.Move, 0);
            temp[key].Type.Effect = BunEffect.Bomb;
            temp.RemoveAt(key);
        }

        // The caller's list is emptied once the tools are applied.
        temp.Clear();
    }
    /// <summary>
    /// Scrolls the table when the highest occupied row changes and either the old or new value
    /// reaches SCREEN_ROWS_COUNT. The new maximum is raised to at least SCREEN_ROWS_COUNT. Only a
    /// drop moves the table: with S for SCREEN_ROWS_COUNT, going from S + 3 to S + 1 gives diff 2,
    /// moves the table up by 2 bun heights, and sets curRowIndex to 1. A rise clamps diff to 0 and
    /// only updates the stored indices.
    /// </summary>
    public void ScrollTableScreen() {
        int maxRowIndex = gameLogic.CheckTableMaxRow();//当前表格最高值
        if (LoadingController.maxRowIndex >= Const.SCREEN_ROWS_COUNT || maxRowIndex >= Const.SCREEN_ROWS_COUNT) {
            if (LoadingController.maxRowIndex != maxRowIndex) {
                GameObject go = GameObject.Find("BunTable");
                Vector3 startPosition = go.transform.position;
                if (maxRowIndex < Const.SCREEN_ROWS_COUNT) {//当maxRow小于最低值5，只加到5，否则会跳一格
                    maxRowIndex = Const.SCREEN_ROWS_COUNT;
                }

                int diffRowIndex = LoadingController.maxRowIndex - maxRowIndex;
                if (diffRowIndex < 0) {
                    diffRowIndex = 0;
                }

                LoadingController.maxRowIndex = maxRowIndex;

                int tCurRowIndex = maxRowIndex - Const.SCREEN_ROWS_COUNT;
                if (tCurRowIndex < 0) {
                    tCurRowIndex = 0;
                }
                LoadingController.curRowIndex = tCurRowIndex;

                if (diffRowIndex > 0) {
                    float dy = LoadingController.bunHeight * diffRowIndex;
                    Vector3 endPosition = new Vector3(startPosition.x, startPosition.y + dy, startPosition.z);
                    // Moving keeps Update and touches idle until MoveOnCompleted sets Play again.
                    LoadingController.gameStatus.playStatus = PlayStatus.Moving;
                    MoveToPosition(go, endPosition, 0.0f);
                }
            }
        }
    }

    #region push 动画特效控制
    /// <summary>
    /// After the given delay, kills the bun in cell (x, y) unless the cell is a Wall and scores one
    /// removal without counting it as a hit. A Push cell is first turned into an empty bun with
    /// count 1. GetGridCellByXY returns null outside the board, and the null check guards against
    /// that.
    /// </summary>
    private IEnumerator PushBunDie(float delay, int x, int y) {
        yield return new WaitForSeconds(delay);
        GridCell cell = this.GetGridCellByXY(x, y);
        if (cell != null && cell.Bun.Type.Set > 0) {
            if (cell.Type.Effect == BunEffect.Push) {
                cell.Bun.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 1);
            }
            if (cell.Type.Effect != BunEffect.Wall) {
                cell.Bun.Status = BunState.Die;
                this.GetScoreLogic(1, false);
            }            
        }
    }
    /// <summary>
    /// Plays a push sweep from left to right across row y: a locked push sprite is attached to go,
    /// iTween carries go along a straight three-point path to target over TimePushMove, and each
    /// column's bun is killed on a timer. With 8 columns and TimePushMove T, column x dies at x * T
    /// / 8, so column 7 dies at 7T/8, before the sweep ends. OnPushMoved fires when the tween
    /// completes.
    /// </summary>
    public void DoPushEffectFromLeft(GameObject go, Vector3 target, int no, int y) {
        GameObject goPush = Instance.CreateNewBunWithPos(go.transform.position);
        SpriteBun bun = goPush.GetComponent<SpriteBun>();
        bun.Status = BunState.Moving;
        bun.Type = new TypeSet(BunEffect.Push, BunType.Other, BunAction.Locked, 0);
        tk2dSprite tk2dsSprite = bun.GetComponent<tk2dSprite>();
        tk2dsSprite.SwitchCollectionAndSprite(tk2dsSprite.collection,
                  tk2dsSprite.GetSpriteIdByName("push_move_left"));

        bun.transform.position = go.transform.position;
        bun.transform.localScale = normalScaleVector3 * 1.3f;
        bun.transform.parent = go.transform;
        float t = Const.TimePushMove / gameLogic.CurSize.columns;
        for(int x = 0; x < gameLogic.CurSize.columns; x++) {
            float time = x * t;
            StartCoroutine(PushBunDie(time, x, y));
        }
        Vector3 posA = go.transform.position;
        Vector3 posB = target;
        Vector3 position = (posA + posB) / 2;
        Vector3[] path = { posA, position, posB };

        Hashtable pathHash = new Hashtable();
        pathHash.Add("Time", Const.TimePushMove);
        pathHash.Add("LoopType", iTween.LoopType.none);
        pathHash.Add("EaseType", iTween.EaseType.linear);
        pathHash.Add("OnComplete", "OnPushMoved");
        pathHash.Add("OnCompleteTarget", this.gameObject);
        pathHash.Add("OnCompleteParams", go);
        pathHash.Add("Path", path);
        iTween.MoveTo(go, pathHash);
    }
    /// <summary>
    /// Same sweep in reverse, delayed by TimePushMove before it starts. Column columns - 1 dies
    /// immediately after that wait and column 0 last; with 8 columns, column 0 dies at 7T/8.
    /// </summary>
    public IEnumerator DoPushEffectFromRight(GameObject go, Vector3 target, int no, int y) {
        yield return new WaitForSeconds(Const.TimePushMove);
        GameObject goPush = Instance.CreateNewBunWithPos(go.transform.position);
        SpriteBun bun = goPush.GetComponent<SpriteBun>();
        bun.Status = BunState.Moving;
        bun.Type = new TypeSet(BunEffect.Push, BunType.Other, BunAction.Locked, 0);
        tk2dSprite tk2dsSprite = bun.GetComponent<tk2dSprite>();
        tk2dsSprite.SwitchCollectionAndSprite(tk2dsSprite.collection,
                  tk2dsSprite.GetSpriteIdByName("push_move_right"));
        bun.transform.position = go.transform.position;
        bun.transform.localScale = normalScaleVector3 * 1.3f;
        bun.transform.parent = go.transform;

        float t = Const.TimePushMove / gameLogic.CurSize.columns;
        for (int x = gameLogic.CurSize.columns-1; x >=0; x--) {
            float time = (gameLogic.CurSize.columns-1-x) * t;
            StartCoroutine(PushBunDie(time, x, y));
        }
        Vector3 posA = go.transform.position;
        Vector3 posB = target;
        Vector3 position = (posA+posB)/2;
        
        Vector3[] path = { posA, position, posB };
        Hashtable pathHash = new Hashtable();
        pathHash.Add("Time", Const.TimePushMove);
        pathHash.Add("LoopType", iTween.LoopType.none);
        pathHash.Add("EaseType", iTween.EaseType.linear);
        pathHash.Add("OnComplete", "OnPushMoved");
        pathHash.Add("OnCompleteTarget", this.gameObject);
        pathHash.Add("OnCompleteParams", go);
        pathHash.Add("Path", path);
        iTween.MoveTo(go, pathHash);
    }
    /// <summary>
    /// Destroys the moved object, and with it the push sprite parented to it, then returns the
    /// board to Play.
    /// </summary>
    public void OnPushMoved(GameObject go) {
        UnityEngine.Object.DestroyImmediate(go);
        LoadingController.gameStatus.playStatus = PlayStatus.Play;
    }
    #endregion

    // 移动游戏表到按钮位置
    public void MoveToPosition(GameObject go, Vector3 target, float delay) {
        Vector3 posA= go.transform.position;
        Vector3 posB= target;
        Vector3[] path = { posA, (posA + posB) / 2, posB };

        Hashtable pathHash = new Hashtable();
        pathHash.Add("Time", Const.TimeByMoveToScreen);
        pathHash.Add("Delay", delay);
        pathHash.Add("LoopType", iTween.LoopType.none);
        pathHash.Add("EaseType", iTween.EaseType.linear);
        pathHash.Add("OnComplete", "MoveOnCompleted");
        pathHash.Add("OnCompleteTarget", this.gameObject);
        pathHash.Add("OnCompleteParams", go);
        pathHash.Add("path", path);
        iTween.MoveTo(go, pathHash);

        StartCoroutine(PlayRollingAwardSound());
    }
    private IEnumerator PlayRollingAwardSound() {
        yield return new WaitForSeconds(2.8f);
        PlayRollingAward();
    }
    /// <summary>
    /// Runs after a scroll finishes: GameLogic resets its stored cell positions, then touches and
    /// Update resume.
    /// </summary>
    private void MoveOnCompleted(GameObject go) {
        gameLogic.CellPosReset();
        LoadingController.gameStatus.playStatus = PlayStatus.Play;
    }
    public void SetFrameType(int x, int y, string imageName) {
        
    }
    /// <summary>
    /// Requires the cell's Frame to be bound, which ShowGameTable does only for playable cells.
    /// </summary>
    public void setFrameBg(int x, int y, string imageName) {
        gameLogic.GameGrid[x, y].Frame.ImageName = imageName;
        gameLogic.GameGrid[x, y].Frame.State = BunFrameState.Born;
    }

    public void RemoveBack(int col,int row) {
        gameLogic.GameGrid[col, row].Frame.RemoveBack();
    }

    /// <summary>
    /// Fetches a new hint only when fewer than two tip cells are held, so an active hint is not
    /// replaced; the hint sound plays only when GameLogic returns at least one cell.
    /// </summary>
    public void SetTipsShow() {
        if (this.tipList == null || this.tipList.Count < 2) {
            this.tipList = gameLogic.TipsShow();
            if (this.tipList != null && this.tipList.Count > 0) {
                foreach (GridCell cell in this.tipList) {
                    cell.Bun.Status = BunState.Tip;
                }
                PlayBlockshint();
            }
        }
    }

    /// <summary>
    /// 重新构建表，只有死局才执行
    /// </summary>
    public void RebuidTable() {
        gameLogic.RebuildTable();
    }

    /// <summary>
    /// 这里需要判断是第一次点击还是第二次
    /// </summary>
    /// <param name="bun">Bun.</param>
    public void OnBunHit(SpriteBun bun) {
        if (LoadingController.gameStatus.playStatus == PlayStatus.Play) {
            this.ClearTip();

            if (gameLogic.TouchLogic(bun, 0)) {
                if (Time.time - lastScoreTime < 2)
                {
                    combosNum++;
                }else
                {
                    lastScoreTime = Time.time;
                    combosNum = 0;
                }
            }
            // checkBugAfterHit moves from 0 to 1 on the first touch made in Play; other values are
            // left unchanged.
            if (LoadingController.checkBugAfterHit == 0) {
                LoadingController.checkBugAfterHit = 1;
            }
        }
    }

    public void ClearTip() {
        // Marking cells Tiped before clearing the list lets each bun leave its hint state; an
        // empty or null list does nothing.
        if (this.tipList != null && this.tipList.Count > 0) {
            foreach (GridCell cell in this.tipList) {
                cell.Bun.Status = BunState.Tiped;
            }
            this.tipList.Clear();
        }
    }

    /// <summary>
    /// Shows a brief red wrong-touch marker next to the bun's corner sprite and fades it to alpha 0
    /// over TimeHidden, after which OnTipsHidden destroys it. Buns without a corner sprite get no
    /// marker.
    /// </summary>
    public void HitWrongTips(SpriteBun bun) {
        if (bun.CornerSprite == null) {
            return;
        }
        Vector3 tPosition = bun.CornerSprite.transform.localPosition;
        GameObject go = this.poolSpriteCorner.Spawn(tPosition, Quaternion.identity);
        go.transform.parent = bun.transform;
        go.transform.localRotation = Quaternion.identity;
        // The offset is measured from the corner's local position under the same bun: 16 units
        // right and 16 down.
        go.transform.localPosition = new Vector3(tPosition.x + 16, tPosition.y - 16, tPosition.z);
        go.transform.localScale = normalScaleVector3 / 2;

        tk2dSprite tk2dsSprite = go.GetComponent<tk2dSprite>();
        tk2dsSprite.SwitchCollectionAndSprite(tk2dsSprite.collection,
                  tk2dsSprite.GetSpriteIdByName("wrong_hit"));
        tk2dsSprite.color = new Color(1f, 1f, 1f, 254 / 255f);
        go.renderer.material.SetColor("_Color", Color.red);
        
        Hashtable hash = new Hashtable();
        hash.Add("time", Const.TimeHidden);
        hash.Add("alpha", 0);
        hash.Add("OnComplete", "OnTipsHidden");
        hash.Add("OnCompleteTarget", this.gameObject);
        hash.Add("OnCompleteParams", go);
        iTween.FadeTo(go, hash);
    }

    public void OnTipsHidden(GameObject go) {
        UnityEngine.Object.DestroyImmediate(go);
    }

    /// <summary>
    /// 炸弹效果
    /// </summary>
    /// <returns>The grid cell bomb.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public int SetGridCellBomb(int x, int y) {
        List<GridCell> delList = gameLogic.GetBombCell(x, y);
        int delCount = delList.Count;
        Debug.Log("delCount="+delCount);
        foreach (GridCell cell in delList) {
            switch (cell.Type.Effect) {
                case BunEffect.Counter://计数
                    cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, cell.Type.Action, cell.Type.Count-delCount);
                    break;
                case BunEffect.Bomb:
                    if(cell.x==x && cell.y == y) {
                        cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, BunAction.Move, 1);
                    }
                    break;
                case BunEffect.Score:
                    delCount = delCount * cell.Type.Count;
                    break;
            }
            cell.Bun.Status = BunState.Die;
        }
        return delCount;
    }

    /// <summary>
    /// Same weighted count and Counter, Score and Die handling as SetGridCellBomb, over the cells
    /// from GetCrossCell; only the Cross cell at (x, y) is reset to Move with count 1.
    /// </summary>
    public int SetGridCellCross(int x, int y) {
        List<GridCell> delList = gameLogic.GetCrossCell(x, y);
        int delCount = delList.Count;
        
        foreach (GridCell cell in delList) {
            switch (cell.Type.Effect) {
                case BunEffect.Counter://计数
                    cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, cell.Type.Action, cell.Type.Count - delCount);
                    break;
                case BunEffect.Cross:
                    if (cell.x == x && cell.y == y) {
                        cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, BunAction.Move, 1);
                    }
                    break;
                case BunEffect.Score:
                    delCount = delCount * cell.Type.Count;
                    break;
            }
            cell.Bun.Status = BunState.Die;
        }
        return delCount;
    }

    /// <summary>
    /// Same as SetGridCellBomb over GetColourCell's cells; only the Colour cell at (x, y) is reset.
    /// </summary>
    public int SetGridCellColour(int x, int y) {
        List<GridCell> delList = gameLogic.GetColourCell(x, y);
        int delCount = delList.Count;

        foreach (GridCell cell in delList) {
            switch (cell.Type.Effect) {
                case BunEffect.Counter://计数
                    cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, cell.Type.Action, cell.Type.Count - delCount);
                    break;
                case BunEffect.Colour:
                    if (cell.x == x && cell.y == y) {
                        cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, BunAction.Move, 1);
                    }
                    break;
                case BunEffect.Score:
                    delCount = delCount * cell.Type.Count;
                    break;
            }
            cell.Bun.Status = BunState.Die;
        }
        return delCount;
    }

    /// <summary>
    /// Same as SetGridCellBomb over GetPushCell's cells; only the Push cell at (x, y) is reset.
    /// </summary>
    public int SetGridCellPush(int x, int y) {
        List<GridCell> delList = gameLogic.GetPushCell(x, y);
        int delCount = delList.Count;
        
        foreach (GridCell cell in delList) {
            switch (cell.Type.Effect) {
                case BunEffect.Counter://计数
                    cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, cell.Type.Action, cell.Type.Count - delCount);
                    break;
                case BunEffect.Push:
                    if (cell.x == x && cell.y == y) {
                        cell.Bun.Type = new TypeSet(cell.Type.Effect, cell.Type.Set, BunAction.Move, 1);
                    }
                    break;
                case BunEffect.Score:
                    delCount = delCount * cell.Type.Count;
                    break;
            }
            cell.Bun.Status = BunState.Die;
        }
        return delCount;

    }

    /// <summary>
    /// GameLogic fills the new list passed by ref; an ArrayList is returned, so callers must cast
    /// the items.
    /// </summary>
    public ArrayList GetNextCells(int x, int y) {
        ArrayList resultList = new ArrayList();
        gameLogic.GetNextCells(x, y, ref resultList);
        return resultList;
    }

    public GridCell GetRandomCellTool() {
        return gameLogic.GetRandomCellTool();
    }

    public GridCell GetComboRandomCell() {
        return gameLogic.GetComboRandomCell();
    }
    
    public GridCell GetBugSonCell(int x, int y) {
        return gameLogic.GetBugSonCell(x, y);
    }

    public int FindPositionToLeftX(GridCell cell) {
        return gameLogic.FindPositionToLeftX(cell);
    }

    public int FindPositionToFallY(GridCell cell) {
        return gameLogic.FindPositionToFallY(cell);
    }

    /// <summary>
    /// 方块换位后检测数字
    /// </summary>
    public void CheckTableBunEmpty() {
        if (LoadingController.moveCount > 0 && LoadingController.moveCount % 3 == 0) {
            gameLogic.CheckTableBunEmpty();
            LoadingController.moveCount = 0;
        }
    }

    public void CheckTableBunFall() {
        gameLogic.CheckTableBunFall();
    }

    public void CheckTableBunFallLeft() {
        gameLogic.CheckTableBunFallLeft();
    }
    public void CheckTableBunFallRight() {
        gameLogic.CheckTableBunFallRight();
    }
    public void CreatePetByStep() {
        gameLogic.CreatePetByStep();
    }

    public void CheckTableBunLeft() {
        gameLogic.CheckTableBunLeft();
    }

    //下落动画
    public void BunFallColumn(int x, int y) {
        gameLogic.BunFallColumn(x, y);
    }

    public void SetGridCellType(int x, int y, TypeSet type) {
        gameLogic.SetGridCellType(x, y, type);
    }

    /// <summary>
    /// Bounds are checked against the current level's size, not the maximum array size, so cells
    /// beyond the active board return null like negative indexes do.
    /// </summary>
    public GridCell GetGridCellByXY(int x, int y) {
        if (x >= 0 && y >= 0 && x < normalGridColumnCount && y < normalGridRowCount) {
            return gameLogic.GameGrid[x, y];
        }
        return null;
    }

    /// <summary>
    /// Adds val to the remaining amount of every target entry with the given effect. Each entry is
    /// cast out, changed and stored back at index i; if TargetValue is a value type, that
    /// store-back is what keeps the change.
    /// </summary>
    public void SetGameTarget(BunEffect effect, int val) { 
        for (int i = 0; i < LoadingController.gameTarget.List.Count; i++) {
            
            TargetValue tv = (TargetValue)LoadingController.gameTarget.List[i];
            if (tv.Effect == effect) {
                tv.Rest = tv.Rest + val;
                LoadingController.gameTarget.List[i] = tv;
            }
            
        }

    }

    /// <summary>
    /// Yields for 0.1 seconds per row.
    /// </summary>
    private IEnumerator LoadTableToFullScreenWithDelay() {
        yield return new WaitForSeconds(0.1f * normalGridRowCount);
    }

    /// <summary>
    /// GridPos holds world points, but x and y are applied here as local coordinates under this
    /// table with z 0; the resulting world position is what gets recorded in gameLogic.CellPos for
    /// the cell.
    /// </summary>
    private GameObject CreateNewBunWithGridXY(int x, int y) {
        Vector3 tPosition = GridPos[x, y];
        GameObject go = this.poolSpriteBun.Spawn(tPosition, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(tPosition.x, tPosition.y, 0);
        go.transform.localRotation = Quaternion.identity;
        gameLogic.CellPos[x,y] = go.transform.position;
        return go;
    }

    public GameObject CreateNewBunWithPos(Vector3 pos) {
        GameObject go = this.poolSpriteBun.Spawn(pos, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    /// <summary>
    /// Spawns at the table's local origin with z -1; StartGameTable then reparents the corner onto
    /// its bun and sets the final offset.
    /// </summary>
    private GameObject CreateNewCornerWithGridXY(int x, int y) {
        Vector3 tPosition = new Vector3(0f, 0f, -1f);
        GameObject go = this.poolSpriteCorner.Spawn(tPosition, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(0f, 0f, -1f);
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    /// <summary>
    /// Drawn from the corner pool, with z 1 so it sits behind the bun in table space.
    /// </summary>
    private GameObject CreateNewBunEffectBackWithGridXY(int x, int y) {
        Vector3 tPosition = GridPos[x, y];
        GameObject go = this.poolSpriteCorner.Spawn(tPosition, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(tPosition.x, tPosition.y, 1f);
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    /// <summary>
    /// Besides spawning the frame, binds it to GameGrid[x, y], which CreateNewFrameWithPos does not
    /// do.
    /// </summary>
    private GameObject CreateNewFrameWithGridXY(int x, int y) {
        Vector3 tPosition = GridPos[x, y];
        GameObject go = this.poolSpriteFrame.Spawn(tPosition, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(tPosition.x, tPosition.y, 1);
        go.transform.localRotation = Quaternion.identity;

        gameLogic.GameGrid[x, y].Frame = go.GetComponent<SpriteBunFrame>();
        return go;
    }

    private GameObject CreateNewFrameWithPos(Vector3 pos) {
        GameObject go = this.poolSpriteFrame.Spawn(pos, Quaternion.identity);
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = new Vector3(pos.x, pos.y, 1);
        go.transform.localRotation = Quaternion.identity;

        return go;
    }

    /// <summary>
    /// Casts a ray from GameCamera through the screen point, limited to the layers that camera
    /// renders, and returns the SpriteBun on the first collider hit; it returns null when nothing
    /// is hit or the hit object has no SpriteBun.
    /// </summary>
    private SpriteBun FindOneBunWithPosition(Vector2 pos) {
        if (null == myFrontCamera) {
            GameObject goCamera = GameObject.Find("Camera-UIRoot3D-Front");
            if (null != goCamera) {
                myFrontCamera = goCamera.GetComponent<Camera>();
            }
        }

        RaycastHit hit;
        Ray ray = GameLevelController.Instance.GameCamera.ScreenPointToRay(pos);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, GameLevelController.Instance.GameCamera.cullingMask)) {
            SpriteBun bun = hit.transform.GetComponent<SpriteBun>();
            return bun;
        }
        return null;
    }

    /// <summary>
    /// Used through ForEach on every pool: buns are reset to an empty Move type with status Empty
    /// so a respawned object starts clean, and each object is deactivated. Non-bun objects such as
    /// frames are only deactivated.
    /// </summary>
    private void DisableGameObject(GameObject go) {
        // corner may be add to poolSpriteBun, foreach is fetch too much
        if (go == null) {
            return;
        }
        SpriteBun bun = go.GetComponent<SpriteBun>();
        if (null != bun) {
            bun.Status = BunState.Empty;
            bun.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);            
        }
        
        go.SetActive(false);
    }

    #endregion

    // 杀掉一行并且下移
    public int KillRow(int Row) {
        return gameLogic.KillRow(Row);
    }

    public int KillCol(int Col) {
        return gameLogic.KillCol(Col);
    }

    public int Kill3X3(SpriteBun Bun) {
        return gameLogic.Kill3X3(Bun);
    }

    // 杀掉5X5
    public int Kill5X5(SpriteBun Bun) {
        return gameLogic.Kill5X5(Bun);
    }

    public Vector3 GetColCenterPosition(int colId) {
        return gameLogic.GetColCenterPosition(colId);
    }

    public Vector3 GetRowCenterPosition(int rowId) {
        return gameLogic.GetRowCenterPosition(rowId);
    }

    //控制特殊方块囊括区
    private CellGroupItem preEffectGroup = new CellGroupItem();
    /// <summary>
    /// Highlights the cells a special bun would affect while it is dragged. Repeated calls for the
    /// same centre bun return at once, so the area is not recomputed every drag frame. Otherwise
    /// the previous group's floors and drag flags are switched off, the area is fetched from
    /// GameLogic for Bomb, Cross, Colour or Push, and its floors are switched on.
    /// </summary>
    public void updateEffectGroup(SpriteBun bun, BunEffect effect) {
        if (!(preEffectGroup.CenterBun == null) && preEffectGroup.CenterBun == bun) {
            return;
        }else {
            preEffectGroup.CenterBun = bun;
            for (int i = 0; i < preEffectGroup.GroupList.Count; i++) {                
                preEffectGroup.GroupList[i].Bun.SetBackFloorActive(false);
                preEffectGroup.GroupList[i].Bun.IsDragMode = false;
            }

            switch (effect) {
                case BunEffect.Bomb:
                    preEffectGroup.GroupList = gameLogic.GetBombCell(bun.Col, bun.Row);
                    break;
                case BunEffect.Cross:
                    preEffectGroup.GroupList = gameLogic.GetCrossCell(bun.Col, bun.Row);
                    break;
                case BunEffect.Colour:
                    preEffectGroup.GroupList = gameLogic.GetColourCell(bun.Col, bun.Row);
                    break;
                case BunEffect.Push:
                    preEffectGroup.GroupList = gameLogic.GetPushCell(bun.Col, bun.Row);
                    break;
            }
            
            for (int i = 0; i < preEffectGroup.GroupList.Count; i++) {
                preEffectGroup.GroupList[i].Bun.SetBackFloorActive(true);
            }
        }  
    }
    /// <summary>
    /// Clears the centre bun so the next updateEffectGroup recomputes even for the same bun, then
    /// hides and empties the current group.
    /// </summary>
    public void endEffectGroup() {
        preEffectGroup.CenterBun = null;
        for (int i = 0; i < preEffectGroup.GroupList.Count; i++) {
            preEffectGroup.GroupList[i].Bun.SetBackFloorActive(false);
            preEffectGroup.GroupList[i].Bun.IsDragMode = false;
        }
        preEffectGroup.GroupList.Clear();
    }

    public List<SpriteBun> GetAttackTargetList() {
        return gameLogic.GetAttackTarget();
    }
    /// <summary>
    /// Converts a removal count into score, only in Play. When delCount is above zero in Move or
    /// Amount mode, totalScore and the Score target both grow by bunScore * delCount, for example
    /// 10 * 4 = 40, and a hit also increments comboNumber. Any other case in Play resets
    /// comboNumber and returns false; outside Play nothing changes.
    /// </summary>
    public bool GetScoreLogic(int delCount, bool isHit) {
        if (LoadingController.gameStatus.playStatus == PlayStatus.Play) {
            if (delCount>0) {
                BunTableController.Instance.PlayBlocksmatched();
            }
            if (LoadingController.gameTarget.Set == TargetSet.Move && delCount > 0) {  //计数模式,只有廖消除才加分
                if (isHit) {
                    LoadingController.comboNumber++;
                }
                LoadingController.gameStatus.totalScore = LoadingController.gameStatus.totalScore + LoadingController.bunScore * (ulong)delCount;
                BunTableController.Instance.SetGameTarget(BunEffect.Score, (int)LoadingController.bunScore * delCount);

                return true;
            } else if (LoadingController.gameTarget.Set == TargetSet.Amount && delCount > 0) {  //收集模式
                if (isHit) {
                    LoadingController.comboNumber++;
                }
                LoadingController.gameStatus.totalScore = LoadingController.gameStatus.totalScore + LoadingController.bunScore * (ulong)delCount;
                BunTableController.Instance.SetGameTarget(BunEffect.Score, (int)LoadingController.bunScore * delCount);

                return true;
            }else {
                LoadingController.comboNumber = 0;
            }
        }
        return false;
    }


    public void LinkLine(Vector3[] path, SpriteBun from, SpriteBun to) {
        BunLabelBarController.Instance.LinkLine(path,from,to);
    }
    
    public void OnLinkComplete(GameObject go) {
        UnityEngine.Object.DestroyImmediate(go);
    }

    /// <summary>
    /// Removes a linked pair one second after the call. The base count of 2 is multiplied by each
    /// end's Count when that end is a Score bun: one Score end with count 3 gives 6, and Score ends
    /// with counts 3 and 2 give 12. Scoring counts as a hit, then both buns are set to Die.
    /// </summary>
    public IEnumerator ClearBun(SpriteBun from, SpriteBun to) {
        yield return new WaitForSeconds(1.0f);
        int delCount = 2;
        if (from.Type.Effect == BunEffect.Score && from.Type.Count > 0) {
            delCount *= from.Type.Count;
        }
        if (to.Type.Effect == BunEffect.Score && to.Type.Count > 0) {
            delCount *= to.Type.Count;
        }
        Instance.GetScoreLogic(delCount, true);
        from.Status = BunState.Die;
        to.Status = BunState.Die;

        AwardRandomTool();
    }

    /// <summary>
    /// Latches isDirty whenever buns are running and, while dirty, applies the level mode's routine
    /// each frame: Reborn refills every third move, Left and Right shift buns sideways, Down drops
    /// buns and creates pets, and Normal and Fog do nothing here. Once the running count reaches
    /// zero after the routine, the combo check runs and the latch clears, so combo awards happen
    /// only when the board is settled.
    /// </summary>
    public void CheckTable() {
      
        int count = LoadingController.runningBunCount;
        if (count > 0) {
            isDirty = true;
        }

        if (isDirty) {
            switch (LoadingController.gameTarget.Mod) {
                case LevelMod.Normal:
                    break;
                case LevelMod.Fog://雾模式
                    break;
                case LevelMod.Reborn://自动重生方块
                    this.CheckTableBunEmpty();
                    break;
                case LevelMod.Left://左右降落模式
                    this.CheckTableBunFallLeft();
                    break;
                case LevelMod.Right://左右降落模式
                    this.CheckTableBunFallRight();
                    break;
                case LevelMod.Down://向下降落模式
                    this.CheckTableBunFall();
                    this.CreatePetByStep();
                    break;
            }

            count = LoadingController.runningBunCount;
            if (count > 0) {
                isDirty = true;
            } else {
                AwardRandomTool();
                CheckCombos();
                isDirty = false;
            }
        }
    }

    public void AwardRandomTool() {
    }

    //宝箱风车启动行动
    public void WindmillAction() {

        gameLogic.WindmillAction();
    }

    public void CheckCombosAward() {
        gameLogic.AwardCombosTool();
    }

    /// <summary>
    /// An award needs a count of 12 or more, which takes 13 successful touches within 2 seconds of
    /// the streak's first one, since that first touch counts as 0.
    /// </summary>
    public void CheckCombos() {
        if (combosNum > 11)
        {
            CheckCombosAward();
        }
    }

}
