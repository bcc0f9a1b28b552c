/*
 * Integer grid coordinate. Unity serializes it through its private fields, and XmlSerializer
 * writes it as X and Y attributes; the fields carry XmlIgnore so each value is written once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlType("Index")]
public class Index
{
    public Index(int p_x, int p_y)
    {
        m_x = p_x;
        m_y = p_y;
    }

    public Index(Vector2 p_vector)
    {
        // Casting truncates toward zero, so (2.9, -1.7) becomes (2, -1).
        m_x = (int)p_vector.x;
        m_y = (int)p_vector.y;
    }

    public Index(Index p_index)
    {
        // A null source leaves both coordinates at zero.
        if (p_index != null)
        {
            m_x = p_index.X;
            m_y = p_index.Y;
        }
    }

    public Index()
    {
        m_x = 0;
        m_y = 0;
    }

    [XmlIgnore]
	[SerializeField]
	private int m_x;
    [XmlAttribute]
    public int X
    {
        get { return m_x; }
        set { m_x = value; }
    }

	[XmlIgnore]
	[SerializeField]
	private int m_y;
    [XmlAttribute]
    public int Y
    {
        get { return m_y; }
        set { m_y = value; }
    }

    /// <summary>
    /// This is an overload, not an override of object.Equals, so == and collection lookups still
    /// compare references; a null argument throws.
    /// </summary>
    public bool Equals(Index p_indexToCompare)
    {
        if (p_indexToCompare.X == this.X && p_indexToCompare.Y == this.Y)
        {
            return true;
        }
        return false;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(this.m_x, this.m_y);
    }

    public int DistanceToOtherIndex(Index v_otherIndex)
    {
        // Euclidean distance truncated to int: (0,0) to (3,4) gives 5, but (0,0) to (1,1) gives 1.
        return (int)Mathf.Sqrt(Mathf.Pow(X - v_otherIndex.X, 2) + Mathf.Pow(Y - v_otherIndex.Y, 2));
    }

    public static List<Vector2> ListOfIndexToListOfVector2(List<Index> v_list)
    {
        List<Vector2> result = new List<Vector2>();
        if (v_list != null)
        {
            foreach (Index index in v_list)
            {
                result.Add(index.ToVector2());
            }
        }
        return result;
    }

    public override string ToString()
    {
        return string.Format("[Index: X={0}, Y={1}]", X, Y);
    }
}
