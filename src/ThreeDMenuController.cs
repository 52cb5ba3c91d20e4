/*
 * Main 3D menu. Play and Back swap the button panel and the level-select panel by setting their
 * Opened and Closed animator bools. Customization fades customScreen in. LevelPack must be called
 * before LoadLevel. It stores the pack index, and LoadLevel then builds StageData from
 * PrefabDatabase and hands it to SceneLoader. Both methods take 1-based numbers and convert them
 * to 0-based indices.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ThreeDMenuController : MonoBehaviour {
    public Animator buttonPanelAnimator;
    public Animator levelSelectPanelAnimator;
    public Image customScreen;
    public ConfigDatabase cofigDatabase;
    private static ThreeDMenuController instance;
    private int levelPackNumber;

    public static ThreeDMenuController Instance {
        get {
            // The instance is found in the scene on first use and then cached.
            if (instance == null) {                
                instance = FindObjectOfType<ThreeDMenuController>();
            }
            return instance;
        }
    }

    // Use this for initialization
    void Start () {
        SaveManager.Instance.Init();
	}

    private IEnumerator FadeCustomScreen() {

        Color imgColor = customScreen.GetComponent<Image>().color;

        // timer starts at the current alpha and moves one unit away from it. If alpha is at most
        // 0.05 it counts up, and the image fades in over about one second. Otherwise it counts
        // down: from 0.5, alpha reaches 0 after 0.5s, but the loop runs until timer passes -0.5.
        float timer = imgColor.a;
        float startingTimer = imgColor.a;

        while (Mathf.Abs(timer - startingTimer) <= 1f) {

            if (startingTimer <= 0.05f) {
                timer += Time.deltaTime;
            }

            else {
                timer -= Time.deltaTime;
            }

            customScreen.GetComponent<Image>().color = new Color(imgColor.r, imgColor.g, imgColor.b, Mathf.Clamp(timer, 0, 1));
            yield return null;
        }
    }

    public void FadeCustomScreenCoroutine() {
        StartCoroutine(FadeCustomScreen());
    }

    public void PlayButton() {
        buttonPanelAnimator.GetComponent<Animator>().SetBool("Closed", true);
        buttonPanelAnimator.GetComponent<Animator>().SetBool("Opened", false);
        levelSelectPanelAnimator.GetComponent<Animator>().SetBool("Opened", true);
        levelSelectPanelAnimator.GetComponent<Animator>().SetBool("Closed", false);
    }

    public void BackButton() {
        buttonPanelAnimator.GetComponent<Animator>().SetBool("Opened", true);
        buttonPanelAnimator.GetComponent<Animator>().SetBool("Closed", false);
        levelSelectPanelAnimator.GetComponent<Animator>().SetBool("Closed", true);
        levelSelectPanelAnimator.GetComponent<Animator>().SetBool("Opened", false);
    }

    public void CustomizationButton() {
        // The fade starts only when the screen is nearly invisible, so taps while it is visible do
        // not restart it.
        if (customScreen.GetComponent<Image>().color.a <= 0.05f) {
            StartCoroutine(FadeCustomScreen());
            buttonPanelAnimator.GetComponent<Animator>().SetBool("Closed", true);
            buttonPanelAnimator.GetComponent<Animator>().SetBool("Opened", false);
        }
    }

    public void LevelPack(int levelPack = 0) {
        // Pack 1 maps to index 0 in levelPacks.
        levelPackNumber = levelPack - 1;
    }

    public void LoadLevel(int level) {
        // Level 1 maps to levelResources index 0.
        int levelIndex = level - 1;

        StageData stageData = new StageData(PrefabDatabase.Instance.levelPacks[levelPackNumber].levelResources[levelIndex],levelPackNumber,levelIndex);

        // The next scene receives the stage under the key stageData.
        Hashtable values = new Hashtable();
        values.Add("stageData", stageData);
        SceneLoader.LoadLevel((int)LEVELTYPE.THREED, values);
    }
}
