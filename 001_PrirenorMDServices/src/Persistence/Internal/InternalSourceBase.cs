/*
 * Keeps metadata objects in memory, keyed by Guid, filled by the subclass's Init, which the base
 * constructor calls. The objects sit in a static SortedList, one per closed generic type T, so
 * every instance for the same T shares and re-adds to the same set. Add replaces an entry whose Id
 * already exists. Loads, id listing and name checks all read that list, so ids and objects come
 * back in sorted Guid order.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;

using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Persistence.Internal
{
     internal abstract class InternalSourceBase<T> : IMetadataSource<T>
          where T : IMetadataObject
     {
          public InternalSourceBase()
          {
               // Init runs here, before any derived constructor body, so it must not depend on
               // fields a derived constructor sets.
               Init();
          }


          public Objects Type
          {
               get
               {
                    // Builds a throwaway T just to read its Type, so T needs a public
                    // parameterless constructor, or this throws MissingMethodException.
                    var inst = Activator.CreateInstance<T>();
                    return inst.Type;
               }
          }


          private static SortedList<Guid, T> _objects;
          private static SortedList<Guid, T> Objects
          {
               get
               {
                    // Created on first use rather than when the type loads.
                    if (_objects == null)
                    {
                         _objects = new SortedList<Guid, T>();
                    }
                    return _objects;
               }
          }
          public abstract void Init();

          public List<IMetadataObject> Load()
          {
               List<IMetadataObject> ret = new List<IMetadataObject>();
               foreach (var obj in Objects.Values)
               {
                    var inter = obj as IMetadataObject;
                    ret.Add(inter);
               }
               return ret;
          }


          public List<Guid> LoadAllIds()
          {
               List<Guid> ret = new List<Guid>();
               foreach (var key in Objects.Keys)
               {
                    ret.Add(key);
               }
               return ret;
          }


          public IMetadataObject Load(Guid id)
          {
               if (!Objects.ContainsKey(id))
               {
                    // A missing id throws rather than returning null.
                    throw new System.Collections.Generic.KeyNotFoundException();
               }

               return Objects[id] as IMetadataObject;
          }

          public List<IMetadataObject> Query(string defName, Operator oper, object value)
          {
               throw new NotImplementedException();
          }

          public bool ExistsById(Guid id)
          {
               return Objects.ContainsKey(id);
          }

          public bool ExistsByName(string name)
          {
               foreach (var obj in Objects.Values)
               {
                    var inter = obj as IMetadataObject;
                    // Names match ignoring case, so "Foo" finds "FOO"; the first match ends the
                    // scan.
                    if (string.Compare(inter.Name, name, true) == 0)
                    {
                         return true;
                    }
               }
               return false;
          }

          public bool ExistsByName(string name, Guid? parentId)
          {
               foreach (var obj in Objects.Values)
               {
                    var inter = obj as IMetadataObject;
                    if (string.Compare(inter.Name, name, true) == 0)
                    {
                         if (inter.ParentId.Equals(parentId))
                         {
                              return true;
                         }
                    }
               }

               return false;
          }

          public void Add(T obj)
          {
               if (obj == null)
               {
                    throw new ArgumentNullException("IMetadataObject obj");
               }

               // An existing id is overwritten, so running Init again or adding a duplicate still
               // leaves one entry per id.
               if (!Objects.ContainsKey(obj.Id))
               {
                    Objects.Add(obj.Id, obj);
               }
               else
               {
                    Objects[obj.Id] = obj;
               }
          }
     }
}
