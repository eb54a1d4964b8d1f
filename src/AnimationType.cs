/// <summary>
/// Weapon animation kinds; both guns built in scenes use Rifle.
/// </summary>
public enum AnimationType
{
    BareHands, Rifle
}
