/*
 * A collectible star that adds to the level's star total when it starts and, once collected, flies
 * to the star position and then removes itself.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public float FlyTime = 1f;

    void Start()
    {
        GameManager.Instance.AllStarCount++;
    }

    public void Collect()
    {
        // iTween calls OnFlyEnd on this object when the move ends.
        iTween.MoveTo(gameObject, iTween.Hash("position", GameManager.Instance.StarFlyPos.position, "time", FlyTime, "oncomplete", "OnFlyEnd"));
    }

    void OnFlyEnd()
    {
        Destroy(gameObject);
    }
}
