/*
 * Runs one piece on a grid board in Unity as a per-frame state machine: Update dispatches on
 * Status, and most handlers assign the next Status, so a piece advances one step per frame or
 * waits for an iTween callback. Taps arrive through OnBunDown and dragged shop tools through
 * OnTouchEvent. Both start effects that mostly run through BunTableController, which owns the
 * grid, scoring and sounds. The Type setter mirrors each assignment into the grid cell, and the
 * Status setter keeps LoadingController.runningBunCount in step with pieces that are away from
 * Yes. Sprites are chosen in SetBunImage from Type, and effect prefabs are loaded by name from
 * Resources.
 */
using UnityEngine;
using System.Collections;

public class SpriteBun : MonoBehaviour
{
  #region private field
	private string tag = null;
	private tk2dSprite bunEffectFloor = null;
	private tk2dSprite bunBackAnim = null;
	private tk2dSprite bunBackFloor = null;
	private tk2dSprite bunSprite = null;
	private SpriteBun targetBun = null;
	private int col = -1;
	private int row = -1;
	/// <summary>
	/// Destination for the fall, shift-left and reborn tweens; MoveToPosition reads it when
	/// OnBunFall, OnBunLeft or OnBunReborn runs.
	/// </summary>
	private Vector3 targetPosition = new Vector3(0f,0f,0f);
	private Vector3 originalPosition = new Vector3(0f,0f,0f);
	private Vector3 originalScale = new Vector3(0f,0f,0f);
	/// <summary>
	/// Starts as an empty plain piece; later values go through the Type property so the grid cell
	/// stays in step.
	/// </summary>
	private TypeSet type = new TypeSet(BunEffect.Bun,BunType.Empty,BunAction.Move,0);
	/// <summary>
	/// Born makes the first Update call OnBunBorn, which waits until play starts before drawing the
	/// piece.
	/// </summary>
	private BunState bunStatus = BunState.Born;
	/// <summary>
	/// Face sprite; when unset, SetBunFaceImage falls back to this object's own tk2dSprite, the
	/// same one SetBunImage uses for the body.
	/// </summary>
	private tk2dSprite cornerSprite = null;
	/// <summary>
	/// Captured from LoadingController.gameSize when the component is created; Index uses its
	/// column count.
	/// </summary>
	public GameSizeItem curSize = LoadingController.gameSize;
	private int counter = 0;
	/// <summary>
	/// +1 or -1; UpdateRotate flips it, and OnTiped and OnSelected reset it to 1.
	/// </summary>
	private int direction = 1; //方向
	/// <summary>
	/// True while a shop tool is dragged over this piece; OnBunDown ignores taps while it is set.
	/// </summary>
	private bool isDragMode = false;
	private bool isSelected = false;
	#endregion
	
	#region public property
	public string Tag {
		get { return this.tag; }
		set { this.tag = value; }
	}
	
	public int Col
	{
		get { return this.col; }
		set { this.col = value; }
	}
	
	public int Row
	{
		get { return this.row; }
		set { this.row = value; }
	}
	
	public tk2dSprite BunEffectFloor
	{
		get { return this.bunEffectFloor; }
		set { this.bunEffectFloor = value; }
	}
	
	public tk2dSprite BunBackAnim
	{
		get { return this.bunBackAnim; }
		set { this.bunBackAnim = value; }
	}
	
	public tk2dSprite BunBackFloor
	{
		get { return this.bunBackFloor; }
		set { this.bunBackFloor = value; }
	}
	
	public tk2dSprite BunSprite
	{
		get { return this.bunSprite; }
		set { this.bunSprite = value; }
	}

	public SpriteBun TargetBun
	{
		get { return this.targetBun; }
		set { this.targetBun = value; }
	}

	public Vector3 TargetPosition
	{
		get { return this.targetPosition; }
		set { this.targetPosition = value; }
	}

	public Vector3 OriginalPosition
	{
		get { return this.originalPosition; }
		set { this.originalPosition = value; }
	}

	public Vector3 OriginalScale
	{
		get { return this.originalScale; }
		set { this.originalScale = value; }
	}
	
	/// <summary>
	/// Each set forwards the new value to BunTableController.SetGridCellType at whatever Col and
	/// Row hold at that moment. Changing a member of the returned object, as OnTouchEvent and
	/// AniDestroyBun do, skips that call.
	/// </summary>
	public TypeSet Type
	{
		get { return this.type; }
		set { 
			this.type = value; 
			BunTableController.Instance.SetGridCellType(this.Col,this.Row,this.Type);
		}
	}
	
	/// <summary>
	/// Keeps LoadingController.runningBunCount as the number of pieces that left Yes and have not
	/// come back. Leaving Yes adds one; entering Yes subtracts one unless the piece comes from
	/// Born. Example: Yes to Die adds 1, Die to Dieing to Died changes nothing, and Died to Yes
	/// subtracts 1, for a net of 0. Born to Yes never touches the count.
	/// </summary>
	public BunState Status
	{
		get { return this.bunStatus; }
		set { 
			BunState oldState = this.Status;
			this.bunStatus = value; 
			BunState newState = this.bunStatus;
			
			if(oldState == BunState.Yes && newState != BunState.Yes) {
				LoadingController.runningBunCount = LoadingController.runningBunCount + 1; 
			}
			if(oldState != BunState.Born && oldState != BunState.Yes && newState == BunState.Yes) {
				LoadingController.runningBunCount = LoadingController.runningBunCount - 1; 
			}
		}
	}

	public tk2dSprite CornerSprite
	{
		get { return this.cornerSprite; }
		set { this.cornerSprite = value; }
	}
	
	public int Counter
	{
		get { return this.counter; }
		set { this.counter = value; }
	}
	
  /// <summary>
  /// Row-major position in the grid: with 8 columns, Col 2 and Row 3 give 2 + 3 * 8 = 26.
  /// </summary>
  public int Index {
    get {
      return this.Col + this.Row * this.curSize.columns;
    }
  }
	
	public void Log(string Name) {
	}
	
	public bool IsDragMode
	{
		get { return this.isDragMode; }
		set { this.isDragMode = value; }
	}

	/// <summary>
	/// Clearing the flag calls OnSelected, which stops the wobble and resets its direction. Setting
	/// it true only lets OnBunYes wobble the piece on following frames.
	/// </summary>
	public bool IsSelected
	{
		get { return this.isSelected; }
		set { 
			this.isSelected = value;
			if(!value) {
				OnSelected();
			}
		}
	}
	#endregion
	
  void Awake() {
  }

  // Use this for initialization
  void Start() {
    // Adds a box collider only when none exists, so touches can hit the piece. The new collider's
    // x extent is scaled by a fixed factor, y is set equal to the new x, and z is set to 10.
    if (this.collider == null) {

      BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>(); ;
      Vector3 boxSize = boxCollider.extents;
      boxSize.x = boxSize.x * 140.525f;
      boxSize.y = boxSize.x;
      boxSize.z = 10f;
      boxCollider.extents = boxSize;
    }
  }

  // Update is called once per frame
  void Update() {
		// Logs the state of the cell at column 0, row 7 on every frame it is not Yes.
		if(this.Col == 0 && this.Row == 7 && this.Status != BunState.Yes ) {
		Debug.Log("State:"+this.Status);
		}
    // One handler runs per frame for the current Status. Most handlers assign the next Status, so
    // a chain such as Die, Dieing, Died, Yes advances across frames. States with no case here,
    // such as Dieing, Reborning, Falling or Lefting, do nothing until an iTween callback moves
    // them on.
    switch (this.Status) {
      case BunState.Unlock:
        this.OnBunCageUnlock();
        break;
			case BunState.Skin:
				this.OnBunGuidSkin();
				break;
			case BunState.Decrease:
				this.OnBunCounterDecrease();
				break;
      case BunState.Bug:
        this.OnBunBug();
        break;
      case BunState.Empty:
        this.OnBunEmpty();
        break;
      case BunState.Yes:
        this.OnBunYes();
        break;
      case BunState.Born:
        this.OnBunBorn();
        break;
			case BunState.Reborn:
				this.OnBunReborn();
				break;
			case BunState.Reborned:
				this.OnBunReborned();
				break;
      case BunState.Die:
        this.OnBunDie();
        break;
      case BunState.Died:
        this.OnBunDied();
        break;
      case BunState.Fall:
        this.OnBunFall();
        break;
      case BunState.Falling:
        this.OnBunFalling();
        break;
      case BunState.Falled:
        this.OnBunFalled();
        break;
      case BunState.Left:
        this.OnBunLeft();
        break;
      case BunState.Lefting:
        this.OnBunLefting();
        break;
      case BunState.Lefed:
        this.OnBunLefted();
        break;
      case BunState.Rebuild:
        this.OnRebuild();
        break;
      case BunState.Tip:
        this.OnTip();
        break;
      case BunState.Tiping:
        this.OnTiping();
        break;
      case BunState.Tiped:
        this.OnTiped();
        break;
      case BunState.Link:
        this.OnLink();
        break;
      case BunState.Linking:
        this.OnLinking();
        break;
      case BunState.Linked:
        this.OnLinked();
        break;
      default:
        break;
    }

  }

  /// <summary>
  /// Ends a drag over this piece: hides the effect floor highlight and leaves drag mode, so taps
  /// are accepted again.
  /// </summary>
  public void OnTouchEnd() {
    this.SetBackFloorActive(false);
    this.isDragMode = false;
  }

  /// <summary>
  /// Handles a shop tool dragged from the GUI onto this piece. The hashtable carries the touch
  /// phase, the dragged layer's name and its id. Each event refreshes the table's effect group
  /// preview. The END phase spends one tool and applies its effect here; START and DOWN show the
  /// highlight.
  /// </summary>
  public void OnTouchEvent(System.Collections.Hashtable ht) {
    string phase = (string)ht[GuiDrag.TOUCH_PHASE];
		string sourceName = (string)ht[GuiDrag.TOUCH_LAYER_NAME];
		// Returns early for a missing layer name, for names that are not one of the four shop
		// items, and for empty cells. The null test comes first because GetEffectByName calls
		// Equals on the name.
		if (sourceName == null || this.GetEffectByName(sourceName)==BunEffect.Bun || this.Type.Set ==BunType.Empty) {
			return;
		}
    int id = (int)ht[GuiDrag.TOUCH_LAYER_ID];
		// With dragging props turned off, the id is forced to 1, which sends control to the else
		// branch and clears drag mode.
		if (!LoadingController.isDragProp) {
			id = 1;
		}
    if (id > 1) {
      this.isDragMode = true;
			
			BunTableController.Instance.updateEffectGroup(this,GetEffectByName(sourceName));
			
      if (phase.Equals(GuiDrag.PHASE_END)) {
        this.isDragMode = false;
        this.SetBackFloorActive(false);
				

				BunEffect effect;
				// For a typed piece, the tool's effect is written into the existing Type object
				// rather than through the setter, so SetGridCellType is not called for it here.
				if (this.Type.Set > BunType.Empty) {
					this.Type.Effect = GetEffectByName(sourceName);
					effect = this.Type.Effect;
				}else {
					effect = GetEffectByName(sourceName);
				}
				
				this.ConsumeToolByEffect(effect);//消耗道具
				
				// Push clears this row and a neighbour row, then scores whatever SetGridCellPush
				// returns. For other tools, a typed piece is sent into Die, so OnBunDie and later
				// OnBunDied run the tool through the piece's own Bomb, Colour or Cross cases.
				// Otherwise the area action runs from this cell at once.
				if(effect == BunEffect.Push) {
					BunTableController.Instance.PlayDiggerRolling();
					this.PushEffectAction();
					BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellPush(this.Col,this.Row),false);
				}else {
					if (this.Type.Set > BunType.Empty) {
	          this.Status = BunState.Die;
	        } else {
						switch(effect) {
			        case BunEffect.Bomb:
			          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellBomb(this.Col,this.Row),false);
			          break;
			        case BunEffect.Colour:
			          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellColour(this.Col,this.Row),false);
			          break;
			        case BunEffect.Cross:
			          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellCross(this.Col,this.Row),false);
			          break;
						}
	        }
					BunTableController.Instance.PlayBombexplosion();
				}
				
				
        // Closes the preview group after the drop, whichever effect ran.
        BunTableController.Instance.endEffectGroup();
      }
      // START and DOWN keep drag mode on and show the highlight under the finger.
      if (phase.Equals(GuiDrag.PHASE_START)) {
        this.isDragMode = true;
        this.SetBackFloorActive(true);
      }
      if (phase.Equals(GuiDrag.PHASE_DOWN)) {
        this.isDragMode = true;
        this.SetBackFloorActive(true);
      }
    } else {
      this.isDragMode = false;
    }
  }

  /// <summary>
  /// Handles a tap. It acts only while playing with the target bar shown, and only on a piece at
  /// rest (Yes) or wobbling (Tiping). Plain, bonus and combo pieces go to
  /// BunTableController.OnBunHit. Board tools trigger their area clear at once. Blockers do
  /// nothing.
  /// </summary>
  public void OnBunDown(System.Collections.Hashtable ht) {
  Debug.Log("Bun State:"+this.Status+",Effect:"+this.Type.Effect+",Col:"+this.Col+",Row:"+this.Row);
    if(this.isDragMode) {
      return;
    }
    string phase = (string)ht[GuiDrag.TOUCH_PHASE];
    if (LoadingController.gameStatus.playStatus == PlayStatus.Play && LoadingController.isTargetBarShow) {
      if (this.Status == BunState.Yes || this.Status == BunState.Tiping) {
				// The select sound plays only on the START phase, so later phases of the same
				// touch stay silent.
				if(phase != null && phase.Equals(GuiDrag.PHASE_START)) {
					BunTableController.Instance.PlayBlockSelect();
				}
        int score = 0;
        switch (this.Type.Effect) {
					case BunEffect.Bun:
					case BunEffect.Windmill:
					case BunEffect.Pet:
					case BunEffect.Step:
					case BunEffect.Second:
					case BunEffect.Score:
					case BunEffect.Counter:					
					case BunEffect.Bombo_T_Shape:
					case BunEffect.Bombo_Five:
					case BunEffect.Bombo_Four_H:
					case BunEffect.Bombo_Four_V:
						BunTableController.Instance.OnBunHit(this);
						break;
          case BunEffect.Bomb:
            BunTableController.Instance.PlayBombexplosion();
				    score = BunTableController.Instance.SetGridCellBomb(this.Col,this.Row);
            break;
          case BunEffect.Colour:
            BunTableController.Instance.PlayBombexplosion();
				    score = BunTableController.Instance.SetGridCellColour(this.Col,this.Row);
            break;
          case BunEffect.Cross:
            BunTableController.Instance.PlayBombexplosion();
						BunTableController.Instance.PlayElectricity();
				    score = BunTableController.Instance.SetGridCellCross(this.Col,this.Row);
						// Cross also sends this piece into Die, so it is removed through OnBunDie.
						this.Status = BunState.Die;
            break;
          case BunEffect.Push:
						BunTableController.Instance.PlayDiggerRolling();
            this.PushEffectAction();
				    score = BunTableController.Instance.SetGridCellPush(this.Col,this.Row);
            break;
					case BunEffect.Cage:
					case BunEffect.Wood:
					case BunEffect.Wall:
					case BunEffect.Bug:
					case BunEffect.Grass:
					case BunEffect.Guid:
					case BunEffect.Mud:
            break;
          default:
            break;

        }
				// Called for every accepted tap, with 0 when the piece was handed to OnBunHit or
				// is a blocker.
				BunTableController.Instance.GetScoreLogic(score,true);
      }
    }
	  // Reset on every tap that drag mode did not swallow, even when nothing else happened.
	  LoadingController.lastMoveTime = 0.0f;
  }

  /// <summary>
  /// Runs the bulldozer. It switches play to Waiting, so OnBunDown ignores taps until the play
  /// status is set back. It empties this cell and marks it Died, so OnBunDied returns it to Yes. It
  /// then sends one mask effect along this row from column 0 to the last column and a second one
  /// back along a neighbour row. Row 3 uses row 2, and row 0 uses row 1.
  /// </summary>
  public void PushEffectAction() {
      // Row is copied because it is changed below to pick the second sweep row.
      int row = this.Row;
      LoadingController.gameStatus.playStatus = PlayStatus.Waiting;
      this.Type = new TypeSet(BunEffect.Bun,BunType.Empty,BunAction.Move,0);
      this.Status = BunState.Died;
      this.SetBunImage();

      GridCell fromCell = BunTableController.Instance.GetGridCellByXY(0, this.Row);
      GridCell toCell = BunTableController.Instance.GetGridCellByXY(Const.MAX_COLS_COUNT-1, this.Row);		
			
      Vector3 fromPosition = fromCell.Bun.transform.position;
      Vector3 toPosition = toCell.Bun.transform.position;

			// Both sweeps are moved -5 on z and scaled up 20 times.
			Vector3 offset = new Vector3(0f,0f,-5f);
			Vector3 scale = new Vector3(20f,20f,20f);
      GameObject mask = Resources.Load("mask ball 17") as GameObject;
      GameObject effect = (GameObject) Instantiate(mask);
      effect.transform.position = fromPosition;
			effect.transform.position += offset;
      effect.transform.localScale = scale;
      effect.SetActive(true);
			// The left sweep is started by a direct call, and the right one below as a coroutine.
			BunTableController.Instance.DoPushEffectFromLeft(effect, toPosition, this.Col, this.Row);

      if (row - 1 >= 0) {
        row = row - 1;
      } else {
        row = row + 1;
      }
      GridCell fromCell2 = BunTableController.Instance.GetGridCellByXY(Const.MAX_COLS_COUNT-1, row);
      GridCell toCell2 = BunTableController.Instance.GetGridCellByXY(0, row);		
      // Only the start cell of the second row is checked; when it is missing, the second sweep is
      // skipped.
      if (fromCell2 != null) {
        Vector3 fromPosition2 = fromCell2.Bun.transform.position;
        Vector3 toPosition2 = toCell2.Bun.transform.position;
				
        GameObject mask2 = Resources.Load("mask ball 17") as GameObject;
        GameObject effect2 = (GameObject) Instantiate(mask2);
        effect2.transform.position = fromPosition2;
				effect2.transform.position += offset;
        effect2.transform.localScale = scale;
        effect2.SetActive(true);
				StartCoroutine(BunTableController.Instance.DoPushEffectFromRight(effect2, toPosition2, this.Col, row));
				
			}
  }

  /// <summary>
  /// Stays Born until play begins, then draws the piece and moves to Yes; this Born to Yes step
  /// leaves runningBunCount alone.
  /// </summary>
  public void OnBunBorn() {
    if (LoadingController.gameStatus.playStatus == PlayStatus.Play) {
      this.SetBunImage();
      this.Status = BunState.Yes;
    }
  }

  /// <summary>
  /// Status moves to Reborning before the tween so Update stops calling this handler;
  /// OnRebornMoveCompleted then sets Reborned.
  /// </summary>
  public void OnBunReborn() {
    this.SetBunImage();
    this.Status = BunState.Reborning;
    this.MoveToPosition(this,this.targetPosition,BunState.Reborn);
  }

  public void OnBunReborned() {
    this.Status = BunState.Yes;
    this.SetBackAnimActive(false);
  }

  /// <summary>
  /// While the level is loading, an empty cell is shrunk to almost nothing. In every play state,
  /// the image is refreshed each frame the cell stays Empty.
  /// </summary>
  public void OnBunEmpty() {
    if (LoadingController.gameStatus.playStatus == PlayStatus.Loading) {
      this.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
    }
    SetBunImage();
  }

  /// <summary>
  /// Turns this cell into a locked bug and returns it to Yes; OnBunYes sets this state on a
  /// neighbour to spread a bug.
  /// </summary>
  public void OnBunBug() {
    this.Type = new TypeSet(BunEffect.Bug, BunType.Other, BunAction.Locked, 0);
    this.SetBunImage();
    this.Status = BunState.Yes;
  }



  /// <summary>
  /// Per-frame idle work. A bug spawns into one neighbour when the checkBugAfterHit flag is 1, T
  /// and five combos spin their back layer, and a selected piece wobbles.
  /// </summary>
  public void OnBunYes() {
    switch (this.Type.Effect) {
      case BunEffect.Bug:
        if (LoadingController.checkBugAfterHit == 1) {
          GridCell bugSonCell = BunTableController.Instance.GetBugSonCell(this.Col, this.Row);
          if (bugSonCell != null) {
            bugSonCell.Bun.Status = BunState.Bug;
            // The flag is cleared only once a target cell is found, so with no neighbour returned
            // the bug tries again on later frames.
            LoadingController.checkBugAfterHit = 0;
          }
        }
        break;

			case BunEffect.Bombo_T_Shape:
			case  BunEffect.Bombo_Five:
				this.UpdateRotateBackAnim();
				break;

			default:
        break;

    }
    if (this.isSelected) {
      this.OnSelecting();
    }
  }

  /// <summary>
  /// Strips one layer from a cage or wood block. Count 3 becomes Count 2 and the block stays
  /// locked. At Count 1, the matching game target is credited and the cell becomes a plain piece of
  /// the same colour Set. Either way it returns to Yes, redraws and plays the snow burst.
  /// </summary>
  public void OnBunCageUnlock() {
  Debug.Log("Unlock1");
    if (this.Type.Effect == BunEffect.Cage || this.Type.Effect == BunEffect.Wood) {
      if (this.Type.Count > 1) {
        this.Type = new TypeSet(this.Type.Effect, this.Type.Set, BunAction.Locked, this.Type.Count - 1);
        this.Status = BunState.Yes;
      } else {
				if(this.Type.Effect == BunEffect.Cage) {
					BunTableController.Instance.SetGameTarget(BunEffect.Cage,1);
				}
				if(this.Type.Effect == BunEffect.Wood) {
					BunTableController.Instance.SetGameTarget(BunEffect.Wood,1);
				}
        this.Type = new TypeSet(BunEffect.Bun, this.Type.Set, BunAction.Move, 0);
        this.Status = BunState.Yes;
      	Debug.Log("Unlock2");
			}
      SetBunImage();
			
			Vector3 effectOffset = new Vector3(0f,0f,-2f);
			Vector3 effectScale = this.transform.localScale;
					effectOffset += new Vector3(0f, 0f, -5f);
					effectScale = new Vector3(4f, 4f, 4f);
					string effectName = "Explosion_Snow";
					GameObject effectPrefab = Resources.Load(effectName) as GameObject;
					GameObject effectCopy = (GameObject) Instantiate(effectPrefab);
					effectCopy.transform.position = this.transform.position;
					effectCopy.transform.position += effectOffset;
					effectCopy.transform.localScale = effectScale;
					effectCopy.SetActive(true);

    }

  }

  /// <summary>
  /// Handles a hit on a counter. With Count above 0, it plays the snow burst and redraws with the
  /// same Count. With Count 0 or below, it starts the shrink tween, and OnBunDied later credits the
  /// target.
  /// </summary>
  public void OnBunCounterDecrease() {
    if (this.Type.Effect == BunEffect.Counter) {
      if (this.Type.Count > 0) {
        Vector3 effectOffset = new Vector3(0f,0f,-2f);
        Vector3 effectScale = this.transform.localScale;
        effectOffset += new Vector3(0f, 0f, -5f);
        effectScale = new Vector3(4f, 4f, 4f);
        string effectName = "Explosion_Snow";
        GameObject effectPrefab = Resources.Load(effectName) as GameObject;
        GameObject effectCopy = (GameObject) Instantiate(effectPrefab);
        effectCopy.transform.position = this.transform.position;
        effectCopy.transform.position += effectOffset;
        effectCopy.transform.localScale = effectScale;
        effectCopy.SetActive(true);
        this.Type = new TypeSet(this.Type.Effect, this.Type.Set, BunAction.Move, this.Type.Count);
        this.Status = BunState.Yes;
        this.SetBunImage();
      } else {
        this.Status = BunState.Dieing;
        this.AniDestroyBun(this, 0.0001f, Const.TimeByRemoveBun);
      }
    }

  }

  /// <summary>
  /// Peels one layer off locked grass or guid cells, or starts removal on the last layer.
  /// ExamineBun sends every neighbour that is not a bug, cage or wood here, but only locked Grass
  /// or Guid react.
  /// </summary>
  public void OnBunGuidSkin() {
    if (this.Type.Action == BunAction.Locked) {
      if (this.Type.Effect == BunEffect.Grass || this.Type.Effect == BunEffect.Guid) {
        if (this.Type.Count > 1) {
          this.Type = new TypeSet(this.Type.Effect, this.Type.Set, BunAction.Locked, this.Type.Count - 1);
          this.SetBunImage();
          this.Status = BunState.Yes;
        } else {
          this.Status = BunState.Dieing;
          this.AniDestroyBun(this, 0.0001f, Const.TimeByRemoveBun);
        }

      }
    }
  }

  /// <summary>
  /// Central kill step. Layered blockers are redirected: grass and guid to Skin, cage and wood to
  /// Unlock, and counters to Decrease. That moves Status away from Die and skips the removal below.
  /// Plain, bonus and tool pieces first hit their neighbours through ExamineBun. Four-line combos
  /// clear a column or a row, and five or T combos clear both, with scores added.
  /// </summary>
  public void OnBunDie() {
    switch (this.Type.Effect) {
      case BunEffect.Grass:
      case BunEffect.Guid:
        this.Status = BunState.Skin;
        break;
      case BunEffect.Cage:
      case BunEffect.Wood:
				Debug.Log("Wood2");
        this.Status = BunState.Unlock;
				BunTableController.Instance.PlayUnlock();
        break;

      case BunEffect.Counter:
        this.Status = BunState.Decrease;
        break;

      case BunEffect.Bun:
      case BunEffect.Windmill:
      case BunEffect.Pet:
      case BunEffect.Step:
      case BunEffect.Second:
      case BunEffect.Score:
      case BunEffect.Colour:
      case BunEffect.Bomb:
      case BunEffect.Push:
      case BunEffect.Cross:
        this.ExamineBun();
        break;
      case BunEffect.Bombo_Four_V:
				BunTableController.Instance.PlayDismissFour();
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillCol(this.Col),false);
        break;
      case BunEffect.Bombo_Four_H:
				BunTableController.Instance.PlayDismissFour();
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillRow(this.Row),false);
        break;
      case BunEffect.Bombo_Five: 
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillCol(this.Col),false);
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillRow(this.Row),false);
        break;
      case BunEffect.Bombo_T_Shape:
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillCol(this.Col),false);
				BunTableController.Instance.GetScoreLogic(BunTableController.Instance.KillRow(this.Row),false);
        break;
      default:
        break;
    }
    // Only pieces not redirected above reach here, including Bug, Mud and Back; they lose their
    // back tile and start the shrink tween.
    if (this.Status == BunState.Die) {
			
			BunTableController.Instance.RemoveBack(this.Col, this.Row);
			
      this.Status = BunState.Dieing;
      this.AniDestroyBun(this, 0.0001f, Const.TimeByRemoveBun);
    }
    this.SetBackAnimActive(false);
  }

  /// <summary>
  /// Applies a kill's side effect to each neighbour that GetNextCells returns. Bugs go straight to
  /// Died, so they are credited and cleared without the shrink. Cages and wood go to Die, which
  /// routes them to Unlock. Everything else goes to Skin.
  /// </summary>
  public void ExamineBun() {
    ArrayList nextCells = BunTableController.Instance.GetNextCells(this.Col,this.Row);
    foreach (GridCell cell in nextCells) {
      if (cell.Type.Effect == BunEffect.Bug) {
        cell.Bun.Status = BunState.Died;
      } else if (cell.Type.Effect == BunEffect.Cage) {
        cell.Bun.Status = BunState.Die;
      } else if (cell.Type.Effect == BunEffect.Wood) {
				Debug.Log("Wood1:"+ cell.Type.Count);
        cell.Bun.Status = BunState.Die;
      } else {
        cell.Bun.Status = BunState.Skin;
      }
    }
  }

  /// <summary>
  /// Settles a removed piece. It credits game targets, applies bonuses and normally resets the cell
  /// to an empty plain piece. It then returns to Yes, redraws and shows a score label at the
  /// piece's screen position. Layered pieces with layers left keep their type.
  /// </summary>
  public void OnBunDied() {
    switch (this.Type.Effect) {
      case BunEffect.Grass:
      case BunEffect.Guid:
        // Grass or guid is credited and cleared only on its last layer.
        if (this.Type.Count == 1) {
          BunTableController.Instance.SetGameTarget(Type.Effect, 1);
          this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        }
        break;

      case BunEffect.Cage:
        BunTableController.Instance.SetGameTarget(BunEffect.Cage, 1);
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Bug:
        BunTableController.Instance.SetGameTarget(BunEffect.Bug, 1);
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Windmill:
				Debug.Log("Windmill");
        BunTableController.Instance.WindmillAction();
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;
			
			case BunEffect.Mud:
				// Mud loses one layer per kill: Count 2 becomes 1 and stays Mud, while Count 1
				// credits the target and clears the cell.
				if (this.Type.Count>1) {
					this.Type = new TypeSet(this.Type.Effect, this.Type.Set, BunAction.Locked, this.Type.Count - 1);
				}else {
					BunTableController.Instance.SetGameTarget(BunEffect.Mud, 1);
        	this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
				}
        break;

      case BunEffect.Pet:
        BunTableController.Instance.SetGameTarget(BunEffect.Pet, 1);
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

			case BunEffect.Counter:
				  if (this.Type.Count<=0) {
					  BunTableController.Instance.PlayBlockturn();
	          BunTableController.Instance.SetGameTarget(BunEffect.Counter, 1);
	          this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
					}
        break;
      case BunEffect.Second:
				// Time bonus, applied only when the level's target Set is Empty. Count is added to
				// both Total and Rest, so Count 5 with Total 30 and Rest 12 gives 35 and 17. The
				// target is read, changed and assigned back.
				if (LoadingController.gameTarget.Set == TargetSet.Empty) {
					BunTableController.Instance.PlayTimeadded();
        	Target target = LoadingController.gameTarget ;
        	target.Total = target.Total + this.Type.Count;
        	target.Rest = target.Rest + this.Type.Count;
        	LoadingController.gameTarget = target;
				}
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);

        break;
			
      // Same bonus as Second, but the cell keeps its type.
      case BunEffect.Back:
				if (LoadingController.gameTarget.Set == TargetSet.Empty) {
					BunTableController.Instance.PlayTimeadded();
        	Target target = LoadingController.gameTarget ;
        	target.Total = target.Total + this.Type.Count;
        	target.Rest = target.Rest + this.Type.Count;
        	LoadingController.gameTarget = target;
				}
        break;
			
      case BunEffect.Step:
				// The move bonus applies only to move-limited levels.
				if (LoadingController.gameTarget.Set == TargetSet.Move) {
        	Target target = LoadingController.gameTarget ;
        	target.Total = target.Total + this.Type.Count;
        	target.Rest = target.Rest + this.Type.Count;
        	LoadingController.gameTarget = target;
				}
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Score:
				BunTableController.Instance.PlayScoreadded();
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;


      case BunEffect.Bomb:
        // A tool piece with Count 0 fires its area action here, after its removal tween has
        // finished.
        if (this.Type.Count == 0) {
          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellBomb(this.Col, this.Row), false);
        }
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Cross:
		    BunTableController.Instance.PlayElectricity();
        if (this.Type.Count == 0) {
          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellCross(this.Col, this.Row), false);
        }
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Colour:
        if (this.Type.Count == 0) {
          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellColour(this.Col, this.Row), false);
        }
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Push:
        if (this.Type.Count == 0) {
          BunTableController.Instance.GetScoreLogic(BunTableController.Instance.SetGridCellPush(this.Col, this.Row), false);
        }
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;

      case BunEffect.Bun:
        this.Type = new TypeSet(BunEffect.Bun, BunType.Empty, BunAction.Move, 0);
        break;
      default:
        break;
    }
    // Died to Yes subtracts one from runningBunCount through the Status setter.
    this.Status = BunState.Yes;
    this.SetBunImage();
    // The label shows LoadingController.bunScore at the piece's position converted through the
    // game camera.
    BunLabelBarController.Instance.AddScoreLabel(GameLevelController.Instance.GameCamera.WorldToScreenPoint(this.transform.position), (int)LoadingController.bunScore, 0, false);
    this.SetBackAnimActive(false);
  }

  /// <summary>
  /// Status moves to Falling first so Update does not restart the tween; OnFallMoveCompleted sets
  /// Falled.
  /// </summary>
  public void OnBunFall() {
    this.Status = BunState.Falling;
    this.MoveToPosition(this, this.TargetPosition, BunState.Fall);
  }

  public void OnBunFalling() {
  }

  /// <summary>
  /// A pet that has fallen to row 0 flies to the on-screen target and is removed through Die; every
  /// other piece comes to rest.
  /// </summary>
  public void OnBunFalled() {
    if (this.Row == 0 && this.Type.Effect == BunEffect.Pet) {
		if(this.Tag != null && this.Tag.Equals("shark")) {Debug.Log("OnBunFalled");}
      BunLabelBarController.Instance.PetFlyToTarget(GameLevelController.Instance.GameCamera.WorldToScreenPoint(this.transform.position));
      this.Status = BunState.Die;
    } else {
      this.Status = BunState.Yes;
    }
  }

  /// <summary>
  /// Status moves to Lefting first so Update does not restart the tween; OnLeftMoveCompleted sets
  /// Lefed.
  /// </summary>
  public void OnBunLeft() {
    this.Status = BunState.Lefting;
    this.MoveToPosition(this, this.TargetPosition, BunState.Left);
  }

  public void OnBunLefting() {
  }

  public void OnBunLefted() {
    this.Status = BunState.Yes;
  }

  /// <summary>
  /// Like OnBunBorn, waits for play before redrawing.
  /// </summary>
  public void OnRebuild() {
    if (LoadingController.gameStatus.playStatus == PlayStatus.Play) {
      this.SetBunImage();
      this.Status = BunState.Yes;
    }
  }

  /// <summary>
  /// Tip starts the wobble, Tiping spins it each frame, and Tiped stops it and restores Yes.
  /// </summary>
  public void OnTip() {
    this.Status = BunState.Tiping;
  }

  public void OnTiping() {
    this.UpdateRotate();
  }

  public void OnTiped() {
    this.StopRotate();
    this.direction = 1;
    this.Status = BunState.Yes;
  }

	public void OnSelecting() {
    this.UpdateRotate();
  }
	
  public void OnSelected() {
    this.StopRotate();
    this.direction = 1;
  }

  /// <summary>
  /// Link stops any wobble and parks the piece in Linking, which does nothing until Linked is set.
  /// Linked sends the piece into Die.
  /// </summary>
  public void OnLink() {
    this.OnSelected();
    this.Status = BunState.Linking;
  }

  public void OnLinking() {

  }
  public void OnLinked() {
    this.Status = BunState.Die;
  }

  /// <summary>
  /// Tweens the piece along a three-point path whose middle point is the midpoint, so the route is
  /// a straight line that ends with a bounce. The status argument only picks which callback iTween
  /// calls on this object when the move ends, and that callback sets the next state. Any other
  /// status maps to MoveOnCompleted, which sets Yes.
  /// </summary>
  private void MoveToPosition(SpriteBun me, Vector3 target, BunState status) {
    Vector3 fromPosition = me.transform.position;
    Vector3 toPosition = target;

    Vector3[] path = new Vector3[3];
    path[0] = fromPosition;
    path[1] = (fromPosition + toPosition) / 2;
    path[2] = toPosition;

    Hashtable ht = new Hashtable();
    ht.Add("Time", Const.TimeByMoveToPosition);
    ht.Add("LoopType", iTween.LoopType.none);
    ht.Add("EaseType", iTween.EaseType.easeOutBounce);
    switch (status) {
      case BunState.Fall:
        ht.Add("OnComplete", "OnFallMoveCompleted");
        break;
      case BunState.Left:
        ht.Add("OnComplete", "OnLeftMoveCompleted");
        break;
			case BunState.Reborn:
        ht.Add("OnComplete", "OnRebornMoveCompleted");
        break;
      default:
        ht.Add("OnComplete", "MoveOnCompleted");
        break;
    }
    ht.Add("OnCompleteTarget", this.gameObject);
    ht.Add("OnCompleteParams", me.transform.gameObject);
    ht.Add("path", path);
    iTween.MoveTo(me.transform.gameObject, ht);
  }

	/// <summary>
	/// iTween passes the moved object; its SpriteBun gets the next state.
	/// </summary>
	void OnRebornMoveCompleted(GameObject go) {
    SpriteBun mbun = go.GetComponent<SpriteBun>();
    mbun.Status = BunState.Reborned;
  }

  void OnFallMoveCompleted(GameObject go) {
    SpriteBun mbun = go.GetComponent<SpriteBun>();
    mbun.Status = BunState.Falled;
  }

  void OnLeftMoveCompleted(GameObject go) {
    SpriteBun mbun = go.GetComponent<SpriteBun>();
    mbun.Status = BunState.Lefed;
  }

  void MoveOnCompleted(GameObject go) {
    this.Status = BunState.Yes;
  }

  /// <summary>
  /// Plays a removal effect for bun and shrinks it to scale over time, after which
  /// AniDestroyBunCompleted sets Died. The prefab, offset and scale depend on the effect and, for
  /// Colour and plain pieces, on the colour Set. Callers here pass this piece, a scale of 0.0001
  /// and Const.TimeByRemoveBun.
  /// </summary>
  private void AniDestroyBun(SpriteBun bun, float scale, float time) {
    if (null == bun) {
      return;
    }
    string effectName = string.Empty;
    Vector3 fromPosition = bun.transform.position;
    Vector3 effectOffset = new Vector3(0f, 0f, -2f);
    // The default size follows the piece; plain-piece colours use a fifth of it, so a local scale
    // of (10,10,10) gives (2,2,2).
    Vector3 effectScale = this.transform.localScale;
    effectName = "Explosion_Snow";
    switch (bun.Type.Effect) {
      case BunEffect.Bomb:
        effectName = "BombExplosion";
        effectOffset += new Vector3(0f, 0f, -25f);
        effectScale = new Vector3(80f, 80f, 80f);
        break;

      case BunEffect.Cross:
      case BunEffect.Bombo_T_Shape:
      case BunEffect.Bombo_Five:
        effectName = "BigCrossThunder";
        effectOffset += new Vector3(0f, 0f, -5f);
        effectScale = new Vector3(3f, 3f, 3f);
		BunTableController.Instance.PlayBombexplosion();
        break;
			
			case BunEffect.Bombo_Four_H:
				BunTableController.Instance.PlayLaser();
				effectName = "BigHorziontal";
				// The horizontal laser is centred on the row; the vertical one is placed at y 0.
				fromPosition = BunTableController.Instance.GetRowCenterPosition(this.Row);
				effectOffset += new Vector3(0f, 0f, 0f);
				effectScale = new Vector3(3f,5f, 3f);
				break;
			case BunEffect.Bombo_Four_V:
				BunTableController.Instance.PlayLaser();
				effectName = "BigVertical";
				fromPosition.y=0f;
				effectOffset += new Vector3(0f, 0f, 0f);
				effectScale =new Vector3(5f, 3f, 3f);
				break;
			
			case BunEffect.Cage:
			case BunEffect.Wood:
			case BunEffect.Counter:
				effectName = "Explosion_Snow";
        effectOffset += new Vector3(0f, 0f, -10f);
        effectScale = new Vector3(4f, 4f, 4f);
				break;



      case BunEffect.Colour:
        effectOffset += new Vector3(0f, 0f, -10f);
        effectScale = new Vector3(6f, 6f, 6f);
        // Colour keeps the snow burst unless the Set is one of the five listed colours.
        switch (bun.Type.Set) {
          case BunType.Red:
          case BunType.Purple:
          case BunType.Blue:
          case BunType.Orange:
          case BunType.Green:
            effectName = "Ballon";
            break;
        }
        break;
      case BunEffect.Pet:
        effectOffset += new Vector3(0f, 0f, -10f);
        effectName = "ring_red";
        break;
      case BunEffect.Bug:
      case BunEffect.Grass:
      case BunEffect.Guid:
        effectOffset += new Vector3(0f, 0f, -10f);
        effectName = "ring_ice";
        break;
      case BunEffect.Bun:
      case BunEffect.Windmill:
      case BunEffect.Second:
      case BunEffect.Score:
        switch (bun.Type.Set) {
          case BunType.Blue:
            effectName = "ExplosionDarkPurple";
            effectScale = effectScale * 0.2f;
            break;
          case BunType.Green:
          case BunType.LightGreen:
            effectName = "ExplosionGreen";
            effectScale = effectScale * 0.2f;
            break;
          case BunType.Purple:
            effectName = "ExplosionPurple";
            effectScale = effectScale * 0.2f;
            break;
          case BunType.Red:
          case BunType.Pink:
          case BunType.DarkPink:
          case BunType.DarkRed:
            effectName = "ExplosionRed";
            effectScale = effectScale * 0.2f;
            break;
          case BunType.Orange:
          case BunType.LightOrange:
            effectName = "ExplosionOrange";
            effectScale = effectScale * 0.2f;
            break;
          case BunType.Yellow:
          case BunType.DarkYellow:
            effectName = "ExplosionYellow";
            effectScale = effectScale * 0.2f;
            break;
          default:
            break;
        }
		BunTableController.Instance.PlayFruitBomb();
        break;
			
      default:
        break;
    }
		// Combo effects are rewritten to Bun in the existing Type object after the prefab is
		// chosen. OnBunDied then takes its Bun case and clears the cell. The grid is not told
		// through the setter.
		switch (this.Type.Effect) {
			case BunEffect.Bombo_T_Shape:
			case BunEffect.Bombo_Five:
			case BunEffect.Bombo_Four_H:
			case BunEffect.Bombo_Four_V:
				this.Type.Effect = BunEffect.Bun;
				break;
	    default:
			break;
		}
    GameObject effectPrefab = Resources.Load(effectName) as GameObject;
    GameObject effectCopy = (GameObject) Instantiate(effectPrefab);
    effectCopy.transform.position = fromPosition;
    effectCopy.transform.position += effectOffset;
    effectCopy.transform.localScale = effectScale;
    effectCopy.SetActive(true);
    // The burst is removed after Const.TimeEffectDestroyDelay.
    Destroy(effectCopy, Const.TimeEffectDestroyDelay);

    Hashtable ht = new Hashtable();
    ht.Add("Time", time);
    ht.Add("LoopType", iTween.LoopType.none);
    ht.Add("EaseType", iTween.EaseType.easeInCubic);
    ht.Add("OnComplete", "AniDestroyBunCompleted");
    ht.Add("OnCompleteTarget", this.gameObject);
    ht.Add("OnCompleteParams", bun.gameObject);
    ht.Add("Scale", new Vector3(scale, scale, scale));
    iTween.ScaleTo(bun.gameObject, ht);
  }

  /// <summary>
  /// Runs when the shrink ends; Died lets OnBunDied settle the cell on the next frame.
  /// </summary>
  private void AniDestroyBunCompleted(GameObject go) {
    SpriteBun mbun = go.GetComponent<SpriteBun>();
    mbun.Status = BunState.Died;
  }
	
	/// <summary>
	/// Spawns a flare at 1.6 times the piece's scale and removes it after the shared delay;
	/// SetBunImage calls it on every redraw of a combo piece.
	/// </summary>
	public void GatherEffect() {
		string effectName = "NumberFlare2";
		Vector3 fromPosition = this.gameObject.transform.position;
    Vector3 effectOffset = new Vector3(0f, 0f, -2f);
    Vector3 effectScale = this.transform.localScale * 1.6f;
		
    GameObject effectPrefab = Resources.Load(effectName) as GameObject;
    GameObject effectCopy = (GameObject) Instantiate(effectPrefab);
    effectCopy.transform.position = fromPosition;
    effectCopy.transform.position += effectOffset;
    effectCopy.transform.localScale = effectScale;
    effectCopy.SetActive(true);
    Destroy(effectCopy, Const.TimeEffectDestroyDelay);
	}

  /// <summary>
  /// Builds sprite names from Type and switches the body and face sprites. Bomb with Set Red and
  /// Count 0 gives body 'bomb_red'. Cage with Set Other, Locked and Count 2 gives 'cage_locked_2'.
  /// Step with Set Blue and Count 3 gives body 'bun_blue' and face 'step_3'. Names are lowercased
  /// before lookup.
  /// </summary>
  public void SetBunImage() {
    string imageName = string.Empty;
    string faceImageName = string.Empty;
    // The effect floor is reset to the tip image on every redraw.
    Change2DTkImage(this.BunEffectFloor, "bun_effect_tip");
    switch (this.Type.Effect) {
		    case BunEffect.Mud:
          imageName = "Bun_" + this.Type.Set.ToString();
		      break;
		    case BunEffect.Counter:
          imageName = "Counter_" + this.Type.Set.ToString();
          faceImageName = string.Empty;
          if (this.Type.Count > 0) {
            faceImageName = this.Type.Count.ToString();
          }
          break;
        case BunEffect.Windmill:
          imageName = "Bun_" + this.Type.Set.ToString();
		      faceImageName = this.Type.Effect.ToString();
          break;
        case BunEffect.Step:
        case BunEffect.Second:
        case BunEffect.Score:
          imageName = "Bun_" + this.Type.Set.ToString();
		      faceImageName = this.Type.Effect.ToString();
          if (this.Type.Count > 0) {
            faceImageName = faceImageName + "_" + this.Type.Count.ToString();
          }
          break;
			  case BunEffect.Bombo_T_Shape:
			  case  BunEffect.Bombo_Five:
          imageName = "Bun_" + this.Type.Set.ToString();
		      Change2DTkImage(BunBackAnim, "bun_gather");
		      this.SetBackAnimActive(true);
			    this.GatherEffect();
          break;
				
			  case BunEffect.Bombo_Four_H:
			  case BunEffect.Bombo_Four_V:
          imageName = "Bun_" + this.Type.Set.ToString() +"_"+ this.Type.Effect.ToString();
			    this.GatherEffect();
           break;
				
        default:
          imageName = this.Type.Effect.ToString();
          if (this.Type.Effect ==  BunEffect.Pet) {
						// A pet picks one of three sprites at random on each redraw.
						int petId = Random.Range(0, 3);
						switch(petId) {
							case 0:
								imageName = "pet_move";
								break;
							case 2:
								imageName = "pet2_move";
								break;
							case 1:
								imageName = "pet3_move";
								break;	
						}
          } else if (this.Type.Set == BunType.Other) {
            imageName = imageName + "_" + this.Type.Action.ToString();
          } else {
            imageName = imageName + "_" + this.Type.Set.ToString();
          }
          if (this.Type.Count > 0) {
            imageName = imageName + "_" + this.Type.Count.ToString();
          }
          break;
    }
    imageName = imageName.ToLower();
    faceImageName = faceImageName.ToLower();
    // BunSprite is fetched from this object the first time it is found unset.
    if (null == this.BunSprite) {
      this.BunSprite = this.gameObject.GetComponent<tk2dSprite>();
    }
    if (null != this.BunSprite) {
      this.BunSprite.SwitchCollectionAndSprite(this.BunSprite.collection, this.BunSprite.GetSpriteIdByName(imageName));
    }

    this.BunSprite.color = new Color(255f, 255f, 255f, 254f);
    SetBunFaceImage(faceImageName);
  }

  /// <summary>
  /// Sets the face sprite, and an empty name shows 'bun_empty'. Unlike SetBunImage, this method
  /// does not lowercase names, so ShowHello's names are used as built.
  /// </summary>
  private void SetBunFaceImage(string imageName) {
    if (null == this.CornerSprite) {
      this.CornerSprite = this.gameObject.GetComponent<tk2dSprite>();
    }
    if (null != this.CornerSprite) {
      if (imageName.Equals(string.Empty)) {
        imageName = "bun_empty";
      }
      if (imageName == null) {
        this.CornerSprite.color = new Color(255f, 255f, 255f, 0f);
      }else {
        Vector3 faceOffSet = this.CornerSprite.transform.position; 
        this.CornerSprite.transform.position = new Vector3(faceOffSet.x, faceOffSet.y, faceOffSet.z);
        this.CornerSprite.SwitchCollectionAndSprite(this.CornerSprite.collection, this.CornerSprite.GetSpriteIdByName(imageName));
        this.CornerSprite.color = new Color(255f, 255f, 255f, 254f);
      }
    }
  }

  /// <summary>
  /// Switches tkSprite to the named sprite from its current collection and makes it visible. It
  /// does nothing when BunEffectFloor is unset, whichever sprite is passed.
  /// </summary>
  private void Change2DTkImage(tk2dSprite tkSprite, string imageName) {
    if(null==this.BunEffectFloor) {
      return;
    }
    if (imageName.Equals(string.Empty)) {
      imageName = "bun_empty";
    }
    if (imageName == null) {
      tkSprite.color = new Color(255f, 255f, 255f, 0f);
    } else {
      tkSprite.SwitchCollectionAndSprite(tkSprite.collection, tkSprite.GetSpriteIdByName(imageName));
      tkSprite.color = new Color(255f, 255f, 255f, 254f);
    }
  }
	
	/// <summary>
	/// For four-line combos, shows a face named from the colour Set: Red gives 'Red_4h' or
	/// 'Red_4v'. Empty-typed cells and the other combos are left alone.
	/// </summary>
	public void ShowHello(BunEffect effect) {
    	switch (effect) {
			  case BunEffect.Bombo_Five:
			    break;
			  case BunEffect.Bombo_T_Shape:
			    break;
			  case BunEffect.Bombo_Four_H:
					if (this.Type.Set > BunType.Empty) {
			    	this.SetBunFaceImage(this.Type.Set.ToString()+"_4h");
					}
			    break;
			  case BunEffect.Bombo_Four_V:
					if (this.Type.Set > BunType.Empty) {
			    	this.SetBunFaceImage(this.Type.Set.ToString()+"_4v");
					}
			    break;
			  default:
			    break;
			}
	}
	
  /// <summary>
  /// Goes through Change2DTkImage, so it also depends on BunEffectFloor being set.
  /// </summary>
  public void SetBackFloorFace(string imageName) {
    this.Change2DTkImage(BunBackFloor, imageName);
  }

  /// <summary>
  /// Shows or hides the effect floor, which OnTouchEvent uses as the drag highlight.
  /// </summary>
  public void SetBackFloorActive(bool active) {
    BunEffectFloor.gameObject.SetActive(active);
  }

  public void SetBackAnimActive(bool active) {
  }

  /// <summary>
  /// Spins the back layer 20 degrees per second about z; the literal 0 is Space.World.
  /// </summary>
  public void UpdateRotateBackAnim() {
    this.BunBackAnim.gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * 20f, 0);
  }

   /// <summary>
   /// Spends one stored tool matching a dropped effect; other effects spend nothing.
   /// </summary>
   public void ConsumeToolByEffect(BunEffect effect) {
		   CoinDbo coinDbo = new CoinDbo();
    switch (effect) {
	     case BunEffect.Bomb:
	       coinDbo.ConsumeTool(CoinDbo.KEY_TOOL_BOMB, 1);
	       break;
	     case BunEffect.Cross:
	       coinDbo.ConsumeTool(CoinDbo.KEY_TOOL_THUNDER, 1);
	       break;
	     case BunEffect.Colour:
	       coinDbo.ConsumeTool(CoinDbo.KEY_TOOL_BALLOON, 1);
	       break;
	     case BunEffect.Push:
	       coinDbo.ConsumeTool(CoinDbo.KEY_TOOL_BULLDOZER, 1);
	       break;
	     default:
	       break;
   	}
   }

   /// <summary>
   /// Maps a dragged shop item name to its effect. Any other name gives Bun, which OnTouchEvent
   /// treats as no tool. Calling it with null throws.
   /// </summary>
   public BunEffect GetEffectByName(string name) {
     if (name.Equals(GuiDrag.SHOP_ITEM_1)) {
       return BunEffect.Bomb;
     } else if (name.Equals(GuiDrag.SHOP_ITEM_2)) {
       return BunEffect.Cross;
     } else if (name.Equals(GuiDrag.SHOP_ITEM_3)) {
       return BunEffect.Colour;
     } else if (name.Equals(GuiDrag.SHOP_ITEM_4)) {
       return BunEffect.Push;
     }
     return BunEffect.Bun;
   }
	
	/// <summary>
	/// Wobbles the piece at 360 degrees per second about z, reversing once the rotation
	/// quaternion's z passes 0.25 in either direction.
	/// </summary>
	public void UpdateRotate() {
    if (this.gameObject.transform.localRotation.z > 0.25f) {
      this.direction = -1;
    }
    if (this.gameObject.transform.localRotation.z < -0.25f) {
      this.direction = 1;
    }
    this.gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * 360f * this.direction, 0);
  }

  /// <summary>
  /// Snaps the rotation back to none.
  /// </summary>
  public void StopRotate() {
    this.gameObject.transform.localRotation = Quaternion.identity;
  }
}
