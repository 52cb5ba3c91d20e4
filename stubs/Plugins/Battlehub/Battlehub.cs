/*
 * Stand-in for the Battlehub runtime-editor types that the two bundled Battlehub files call.
 * ProjectSpecificTypes.cs declares their enums and delegates. The project tree is a plain tree of
 * ProjectItems whose string form is the path from the root. BinarySerializer writes JSON text of
 * the serialized fields (public or [SerializeField], not [NonSerialized]), as Unity would serialize
 * them. A mapped instance id is the object's instance id, so it holds for one run of the player.
 * PersistentScene keeps the GameObjects of the active scene (name, active state, tag, layer, local
 * placement, parent) and their components' serialized fields; references to objects of the scene
 * or to ProjectTemplate's resources are kept by id and pointed at the new objects on load.
 * Properties of the engine's own components (a Text's text) are not kept: the stand-in holds them
 * in properties, not fields. PersistentResources keeps a resource's name and serialized fields and
 * writes them back onto the resource of the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Battlehub.RTEditor;
using Battlehub.RTHandles;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    /// <summary>
    /// An empty component in this stub, unlike the library's ExposeToEditor, which registers its
    /// GameObject with the runtime editor so it appears in the runtime hierarchy and can be
    /// selected there.
    /// </summary>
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
        private readonly List<Object> objects = new List<Object>();

        public FolderDescriptor(string folderName, KnownResourceType resourceType)
        {
            FolderName = folderName;
            ResourceType = resourceType;
        }

        public Object[] Objects
        {
            get { return objects.ToArray(); }
        }

        public void AddObject(Object obj)
        {
            objects.Add(obj);
        }

        public void RemoveObject(Object obj)
        {
            objects.Remove(obj);
        }
    }

    public class ProjectItem
    {
        public string Name;
        public ProjectItemType Type;
        public KnownResourceType[] ResourceTypes;
        [NonSerialized]
        public ProjectItem Parent;
        public List<ProjectItem> Children;

        public ProjectItem(string name) : this(name, ProjectItemType.Folder)
        {
        }

        [JsonConstructor]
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
            get { return Name; }
        }

        /// <summary>The path from the root, e.g. "Default/Scenes/Level": the item's key in SaveLoad.</summary>
        public override string ToString()
        {
            return Parent == null ? Name : Parent + "/" + Name;
        }

        public static void Foreach(ProjectItem item, Action<ProjectItem> action)
        {
            action(item);
            if (item.Children == null)
            {
                return;
            }
            foreach (ProjectItem child in item.Children.ToArray())
            {
                Foreach(child, action);
            }
        }

        public ProjectItem Find(Func<ProjectItem, bool> predicate)
        {
            ProjectItem found = null;
            Foreach(this, item =>
            {
                if (found == null && predicate(item))
                {
                    found = item;
                }
            });
            return found;
        }

        public void FindDescendants(List<ProjectItem> result, ProjectItemType type)
        {
            Foreach(this, item =>
            {
                if (item != this && item.Type == type)
                {
                    result.Add(item);
                }
            });
        }

        public void AddChild(ProjectItem item)
        {
            if (Children == null)
            {
                Children = new List<ProjectItem>();
            }
            item.Parent = this;
            Children.Add(item);
        }

        public void RemoveChild(ProjectItem item)
        {
            if (Children != null && Children.Remove(item))
            {
                item.Parent = null;
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (Children != null)
            {
                Children.ForEach(child => child.Parent = this);
            }
        }
    }

    public static class RuntimeEditorApplication
    {
        public static ProjectItem ActiveProject { get; set; }
        public static ProjectItem ActiveScene { get; set; }
    }

    public static class RuntimeSelection
    {
        /// <summary>
        /// A plain stored array in this stub. The library's RuntimeSelection.objects setter also
        /// updates the active object and raises the selection-changed event, and neither happens
        /// here.
        /// </summary>
        public static Object[] objects { get; set; }
    }

    public static class RuntimeUndo
    {
        /// <summary>
        /// A stored flag only. This stub records no undo steps, so setting it changes nothing. The
        /// library's RuntimeUndo uses it to turn the recording of undo steps on and off.
        /// </summary>
        public static bool Enabled { get; set; } = true;
    }
}

namespace Battlehub.RTSaveLoad
{
    public static class BinarySerializer
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return PersistentData.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver()
        };

        public static string SerializeToString<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T DeserializeFromString<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data, Settings);
        }
    }

    public static class ObjectExt
    {
        public static long GetMappedInstanceID(this Object obj)
        {
            return obj.GetInstanceID();
        }
    }

    /// <summary>Serialized fields of a component or resource: plain values as JSON, object references by mapped id.</summary>
    public class PersistentData
    {
        public string TypeName;
        public long Id;
        public string Name;
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public Dictionary<string, long[]> References = new Dictionary<string, long[]>();

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // The engine's own Object classes hold their state in properties, so their fields are left out.
            for (Type t = type; t != null && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsReference(Type type)
        {
            Type item = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
            return typeof(Object).IsAssignableFrom(item);
        }

        public static PersistentData Save(Object obj)
        {
            var data = new PersistentData { TypeName = obj.GetType().AssemblyQualifiedName, Id = obj.GetMappedInstanceID(), Name = obj.name };
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                object value = f.GetValue(obj);
                if (value == null)
                {
                    continue;
                }
                if (!IsReference(f.FieldType))
                {
                    data.Values[f.Name] = BinarySerializer.SerializeToString(value);
                }
                else if (value is Object single)
                {
                    data.References[f.Name] = new[] { single == null ? 0 : single.GetMappedInstanceID() };
                }
                else
                {
                    data.References[f.Name] = ((System.Collections.IEnumerable)value).Cast<Object>().Select(o => o == null ? 0 : o.GetMappedInstanceID()).ToArray();
                }
            }
            return data;
        }

        /// <summary>Writes the kept fields onto target; references to ids missing from objects become null.</summary>
        public void Load(Object target, Dictionary<long, Object> objects)
        {
            target.name = Name;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (Values.TryGetValue(f.Name, out string json))
                {
                    f.SetValue(target, JsonConvert.DeserializeObject(json, f.FieldType, BinarySerializer.Settings));
                }
                else if (References.TryGetValue(f.Name, out long[] ids))
                {
                    Object[] found = ids.Select(id => objects.TryGetValue(id, out Object o) ? o : null).ToArray();
                    f.SetValue(target, f.FieldType.IsArray ? Array(f.FieldType.GetElementType(), found)
                        : f.FieldType.IsGenericType && !typeof(Object).IsAssignableFrom(f.FieldType) ? Activator.CreateInstance(f.FieldType, Array(f.FieldType.GetGenericArguments()[0], found))
                        : found[0]);
                }
            }
        }

        private static Array Array(Type itemType, Object[] items)
        {
            Array array = System.Array.CreateInstance(itemType, items.Length);
            System.Array.Copy(items, array, items.Length);
            return array;
        }
    }

    public class PersistentResources
    {
        public PersistentData Data;

        /// <summary>The resources the project exposes (ProjectTemplate's folders), by mapped id.</summary>
        public static Dictionary<long, Object> FindResources()
        {
            var resources = new Dictionary<long, Object>();
            if (ProjectTemplate.Instance != null)
            {
                foreach (Object obj in ProjectTemplate.Instance.Objects.Where(o => o != null))
                {
                    resources[obj.GetMappedInstanceID()] = obj;
                }
            }
            return resources;
        }

        public static PersistentResources Save(Object obj)
        {
            return new PersistentResources { Data = PersistentData.Save(obj) };
        }

        public static void Load(PersistentResources resources, Dictionary<long, Object> objects)
        {
            if (objects.TryGetValue(resources.Data.Id, out Object target))
            {
                resources.Data.Load(target, objects);
            }
        }
    }

    public class PersistentScene
    {
        public class PersistentObject
        {
            public long Id;
            public long ParentId;
            public string Name;
            public bool Active;
            public string Tag;
            public int Layer;
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;
            public List<PersistentData> Components = new List<PersistentData>();
        }

        public List<PersistentObject> Objects = new List<PersistentObject>();

        /// <summary>The active scene's GameObjects in hierarchy order, leaving out those with a component of ignoreTypes and their children.</summary>
        private static List<GameObject> SceneObjects(Type[] ignoreTypes)
        {
            int scene = SceneManager.GetActiveScene().buildIndex;
            var ignored = new HashSet<Transform>();
            var result = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects().Where(g => g.scene.buildIndex == scene))
            {
                Transform parent = go.transform.parent;
                if ((parent != null && ignored.Contains(parent)) || ignoreTypes.Any(t => go.GetComponent(t) != null))
                {
                    ignored.Add(go.transform);
                    continue;
                }
                result.Add(go);
            }
            return result;
        }

        public static PersistentScene CreatePersistentScene(params Type[] ignoreTypes)
        {
            var scene = new PersistentScene();
            foreach (GameObject go in SceneObjects(ignoreTypes))
            {
                Transform t = go.transform;
                var obj = new PersistentObject
                {
                    Id = go.GetMappedInstanceID(),
                    ParentId = t.parent == null ? 0 : t.parent.gameObject.GetMappedInstanceID(),
                    Name = go.name,
                    Active = go.activeSelf,
                    Tag = go.tag,
                    Layer = go.layer,
                    Position = t.localPosition,
                    Rotation = t.localRotation,
                    Scale = t.localScale,
                };
                foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
                {
                    obj.Components.Add(PersistentData.Save(c));
                }
                scene.Objects.Add(obj);
            }
            return scene;
        }

        /// <summary>
        /// Destroys the active scene's objects (not those with a component of ignoreTypes) and builds
        /// the kept ones anew: all inactive first, then the fields are written, then each takes its
        /// kept active state, so Awake sees the loaded fields.
        /// </summary>
        public static void CreateGameObjects(PersistentScene scene, params Type[] ignoreTypes)
        {
            foreach (GameObject old in SceneObjects(ignoreTypes).Where(g => g.transform.parent == null))
            {
                Object.Destroy(old);
            }

            Dictionary<long, Object> objects = PersistentResources.FindResources();
            var created = new List<GameObject>();
            foreach (PersistentObject obj in scene.Objects)
            {
                var go = new GameObject(obj.Name);
                go.SetActive(false);
                go.tag = obj.Tag;
                go.layer = obj.Layer;
                if (obj.ParentId != 0)
                {
                    go.transform.SetParent(((GameObject)objects[obj.ParentId]).transform);
                }
                go.transform.localPosition = obj.Position;
                go.transform.localRotation = obj.Rotation;
                go.transform.localScale = obj.Scale;
                objects[obj.Id] = go;
                foreach (PersistentData c in obj.Components)
                {
                    objects[c.Id] = go.AddComponent(Type.GetType(c.TypeName));
                }
                created.Add(go);
            }
            for (int i = 0; i < created.Count; i++)
            {
                PersistentObject obj = scene.Objects[i];
                Component[] components = created[i].GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
                for (int j = 0; j < components.Length; j++)
                {
                    obj.Components[j].Load(components[j], objects);
                }
                created[i].name = obj.Name;
            }
            for (int i = 0; i < created.Count; i++)
            {
                created[i].SetActive(scene.Objects[i].Active);
            }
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
