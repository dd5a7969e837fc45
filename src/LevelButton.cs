using UnityEngine;

public class LevelButton : GuiButton
{
    public int Level;

    public override void OnClick()
    {
        base.OnClick();
        // The level selection and the first level are always open; "Level" + n unlocks the others.
        if (Level <= 2 || PlayerPrefs.GetInt("Level" + Level) == 1)
            Application.LoadLevel(Level);
    }
}
