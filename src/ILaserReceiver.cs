/// <summary>
/// Something that reacts while the laser beam reaches it.
/// </summary>
public interface ILaserReceiver
{
    void ReceiveLaser();
}
