using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace PrireNor.PM.BusinessLogic.Tests
{
    /// <summary>
    /// The .resx files of the resources part are not in the tree, so its resource classes find nothing
    /// to load. For the runs that format UI text, every resource class of that part is given a resource
    /// manager that answers each string with its key and each image with a 1x1 bitmap.
    /// </summary>
    internal sealed class KeyEchoResourceManager : ResourceManager
    {
        public override string GetString(string name, CultureInfo culture)
        {
            return name;
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            return new Bitmap(1, 1);
        }

        private static bool _installed;

        internal static void Install()
        {
            if (_installed) return;
            Assembly resources = typeof(PrireNor.PM.Resources.HTML.Templates).Assembly;
            foreach (Type type in resources.GetTypes())
            {
                FieldInfo field = type.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
                if (field != null && field.FieldType == typeof(ResourceManager))
                {
                    field.SetValue(null, new KeyEchoResourceManager());
                }
            }
            _installed = true;
        }
    }
}
