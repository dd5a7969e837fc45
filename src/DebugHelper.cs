/*
 * Runs in edit mode too and each frame draws a debug grid of 5 rows by 6 columns from the children
 * named left and right, with each cell 0.94 wide and 1.65 tall.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugHelper : MonoBehaviour
{

    private Transform leftField;
    private Transform rightField;
    private float widthGrid = 0.94f;
    private float heightGrid = 1.65f;
    private int rows=5;
    private int cols=6;
    void Start()
    {
        leftField = transform.FindChild("left");
        rightField = transform.FindChild("right");
    }
    void Update()
    {
        DrawFieldBounds(true);
        DrawFieldBounds(false);
    }

    void DrawFieldBounds(bool left)
    {
        Vector3 pos;
        Vector3 right;

        if (left)
        {
            // The left grid extends along the negative right axis, mirroring the right grid; rows
            // always go straight down.
            right=-leftField.transform.right;
            pos = leftField.position;

        }
        else
        {
            right = rightField.transform.right;
            pos = rightField.position;
        }
       
        for (int i = 0; i <= cols; i++)
        {
            Debug.DrawLine(pos +right*i* widthGrid,
                pos +right * i * widthGrid+ Vector3.down * rows*heightGrid);
        }

        for (int j = 0; j <= rows; j++)
        {
            Debug.DrawLine(pos + Vector3.down *j* heightGrid,
                pos + right *cols* widthGrid + Vector3.down *j* heightGrid);
        }
    }
}
