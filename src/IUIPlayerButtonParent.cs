/// <summary>
/// Lets a parent receive the UIPlayerButton that was clicked.
/// </summary>
public interface IUIPlayerButtonParent {

    void PlayerButtonClicked(UIPlayerButton button);

}
