/*
 * Reads a value from an object graph by a path separated with dots, slashes or backslashes, using
 * reflection on public instance properties and fields. FindValueInPath normalizes the path, drops
 * its first segment and hands one shared enumerator to BrowseObject. BrowseObject consumes one
 * segment per recursion level. A missing member ends the walk with PathItemNotFoundException,
 * which FindValueInPath turns into an empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PrireNor.Interop.ExceptionManagement;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.Interfaces.DataServices
{
    [Serializable()]
    [DefaultInterfaceImplementation(typeof(IObjectBrowser), LifetimeScope = LifetimeScopeType.Transient)]
    internal class ObjectBrowser : IObjectBrowser
    {
        public string FindValueInPath(object targetObject, string path)
        {
            try
            {
                // An empty path returns the target itself as text; Convert.ToString gives an empty
                // string for null.
                if (string.IsNullOrEmpty(path))
                {
                    return Convert.ToString(targetObject);
                }

                path = path.Replace(".", "/");
                path = path.Replace(@"\", "/");

                // The first segment is taken as the root's own name and skipped, so
                // Order.Customer.Name walks Customer and then Name on targetObject. A path with no
                // separator keeps its single segment, because IndexOf returns -1 and the substring
                // starts at 0.
                IEnumerator pathWalker = path.Substring(path.IndexOf("/") + 1).Split('/').GetEnumerator();
                // The enumerator starts before the first element, so this positions it on the
                // first segment before BrowseObject reads Current.
                pathWalker.MoveNext();

                return BrowseObject(targetObject, pathWalker);
            }
            catch (PathItemNotFoundException)
            {
                return string.Empty;
            }
        }

        private string BrowseObject(object targetObject, IEnumerator pathWalker)
        {
            string pathItem = pathWalker.Current.ToString();
            // Public instance properties are tried before fields of the same name. A null
            // intermediate or final value gives an empty string.
            Type t = targetObject.GetType();

            PropertyInfo property = t.GetProperty(pathItem, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                if (!pathWalker.MoveNext())
                {
                    return Convert.ToString(property.GetValue(targetObject, null));
                }
                else
                {
                    object targetObject2 = property.GetValue(targetObject, null);

                    if (targetObject2 != null)
                        return BrowseObject(targetObject2, pathWalker);
                    else
                        return string.Empty;
                }
            }

            FieldInfo field = t.GetField(pathItem, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                if (!pathWalker.MoveNext())
                {
                    return Convert.ToString(field.GetValue(targetObject));
                }
                else
                {
                    object targetObject2 = field.GetValue(targetObject);

                    if (targetObject2 != null)
                        return BrowseObject(targetObject2, pathWalker);
                    else
                        return string.Empty;
                }
            }

            // Only this exception is turned into an empty string by FindValueInPath; any other
            // reflection error propagates to the caller.
            throw new PathItemNotFoundException(BaseApplicationException.ENumberError.ObjectBrowserPathItemNotFoundError, pathItem);
        }
    }
}
