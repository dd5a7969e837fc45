/*
 * Serializable grid of a room's cells. RoomCells is indexed by floor and FloorCell by cell
 * position, and TutorialManager reads it as RoomCells[y].FloorCell[x].
 */
using UnityEngine;

/// <summary>
/// Data container for each room
/// </summary>

[System.Serializable]
public class Room : MonoBehaviour
{
	#region  FIELDS
	
	[System.Serializable]
	public class Cell
	{
		public RoomType TypeCell;
		public Transform Root;
		public Transform Trap;
		public Transform Star;
		public Transform LiftBack;
	}
	
		[System.Serializable]
		public class SerealizedCells
		{
			public Cell[] FloorCell;
		}
	
		public SerealizedCells[] RoomCells;

    #endregion
}
