/// <summary>
/// Wall tem as seguintes características:
/// 1 - Não pode mover no grid.
/// 2 - É indestrutível.
/// </summary>
public class WallStone : GameStone
{
    /// <summary>
    /// Subclasses change these flags after calling this Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CanMove = false;
        Indestructible = true;
    }
}
