/*
 * Adapts a subclass's typed loads and queries to the IMetadataSource interface, returning results
 * as IMetadataObject lists. Subclasses must supply OverrideLoad(Guid) and may override the list
 * load, the query and the existence checks. A null list from OverrideLoad or OverrideQuery becomes
 * an empty list, and Init does nothing.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Persistence.Relational
{
     internal abstract class RelationalSourceBase<T> : IMetadataSource<T>
          where T : IMetadataObject
     {

          public Objects Type
          {
               get
               {
                    // As in the internal source, T needs a public parameterless constructor for
                    // this to work.
                    var inst = Activator.CreateInstance<T>();
                    return inst.Type;
               }
          }

          protected virtual List<T> OverrideLoad()
          {
               // The default null makes Load return an empty list.
               return null;
          }

          public List<IMetadataObject> Load()
          {
               List<T> list = OverrideLoad();
               List<IMetadataObject> ret = new List<IMetadataObject>();
               if (list != null)
               {
                    foreach (var obj in list)
                    {
                         var inter = obj as IMetadataObject;
                         ret.Add(inter);
                    }
               }
               return ret;
          }


          public List<Guid> LoadAllIds()
          {
               throw new NotImplementedException();
          }



          protected abstract T OverrideLoad(Guid id);

          public IMetadataObject Load(Guid id)
          {
               IMetadataObject ret = OverrideLoad(id) as IMetadataObject;

               // A null from OverrideLoad(Guid) becomes KeyNotFoundException, so callers never see
               // null here.
               if (ret == null)
               {
                    throw new System.Collections.Generic.KeyNotFoundException();
               }

               return ret;
          }

          protected virtual List<T> OverrideQuery(string defName, Operator oper, object value)
          {
               throw new NotImplementedException();
          }

          public List<IMetadataObject> Query(string defName, Operator oper, object value)
          {
               List<T> list = OverrideQuery(defName, oper, value);
               List<IMetadataObject> ret = new List<IMetadataObject>();
               if (list != null)
               {
                    foreach (var obj in list)
                    {
                         var inter = obj as IMetadataObject;
                         ret.Add(inter);
                    }
               }
               return ret;
          }


          // Sources that do not answer these themselves are searched through their full load.
          public virtual bool ExistsById(Guid id)
          {
               // Each call runs a full Load; with the default OverrideLoad, all three checks
               // return false.
               return Load().Exists(o => o.Id == id);
          }
          public virtual bool ExistsByName(string name)
          {
               // Name matching is case-sensitive here, unlike the match that ignores case in
               // InternalSourceBase.
               return Load().Exists(o => o.Name == name);
          }
          public virtual bool ExistsByName(string name, Guid? parentId)
          {
               return Load().Exists(o => o.Name == name && o.ParentId == parentId);
          }


          public void Init()
          {
          }
     }
}
