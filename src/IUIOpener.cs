/// <summary>
/// Callbacks to an opener: a status update, a child-closed notice and a boolean reply.
/// </summary>
public interface IUIOpener {
    void UpdateStatus();
    void ChildClosed();

    void BooleanResponse(bool value);
}
