/// <summary>
/// Contract for objects that can be set off by one parameterless call.
/// </summary>
public interface IBurst {

    void SetOff();

}
