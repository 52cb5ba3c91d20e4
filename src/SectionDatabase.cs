/*
 * Holds the easy, medium and hard lists of section file names set in the inspector and exposes the
 * scene's component as a shared instance; Instance is null when the scene has none.
 */
using UnityEngine;

public class SectionDatabase : MonoBehaviour
{
    public string[] easySections;
    public string[] mediumSections;
    public string[] hardSections;

    private static SectionDatabase instance;
    public static SectionDatabase Instance {
        get {
            if (instance == null)
            {
                instance = FindObjectOfType<SectionDatabase>();
            }
            return instance;
        }
    }
    
    void Awake()
    {
        instance = this;
    }

}
