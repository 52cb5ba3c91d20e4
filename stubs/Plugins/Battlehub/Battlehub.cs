/*
 * Stand-in for the Battlehub runtime-editor types that the two bundled Battlehub files call.
 * Declarations only for now: the project persistence members throw NotImplementedException until
 * the job that uses them (P7) is worked on. ProjectSpecificTypes.cs declares their enums and
 * delegates.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Battlehub.RTEditor
{
    public class ComponentEditor
    {
    }

    public class MaterialEditor
    {
    }

    public class PropertyDescriptor
    {
    }

    public class MaterialPropertyDescriptor
    {
    }
}

namespace Battlehub.UIControls
{
    public class ItemContainer
    {
    }

    public class PopupWindowArgs
    {
    }
}

namespace Battlehub.RTHandles
{
    public class Record
    {
    }

    public class ExposeToEditor : UnityEngine.MonoBehaviour
    {
    }

    public class SelectionGizmo : UnityEngine.MonoBehaviour
    {
    }

    public class FolderDescriptor
    {
        public string FolderName;
        public KnownResourceType ResourceType;

        public FolderDescriptor(string folderName, KnownResourceType resourceType)
        {
            FolderName = folderName;
            ResourceType = resourceType;
        }

        public Object[] Objects
        {
            get { throw new NotImplementedException(); }
        }

        public void AddObject(Object obj)
        {
            throw new NotImplementedException();
        }

        public void RemoveObject(Object obj)
        {
            throw new NotImplementedException();
        }
    }

    public class ProjectItem
    {
        public string Name;
        public ProjectItemType Type;
        public KnownResourceType[] ResourceTypes;
        public ProjectItem Parent;
        public List<ProjectItem> Children;

        public ProjectItem(string name) : this(name, ProjectItemType.Folder)
        {
        }

        public ProjectItem(string name, ProjectItemType type)
        {
            Name = name;
            Type = type;
        }

        public ProjectItem(string name, ProjectItemType type, ProjectItem parent, KnownResourceType[] resourceTypes) : this(name, type)
        {
            Parent = parent;
            ResourceTypes = resourceTypes;
        }

        public string Id
        {
            get { throw new NotImplementedException(); }
        }

        public static void Foreach(ProjectItem item, Action<ProjectItem> action)
        {
            throw new NotImplementedException();
        }

        public ProjectItem Find(Func<ProjectItem, bool> predicate)
        {
            throw new NotImplementedException();
        }

        public void FindDescendants(List<ProjectItem> result, ProjectItemType type)
        {
            throw new NotImplementedException();
        }

        public void AddChild(ProjectItem item)
        {
            throw new NotImplementedException();
        }

        public void RemoveChild(ProjectItem item)
        {
            throw new NotImplementedException();
        }
    }

    public static class RuntimeEditorApplication
    {
        public static ProjectItem ActiveProject { get; set; }
        public static ProjectItem ActiveScene { get; set; }
    }

    public static class RuntimeSelection
    {
        public static Object[] objects { get; set; }
    }

    public static class RuntimeUndo
    {
        public static bool Enabled { get; set; } = true;
    }
}

namespace Battlehub.RTSaveLoad
{
    public static class BinarySerializer
    {
        public static string SerializeToString<T>(T obj)
        {
            throw new NotImplementedException();
        }

        public static T DeserializeFromString<T>(string data)
        {
            throw new NotImplementedException();
        }
    }

    public static class ObjectExt
    {
        public static long GetMappedInstanceID(this Object obj)
        {
            throw new NotImplementedException();
        }
    }

    public class PersistentResources
    {
        public static Dictionary<long, Object> FindResources()
        {
            throw new NotImplementedException();
        }

        public static PersistentResources Save(Object obj)
        {
            throw new NotImplementedException();
        }

        public static void Load(PersistentResources resources, Dictionary<long, Object> objects)
        {
            throw new NotImplementedException();
        }
    }

    public class PersistentScene
    {
        public static PersistentScene CreatePersistentScene(params Type[] ignoreTypes)
        {
            throw new NotImplementedException();
        }

        public static void CreateGameObjects(PersistentScene scene, params Type[] ignoreTypes)
        {
            throw new NotImplementedException();
        }
    }
}

namespace FluffyUnderware.Curvy.Generator
{
    public class CGModule : UnityEngine.MonoBehaviour
    {
    }

    public class CGData
    {
    }

    public class CGModuleInputSlot
    {
    }

    public class CGModuleOutputSlot
    {
    }

    public abstract class CGDataRequestParameter
    {
    }
}
