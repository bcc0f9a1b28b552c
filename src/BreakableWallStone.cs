using UnityEngine;

/// <summary>
/// Wall que é destrutivel, ou seja, todos o mesmo tipo que ele em matches de 3.
/// </summary>
public class BreakableWallStone : WallStone
{
    /// <summary>
    /// Runs after WallStone.Awake, so Indestructible is turned back to false here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        CanMove = false;
        Indestructible = false;
    }
}
