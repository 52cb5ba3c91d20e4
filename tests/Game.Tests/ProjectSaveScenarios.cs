/*
 * Test body of the runtime-editor project save and load: a project of exposed resources, a scene's
 * objects saved as a project item and loaded back with the selection, and the file moves.
 */
using Battlehub.RTEditor;
using Battlehub.RTHandles;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// The RandomMenu index is bound to a builder that makes Root at (1, 2, 3) with a Child and
        /// a ProjectTemplate named Game. Loading it gives the project a scene to save.
        /// </summary>
        public static void RuntimeEditorProjectSceneAndFiles()
        {
            Session session = Launch();
            SceneManager.RegisterScene((int)Scenes.RandomMenu, "RandomMenu", () =>
            {
                var root = new GameObject("Root");
                root.transform.localPosition = new Vector3(1, 2, 3);
                new GameObject("Child").transform.SetParent(root.transform);
                root.AddComponent<ProjectTemplate>().Name = "Game";
            });
            SceneManager.LoadSceneNow((int)Scenes.RandomMenu);
            ProjectTemplate template = ProjectTemplate.Instance;
            // Exposed before LoadProject so that the project lists it as a resource under its
            // Materials folder.
            var material = new Material((Shader)null) { name = "Glow" };
            template.ExposeToEditor(material);
            template.LoadProject();
            ProjectItem project = RuntimeEditorApplication.ActiveProject;
            // LoadProject has written the project file named after the template.
            Assert.True(SaveLoad.Has("Game.rte"));
            ProjectItem item = project.Find(p => p.Type == ProjectItemType.Resource);
            // A resource path is project name, folder, and the object's instance id.
            Assert.Equal("Game/Materials/" + material.GetInstanceID(), item.ToString());
            SaveLoad.SaveResource(item, material);
            material.name = "Renamed";
            // Reloading applies the saved resource over the rename, so the material gets its saved
            // name back.
            template.LoadProject();
            Assert.Equal("Glow", material.name);

            var scene = new ProjectItem("Level", ProjectItemType.Scene);
            project.Find(p => p.Name == "Scenes").AddChild(scene);
            // The selection is saved with the scene and must point at the reloaded child
            // afterwards.
            RuntimeSelection.objects = new Object[] { Session.Find("Root/Child") };
            SaveLoad.SaveScene(scene);
            session.Frames(1);
            // Root is moved to the origin so that a restored (1, 2, 3) proves the load took
            // effect.
            Session.Find("Root").transform.localPosition = Vector3.zero;
            SaveLoad.LoadScene(scene);
            session.Frames(1);
            GameObject loaded = Session.Find("Root");
            Assert.Equal(new Vector3(1, 2, 3), loaded.transform.localPosition);
            Assert.Equal("Game", loaded.GetComponent<ProjectTemplate>().Name);
            // The same object, not an equal copy: the selection is re-bound to the loaded child.
            Assert.Same(loaded.transform.GetChild(0).gameObject, RuntimeSelection.objects[0]);
            // No SaveLoad component is left in the scene after save and load.
            Assert.Null(Object.FindObjectOfType<SaveLoad>());

            SaveLoad.Copy(scene.ToString(), "Backup/Level");
            SaveLoad.Move("Backup/Level", "Backup/Level2");
            // Move removes the source path, and Delete removes the target, while the original
            // scene item stays saved.
            Assert.False(SaveLoad.Has("Backup/Level"));
            SaveLoad.Delete("Backup/Level2");
            Assert.False(SaveLoad.Has("Backup/Level2"));
            Assert.True(SaveLoad.Has(scene));
        }
    }
}
