/*
 * A one-time switch for a lift column: on first use it swaps LiftNotStop and PlaceForLift in that
 * column on every floor of its room, so the lift then stops where it used to pass.
 */
using UnityEngine;

public class LiftChanger : MonoBehaviour
{
    public Room MyRoom;
    public int Column;

    private bool isUsed;

    public void On()
    {
        if (isUsed)
            return;
        isUsed = true;
        foreach (Room.SerealizedCells floor in MyRoom.RoomCells)
        {
            Room.Cell cell = floor.FloorCell[Column];
            // Other cell types in the column are left as they are.
            if (cell.TypeCell == RoomType.LiftNotStop)
                cell.TypeCell = RoomType.PlaceForLift;
            else if (cell.TypeCell == RoomType.PlaceForLift)
                cell.TypeCell = RoomType.LiftNotStop;
        }
    }
}
