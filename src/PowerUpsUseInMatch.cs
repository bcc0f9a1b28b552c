/*
 * Fills a row of NGUI sprites with power-up images for a match. FillSprites pairs each sprite with
 * the name at the same index and points it at the power-up atlas.
 */
using UnityEngine;

public class PowerUpsUseInMatch : MonoBehaviour 
{
    [SerializeField]
    private UISprite[] m_powerUpsUISprite;

    [SerializeField]
    private UIAtlas m_powerUpAtlas;

    [SerializeField]
    private UIAtlas m_commonAtlas;

    [SerializeField]
    private string[] m_powerUpsSpriteNames;

    public UISprite[] PowerUpsUISprite
    {
        get { return m_powerUpsUISprite; }
        set { m_powerUpsUISprite = value; }
    }

    public UIAtlas PowerUpAtlas
    {
        get { return m_powerUpAtlas; }
        set { m_powerUpAtlas = value; }
    }

    public UIAtlas CommonAtlas
    {
        get { return m_commonAtlas; }
        set { m_commonAtlas = value; }
    }

    public string[] PowerUpsSpriteNames
    {
        get { return m_powerUpsSpriteNames; }
        set { m_powerUpsSpriteNames = value; }
    }

    public void FillSprites(string[] p_powerUpsSpriteNames)
    {
        // The loop stops at the shorter array. With 3 names and 5 sprites, sprites 0 to 2 change
        // and sprites 3 and 4 keep their previous atlas and name.
        for (int i = 0; i < p_powerUpsSpriteNames.Length && i < m_powerUpsUISprite.Length; i++)
        {
            m_powerUpsUISprite[i].atlas = m_powerUpAtlas;
            m_powerUpsUISprite[i].spriteName = p_powerUpsSpriteNames[i];
        }
    }
}
