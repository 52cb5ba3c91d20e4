/*
 * Component pairing one of ten numbered skill types with a description string.
 */
using UnityEngine;

public class SkillDatabase : MonoBehaviour
{
	public enum SkillType
	{
		skill0 = 0,
		skill1 = 1,
		skill2 = 2,
		skill3 = 3,
		skill4 = 4,
		skill5 = 5,
		skill6 = 6,
		skill7 = 7,
		skill8 = 8,
		skill9 = 9
	}

	public SkillType skill;

	public string description;
}
