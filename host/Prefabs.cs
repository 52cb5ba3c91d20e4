/*
 * The prefabs the game loads from Resources, as their Resources paths name them, with blank
 * placeholder art.
 */
using UnityEngine;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.Register("Font Manager", FontManagerPrefab);
            Resources.Register("Save Manager", SaveManagerPrefab);
        }

        private static Object FontManagerPrefab()
        {
            FontManager manager = Ui.Add<FontManager>("Font Manager");
            manager.defaultFont = Fonts.Default;
            manager.fonts = new[]
            {
                new FontManager.FontEntry { languageCode = "en", font = Fonts.Default },
                new FontManager.FontEntry { languageCode = "zh-CHS", font = Fonts.Chinese }
            };
            return manager.gameObject;
        }

        private static Object SaveManagerPrefab()
        {
            SaveManager manager = Ui.Add<SaveManager>("Save Manager");
            manager.saveDatabasePrefab = Ui.Add<SaveDatabase>("Save Database");
            return manager.gameObject;
        }
    }
}
