/*
 * Defines a serializable record of a sprite's position, sprite index and ordering index, plus a
 * comparer that orders such records by that ordering index, highest first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpriteElementComparer : IComparer<SpriteElement> {
		#region IComparer implementation
		public int Compare (SpriteElement x, SpriteElement y)
		{
				// Subtracting x from y sorts in descending order: x.Index 2 and y.Index 5 give 3,
				// so x is placed after y.
				return y.Index - x.Index;
		}
		#endregion

}

[Serializable]
public class SpriteElement
{
		[SerializeField]
		private Vector3 m_position;
		[SerializeField]
		private int m_spriteIndex;
		[SerializeField]
		private int m_index;

		public SpriteElement (){
		}

		public SpriteElement (Vector3 p_position, int p_spriteIndex,int p_index)
		{
				m_position = p_position;
				m_spriteIndex = p_spriteIndex;
				m_index = p_index;
		}

		public Vector3 Position {
			get {
				return m_position;
			}
			set {
				m_position = value;
			}
		}

		public int SpriteIndex {
			get {
				return m_spriteIndex;
			}
			set {
				m_spriteIndex = value;
			}
		}

		public int Index {
			get {
				return m_index;
			}
			set {
				m_index = value;
			}
		}
}
