/*
 * Sets a target object active or inactive at the lifecycle point chosen by checkAt. Check builds a
 * nullable decision: the platform lists set it first, then each AdditionalCondition on this
 * GameObject may overwrite it in turn. Only a decided value is applied, to activeObject or, when
 * that is unset, to this GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConditionalObject : MonoBehaviour
{
	public enum CheckAtType
	{
		Awake,
		Start,
		OnEnable,
		DontCheck
	}
	
	public CheckAtType checkAt;
	
	[Space]
	
	public List<PlatformTypes> alwaysEnabledPlatforms = new List<PlatformTypes>();
	public List<PlatformTypes> alwaysDisabledPlatforms = new List<PlatformTypes>();
	
	[Space]
	
	public bool checkForAdditionalConditions;
	
	[Space]
	
	public GameObject activeObject;
	
	public void Check()
	{
		bool? active = null;
		
		var platform = PlatformChecker.PlatformType.Value;
		
		if(alwaysEnabledPlatforms.Contains(platform))
			active = true;
		// This list is checked after the enabled list, so a platform listed in both ends up
		// disabled.
		if(alwaysDisabledPlatforms.Contains(platform))
			active = false;
		
		if(checkForAdditionalConditions)
		{
			var additionalConditions = GetComponents<AdditionalCondition>();
			// Conditions run in component order, and the last one that picks Enable or Disable
			// wins. Nothing keeps the earlier value.
			foreach(var additionalCondition in additionalConditions)
			{
				if(additionalCondition.IsConditionFulfilled())
				{
					switch(additionalCondition.actionWhenTrue)
					{
						case AdditionalCondition.ActionType.Enable:
							active = true;
							break;
							
						case AdditionalCondition.ActionType.Disable:
							active = false;
							break;
					}
				}
				else
				{
					switch(additionalCondition.actionWhenFalse)
					{
						case AdditionalCondition.ActionType.Enable:
							active = true;
							break;
							
						case AdditionalCondition.ActionType.Disable:
							active = false;
							break;
					}
				}
			}
		}
		
		// Null means no rule decided anything, so the object's current active state is left
		// unchanged.
		if(active != null)
			SetActive((bool)active);
	}
	
	private void SetActive(bool active)
	{
		if(activeObject != null)
			activeObject.SetActive(active);
		else
			gameObject.SetActive(active);
	}
	
	private void Awake()
	{
		if(checkAt == CheckAtType.Awake)
			Check();
	}
	
	private void Start()
	{
		if(checkAt == CheckAtType.Start)
			Check();
	}
	
	private void OnEnable()
	{
		if(checkAt == CheckAtType.OnEnable)
			Check();
	}
}
