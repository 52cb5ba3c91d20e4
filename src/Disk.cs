/*
 * One disk in the music carousel. UpdateStatus shows the lock overlay when the music is locked,
 * replaces the rendered prefab with a fresh copy under render, and rebinds animator to that copy.
 * Select and Deselect then set the "rotate" flag on the current copy.
 */
using UnityEngine;

public class Disk : MonoBehaviour
{
    public Transform render;
    public GameObject lockObject;
    public Animator animator;

    public PrefabDatabase.MusicPrefabEntry music;
    GameObject prefabInstance;

    public float angle;
    public float fasterForReturnToOriginal;

    Quaternion original;
    bool rotate;

    public void UpdateStatus()
    {
        bool unlocked = music.IsUnlocked();
        lockObject.SetActive(!unlocked);

        // Destroying the previous copy keeps only one rendered prefab per disk across repeated
        // status updates.
        if (prefabInstance != null) Destroy(prefabInstance);
        prefabInstance = Instantiate(music.prefab, render, false);
        animator = prefabInstance.GetComponent<Animator>();
       
        original = render.transform.rotation;
      
    }

    public void Select()
    {
      animator.SetBool("rotate",true);
    }

    public void Deselect()
    {
      animator.SetBool("rotate",false);
    }
}
