/*
 * Runs a robot that patrols one floor of a room. Start registers it with GameManager and starts
 * walking. Each Move steps x by one cell, tweens there and chains back to Move on completion. A
 * wall, gap, shaft or active BlockTrap plays a turn animation instead, and OnTurnEnd flips the
 * direction, looks for a player in sight and resumes unless it caught someone. PermoDeath stops it
 * and fades it out.
 */
using UnityEngine;

public class RobotBehaviour : MonoBehaviour, ISwitch
{
    public int x = 0;
    [HideInInspector]public int y = 0;
    public bool IsLeft = false;
    public float MoveTime;
    [HideInInspector]public Room MyRoom;
    private readonly string moveLeft = "MoveLeft";
    private readonly string moveRight = "MoveRight";
    private readonly string turnLeft = "TurnToLeft";
    private readonly string turnRight = "TurnToRight";
    private readonly string reactLeft = "ReactLeft";
    private readonly string reactRight = "ReactRight";
    
    private Animator anim;
    private Transform tr;
    private string itweenName="RobotMove";

    void Start()
    {
        GameManager.Instance.LevelRobots.Add(this);
        tr = transform;
        anim = GetComponent<Animator>();
        int hash = IsLeft ? Animator.StringToHash(moveLeft) : Animator.StringToHash(moveRight);
        anim.Play(hash,-1,0f);
        Move();
    }

    void Work()
    {
    }

    void Move()
    {
        if (IsLeft)
            x--;
        else
            x++;
        // Columns run from 0 to 5; leaving that range clamps x back and turns instead of moving.
        if (x < 0 || x > 5)
        {
            x = Mathf.Clamp(x, 0, 5);
            Turn();
            return;
        }
        Room.Cell cell = MyRoom.RoomCells[y].FloorCell[x];
        if (cell.TypeCell != RoomType.None && cell.TypeCell != RoomType.PlaceForLift 
            && cell.TypeCell != RoomType.LiftNotStop && !CheckTrap(cell))
        {
            float newX = MyRoom.RoomCells[y].FloorCell[x].Root.transform.position.x;
            RunToCell(newX);
        }
        else
        {
            // Undoes the step so x stays on the last walkable cell before turning.
            if (IsLeft)
                x++;
            else
                x--;
            Turn();
        }
    }

    private bool CheckTrap(Room.Cell curCell)
    {
        if (curCell.Trap != null)
        {
            var blockTrap=curCell.Trap.GetComponentInChildren<BlockTrap>();
            if (blockTrap!=null&&blockTrap.IsActive)
                    return true;
        }
        return false;
    }

    void RunToCell(float newX)
    {
        Vector3 pos=tr.position;
        pos.x = newX;
        // Completion calls Move again by name, so the robot keeps walking until a catch or
        // PermoDeath stops the tween.
        iTween.MoveTo(tr.gameObject, iTween.Hash("name", itweenName, "position", pos, "oncomplete", "Move",
            "speed", MoveTime, "easetype", iTween.EaseType.linear));
    }

    void Turn()
    {
        int hash = IsLeft ? Animator.StringToHash(turnRight) : Animator.StringToHash(turnLeft);
        anim.Play(hash,-1,0f);
    }

    void OnTurnEnd()
    {
        IsLeft = !IsLeft;
        int hash = IsLeft ? Animator.StringToHash(moveLeft) : Animator.StringToHash(moveRight);
        anim.Play(hash, -1, 0f);
        CheckPlayer();
        if (!_isDead)
            Move();
    }

    public void CheckPlayer()
    {
        if (_isDead) return;
        PlayerBehaviour player1 = GameManager.Instance.Detective;
        PlayerBehaviour player2 = GameManager.Instance.Girl;
        // Returns unless a player shares this room and floor; the Detective is checked first, so
        // if both qualify only the Detective is considered.
        if ((player1.y != y ||player1.MyRoom!=MyRoom)&&(player2.y != y||player2.MyRoom!=MyRoom)) return;
        PlayerBehaviour player = player1.MyRoom == MyRoom && player1.y == y ? player1 : player2;
        // The player must be at or ahead of the robot in its facing direction.
        if (IsLeft && player.x > x ) return;
        if (!IsLeft && player.x < x ) return;
        int sign=1;
        if (IsLeft)
            sign = -1;
        int i=x;
       

        // Scans from the robot's own column toward its facing until it passes column 0 or 5; a
        // None cell or an active BlockTrap blocks the line of sight. For example, a robot at x = 3
        // facing left with the player at 1 and cells 2 and 1 open catches the player.
        while (i<6&&i>-1)
        {
            Room.Cell cell=MyRoom.RoomCells[y].FloorCell[i];
            if (cell.TypeCell==RoomType.None)
                return;
            if (cell.Trap!=null)
                {
                    BlockTrap bc=cell.Trap.GetComponent<BlockTrap>();
                    if (bc!=null&&bc.IsActive)
                        return;
                }
            if (player.x == i)
            {
                int reactHash = IsLeft ? Animator.StringToHash(reactLeft) : Animator.StringToHash(reactRight);
                _isDead = true;
                iTween.Stop(tr.gameObject);
                anim.Play(reactHash,-1,0f);
                player.WasCatched();
            }

            i += sign;
        }
    }

    public bool IsOnNow()
    {
        return true;
    }

    public void On()
    {
    }

    public void Off()
    {
    }

    #region Die
    public Color From;
    public Color To;

    public void PermoDeath()
    {
        _isDead = true;
        iTween.Stop(tr.gameObject);
        Fade.FadeTo(tr.gameObject,From,To);
    }
    #endregion

  

    private bool _isDead=false;

}
