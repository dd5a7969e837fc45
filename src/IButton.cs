/// <summary>
/// Pointer callbacks InputSystem calls on a pressed button: down on press, then click or cancel on
/// release.
/// </summary>
public interface IButton
{
    void OnDown();
    void OnCancel();
    void OnClick();
}
