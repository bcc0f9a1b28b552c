/*
 * Plain dice-faced stone whose DiceNumber is set in the inspector. MatchedStones is called once
 * per stone along a row or column scan. The shared count and previous stone, passed by ref, let
 * each stone extend or restart the current run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NormalStone : GameStone {
	#region Atributes, properties
	[SerializeField]
    private int m_diceNumber;
    public int DiceNumber
    {
        get { return m_diceNumber; }
        set { m_diceNumber = value; }
    } 
	#endregion
    #region Methods
    public override void MatchedStones(ref List<Index> p_resultList, ref GameStone p_lastMatchedStone, ref int p_amountMatched, bool p_isCollumCheck, List<int> p_matchedAmounts)
    {
        if (p_lastMatchedStone != null) 
		{
            // Anything but the same class with an equal ObjectType breaks the run and restarts the
            // count at one.
            if (p_lastMatchedStone.GetType() == this.GetType() && p_lastMatchedStone.ObjectType.Equals(ObjectType))
            {
                p_amountMatched++;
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

                    // Run members are added from this stone backwards; in a column scan, a fourth
                    // match at (2,6) adds (2,6), (2,5), (2,4), (2,3).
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
            p_amountMatched = 1;
        }
        p_lastMatchedStone = this;
    }
	#endregion
}
