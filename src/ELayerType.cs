/// <summary>
/// Which side a ship, its model and its health bar belong to. The names are also the physics layer
/// names.
/// </summary>
public enum ELayerType
{
    Player,
    Enemy
}
