/*
 * Serializable attack data: damage, footprint, range and cast time.
 */
using UnityEngine;

[System.Serializable]
public class BossAttack
{
    public int damage;
    public int sizeX = 1;
    public int sizeY = 1;
    public int range = 5;
    public float castTime = 5; 
}
