/*
 * Match-three stone that grants coins when blown. Blow passes the serialized m_coinBonus to the
 * player data controller, when one exists, before the base blow. MatchedStones follows the same
 * run-length rule as the other stones and counts only stones of the same class and ObjectType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoinStone : GameStone
{
    [SerializeField]
    private int m_coinBonus;
    public int CoinBonus
    {
        get { return m_coinBonus; }
        set { m_coinBonus = value; }
    }

    public override void Blow()
    {
        if (PlayerDataController.Instance != null)
        {
            PlayerDataController.Instance.SetCoins(m_coinBonus);
        }
        base.Blow();
    }

    public override void MatchedStones(ref List<Index> p_resultList, ref GameStone p_lastMatchedStone, ref int p_amountMatched, bool p_isCollumCheck, List<int> p_matchedAmounts)
    {
        if (p_lastMatchedStone != null)
        {
            if (p_lastMatchedStone.GetType() == this.GetType() && p_lastMatchedStone.ObjectType.Equals(ObjectType))
            {
                p_amountMatched++;
                // From the third match on, each call re-adds the whole run so far to the result
                // list and replaces count-1 with count in p_matchedAmounts, leaving only the run's
                // final length.
                if (p_amountMatched >= 3)
                {
                    if (p_matchedAmounts != null)
                    {
                        p_matchedAmounts.Add(p_amountMatched);
                        if (p_matchedAmounts.Contains(p_amountMatched - 1))
                        {
                            p_matchedAmounts.Remove(p_amountMatched - 1);
                        }
                    }

                    for (int i = 0; i < p_amountMatched; i++)
                    {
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
            // With no previous stone, as at the start of a scan, this stone begins a new run of
            // one.
            p_amountMatched = 1;
        }
        p_lastMatchedStone = this;
    }

}
