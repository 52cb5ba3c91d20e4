/*
 * Background behind the menu, reached through a static instance. It plays one of three animator
 * states and sets every object in toggleList active or inactive together: "base" and "fadein" show
 * them, "fadeout" hides them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBackground : MonoBehaviour
{
    private static MenuBackground inst;

    public static MenuBackground Instance { get { return inst; } }

    private Animator animator;

    public List<GameObject> toggleList;

    void Awake()
    {
        // The most recently woken instance replaces inst.
        inst = this;
        animator = GetComponent<Animator>();
    }

    public void ActivateBase()
    {
        animator.Play("base");
        toggleList.ForEach(o => o.SetActive(true));
    }

    public void Activate()
    {
        animator.Play("fadein");
        toggleList.ForEach(o => o.SetActive(true));
    }

    public void DeActivate()
    {
        animator.Play("fadeout");
        toggleList.ForEach(o => o.SetActive(false));
    }
}
