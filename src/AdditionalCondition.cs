/*
 * Abstract component whose subclass test picks an action for each outcome.
 */
using UnityEngine;

public abstract class AdditionalCondition : MonoBehaviour
{
	public enum ActionType
	{
		Nothing,
		Enable,
		Disable
	}
	
	public ActionType actionWhenTrue;
	public ActionType actionWhenFalse;
	
	public abstract bool IsConditionFulfilled();
}
