/*
 * The 3D menu scene (6), which no code of the game loads (the host's start option opens it): the
 * ThreeDMenuController with its button panel (Play, Customization), its level select (a button a
 * level pack, a button a level of the pack, Back) and the customization screen it fades in.
 */
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class RandomMenuScene
    {
        public static void Build()
        {
            Ui.Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            ThreeDMenuController menu = Ui.Add<ThreeDMenuController>("Three D Menu Controller");
            menu.cofigDatabase = Prefabs.ConfigDatabase.GetComponent<ConfigDatabase>();

            Transform root = Ui.Canvas("Canvas").transform;
            menu.buttonPanelAnimator = Ui.Animator("Button Panel", root);
            Ui.Button("Play", menu.buttonPanelAnimator.transform, menu.PlayButton);
            Ui.Button("Customization", menu.buttonPanelAnimator.transform, menu.CustomizationButton);

            menu.levelSelectPanelAnimator = Ui.Animator("Level Select Panel", root);
            Transform levels = menu.levelSelectPanelAnimator.transform;
            LevelPackData[] packs = ((GameObject)Resources.Load("Prefab Database")).GetComponent<PrefabDatabase>().levelPacks;
            for (int pack = 1; pack <= packs.Length; pack++)
            {
                int number = pack;
                Ui.Button("Pack " + number, levels, () => menu.LevelPack(number));
            }
            for (int level = 1; level <= packs.Max(p => p.levelResources.Length); level++)
            {
                int number = level;
                Ui.Button("Level " + number, levels, () => menu.LoadLevel(number));
            }
            Ui.Button("Back", levels, menu.BackButton);

            menu.customScreen = Ui.Image("Custom Screen", root);
            menu.customScreen.color = new Color(1, 1, 1, 0);
        }
    }
}
