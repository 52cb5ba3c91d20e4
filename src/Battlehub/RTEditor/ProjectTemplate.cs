/*
 * Builds, loads and saves the runtime editor's active project tree from folder descriptors that
 * group exposed Unity objects by resource kind. CreateProject turns the descriptors into top-level
 * folder items. LoadProject restores a saved tree and its resources, or falls back to
 * CreateProject when nothing is saved. Both paths then reconcile the tree with the descriptors'
 * objects and save it. Exposing or hiding an object only edits the descriptors, so the tree
 * reflects those changes after the next create or load. A static field holds the most recently
 * awakened component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battlehub.RTHandles;
using Battlehub.RTSaveLoad;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Battlehub.RTEditor
{
    public class ProjectTemplate : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points at this component.
        /// </summary>
        private static ProjectTemplate m_instance;

        public string Name = "Default";
        /// <summary>
        /// Two entries share "Images", so CreateProject merges them into one folder that accepts
        /// both Texture and Sprite.
        /// </summary>
        public FolderDescriptor[] FolderDescriptors = new[]
        {
            new FolderDescriptor("Materials", KnownResourceType.Material),
            new FolderDescriptor("Images", KnownResourceType.Texture),
            new FolderDescriptor("Images", KnownResourceType.Sprite),
            new FolderDescriptor("Meshes", KnownResourceType.Mesh),
            new FolderDescriptor("Prefabs", KnownResourceType.Prefab),
            new FolderDescriptor("Other", KnownResourceType.Unknown),
            new FolderDescriptor("Scenes", KnownResourceType.Scene),
        };

        public string ProjectName
        {
            // This suffixed name is the key SaveLoad stores the project under, and CreateProject
            // strips the suffix again for the root item; for example, Name "Default" gives
            // "Default.rte".
            get { return Name + ".rte"; }
        }

        public Object[] Objects
        {
            // Null descriptors are skipped, but null objects inside a descriptor are kept, so
            // callers filter them.
            get { return FolderDescriptors.Where(f => f != null).SelectMany(f => f.Objects).ToArray(); }
        }

        public static ProjectTemplate Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Keys are exact types; GetResourceType walks base classes so that subclasses resolve
        /// through their mapped ancestor.
        /// </summary>
        private Dictionary<Type, KnownResourceType> m_typeMapping = new Dictionary<Type, KnownResourceType>
        {
            { typeof(GameObject), KnownResourceType.Prefab },
            { typeof(Material), KnownResourceType.Material },
            { typeof(Texture), KnownResourceType.Texture },
            { typeof(Sprite), KnownResourceType.Sprite },
            { typeof(Mesh), KnownResourceType.Mesh },
        };

        private void Awake()
        {
            // A second component logs an error but still replaces the stored instance.
            if (m_instance != null)
            {
                Debug.LogError("Another instance of ProjectTemplate exists");
            }

            m_instance = this;
        }

        private void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        public void CreateProject()
        {
            RuntimeEditorApplication.ActiveProject = new ProjectItem(ProjectName.Replace(".rte", ""));
            List<ProjectItem> folders = new List<ProjectItem>();
            Dictionary<string, ProjectItem> folderMap = new Dictionary<string, ProjectItem>();
            // The sorted array replaces the field, giving folders a name order; OrderBy is stable,
            // so descriptors with equal names keep their relative order. A null descriptor would
            // throw here, because the lambda reads its FolderName.
            FolderDescriptors = FolderDescriptors.OrderBy(p => p.FolderName).ToArray();
            for (int i = 0; i < FolderDescriptors.Length; ++i)
            {
                FolderDescriptor folderDescriptor = FolderDescriptors[i];
                if (!folderMap.ContainsKey(folderDescriptor.FolderName))
                {
                    ProjectItem folder = new ProjectItem(folderDescriptor.FolderName, ProjectItemType.Folder,
                        RuntimeEditorApplication.ActiveProject, new[] { folderDescriptor.ResourceType });

                    folders.Add(folder);
                    folderMap.Add(folderDescriptor.FolderName, folder);
                }
                else
                {
                    ProjectItem folder = folderMap[folderDescriptor.FolderName];
                    // A repeated folder name appends its resource type to the existing folder's
                    // array instead of creating a second folder with the same name.
                    if (!folder.ResourceTypes.Contains(folderDescriptor.ResourceType))
                    {
                        Array.Resize(ref folder.ResourceTypes, folder.ResourceTypes.Length + 1);
                        folder.ResourceTypes[folder.ResourceTypes.Length - 1] = folderDescriptor.ResourceType;
                    }
                }
            }
            
            // The root gets only the new folders here; resource items are added afterward by
            // SyncProjectWithResources.
            RuntimeEditorApplication.ActiveProject.Children = folders;

            SyncProjectWithResources();

            SaveProject();
        }

        public void LoadProject()
        {
            if (SaveLoad.Has(ProjectName))
            {
                // Resources are gathered before the tree loads so that LoadResource can match each
                // saved item to its object by id.
                Dictionary<long, Object> resources = PersistentResources.FindResources();
                RuntimeEditorApplication.ActiveProject = SaveLoad.LoadProject(ProjectName);
                ProjectItem.Foreach(RuntimeEditorApplication.ActiveProject, projectItem =>
                {
                    if (projectItem.Type != ProjectItemType.Resource)
                    {
                        return;
                    }

                    // Resource items with no saved data are left in the tree unloaded.
                    if (SaveLoad.Has(projectItem.ToString()))
                    {
                        SaveLoad.LoadResource(projectItem, resources);
                    }
                });

                // Syncing after load drops items for objects no longer exposed and adds items for
                // newly exposed ones.
                SyncProjectWithResources();

                SaveProject();
            }
            else
            {
                CreateProject();
            }
        }

        public void SaveProject()
        {
            SaveLoad.SaveProject(ProjectName, RuntimeEditorApplication.ActiveProject);
        }

        public FolderDescriptor[] GetFoldersForObject(Object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            KnownResourceType type = GetResourceType(obj);
            // Returns every descriptor for the object's kind, possibly an empty array.
            return FolderDescriptors.Where(f => f != null && f.ResourceType == type).ToArray();
        }

        public void ExposeToEditor(Object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            KnownResourceType type = GetResourceType(obj);
            // Takes the first matching descriptor; when there is none, the overload creates one.
            FolderDescriptor descriptor = FolderDescriptors.Where(f => f != null && f.ResourceType == type).FirstOrDefault();
            ExposeToEditor(obj, descriptor);
        }

        public void ExposeToEditor(Object obj, FolderDescriptor folder)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            KnownResourceType type = GetResourceType(obj);
            if (folder == null)
            {
                // The descriptor is named after the enum value, for example "Mesh", and appended
                // to FolderDescriptors. No folder item is created, so during sync its objects land
                // in the fallback folder unless the tree already holds a matching folder.
                folder = new FolderDescriptor(type.ToString(), type);
                AddFolder(folder);
            }

            folder.AddObject(obj);
        }

        public void HideFromEditor(Object obj)
        {
            // Unlike the expose methods, a null object is ignored rather than rejected.
            if(obj == null)
            {
                return;
            }

            for(int i = 0; i < FolderDescriptors.Length; ++i)
            {
                FolderDescriptor folder = FolderDescriptors[i];
                if(folder != null)
                {
                    // Removes the object from every descriptor that holds it, not only the first.
                    if(folder.Objects.Contains(obj))
                    {
                        folder.RemoveObject(obj);
                    }
                }
            }
        }

        private void SyncProjectWithResources()
        {
            
            List<ProjectItem> resourcesList = new List<ProjectItem>();
            RuntimeEditorApplication.ActiveProject.FindDescendants(resourcesList, ProjectItemType.Resource);
            HashSet<long> resourceIds = new HashSet<long>(
                 Objects.
                 Where(r => r != null).
                 Select(r => r.GetMappedInstanceID()));
            // The first id set comes from exposed objects, so any resource item whose id is absent
            // from it is detached from the tree.
            RemoveHiddenResourcesFromProject(resourcesList, resourceIds);

            // Rebuilt from all collected items, including the ones just detached; those ids match
            // no exposed object, so they never block an add. Ids are parsed as long, so a
            // non-numeric item id throws.
            resourceIds = new HashSet<long>(
                resourcesList.Select(projectItem => long.Parse(projectItem.Id)));

            
            Dictionary<KnownResourceType, Dictionary<string, ProjectItem>> objectTypeToFolders =
                new Dictionary<KnownResourceType, Dictionary<string, ProjectItem>>();

            // Fallback parent for descriptors whose folder is not found in the tree; it is the
            // root when no folder accepts Unknown.
            ProjectItem unknownFolder = RuntimeEditorApplication.ActiveProject.Find(p =>
                p.Type == ProjectItemType.Folder && p.ResourceTypes != null && p.ResourceTypes.Contains(KnownResourceType.Unknown));
            if(unknownFolder == null)
            {
                unknownFolder = RuntimeEditorApplication.ActiveProject;
            }

            for (int i = 0; i < FolderDescriptors.Length; ++i)
            {
                FolderDescriptor descriptor = FolderDescriptors[i];
                if(descriptor == null)
                {
                    continue;
                }

                Dictionary<string, ProjectItem> folderMap;
                // Folder lookups are cached per resource type and name, but the fallback is not
                // cached, so a missing folder is searched for again on each descriptor.
                if (!objectTypeToFolders.TryGetValue(descriptor.ResourceType, out folderMap))
                {
                    folderMap = new Dictionary<string, ProjectItem>();
                    objectTypeToFolders.Add(descriptor.ResourceType, folderMap);
                }

                ProjectItem folder;
                if (!folderMap.TryGetValue(descriptor.FolderName, out folder))
                {
                    // A folder matches only when its Id equals the descriptor's name and it
                    // accepts the descriptor's type.
                    folder = RuntimeEditorApplication.ActiveProject.Find(p =>
                        p.Type == ProjectItemType.Folder && 
                        p.Id == descriptor.FolderName && 
                        p.ResourceTypes != null && 
                        p.ResourceTypes.Contains(descriptor.ResourceType));

                    if (folder != null)
                    {
                        folderMap.Add(descriptor.FolderName, folder);
                    }
                    else
                    {
                        folder = unknownFolder;
                    }
                }


                for (int j = 0; j < descriptor.Objects.Length; ++j)
                {
                    Object obj = descriptor.Objects[j];
                    
                    if(obj == null)
                    {
                        continue;
                    }

                    // Objects that already have an item are skipped, so repeated loads don't
                    // duplicate them.
                    if(resourceIds.Contains(obj.GetMappedInstanceID()))
                    {
                        continue;
                    }

                    // The item id is the mapped instance id in decimal form, the same form that
                    // the sync code parses back with long.Parse.
                    folder.AddChild(new ProjectItem(obj.GetMappedInstanceID().ToString(), ProjectItemType.Resource));
                }
            }
        }

        private void RemoveHiddenResourcesFromProject(List<ProjectItem> resourcesList, HashSet<long>resourceIds)
        {
            for (int i = 0; i < resourcesList.Count; ++i)
            {
                ProjectItem projectItem = resourcesList[i];
                long instanceId = long.Parse(projectItem.Id);
                if (!resourceIds.Contains(instanceId))
                {
                    // Detaching leaves resourcesList itself unchanged, so the index loop stays in
                    // step.
                    projectItem.Parent.RemoveChild(projectItem);
                }
            }
        }

        private void AddFolder(FolderDescriptor folder)
        {
            // Grows the array by one and reassigns the field, so earlier references to the old
            // array no longer see new folders.
            Array.Resize(ref FolderDescriptors, FolderDescriptors.Length + 1);
            FolderDescriptors[FolderDescriptors.Length - 1] = folder;
        }

        private KnownResourceType GetResourceType(Object obj)
        {
            Type type = obj.GetType();
            KnownResourceType resourceType = KnownResourceType.Unknown;  

            Type currentType = type;
            // Walks from the concrete type toward object; the first mapped type wins. For example,
            // a Texture2D is not a key, so the loop moves to its base type Texture and returns
            // Texture.
            while (currentType != null)
            {
                if (m_typeMapping.TryGetValue(currentType, out resourceType))
                {
                    break;
                }
                else
                {
                    // A failed TryGetValue leaves the default enum value in the out variable, so
                    // this resets it and the result stays Unknown when no ancestor is mapped.
                    resourceType = KnownResourceType.Unknown;
                }
                currentType = currentType.BaseType;
            }

            return resourceType;
        }
        
    }
}
