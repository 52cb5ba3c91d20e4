/*
 * One category tab of the voice maker panel. Initialize stores the tab's index and the panel's
 * shared category event, then listens to both its own click and that event. A click broadcasts the
 * index and voice type. Every tab then fires onSelected if the index is its own and onDeselected
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceMakerCategoryButton : MonoBehaviour
{
  public VoiceType voiceType;
  public VoicemakerPanelController.Event onExistsVoice;
  public VoicemakerPanelController.Event onNotExistsVoice;
  public VoicemakerPanelController.Event onSelected;
  public VoicemakerPanelController.Event onDeselected;
    
  [HideInInspector] public Button button;
  [HideInInspector] public Animator animator;
    
  public string disabledAnimation = "Disabled";
  public string normalAnimation = "Normal";
  public string highlightedAnimation = "Highlighted";
    
  private VoicemakerPanelController.VoiceEvent onChangeVoiceCategory;
  private int index;

  public void Initialize(int index, ref VoicemakerPanelController.VoiceEvent onChangeVoiceCategory)
  {
    this.index = index;
    this.onChangeVoiceCategory = onChangeVoiceCategory;

    // Components are looked up only when the inspector left them unset.
    if (button == null)
    {
      button = GetComponent<Button>();
    }

    if (animator == null)
    {
      animator = GetComponent<Animator>();
    }
    
    button.onClick.AddListener(OnClick);
    onChangeVoiceCategory.AddListener(OnChangeVoiceCategory);
  }

  void OnChangeVoiceCategory(int index, VoiceType type)
  {
    if (this.index == index)
    {
      onSelected.Invoke();
    }
    else
    {
      onDeselected.Invoke();
    }
  }
    
  void OnClick()
  {
    onChangeVoiceCategory.Invoke(index, voiceType);
  }
}
