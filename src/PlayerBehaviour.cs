/*
 * Moves one character over a room's grid of cells. A move from InputSystem.MoveAction starts a
 * walk at once, or is queued with a faster animation while a walk is playing. Once SetUpdatePos
 * has flagged it, OnMoveAnimationEnd snaps the character onto its new cell and replays the queue.
 * Up and Down on a Lift cell carry the lift and character to another floor, and stepping onto a
 * shaft cell starts a fall. Each landing collects items, checks beams and asks GameManager about
 * the win cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBehaviour: MonoBehaviour
{
    /// <summary>
    /// A value of 1 makes Right increase x and -1 swaps left and right; Start also registers a
    /// positive value as Detective and any other value as Girl.
    /// </summary>
    public int PositiveDirection = 0;
    public float SpeedBoost;
	public Transform PlayerSprite;
    public Transform Shadow;
    /// <summary>
    /// Column and floor index into MyRoom.RoomCells[y].FloorCell[x]; x changes as soon as a walk
    /// starts, before the sprite arrives.
    /// </summary>
    [SerializeField,HideInInspector] public int x = 0;
    [SerializeField,HideInInspector] public int y = 0;
    public Room MyRoom;
    public iTween.EaseType LiftEasyType;
    public iTween.EaseType LiftDownEasyType;
    public float LiftSpeed;
    public iTween.EaseType FallEaseType;
    public float FallTime;
    public float AnimSpeed;
    public float Anim2XSpeed;
    public float ShadowOffset;
    private Transform tr;
    private Animator anim;

    public string WalkRight = "WalkRight";
    public string WalkLeft = "WalkLeft";
    public string Catched = "Catched";
    public string WinAnim = "Win";
    public string FallStart = "StartFall";
    public string FallEnd = "EndFall";
        
    /// <summary>
    /// Queued moves, replayed one per finished walk and cleared by lifts, falls, catches and wins.
    /// </summary>
    private List<MoveType> ActionList= new List<MoveType>();
    /// <summary>
    /// False during a walk, after a catch and after a win; while false, input is queued instead of
    /// run.
    /// </summary>
    private bool canMove=true;
    private bool updatePosition=false;
    
    private Room.Cell currentCell
    {
        get
        {
            return MyRoom.RoomCells[y].FloorCell[x];
        }
    }
       
    /// <summary>
    /// Floor height in world units; lift and fall targets subtract y floors of it from 3.33.
    /// </summary>
    private float roomH=1.65f;
    private float boundsH=0f;
    void Start()
    {
        tr = transform;
        // Half the sprite width; placements subtract it from a cell root's x, and the shadow
        // offset uses it too.
        boundsH = PlayerSprite.GetComponent<SpriteRenderer>().bounds.size.x / 2f;
        InputSystem.MoveAction += MoveActionReceive;
        anim = GetComponent<Animator>();
        if (PositiveDirection > 0)
            GameManager.Instance.Detective = this;
        else
            GameManager.Instance.Girl = this;
        SetShadowPos();
    }
    
    void OnDestroy()
    {
        InputSystem.MoveAction -= MoveActionReceive;
    }

    private void SetShadowPos()
    {
        Vector3 pos = Shadow.localPosition;
        pos.x = PlayerSprite.localPosition.x - boundsH + ShadowOffset;
        Shadow.localPosition = pos;
    }

    #region Move


    private bool onLift=false;
    private bool liftGoUp=false;
    private Transform lift=null; 
    private bool isFall=false;
    
    void MoveActionReceive(MoveType mType)
    {
        // Input during a lift ride or a fall is dropped, not queued.
        if (onLift||isFall) return;
        if (!canMove)
        {
            anim.speed = Anim2XSpeed;
            ActionList.Add(mType);
            return;
        }
        Move(mType);
    }

    void Move(MoveType mType)
    {
        // While either character rides a lift, sideways moves are discarded and this queue is
        // emptied; Up and Down still pass.
        if (GameManager.Instance.Detective.onLift || GameManager.Instance.Girl.onLift)
        {
            if (mType == MoveType.Left || mType == MoveType.Right)
            {
                ActionList.Clear();
                return;
            }
        }

        switch (mType)
        {
            case MoveType.Right:
                if (x+PositiveDirection<0 || x + PositiveDirection > MyRoom.RoomCells[y].FloorCell.Length - 1)
                    return;
                Room.Cell cRight = MyRoom.RoomCells[y].FloorCell[x + PositiveDirection];
                // A None target or an active BlockTrap refuses the step, leaving x unchanged and
                // canMove true.
                if (cRight.TypeCell == RoomType.None)
                    return;
                if (cRight.Trap != null)
                {
                    BlockTrap bc=cRight.Trap.GetComponent<BlockTrap>();
                    if (bc != null && bc.IsActive)
                        return;
                }
                if (cRight.TypeCell != RoomType.None)
                {
                    // The clip follows the screen direction: Right with direction -1 plays
                    // WalkLeft.
                    int f = PositiveDirection > 0 ? Animator.StringToHash(WalkRight) : Animator.StringToHash(WalkLeft);
                    x = x + PositiveDirection;
                    anim.Play(f);
                    canMove = false;
                }
                break;
            case MoveType.Left:
                if (x-PositiveDirection<0 || x - PositiveDirection > MyRoom.RoomCells[y].FloorCell.Length - 1)
                    return;
                Room.Cell cLeft = MyRoom.RoomCells[y].FloorCell[x - PositiveDirection];
                if (cLeft.Trap != null)
                {
                    BlockTrap bc = cLeft.Trap.GetComponent<BlockTrap>();
                    if (bc != null && bc.IsActive)
                        return;
                }
                if (cLeft.TypeCell != RoomType.None)
                {
                    int f = PositiveDirection > 0 ? Animator.StringToHash(WalkLeft) : Animator.StringToHash(WalkRight);
                    x = x - PositiveDirection;
                    anim.Play(f);
                    canMove = false;
                }
                break;

            case MoveType.Up:
                Room.Cell currentPlace = MyRoom.RoomCells[y].FloorCell[x];
                if (currentPlace.TypeCell == RoomType.Lift)
                {
                    int f = LiftFloorFinder(false, y - 1);

                    if (f != -1) LiftStart(LiftEasyType, f);
                }
                break;
            case MoveType.Down:
                Room.Cell currentPlaceDown = MyRoom.RoomCells[y].FloorCell[x];
                if (currentPlaceDown.TypeCell == RoomType.Lift)
                {
                    int f = LiftFloorFinder(true, y + 1);

                    if (f != -1) LiftStart(LiftDownEasyType, f);
                }
                break;
        }
    }

    /// <summary>
    /// Recursive search in column x: newY moves toward smaller y when up is false (the Up key) and
    /// toward larger y when up is true (Down). The first PlaceForLift or FloorAndPlaceForLift floor
    /// is returned. Leaving the grid, None or Lift gives -1, and FloorAndPlaceForLift also gives -1
    /// when up is false. Other types, such as LiftNotStop, are passed over. For example, Down from
    /// y = 1 with floor 2 LiftNotStop and floor 3 PlaceForLift returns 3.
    /// </summary>
    int LiftFloorFinder(bool up, int newY)
    {
        if (newY > MyRoom.RoomCells.Length - 1 || newY < 0 
            || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.None ||
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.Lift || 
            MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.None 
            || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift&&!up)
            return -1;
        int updir = up ? -1 : 1;
        
        if (MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.PlaceForLift
            || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift)
            return newY;
        return LiftFloorFinder(up, newY - updir);
    }


    /// <summary>
    /// One iTween name is shared by the lift and fall tweens, so starting either stops any running
    /// one.
    /// </summary>
    string stopName = "LiftStop";

    void LiftStart(iTween.EaseType needType, int newY)
    {
        iTween.StopByName(gameObject, stopName);
        onLift = true;
        // The lift root moves to the target cell and the character rides it as a child; the cells
        // swap types, so the target becomes Lift and the old cell PlaceForLift.
        MyRoom.RoomCells[newY].FloorCell[x].Root = MyRoom.RoomCells[y].FloorCell[x].Root;
        tr.parent = MyRoom.RoomCells[newY].FloorCell[x].Root;
        lift = tr.parent;
        MyRoom.RoomCells[newY].FloorCell[x].TypeCell = RoomType.Lift;
        MyRoom.RoomCells[y].FloorCell[x].TypeCell = RoomType.PlaceForLift;
        MyRoom.RoomCells[y].FloorCell[x].Root = null;
        y = newY;

        float from = lift.position.y;
        // For example, y = 1 with lift scale 0.5 gives 3.33 - 1.65 - 0.825 + 0.25 + 0.0045 =
        // 1.1095; a larger y lies lower.
        float to = 3.33f - y * roomH - roomH/2f+lift.localScale.y/2f+0.0045f;
        // iTween calls UpdateLiftPos by name with each tweened y, and OnLiftMoveEnd at the end.
        iTween.ValueTo(gameObject, iTween.Hash("name", stopName, "from", from, "to", to, "time", LiftSpeed, "easetype", needType, "onupdate", "UpdateLiftPos", "oncomplete", "OnLiftMoveEnd"));
        if (from > to)
            SoundManager.Instance.LiftDownSound();
        else
            SoundManager.Instance.LiftUpSound();
    }

    void UpdateLiftPos(float yPos)
    {
        Vector3 newPos = lift.position;
        newPos.y = yPos;
        lift.position = newPos;
    }

    void OnLiftMoveEnd()
    {
        ActionList.Clear();
        CheckStar();
        // Returns the lift root to the room and unparents the character before onLift is cleared.
        MyRoom.RoomCells[y].FloorCell[x].Root.parent = MyRoom.transform;
        tr.parent = null;
        lift = null;
       
        tr.localScale = Vector3.one;
        onLift = false;
        GameManager.Instance.CheckWinCell();
    }

    void SetUpdatePos()
    {
        updatePosition = true;
        CheckStar();
    }
    
    
    public void OnMoveAnimationEnd()
    {
        if (onLift || isFall)
            return;
        if (updatePosition)
        {
            // Landing on LiftNotStop or PlaceForLift starts a fall instead of a normal landing.
            if (MyRoom.RoomCells[y].FloorCell[x].TypeCell == RoomType.LiftNotStop
                || MyRoom.RoomCells[y].FloorCell[x].TypeCell == RoomType.PlaceForLift)
           {
               isFall = true;
               updatePosition = false;
               CheckTrap();
               ActionList.Clear();
               iTween.StopByName(gameObject, stopName);
               // The fall search starts one floor lower; the character first moves only sideways
               // to the column and keeps its height as the tween start.
               y=FindFallPoint(y + 1);
               Vector3 pos = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
               pos.x -= boundsH;
               pos.y = tr.position.y;
               tr.position = pos;
               PlayerSprite.localPosition = Vector3.zero;
               
               float from = tr.position.y; 
               // Uses the same height formula as the lift, with the landing cell's root and a
               // 0.1045 offset.
               float to = 3.33f - y * roomH - roomH/2f+currentCell.Root.localScale.y/2f+0.1045f;
               anim.Play(Animator.StringToHash(FallStart));
               iTween.ValueTo(gameObject, iTween.Hash("name", stopName, "from", from, "to", to, "time", FallTime, "easetype", FallEaseType, "onupdate", "UpdateFallPosition", "oncomplete", "FallComplete"));
               
            }
           else
           {
               Room.Cell cell = MyRoom.RoomCells[y].FloorCell[x];
               Vector3 pos = cell.Root.transform.position;
               pos.x -= boundsH;
               pos.y += 0.1f;
               tr.position = pos;
               PlayerSprite.localPosition = Vector3.zero;
           }
            // Shared by both branches, so a fall also resets canMove here; isFall keeps input
            // blocked until OnFallEnd.
            updatePosition = false;
            anim.speed = AnimSpeed;
            canMove = true;
            GameManager.Instance.CheckWinCell();
            CheckTrap();
            SetShadowPos();
        }


        // Replays the oldest queued move; unless Move emptied the list, that entry is then
        // removed, even when the move was refused.
        if (ActionList != null && ActionList.Count > 0)
        {

            anim.speed = Anim2XSpeed;
            Move(ActionList[0]);
            if (ActionList != null && ActionList.Count > 0)
                if (ActionList.Contains(ActionList[0]))
                    ActionList.Remove(ActionList[0]);
            }
    }

    public void CheckTrap()
    {
        // Skipped mid-walk, so beams are checked only once the character has settled in its cell.
        if (!canMove) return;
        Room.Cell currentCell = MyRoom.RoomCells[y].FloorCell[x];
        if (currentCell.Trap != null)
        {
            var beam=currentCell.Trap.GetComponentInChildren<BeamTrap>();
            if (beam != null && beam.IsOnNow())
                WasCatched();
        }
    }
    public void WasCatched()
    {
        // Freezes input and plays the catch clip; the level loss itself comes from SayLoose.
        SoundManager.Instance.LooseSound();
        anim.Play(Animator.StringToHash(Catched));
        canMove = false;
        ActionList.Clear();
    }

    public void SayLoose()
    {
        GameManager.Instance.LoseLevel();
    }
    
    public void CheckStar()
    {
        // After GameManager's robot check, collects a star (counted) or a pill, switches on an
        // unlit button and triggers a lift changer on the current cell.
        GameManager.Instance.CheckRobots();
        Room.Cell cell = MyRoom.RoomCells[y].FloorCell[x];
        if (cell.Star != null)
        {
            Star star = cell.Star.GetComponent<Star>();
            if (star != null)
            {
                star.Collect();
                cell.Star = null;
                SoundManager.Instance.BonusSound();
                GameManager.Instance.StarsPicked++;
            }
            else
            {
                Pill pill = cell.Star.GetComponent<Pill>();
                if (pill != null)
                {
                    pill.Collect();
                    cell.Star = null;
                    SoundManager.Instance.BonusSound();
                }
            }
        }

        if (cell.Trap != null)
        {
            GameButton gb = cell.Trap.GetComponentInChildren<GameButton>();
            if (gb != null && !gb.IsOn)
            {
                gb.On();
                SoundManager.Instance.ButtonOnSound();
            }
        }

        if (cell.LiftBack != null)
        {
            LiftChanger lc = cell.LiftBack.GetComponentInChildren<LiftChanger>();
            if (lc != null)
                lc.On();
        }
    }

    /// <summary>
    /// Descends until it leaves the grid or meets None, Lift or FloorAndPlaceForLift, then returns
    /// that floor clamped to range; running off the bottom gives the last floor.
    /// </summary>
    private int FindFallPoint(int newY)
    {
        if (newY > MyRoom.RoomCells.Length - 1 || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.None || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.Lift || MyRoom.RoomCells[newY].FloorCell[x].TypeCell == RoomType.FloorAndPlaceForLift)
            return Mathf.Clamp(newY, 0, MyRoom.RoomCells.Length - 1);
        return FindFallPoint(newY + 1);
    }

    void UpdateFallPosition(float newYPosition)
    {
        Vector3 pos = tr.position;
        pos.y = newYPosition;
        tr.position = pos;
    }

    void FallComplete()
    {
        // isFall and canMove are reset only in OnFallEnd, so input stays blocked until then.
        anim.Play(Animator.StringToHash(FallEnd));
        Vector3 pos = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
        pos.x -= boundsH;
        pos.y+=0.1f;
        tr.position = pos;
        PlayerSprite.localPosition = Vector3.zero;
        CheckStar();
        SoundManager.Instance.FallSound();
    }
    void OnFallEnd()
    {
        ActionList.Clear();
        Vector3 pos = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position;
        pos.x -= boundsH;
        pos.y += 0.1f;
        tr.position = pos;
        PlayerSprite.localPosition = Vector3.zero;
        isFall = false;
        canMove = true;
    }

    public void Win()
    {
        // Moves to column 0, or to column 5 when the object is named Detective, on the current
        // floor.
        int newX = 0;
        if (name == "Detective")
            newX = 5;
        
        Room.Cell cell = MyRoom.RoomCells[y].FloorCell[newX];
        Vector3 pos = cell.Root.transform.position;
        pos.x -= boundsH;
        pos.y += 0.1f;
        tr.position = pos;
        PlayerSprite.localPosition = Vector3.zero;

        anim.Play(Animator.StringToHash(WinAnim));
        canMove = false;
        ActionList.Clear();
    }

    void OnWin()
    {
        anim.enabled = false;
        GameManager.Instance.OnWin();
        // Removes only this component; the object and its sprite remain.
        Destroy(this);
    }
    #endregion
}

public enum MoveType
{
    Right,
    Left,
    Up,
    Down,
    Wait
}
