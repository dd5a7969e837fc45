// Stand-in for Blur, Unity's camera image effect (a renderer): it keeps its settings and draws nothing.
using UnityEngine;

public class Blur : MonoBehaviour
{
    public float blurSize;
    public int blurIterations;
}
