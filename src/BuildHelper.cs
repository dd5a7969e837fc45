/*
 * Holds grid coordinates, a side flag and a room reference, and once Draw enables it shows an on
 * or off gizmo icon at each stored position in the Scene view.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildHelper : MonoBehaviour
{
    private const string OnIcon = "TurnOn";
    private const string OffIcon = "TurnOff";
    public int XCoord = 0;
    public int YCoord = 0;
    public bool IsLeft = false;
    public Room NeededRoom = null;
    private List<Vector3> pos;
    public bool isDraw=false;
    private List<bool> names;
    /// <summary>
    /// Keeps the given lists as they are, and each index reads both, so name needs an entry for
    /// every position.
    /// </summary>
    public void Draw(bool needDraw, List<bool> name, List<Vector3> position = null)
    {
        isDraw = needDraw;
        names = name;
        pos = position;
    }

    void OnDrawGizmos()
    {
        if (isDraw)
        {
            if (pos == null) return;
            for (int i = 0; i < pos.Count; i++)
            {
                Gizmos.DrawIcon(pos[i], names[i] ? OnIcon : OffIcon, true);
            }
        }
    }

    
}
