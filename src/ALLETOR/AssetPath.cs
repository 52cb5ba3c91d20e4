using System;

namespace ALLETOR
{
    /*
     * Marks a string field as the path of an asset, for the editor's picker: the file filter, the
     * folder, whether the path is relative to it, and two picker flags. Inert at run time.
     */
    [AttributeUsage(AttributeTargets.Field)]
    public class AssetPath : Attribute
    {
        public readonly string filter;
        public readonly string path;
        public readonly bool isPathRelative;
        public readonly bool withoutExtension;
        public readonly bool isResource;

        public AssetPath(string filter, string path, bool isPathRelative = true, bool withoutExtension = false, bool isResource = false)
        {
            this.filter = filter;
            this.path = path;
            this.isPathRelative = isPathRelative;
            this.withoutExtension = withoutExtension;
            this.isResource = isResource;
        }
    }
}
