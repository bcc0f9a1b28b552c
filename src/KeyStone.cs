/// <summary>
/// Pode ser movimentada pelo grid, mas indestrutível.
/// </summary>
public class KeyStone : PairStone
{
    /// <summary>
    /// Flags are set after the base Awake so they override what the base sets.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CanMove = true;
        Indestructible = true;
    }
}
