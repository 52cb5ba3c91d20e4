/*
 * Stores the editor's project tree, resources and scenes as serialized text files under
 * Application.persistentDataPath, with each file's path built from a key or from a ProjectItem's
 * string form. The save methods raise a "before" event, serialize through BinarySerializer, create
 * any missing folders, write the file and then raise an "after" event. Scene save and load carry
 * the current selection through a temporary SaveLoad component. Saving adds it to the scene before
 * the scene is captured. Loading finds the recreated copy, restores the selection from it and
 * destroys it. Copy, Move and Delete work on raw keys and do nothing when the source file is
 * absent.
 */
using System.Collections.Generic;
using System.IO;
using Battlehub.RTHandles;
using Battlehub.RTSaveLoad;
using UnityEngine;

namespace Battlehub.RTHandles
{
    /// <summary>
    /// This helper class handles all file Save/Load functions required by the Runtime Editor
    /// </summary>
    public class SaveLoad : MonoBehaviour
    {
        /// <summary>
        /// This event is invoked immediately before Scene loading
        /// </summary>
        public static event SaveLoadEvent SceneLoading;

        /// <summary>
        /// This event is invoked when scene loading is completed
        /// </summary>
        public static event SaveLoadEvent SceneLoaded;

        /// <summary>
        /// This event is invoked when scene saving is about to start
        /// </summary>
        public static event SaveLoadEvent SceneSaving;

        /// <summary>
        /// This event is invoked when scene saving is completed
        /// </summary>
        public static event SaveLoadEvent SceneSaved;

        /// <summary>
        /// This event is invoked when project saving is about to start
        /// </summary>
        public static event SaveLoadEvent ProjectSaving;

        /// <summary>
        /// This event is invoked whenproject saving is completed
        /// </summary>
        public static event SaveLoadEvent ProjectSaved;

        /// <summary>
        /// True while a scene is loading.
        /// </summary>
        private static bool m_isLoading;
        /// <summary>
        /// Set by LoadScene from just after SceneLoading until just before SceneLoaded, so other
        /// code can tell when objects are being recreated from a file.
        /// </summary>
        public static bool IsLoading
        {
            get { return m_isLoading; }
        }

        /// <summary>
        /// Holds RuntimeSelection.objects inside the serialized scene so LoadScene can restore the
        /// selection; it is only set in code, so it is hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public Object[] Selection;

        private static string RemoveSlashes(string key)
        {
            return key.Replace("/", "___");
        }

        private static string FullPath(string key)
        {
            // Keys are relative to persistentDataPath, so a key "A/B" maps to the file B in
            // subfolder A; this is why every writer creates the directory first.
            return Path.GetFullPath(Application.persistentDataPath + "/" + key);
        }

        /// <summary>
        /// check existence of file in persistentDataPath 
        /// </summary>
        /// <param name="key">file name</param>
        public static bool Has(string key)
        {
            return File.Exists(FullPath(key));
        }

        /// <summary>
        /// check existence of ProjectItem in persistenstDataPath
        /// </summary>
        /// <param name="key">ProjectItem</param>
        public static bool Has(ProjectItem key)
        {
            // The item's ToString() is the key, so this checks the same path that SaveResource and
            // SaveScene write to.
            return File.Exists(FullPath(key.ToString()));
        }



        /// <summary>
        /// Save ProjectItem to file
        /// </summary>
        /// <param name="projectName">file name</param>
        /// <param name="project">root project folder</param>
        public static void SaveProject(string projectName, ProjectItem project)
        {
            if(ProjectSaving != null)
            {
                ProjectSaving(project);
            }

            // Serialization happens after ProjectSaving, so listeners can still change the tree
            // before it is captured.
            string serializedData = BinarySerializer.SerializeToString(project);

            string fullPath = FullPath(projectName);
            // Creates any missing parent folders for nested keys, since WriteAllText throws
            // without them; an existing file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, serializedData);

            Debug.Log("Project was saved to: " + fullPath);
            if (ProjectSaved != null)
            {
                ProjectSaved(project);
            }
        }

        /// <summary>
        /// Load ProjectItem from file
        /// </summary>
        /// <param name="projectName">file name</param>
        /// <returns>Returns Root Project Folder</returns>
        public static ProjectItem LoadProject(string projectName)
        {
            string serializedData = File.ReadAllText(FullPath(projectName));
            // No event is raised here, and a missing key makes ReadAllText throw.
            return BinarySerializer.DeserializeFromString<ProjectItem>(serializedData);
        }

        public static void SaveResource(ProjectItem projectItem, Object obj)
        {
            // The object is turned into a PersistentResources record, then written under the
            // item's key the same way SaveProject writes a project.
            PersistentResources resources = PersistentResources.Save(obj);
            string serializedData = BinarySerializer.SerializeToString(resources);
            string fullPath = FullPath(projectItem.ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, serializedData);
        }

        public static void LoadResource(ProjectItem projectItem, Dictionary<long, Object> objects)
        {
            string savedData = File.ReadAllText(FullPath(projectItem.ToString()));
            PersistentResources resources = BinarySerializer.DeserializeFromString<PersistentResources>(savedData);
            // The deserialized record and the caller's dictionary, keyed by long, are both handed
            // to PersistentResources.Load.
            PersistentResources.Load(resources, objects);
        }

        /// <summary>
        /// Save scene to file
        /// </summary>
        /// <param name="projectItem">destination file</param>
        public static void SaveScene(ProjectItem projectItem)
		{
            if(SceneSaving != null)
            {
                SceneSaving(projectItem);
            }

            // The carrier object must exist before CreatePersistentScene runs, so that its
            // Selection field is part of the captured scene; it is destroyed only after the write.
            GameObject go = new GameObject();
            SaveLoad saveLoad = go.AddComponent<SaveLoad>();
            saveLoad.Selection = RuntimeSelection.objects;
            string serializedData = BinarySerializer.SerializeToString(PersistentScene.CreatePersistentScene(typeof(SelectionGizmo)));
			
			string fullPath = FullPath(projectItem.ToString());
			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
			File.WriteAllText(fullPath, serializedData);
            GameObject.Destroy(go);

            if(SceneSaved != null)
            {
                SceneSaved(projectItem);
            }
		}

        /// <summary>
        /// Load Scene From file
        /// </summary>
        /// <param name="projectItem">source file</param>
		public static void LoadScene(ProjectItem projectItem)
		{
            if(SceneLoading != null)
            {
                SceneLoading(projectItem);
            }

            // Undo is switched off while the selection is cleared so the clear is not recorded as
            // an undoable step; the earlier Enabled value is put back rather than forced on.
            m_isLoading = true;
            bool enableUndo = RuntimeUndo.Enabled;
            RuntimeUndo.Enabled = false;
            RuntimeSelection.objects = null;
            RuntimeUndo.Enabled = enableUndo;

            string savedData = File.ReadAllText(FullPath(projectItem.ToString()));
            PersistentScene.CreateGameObjects(BinarySerializer.DeserializeFromString<PersistentScene>(savedData), typeof(SelectionGizmo));

            // Relies on the file having been written by SaveScene, which always stores one
            // SaveLoad object holding the selection.
            SaveLoad saveLoad = FindObjectOfType<SaveLoad>();
            RuntimeUndo.Enabled = false;
            RuntimeSelection.objects = saveLoad.Selection;     
            RuntimeUndo.Enabled = enableUndo;
            // Removes the carrier object so it does not stay in the loaded scene.
            Destroy(saveLoad.gameObject);

            // ActiveScene is set before the loading flag clears and before SceneLoaded, so
            // listeners already see the new scene as active.
            RuntimeEditorApplication.ActiveScene = projectItem;
            m_isLoading = false;

            if (SceneLoaded != null)
            {
                SceneLoaded(projectItem);
            }
        }

        /// <summary>
        /// Move a file from source to destination
        /// </summary>
        /// <param name="from">source</param>
        /// <param name="to">destination</param>
        public static void Move(string from, string to)
        {
            // Moving a key onto itself is skipped, because File.Copy without overwrite throws when
            // the target already exists.
            if(from.ToString() == to.ToString())
            {
                return;
            }
            // Copy runs before delete, so the source is removed only if the copy did not throw; if
            // from is absent, both calls do nothing.
            Copy(from, to);
            Delete(from);
        }

        /// <summary>
        /// Copy a file from source to destination
        /// </summary>
        /// <param name="from">source</param>
        /// <param name="to">destination</param>
        public static void Copy(string from, string to)
        {
            if(!Has(from))
            {
                return;
            }
            string fullPath = FullPath(to);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            // File.Copy is called without overwrite, so an existing destination file makes it
            // throw.
            File.Copy(FullPath(from), fullPath);
        }
        
        /// <summary>
        /// Delete a file
        /// </summary>
        /// <param name="projectItem">File/Folder name or ProjectItem to delete</param>
        public static void Delete(string projectItem)
        {
			if(!Has(projectItem))
			{
				return;
			}
            // Removes a single file only; a key that names a folder fails the File.Exists check in
            // Has and is left alone.
            File.Delete(FullPath(projectItem));
        }
    }
}
