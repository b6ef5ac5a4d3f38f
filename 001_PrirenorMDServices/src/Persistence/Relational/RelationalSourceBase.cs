using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Persistence.Relational
{
     /// <summary>
     /// Base for sources backed by the data layer; subclasses supply load and query, and this class
     /// adapts the results.
     /// </summary>
     internal abstract class RelationalSourceBase<T> : IMetadataSource<T>
          where T : IMetadataObject
     {

          public Objects Type
          {
               get
               {
                    // Needs a public parameterless constructor on T; the instance is only used for
                    // its Type.
                    var inst = Activator.CreateInstance<T>();
                    return inst.Type;
               }
          }

          protected abstract List<T> OverrideLoad();

          public List<IMetadataObject> Load()
          {
               List<T> list = OverrideLoad();
               List<IMetadataObject> ret = new List<IMetadataObject>();
               // A null list from the subclass is treated as empty.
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
               // A null result from the subclass surfaces as KeyNotFoundException, matching the
               // in-memory source.
               IMetadataObject ret = OverrideLoad(id) as IMetadataObject;

               if (ret == null)
               {
                    throw new System.Collections.Generic.KeyNotFoundException();
               }

               return ret;
          }

          protected abstract List<T> OverrideQuery(string defName, Operator oper, object value);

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


          public abstract bool ExistsById(Guid id);
          public abstract bool ExistsByName(string name);
          public abstract bool ExistsByName(string name, Guid? parentId);


          /// <summary>
          /// Empty because relational sources hold nothing to preload.
          /// </summary>
          public void Init()
          {
          }
     }
}
