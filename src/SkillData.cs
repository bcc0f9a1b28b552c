/*
 * Holds an inspector-edited list of skills, each with text fields and an unlock level, and exposes
 * the scene's SkillData through a static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillData : MonoBehaviour
{
    [System.Serializable]
    public class Skill
    {
       public string skillName;
       public string skillDescription;
       public string skillLevelUnlock;
       public int unlockLevel;
    }

    public List<Skill> skills;

    private static SkillData sd_instance;

    public static SkillData Instance
    {
        get
        {
            if (sd_instance == null)
            {
                // The result is cached, but while no SkillData exists every access searches again
                // and returns null.
                sd_instance = (SkillData)GameObject.FindObjectOfType(typeof(SkillData));
            }
            
            return sd_instance;
        }
    }
}
