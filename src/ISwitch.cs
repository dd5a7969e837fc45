/// <summary>
/// An on/off state shared by traps and robots, which floor buttons and abilities flip.
/// </summary>
public interface ISwitch
{
    bool IsOnNow();
    void On();
    void Off();
}
