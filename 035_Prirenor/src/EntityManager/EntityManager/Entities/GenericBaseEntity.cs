/*
 * Holds an adhoc entity's attribute values in a string-keyed dictionary: a plain value is stored
 * as is, a single related record as a BaseEntityReference, and a relation collection as an
 * ArrayList of such references. Writes through setValue turn entities into references. Relation
 * edits change the dictionary and also append a scope action to the history log. Reads through
 * GetPropertyValueByName turn references back into entities through the adhoc persistence manager.
 * applyChange and applyChanges replay logged actions onto the dictionary, matching set actions to
 * this instance by entity Guid and business key.
 */
using PrireNor.Defs;
using PrireNor.EntityManager.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using Prirenor.Interfaces.Entities;
using LanguageExt;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static LanguageExt.Prelude;
namespace PrireNor.EntityManager.EntityManager.Entities{[JsonObject(MemberSerialization.OptIn)]public class GenericBaseEntity:BaseEntity,IGenericBaseEntity{private bool _isPredefined;private Guid _entityGuid;public Func<Guid,CEntity>GetEntityFunction{get;set;}
/// <summary>
/// Serialized under "data" through DictionaryConverter, and the only member of this class marked
/// for JSON under opt-in serialization. Values may be scalars, null, a BaseEntityReference or an
/// ArrayList of them, and the code below casts collection entries to ArrayList without checking.
/// </summary>
[JsonProperty("data")]
[JsonConverter(typeof(DictionaryConverter))]public IDictionary<string,object>Data{get;set;}
public Prirenor.Metadata.Process.AdHoc.AdhocDataSchema GlobalSchema{get;set;}
public List<AdhocAttributeAction>ActionsToDelete{get;set;}
public GenericBaseEntity():this(false){}
/// <summary>
/// Starts with an empty Data dictionary and resolves entity definitions through getEntity by
/// default; the flag marks instances that setValue records as PREDEFINED references.
/// </summary>
public GenericBaseEntity(bool isPredefined){_isPredefined=isPredefined;GetEntityFunction=getEntity;Data=new Dictionary<string,object>();}
public override string getEntityName(){return "GenericEntity";}
public override string getClassName(){return "PrireNor.EntityManager.EntityManager.Entities.GenericBaseEntity";}
public override int?getEntityType(){return(int)Prirenor.Interfaces.Entities.EntityType.Adhoc;}
public override bool containsAttribute(string propertyName){return Data.ContainsKey(propertyName);}
/// <summary>
/// Prefers the numeric id when it is positive, then the instance Guid, then an empty string; an
/// entity with id 0 and a Guid gets the Guid string, which is the key relations and history actions
/// use.
/// </summary>
public override string getSurrogateKey(){if(getId()>0L){return getId().ToString();}
if(GetGuid()!=Guid.Empty){return GetGuid().ToString();}
return string.Empty;}
/// <summary>
/// The new file record gets a fresh Guid here, so its surrogate key comes from that Guid unless an
/// id is set; setRelationValue appends it to the collection under xpath and logs the addition, and
/// the record is returned for the caller to fill.
/// </summary>
public IBaseEntity AddRelationFile(string xpath){var entity=new GenericFileUploadRecord();BaseEntity newEntity=entity;newEntity.SetGuid(Guid.NewGuid());newEntity.setHistoryLog(entity.getHistoryLog());newEntity.setPersistenceManager(entity.getPersistenceManager());setRelationValue(xpath,newEntity,EntityReferenceType.FILEUPLOAD);return entity;}
/// <summary>
/// Same flow as AddRelationFile, but it creates a GenericBaseEntity and records the reference as
/// ADHOC.
/// </summary>
public override IBaseEntity addRelation(string path){var entity=new GenericBaseEntity();BaseEntity newEntity=entity;newEntity.SetGuid(Guid.NewGuid());newEntity.setHistoryLog(entity.getHistoryLog());newEntity.setPersistenceManager(entity.getPersistenceManager());setRelationValue(path,newEntity,EntityReferenceType.ADHOC);return entity;}
/// <summary>
/// Expects a path of the form name[id='key']: the start skips the five characters of [id=' and the
/// length runs up to ']. For "files[id='abc']" this gives key "abc" and attribute "files". The type
/// of the reference whose BusinessKey equals that string picks the action: a file deletion for
/// FILEUPLOAD, otherwise a collection action flagged as a delete.
/// </summary>
public override void removeRelation(string xpathRemove,bool deleteEntity){var init=xpathRemove.IndexOf("[id=")+5;var max=xpathRemove.IndexOf("']")-init;var collectionItemid=xpathRemove.Substring(init,max);xpathRemove=xpathRemove.Substring(0,xpathRemove.IndexOf('['));var histLog=getHistoryLog();var entityReference=((ArrayList)Data[xpathRemove]).Cast<BaseEntityReference>().ToList().Find(obj=>(obj.BusinessKey.Equals(collectionItemid)));ScopeAction contextScopeAction;if(entityReference.Type.Equals(EntityReferenceType.FILEUPLOAD)){contextScopeAction=ScopeActionFactory.GetDeleteAdhocFileUploadAction(getSurrogateKey(),xpathRemove,collectionItemid);}
else{contextScopeAction=ScopeActionFactory.getAdhocCollectionAction(getSurrogateKey(),xpathRemove,collectionItemid,true);}
histLog.add(contextScopeAction);((ArrayList)Data[xpathRemove]).Remove(entityReference);}
/// <summary>
/// For single-valued file attributes: the stored reference's key goes into the delete action, and
/// the attribute is kept with a null value rather than removed.
/// </summary>
public override void RemoveImage(string xpathRemove,bool deleteEntity){var histLog=getHistoryLog();var entityReference=Data[xpathRemove]as BaseEntityReference;var contextScopeAction=ScopeActionFactory.GetDeleteAdhocFileUploadAction(getSurrogateKey(),xpathRemove,entityReference.BusinessKey.ToString());histLog.add(contextScopeAction);Data[xpathRemove]=null;}
/// <summary>
/// The name "id" in any letter case returns the surrogate key rather than a stored value; an
/// attribute that is not present yields null.
/// </summary>
protected override object GetPropertyValueByName(string propertyName){if(propertyName.ToLower().Equals("id")){return getSurrogateKey();}
if(!Data.ContainsKey(propertyName)){return null;}
// Requires an AdhocPersistenceManagerLog. Collection entries are resolved one by one with an empty
// entity Guid; keys may be Guid values or their string form, and FILEUPLOAD entries are loaded as
// file records.
var manager=(AdhocPersistenceManagerLog)getPersistenceManager();switch(Data[propertyName]){case ArrayList collection:var arrayList=new ArrayList();foreach(var item in collection.Cast<BaseEntityReference>().ToList()){var key=item.BusinessKey is Guid?(Guid)item.BusinessKey:Guid.Parse(item.BusinessKey.ToString());var type=item.Type;if(type.Equals(EntityReferenceType.FILEUPLOAD)){arrayList.Add(manager.GetEntityInstance(Guid.Empty,key,true));}
else{arrayList.Add(manager.GetEntityInstance(Guid.Empty,key,false));}}
return arrayList;}
// Values that are not references come back as stored. PRIRENOR references build a type name from
// the entity definition found by EntityId and look up the numeric key; ADHOC and FILEUPLOAD load
// the adhoc instance, and PREDEFINED asks the manager for this property's predefined value.
var entityRef=Data[propertyName]as BaseEntityReference;switch(entityRef){case null:return Data[propertyName];default:var entityRef2=entityRef;switch(entityRef2.Type){case EntityReferenceType.PRIRENOR:string entityName="PrireNor.EntityManager.Entities."+GetEntityFunction(entityRef2.EntityId.Value).Name;return manager.InternalPersistenceManager.find(entityName,Convert.ToInt64(entityRef2.BusinessKey));case EntityReferenceType.ADHOC:var key1=entityRef2.BusinessKey is Guid?(Guid)entityRef2.BusinessKey:Guid.Parse(entityRef2.BusinessKey.ToString());return manager.GetEntityInstance(entityRef2.EntityId.Value,key1,false);case EntityReferenceType.FILEUPLOAD:var key2=entityRef2.BusinessKey is Guid?(Guid)entityRef2.BusinessKey:Guid.Parse(entityRef2.BusinessKey.ToString());return manager.GetEntityInstance(entityRef2.EntityId.Value,key2,true);case EntityReferenceType.PREDEFINED:var key3=entityRef2.BusinessKey is Guid?(Guid)entityRef2.BusinessKey:Guid.Parse(entityRef2.BusinessKey.ToString());return manager.GetPredefinedValue(entityRef2.EntityId.Value,key3,propertyName);default:return Data[propertyName];}}}
/// <summary>
/// Goes straight to setValue, so it changes Data without logging any scope action.
/// </summary>
public override void SetPropertyValue(string propertyName,object newValue){setValue(propertyName,newValue);}
/// <summary>
/// Replays, in the order the log returns them, the adhoc attribute actions that the log holds for
/// this entity's surrogate key.
/// </summary>
public override void applyChanges(IHistoryLog histLog){foreach(var actionsXAtribute in histLog.GetAdhocAttributeActions(getSurrogateKey())){applyChange((ScopeAction)actionsXAtribute);}}
/// <summary>
/// File upload records, plain or ECM, are left out of system attribute handling.
/// </summary>
protected override bool IsEntityToApplySystemAttrib(IBaseEntity entity){var result=true;if(entity is FileUploadRecord||entity is ECMFileUploadRecord){result=false;}
return result;}
/// <summary>
/// The lookup yields None when no action is found or the one found is not an adhoc set action; the
/// builder stamps TIME_STAMP_ATTRIBUTE with the current time in milliseconds and runs the callback
/// before returning the action.
/// </summary>
Option<SetXPathAdhocEntityAction>FindBaCreatedTimeAttributeEntityAction()=>Optional(BaseEntity.FindBaCreatedTimeAttributeEntityAction(getClassName(),getId(),_historyLog)as SetXPathAdhocEntityAction);SetXPathAdhocEntityAction BuildBaCreatedTimeAttributeAction(Action<IScopeAction>postBuildAction){var newAction=ScopeActionFactory.getSetXPathAdhocEntityAction(getGuidEnt(),getSurrogateKey(),TIME_STAMP_ATTRIBUTE,BAPropertyUtils.CurrentTimeMillis(),0);postBuildAction(newAction);return newAction;}
/// <summary>
/// The three checks below are independent rather than alternatives. A collection delete removes the
/// reference whose key equals the action's value; an add handles only BaseEntity values, storing
/// the surrogate key as FILEUPLOAD or ADHOC without an EntityId and creating the list on first use.
/// </summary>
public override void applyChange(ScopeAction action){try{if(action is AdhocCollectionAction collectionAction){if(collectionAction.Delete){if(Data.ContainsKey(collectionAction.getAttributeName())){var index=((ArrayList)Data[collectionAction.getAttributeName()]).Cast<BaseEntityReference>().ToList().FindIndex(obj=>(obj.BusinessKey.Equals(collectionAction.getNewValue())));((ArrayList)Data[collectionAction.getAttributeName()]).RemoveAt(index);}}
else switch(collectionAction.getNewValue()){case BaseEntity entity:var entityReference=new BaseEntityReference();entityReference.BusinessKey=entity.getSurrogateKey();entityReference.Type=
entity is GenericFileUploadRecord?EntityReferenceType.FILEUPLOAD:EntityReferenceType.ADHOC;if(Data.ContainsKey(collectionAction.getAttributeName())){((ArrayList)Data[collectionAction.getAttributeName()]).Add(entityReference);}
else{var collection=new ArrayList();collection.Add(entityReference);Data[collectionAction.getAttributeName()]=collection;}
break;}}
// A list attribute loses the entry keyed by RecordId, and a single attribute is set to null; in
// both cases the action is queued in ActionsToDelete.
if(action is DeleteAdhocFileUploadAction deleteAdhocFileUploadAction){if(Data[deleteAdhocFileUploadAction.getAttributeName()]is ArrayList){var index=((ArrayList)Data[deleteAdhocFileUploadAction.getAttributeName()]).Cast<BaseEntityReference>().ToList().FindIndex(obj=>(obj.BusinessKey.Equals(deleteAdhocFileUploadAction.RecordId)));((ArrayList)Data[deleteAdhocFileUploadAction.getAttributeName()]).RemoveAt(index);}
else{Data[deleteAdhocFileUploadAction.getAttributeName()]=null;}
addActionToDelete(deleteAdhocFileUploadAction);}
// Continues only for a set action aimed at this entity definition whose key matches this instance.
// The key is parsed as a Guid when a Guid is set and as a long when the id is positive, so both
// must match when both exist.
if(!(action is SetXPathAdhocEntityAction setValueAction)||setValueAction.GetEntityGuid()!=getGuidEnt()||(GetGuid()!=Guid.Empty&&Guid.Parse(setValueAction.BusinessKey)!=GetGuid()||getId()>0&&long.Parse(setValueAction.BusinessKey)!=getId()||!(action is AdhocAttributeAction adhocAttributeAction))){return;}
// A related entity takes on this entity's history log and persistence manager before it is stored.
// Text up to the first dot is dropped from the attribute name, so "Order.total" becomes "total"
// and "a.b.c" becomes "b.c".
var newValue=adhocAttributeAction.getNewValue();switch(adhocAttributeAction){case SetXPathAdhocEntityAction _:(newValue as BaseEntity)?.setHistoryLog(getHistoryLog());(newValue as BaseEntity)?.setPersistenceManager(getPersistenceManager());var property=adhocAttributeAction.getAttributeName();var pos=property.IndexOf('.');if(pos>-1){property=property.Substring(pos+1);}
setValue(property,newValue);break;default:throw new NotSupportedException("Action not supported. Action: "+adhocAttributeAction);}}
catch(MissingMethodException e){throw new PrireNor.Util.PrireNorRuntimeException(e);}
catch(PrireNor.PAL.BeanUtils.BABeanUtilsException e){throw new PrireNor.Util.PrireNorRuntimeException(e);}}
/// <summary>
/// The entity-definition Guid, kept apart from the instance Guid; setValue stores it as a
/// reference's EntityId, and applyChange matches set actions against it.
/// </summary>
public override Guid getGuidEnt(){return _entityGuid;}
public void SetGuidEnt(Guid entityGuid){_entityGuid=entityGuid;}
public bool HasPredefinedValues(){return _isPredefined;}
/// <summary>
/// Equality uses only the entity name and the instance Guid, ignoring id and Data.
/// </summary>
public override bool Equals(object obj){var entity=obj as BaseEntity;return entity!=null&&entity.getEntityName().Equals(getEntityName())&&entity.GetGuid()==GetGuid();}
/// <summary>
/// Maps the schema type of the named property to a type name: the short class name for File, Image,
/// Entity and StakeHolder, and the full CLR name, such as System.Double, for scalars and
/// collections. The result is null when there is no schema, no matching property or a type not
/// listed.
/// </summary>
public override string GetPropertyTypeString(string propertyName){if(GlobalSchema!=null){var schemaProperty=GlobalSchema.Properties.FirstOrDefault(x=>x.Name==propertyName)?.Type;if(schemaProperty.HasValue){switch(schemaProperty.Value){case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.File:case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Image:return nameof(GenericFileUploadRecord);case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Entity:case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.StakeHolder:return nameof(GenericBaseEntity);case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Text:return typeof(string).ToString();case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Amount:case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Number:return typeof(double).ToString();case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Date:return typeof(DateTime).ToString();case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Bool:return typeof(bool).ToString();case Prirenor.Metadata.Process.AdHoc.AdhocPropertyType.Collection:return typeof(ArrayList).ToString();}}
return null;}
return null;}
/// <summary>
/// These members are not supported for adhoc entities and always throw InvalidOperationException.
/// </summary>
public override IBaseEntity addRelation(string path,long id)=>throw new InvalidOperationException("Operation addRelation is not allowed in this context.");
public override int getIdEnt()=>throw new InvalidOperationException("Operation getIdEnt is not allowed in this context.");
public override string toXML()=>throw new InvalidOperationException("this operation is not allowed in this context");
public override string GetFactOwnerAttribute(string factKey)=>throw new InvalidOperationException("Operation GetFactOwnerAttribute is not allowed in this context.");
public override bool ExistsFactOwnerAttribute(string factKey)=>throw new InvalidOperationException("Operation ExistsFactOwnerAttribute is not allowed in this context");
/// <summary>
/// Default GetEntityFunction, looking up entity definitions by Guid.
/// </summary>
CEntity getEntity(Guid entityGuid){return CEntityManager.GetEntity(entityGuid);}
/// <summary>
/// Appends a reference keyed by the value's surrogate key and creates the list on first use. It
/// then logs a non-delete collection action carrying the entity itself, which applyChange turns
/// back into a reference of the same kind.
/// </summary>
void setRelationValue(string property,IBaseEntity value,EntityReferenceType refType){var newRelation=new BaseEntityReference{BusinessKey=value.getSurrogateKey(),Type=refType};if(Data.ContainsKey(property)){((ArrayList)Data[property]).Add(newRelation);}
else{var newRelations=new ArrayList();newRelations.Add(newRelation);Data[property]=newRelations;}
var adhocCollectionAction=ScopeActionFactory.getAdhocCollectionAction(getSurrogateKey(),property,value,false);getHistoryLog().add(adhocCollectionAction);}
/// <summary>
/// Created lazily, so ActionsToDelete stays null until the first file deletion is applied.
/// </summary>
void addActionToDelete(AdhocAttributeAction action){if(ActionsToDelete==null){ActionsToDelete=new List<AdhocAttributeAction>();}
ActionsToDelete.Add(action);}
/// <summary>
/// Entity values become references. Master, Detail, System and External entities are keyed by
/// numeric id as PRIRENOR. Any other entity must be a GenericBaseEntity keyed by its instance Guid,
/// with PREDEFINED taking precedence over FILEUPLOAD and ADHOC as the fallback. getEntityType must
/// return a value.
/// </summary>
void setValue(string propertyName,object newValue){if(newValue is BaseEntity entity){var objRefEnt=new BaseEntityReference();switch((EntityType)entity.getEntityType().Value){case EntityType.Master:case EntityType.Detail:case EntityType.System:case EntityType.External:objRefEnt.BusinessKey=entity.getId();objRefEnt.Type=EntityReferenceType.PRIRENOR;objRefEnt.EntityId=entity.getGuidEnt();break;default:objRefEnt.BusinessKey=entity.GetGuid();objRefEnt.EntityId=entity.getGuidEnt();if(((GenericBaseEntity)entity)._isPredefined){objRefEnt.Type=EntityReferenceType.PREDEFINED;}
else if(entity is GenericFileUploadRecord){objRefEnt.Type=EntityReferenceType.FILEUPLOAD;}
else{objRefEnt.Type=EntityReferenceType.ADHOC;}
break;}
// Replaces whatever the attribute held before, including a collection list.
Data[propertyName]=objRefEnt;}
else{Data[propertyName]=newValue;}}}}
