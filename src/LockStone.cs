/// <summary>
/// Não pode mover e é indestroutível.
/// </summary>
public class LockStone : PairStone
{
    /// <summary>
    /// Flags are set after the base Awake so these values win over the base ones.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CanMove = false;
        Indestructible = true;
    }
}
