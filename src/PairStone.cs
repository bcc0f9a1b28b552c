/*
 * Scans a row or column for pairs: the caller passes the last matched stone and the running count
 * by reference from one stone to the next. Two adjacent PairStones with the same ObjectType make a
 * match, and both of their indices are added to the result list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cada pedra do mesmo tipo de PairStone precisa mandar mensagem para o UserGovernor 2 vezes para destruir ela,
/// assim como fazemos com a bomba
/// </summary>
public abstract class PairStone : GameStone
{
    protected PairStone() : base() { }

    public override void MatchedStones(ref List<Index> p_resultList, ref GameStone p_lastMatchedStone, ref int p_amountMatched, bool p_isCollumCheck, List<int> p_matchedAmounts)
    {
        if (p_lastMatchedStone != null)
        {
            if ((p_lastMatchedStone is PairStone) && (p_lastMatchedStone.ObjectType.Equals(ObjectType)))
            {
                p_amountMatched++;
                // For example, with a same-type stone at X=3 and this one at X=4, the count goes
                // from 1 to 2 and the loop adds index 4 and then index 3. Column checks step Y
                // instead.
                if (p_amountMatched == 2)
                {
                    for (int i = 0; i < p_amountMatched; i++)
                    {
                        Index iNIndex = new Index(MyIndex.X - i, MyIndex.Y);
                        if (p_isCollumCheck)
                        {
                            iNIndex = new Index(MyIndex.X, MyIndex.Y - i);
                        }

                        if (Owner != null)
                        {
                            GameStone iNGameStone = Owner.FindObjectByIndex(iNIndex);
                            if (iNGameStone != null)
                            {
                                // Clearing Indestructible lets Blow remove the stone later.
                                iNGameStone.Indestructible = false;
                            }
                            Owner.AddInResultList(p_resultList, iNIndex);
                        }
                    }

                    // Resetting here makes a third same-type stone start a new pair instead of
                    // extending this one.
                    p_amountMatched = 0;
                    p_lastMatchedStone = null;
                }
            }
            else
            {
                // A different type, or a stone that is not a PairStone, starts a new run at this
                // stone.
                p_amountMatched = 1;
                p_lastMatchedStone = this;
            }
        }
        else
        {
            p_amountMatched = 1;
            p_lastMatchedStone = this;
        }
    }
}
