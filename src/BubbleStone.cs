/*
 * Pops a bubble stone as soon as any of its eight surrounding cells inside the grid is empty;
 * cells past the grid edge never count.
 */
using System;
using UnityEngine;

public class BubbleStone : GameStone
{
    public override bool MustCheckPostMatch3Again(GameGrid.ExplodeStonesEventArgs p_eventArgs)
    {
        if (Owner != null)
        {
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    // Skips the centre cell and leaves the eight neighbours; a bubble at (0,0)
                    // tests only (0,1), (1,0) and (1,1).
                    if (i != 0 || j != 0)
                    {
                        Index indexToCheck = new Index(MyIndex.X + i, MyIndex.Y + j);

                        if (indexToCheck.X >= 0 && indexToCheck.X < Owner.NumberOfPositions.X && indexToCheck.Y >= 0 && indexToCheck.Y < Owner.NumberOfPositions.Y)
                        {
                            GameStone stoneInIndexToCheck = Owner.FindObjectByIndex(indexToCheck);

                            // The first empty cell records the bubble's type and index in the
                            // event args, blows it and returns true; false means no Owner or no
                            // empty neighbour.
                            if (stoneInIndexToCheck == null)
                            {
                                Owner.AddBlowedTypeInList(p_eventArgs.BlowedTypes, new GameGrid.BlowedType(this.GetType(), ObjectType));
                                Owner.AddInResultList(p_eventArgs.BlowedIndexes, MyIndex);
                                Blow();
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
}
