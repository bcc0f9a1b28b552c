/*
 * Matches like any plain stone and, when blown, takes its neighbours with it. MatchedStones is
 * called once per stone along a row or column scan, with the run count and the previous stone
 * shared through ref parameters. BeforeBlow takes a snapshot of the neighbours, takes this stone
 * off the grid with Blow, and then passes each destructible neighbour on to its own BeforeBlow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BombStone : GameStone
{
    public override void MatchedStones(ref List<Index> p_resultList, ref GameStone p_lastMatchedStone, ref int p_amountMatched, bool p_isCollumCheck, List<int> p_matchedAmounts)
    {
        if (p_lastMatchedStone != null)
        {
            // A run continues only when both the runtime type and ObjectType match, so a bomb
            // never chains with another stone class of the same ObjectType.
            if (p_lastMatchedStone.GetType() == this.GetType() && p_lastMatchedStone.ObjectType.Equals(ObjectType))
            {
                p_amountMatched++;
                if (p_amountMatched >= 3)
                {
                    if (p_matchedAmounts != null)
                    {
                        // Each longer count replaces the one just below it, so p_matchedAmounts
                        // keeps only the final length of a run: 3 is added, then 4 is added and 3
                        // removed.
                        p_matchedAmounts.Add(p_amountMatched);
                        if (p_matchedAmounts.Contains(p_amountMatched - 1))
                        {
                            p_matchedAmounts.Remove(p_amountMatched - 1);
                        }
                    }

                    for (int i = 0; i < p_amountMatched; i++)
                    {
                        // Indexes step back from this stone, so the run is taken to lie at lower
                        // X, or lower Y in a column; a third match at (5,2) in a row yields (5,2),
                        // (4,2), (3,2).
                        Index indexToResult = new Index(MyIndex.X - i, MyIndex.Y);

                        if (p_isCollumCheck)
                        {
                            indexToResult = new Index(MyIndex.X, MyIndex.Y - i);
                        }

                        if (Owner != null)
                        {
                            Owner.AddInResultList(p_resultList, indexToResult);
                        }
                    }
                }
            }
            else
            {
                p_amountMatched = 1;
            }
        }
        else
        {
            p_amountMatched = 1;
        }
        p_lastMatchedStone = this;

    }

    public override void BeforeBlow(GameGrid.ExplodeStonesEventArgs p_eventArg)
    {
        // Neighbours are read before Blow moves MyIndex to (-1,-1).
        List<GameStone> neighStones = MyNeighbors;
        Blow();
        MarkAllListToBlow(p_eventArg, neighStones);
    }

    public void MarkAllListToBlow(GameGrid.ExplodeStonesEventArgs p_eventArg, List<GameStone> p_list)
    {
        if (Owner != null)
        {
            for (int i = 0; i < p_list.Count; i++)
            {
                GameStone stone = p_list[i];
                if (stone != null && !stone.Indestructible)
                {
                    stone.BeforeBlow(p_eventArg, true);
                }
            }
        }
    }

    public void MarkAllListToBlow(List<GameStone> p_list)
    {
        if (Owner != null)
        {
            for (int i = 0; i < p_list.Count; i++)
            {
                GameStone stone = p_list[i];
                if (stone != null && !stone.Indestructible)
                {
                    stone.BlowByBomb = true;
                    stone.Blow();
                }
            }
        }
    }

    public override void Blow()
    {
        if (!Indestructible)
        {
            MyIndex = new Index(-1, -1);
            gameObject.GetComponent<GeneralAnimations>().PlayBombExplosion();
        }
    }

    private void AnimationBeforeBlow()
    {
    }
}
