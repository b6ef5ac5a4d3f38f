/*
 * Turns entities, attributes and facts read through the static DataContext into the metadata
 * business types, as a singleton service. The list methods fetch records from DataContext.Entities
 * and map each one through GetEntity, which copies guid, name, display name and type. Attribute
 * and fact lookups first translate the caller's Guid into the integer id the data layer takes,
 * then fetch related entities one at a time by integer id. GetAttributeFromXpath walks a dotted
 * chain of fact names to reach an attribute on the last entity.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;
using Vision.DA;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using PrireNor.BusinessEntities.Entities;
using PrireNor.DataServices;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;
using Entity = Prirenor.MD.BusinessEntities.Entities.Entity;
using Fact = Prirenor.MD.BusinessEntities.Entities.Fact;

namespace Prirenor.MD.Services.Entities
{
     [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
     public class EntityServices : ServiceBase<Entity>, IEntityServices
     {
          /// <summary>
          /// Forwards the catalog services to the base class; the methods below never use this
          /// argument directly.
          /// </summary>
          public EntityServices(ICatalogServices catalogServices)
               : base(catalogServices)
          {
          }

          /// <summary>
          /// Gets all parametric entities.
          /// </summary>
          /// <returns></returns>
          public List<Entity> GetAllParametric()
          {

               //Call to related entity services
               List<Prirenor.BusinessEntities.Entities.Entity> entities = PrireNor.DataServices.DataContext.Entities.GetAllParametricEntities();
               // Each data-layer record becomes one business entity via GetEntity, in the order
               // returned; an empty source list gives an empty result.
               List<Entity> businessEntities = new List<Entity>();

               foreach (Prirenor.BusinessEntities.Entities.Entity entity in entities)
               {
                    businessEntities.Add(GetEntity(entity));
               }

               return businessEntities;
          }

          /// <summary>
          /// Same mapping as GetAllParametric, applied to the administrable entity set.
          /// </summary>
          public List<Entity> GetAllAdministrable()
          {

               //Call to related entity services
               List<Prirenor.BusinessEntities.Entities.Entity> entities = PrireNor.DataServices.DataContext.Entities.GetAllAdministrableEntities();
               List<Entity> businessEntities = new List<Entity>();

               foreach (Prirenor.BusinessEntities.Entities.Entity entity in entities)
               {
                    businessEntities.Add(GetEntity(entity));
               }

               return businessEntities;
          }

          /// <summary>
          /// Same mapping as GetAllParametric, applied to the master entity set.
          /// </summary>
          public List<Entity> GetAllMaster()
          {

               //Call to related entity services
               List<Prirenor.BusinessEntities.Entities.Entity> entities = PrireNor.DataServices.DataContext.Entities.GetAllMasterEntities();
               List<Entity> businessEntities = new List<Entity>();

               foreach (Prirenor.BusinessEntities.Entities.Entity entity in entities)
               {
                    businessEntities.Add(GetEntity(entity));
               }

               return businessEntities;
          }

          /// <summary>
          /// The Guid list goes straight to the data layer, and whatever records come back are
          /// mapped one by one through GetEntity.
          /// </summary>
          public List<Entity> GetEntitiesByIds(List<Guid> guids)
          {

               //Call to related entity services
               List<Prirenor.BusinessEntities.Entities.Entity> entities = PrireNor.DataServices.DataContext.Entities.GetEntitiesByIds(guids);
               List<Entity> businessEntities = new List<Entity>();

               foreach (Prirenor.BusinessEntities.Entities.Entity entity in entities)
               {
                    businessEntities.Add(GetEntity(entity));
               }

               return businessEntities;
          }

          /// <summary>
          /// Returns null when no entity has the name, rather than throwing; otherwise the record
          /// is mapped by GetEntity.
          /// </summary>
          public Entity GetByEntityName(string entityName)
          {
               Prirenor.BusinessEntities.Entities.Entity entity = DataContext.Entities.GetEntityByName(entityName);
               if (entity == null)
               {
                    return null;
               }

               return GetEntity(entity);
          }


          /// <summary>
          /// Gets the attributes by entity id.
          /// </summary>
          /// <param name="entityId">The entity id.</param>
          /// <returns></returns>
          public List<Attribute> GetAttributesByEntityId(Guid entityId)
          {
               //Call to related entity services
               List<Attribute> attributes = new List<Attribute>();

               // The data layer takes integer entity ids, so the Guid is first translated through
               // Util.GetObjectCompatibilityID with the ENTITY, idEnt and guidEnt names; the same
               // call recurs in every Guid-based lookup below.
               int idEntity = Util.GetObjectCompatibilityID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", entityId);

               // Loaded once for the whole loop; only its IsReplicated flag is used, when setting
               // IncludedOnReplication.
               Prirenor.BusinessEntities.Entities.Entity entity = DataContext.Entities.GetEntityById(idEntity);

               //bring max attrib length
               Dictionary<string, int> maxLengthAttributes = DataContext.Entities.GetMaxLengthAttributesByEntity(idEntity);

               foreach (PrireNor.BusinessEntities.Entities.Attribute oldAttribute in DataContext.Entities.GetAttributesByEntity(idEntity))
               {
                    // Both enum casts keep the numeric value, so EDataType and EAttributeType must
                    // share codes with the data layer's values; AttributeType goes through
                    // Convert.ToInt32 before its cast.
                    var attribute = new Attribute(oldAttribute.Guid, oldAttribute.Name, oldAttribute.DisplayName)
                    {
                         DataType = (EDataType)oldAttribute.Type,
                         AttributeType = (EAttributeType)Convert.ToInt32(oldAttribute.AttributeType)
                    };

                    // Only attributes that point at another entity get RelatedEntity, at the cost
                    // of one extra lookup each; it carries guid, name and display name but no
                    // EntityType.
                    if (oldAttribute.IdRelatedEntity != null)
                    {
                         Prirenor.BusinessEntities.Entities.Entity relatedOldEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>((int)oldAttribute.IdRelatedEntity);

                         attribute.RelatedEntity = new Entity(relatedOldEntity.Guid, relatedOldEntity.Name, relatedOldEntity.DisplayName);
                    }

                    // Only the four text types get MaxLength. The key is the attribute's Source in
                    // upper case, so the dictionary must hold upper-case keys; a Source missing
                    // from it makes the indexer throw KeyNotFoundException.
                    if (IsTextAttribute(attribute.DataType))
                    {
                         attribute.MaxLength = maxLengthAttributes[oldAttribute.Source.ToUpper()];
                    }

                    // Example: on a replicated entity, ExcludedExtendedSrc 0 gives true and 1
                    // gives false; on a non-replicated entity the flag is always false.
                    attribute.IncludedOnReplication = entity.IsReplicated && oldAttribute.ExcludedExtendedSrc == 0;
                    attributes.Add(attribute);
               }

               return attributes;
          }

          /// <summary>
          /// Every fact costs two more lookups, for its left and right entities by integer id;
          /// those entities carry guid, name and display name only.
          /// </summary>
          public List<Fact> GetFactsByEntityId(Guid entityId)
          {
               //Call to related entity services
               List<Fact> facts = new List<Fact>();

               int idEntity = Util.GetObjectCompatibilityID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", entityId);

               List<Prirenor.BusinessEntities.Entities.Fact> oldFacts = DataContext.Entities.GetFactsByEntity(idEntity);
               foreach (Prirenor.BusinessEntities.Entities.Fact oldFact in oldFacts)
               {
                    var fact = new Fact(oldFact.GuidFact, oldFact.Name, oldFact.DisplayName);
                    var leftEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdLeftEntity);
                    var rightEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdRightEntity);
                    fact.LeftEntity = new Entity(leftEntity.Guid, leftEntity.Name, leftEntity.DisplayName);
                    fact.RightEntity = new Entity(rightEntity.Guid, rightEntity.Name, rightEntity.DisplayName);
                    facts.Add(fact);
               }

               return facts;
          }

          /// <summary>
          /// Same as the single-argument overload, except that the data layer filters the facts by
          /// relationType.
          /// </summary>
          public List<Fact> GetFactsByEntityId(Guid entityId, FactRelationType relationType)
          {
               //Call to related entity services
               List<Fact> facts = new List<Fact>();

               int idEntity = Util.GetObjectCompatibilityID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", entityId);

               List<Prirenor.BusinessEntities.Entities.Fact> oldFacts = DataContext.Entities.GetFactsByEntity(idEntity, relationType);
               foreach (Prirenor.BusinessEntities.Entities.Fact oldFact in oldFacts)
               {
                    var fact = new Fact(oldFact.GuidFact, oldFact.Name, oldFact.DisplayName);
                    var leftEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdLeftEntity);
                    var rightEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdRightEntity);
                    fact.LeftEntity = new Entity(leftEntity.Guid, leftEntity.Name, leftEntity.DisplayName);
                    fact.RightEntity = new Entity(rightEntity.Guid, rightEntity.Name, rightEntity.DisplayName);
                    facts.Add(fact);
               }

               return facts;
          }

          /// <summary>
          /// Both Guids are translated to integer ids first, and only facts between those two
          /// entities with the given relation type come back.
          /// </summary>
          public List<Fact> GetFactsByEntity(Guid idLeftEntity, Guid idRightEntity, FactRelationType relationType)
          {
               //Call to related entity services
               List<Fact> facts = new List<Fact>();

               int leftEntityId = Util.GetObjectCompatibilityID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", idLeftEntity);
               int rightEntityId = Util.GetObjectCompatibilityID(new CConfiguration(), "ENTITY", "idEnt", "guidEnt", idRightEntity);

               List<Prirenor.BusinessEntities.Entities.Fact> oldFacts = DataContext.Entities.GetFactsByEntity(leftEntityId, rightEntityId, relationType);
               foreach (Prirenor.BusinessEntities.Entities.Fact oldFact in oldFacts)
               {
                    var fact = new Fact(oldFact.GuidFact, oldFact.Name, oldFact.DisplayName);
                    var leftEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdLeftEntity);
                    var rightEntity = DataContext.Entities.GetObjectById<Prirenor.BusinessEntities.Entities.Entity>(oldFact.IdRightEntity);
                    fact.LeftEntity = new Entity(leftEntity.Guid, leftEntity.Name, leftEntity.DisplayName);
                    fact.RightEntity = new Entity(rightEntity.Guid, rightEntity.Name, rightEntity.DisplayName);
                    facts.Add(fact);
               }

               return facts;
          }

          /// <summary>
          /// Translates the attribute Guid with the ATTRIB, idAttrib and guidAttrib names, then
          /// treats any non-null ECM record as a yes.
          /// </summary>
          public bool IsEcmAttribute(Guid guidAttrib)
          {
               int attributeId = Util.GetObjectCompatibilityID(new CConfiguration(), "ATTRIB", "idAttrib", "guidAttrib", guidAttrib);

               return DataContext.ECM.GetECMAttributeById(attributeId) != null;
          }

          public Prirenor.BusinessEntities.Entities.Attribute GetAttributeFromXpath(string xpath, int entityId)
          {
               // Each step before the last is a fact of the current entity, whose right entity
               // the next step starts from; the last step is the attribute's name.
               string[] steps = xpath.Split('.');
               int idEntity = entityId;
               // Runs steps.Length - 1 times, so a path without a dot skips the loop and looks the
               // name up on entityId itself. Example: "A.B.C" from entity 7 follows fact A of
               // entity 7 to its right entity, then fact B from there, and reads attribute C on
               // the last entity reached.
               for (int i = 0; i < steps.Length - 1; i++)
               {
                    // Find returns the first fact whose name matches ignoring case; if several
                    // facts share a name, the later ones are never followed.
                    Prirenor.BusinessEntities.Entities.Fact fact = Prirenor.DataServices.DataContext.Entities.GetFactsByEntity(idEntity)
                         .Find(f => string.Equals(f.Name, steps[i], StringComparison.OrdinalIgnoreCase));
                    if (fact == null)
                    {
                         // A step with no matching fact ends the walk with null, and no attribute
                         // is read.
                         return null;
                    }
                    idEntity = fact.IdRightEntity;
               }

               // Returns the data layer's attribute type, not the business Attribute that the
               // other methods produce.
               return Prirenor.DataServices.DataContext.Entities.GetEntityAttribute(idEntity, steps[steps.Length - 1]);
          }

          /// <summary>
          /// Passes straight through to the data layer on integer ids, with no Guid translation or
          /// mapping.
          /// </summary>
          public int GetProcessEntityForScopeDef(int idScopeDef)
          {
               return DataContext.Entities.GetProcessEntityForScopeDef(idScopeDef);
          }

          /// <summary>
          /// Gets the entity.
          /// </summary>
          /// <param name="oldEntity">old entity.</param>
          /// <returns></returns>
          private Entity GetEntity(Prirenor.BusinessEntities.Entities.Entity oldEntity)
          {
               // Copies only guid, name, display name and type; the type cast keeps the numeric
               // code, so EntityType must match the data layer's values.
               var entity = new Entity(oldEntity.Guid, oldEntity.Name, oldEntity.DisplayName)
               {
                    EntityType = (EntityType)oldEntity.Type
               };

               return entity;
          }

          /// <summary>
          /// Determines whether [is text attribute] [the specified type].
          /// </summary>
          /// <param name="type">The type.</param>
          /// <returns>
          ///   <c>true</c> if [is text attribute] [the specified type]; otherwise, <c>false</c>.
          /// </returns>
          private bool IsTextAttribute(EDataType type)
          {
               // Text, NText, Char and VarChar count as text; any other type gets no MaxLength.
               return type == EDataType.Text || type == EDataType.NText || type == EDataType.Char || type == EDataType.VarChar;
          }

     }
}
