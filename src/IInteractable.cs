/// <summary>
/// Something the player can use with E; the message is shown as its prompt.
/// </summary>
public interface IInteractable
{
    void OnInteract();
    string GetInteractionMessage();
}
