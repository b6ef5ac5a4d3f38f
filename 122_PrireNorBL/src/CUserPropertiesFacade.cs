/*
 * Reads and writes the user properties defined in USERPROPERTY. Metadata decides whether each
 * property is simple, a single relation or a multiple relation from which columns are set. Values
 * then builds the matching values: simple and single-relation values come from the user's WFUSER
 * entity row, and multiple-relation values come from fact table keys. Updates and creation write
 * only through the entity row. The MultMult methods change fact table rows and return freshly read
 * values. Metadata is read again on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Defs.BL.Organization.UserProperty;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the user properties (042's CSite.oBLUserProperties): the USERPROPERTY
    /// rows and their attributes; values on the user's row of WFUSER through 035's entity manager, the
    /// multiple relations in their fact tables through 035's CFactDA.
    /// </summary>
    public class CUserPropertiesFacade : IUserPropertiesFacade
    {
        public CUserPropertiesTO GetUserPropertiesForUser(int iIdUSer)
        {
            CUserPropertiesMetadataTO metadata = Metadata();
            return new CUserPropertiesTO(metadata, Values(metadata, iIdUSer));
        }

        public CUserPropertiesTO GetUserPropertiesForNewUser()
        {
            // A new user's properties: the metadata with empty values.
            CUserPropertiesMetadataTO metadata = Metadata();
            // With a null user id, no user row is read and multiple relations get an empty key
            // set, so no related instances are selected.
            return new CUserPropertiesTO(metadata, Values(metadata, null));
        }

        public void UpdateUserProperties(int iIdUser, CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger)
        {
            // The changed simple and single-relation values are written to the user's row (035's entity manager).
            CUserPropertiesMetadataTO metadata = Metadata();
            CEntity user = null;
            // Only values marked Updated are written. Multiple relations are skipped here because
            // they are kept in fact tables.
            foreach (CUserPropertyValueTO value in oUserPropertyValues.Values.Where(value => value.Updated && !value.IsMultipleMultipleRelation))
            {
                // The user row is loaded only when the first change is found, so a call with no
                // changes never loads or updates it.
                user = user ?? CEntityManager.GetEntity(UserEntityId(), iIdUser);
                // The column is the property's attribute name. A simple value is written as it is,
                // and a single relation is written as the chosen row's IdValue.
                user.Attributes[Row(value.Id)["attribName"].ToString()].Value = value.IsSimpleType ? value.SimpleTypeValue.Value : value.SingMultValue.IdValue;
            }
            if (user != null)
            {
                user.Update();
            }
        }

        public CUserPropertiesValuesTO AddRelatedEntityToMultMult(int iIdUser, int iIdUserProperty, int iIdAddEntityInstance, int idAdminUser)
        {
            DataRow fact = Row(iIdUserProperty);
            // The fact row pairs the user, under the left entity's surrogate key column, with the
            // chosen instance, under the right entity's column.
            new CFactDA().AddEntityKeyToFactTable(fact["factSrc"].ToString(), KeyOf(fact["idLeftEntity"]), iIdUser, KeyOf(fact["idRightEntity"]), iIdAddEntityInstance);
            // The values are read again after the change, so the caller sees the fact table as it
            // now stands.
            return Values(Metadata(), iIdUser);
        }

        public CUserPropertiesValuesTO RemoveRelatedEntityFromMultMult(int iIdUser, int iIdUserProperty, int iIdRemoveEntityInstance, int idAdminUser)
        {
            DataRow fact = Row(iIdUserProperty);
            new CFactDA().DeleteEntityKeyFromFactTable(fact["factSrc"].ToString(), KeyOf(fact["idLeftEntity"]), iIdUser, KeyOf(fact["idRightEntity"]), iIdRemoveEntityInstance);
            return Values(Metadata(), iIdUser);
        }

        public int CreateUserPropertiesForNewUser(CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger)
        {
            // A new row of the user entity with the given simple and single-relation values; its id is returned.
            CEntity user = CEntityManager.GetEntity(UserEntityId());
            foreach (CUserPropertyValueTO value in oUserPropertyValues.Values.Where(value => !value.IsMultipleMultipleRelation))
            {
                // Null values, including a missing single-relation choice, are not assigned to the
                // new row.
                object data = value.IsSimpleType ? value.SimpleTypeValue.Value : value.SingMultValue == null ? null : value.SingMultValue.IdValue;
                if (data != null)
                {
                    user.Attributes[Row(value.Id)["attribName"].ToString()].Value = data;
                }
            }
            // Add returns the new row's key, which is converted to int.
            return Convert.ToInt32(user.Add());
        }

        public void Dispose()
        {
        }

        /// <summary>The user properties (USERPROPERTY) with their attribute and, for the multiple relations, their fact.</summary>
        private const string PropertiesSql = "SELECT USERPROPERTY.*, ATTRIB.attribName, ATTRIB.attribType, ATTRIB.attribSize, ATTRIB.idEntRelated,"
            + " FACT.factSrc, FACT.idLeftEntity, FACT.idRightEntity FROM USERPROPERTY LEFT JOIN ATTRIB ON ATTRIB.idAttrib = USERPROPERTY.idAttrib"
            + " LEFT JOIN FACT ON FACT.idFact = USERPROPERTY.idFact";

        /// <summary>
        /// The LEFT JOINs keep properties without an attribute or fact, so attribName, factSrc and
        /// the entity ids may be DBNull.
        /// </summary>
        private static DataRow Row(int idUserProperty)
        {
            return BLData.Row(PropertiesSql + " WHERE USERPROPERTY.idUserProperty = @idUserProperty", "@idUserProperty", idUserProperty);
        }

        private static int UserEntityId()
        {
            return BLData.Int("SELECT idEnt FROM ENTITY WHERE entSrc = @entSrc", "@entSrc", "WFUSER");
        }

        /// <summary>The fact table's column of an entity: its surrogate key (035's fact tables).</summary>
        private static string KeyOf(object idEntity)
        {
            return CEntityManagerMD.GetEntityMD(Convert.ToInt32(idEntity)).SurrogateKey;
        }

        private static bool Flag(DataRow row, string column)
        {
            // DBNull counts as false, so an empty flag column turns the option off.
            return row[column] != DBNull.Value && Convert.ToBoolean(row[column]);
        }

        private static CEntityInstancesTO Instances(int idEntity, IEnumerable<object> keys)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            // Keys are compared as text, so an int and a long with the same digits match. A null
            // key list keeps every row, and an empty list keeps none.
            List<object> wanted = keys == null ? null : keys.Select(key => (object)key.ToString()).ToList();
            List<CEntityInstanceValueNameTO> values = new List<CEntityInstanceValueNameTO>();
            foreach (DataRow row in entity.GetDataTable(entity.DisplayAttrib, entity.DisplayAttrib).Rows)
            {
                if (wanted == null || wanted.Contains(row[entity.SurrogateKey].ToString()))
                {
                    values.Add(new CEntityInstanceValueNameTO(row[entity.SurrogateKey], row[entity.DisplayAttrib].ToString()));
                }
            }
            return new CEntityInstancesTO(entity.DisplayAttrib, entity.SurrogateKey, entity.ParentEntityAttribute, values);
        }

        private static CUserPropertiesMetadataTO Metadata()
        {
            List<CUserPropertyMetadataTO> properties = new List<CUserPropertyMetadataTO>();
            foreach (DataRow row in BLData.Table(PropertiesSql + " ORDER BY USERPROPERTY.upDisplayOrder").Rows)
            {
                // A fact makes a multiple relation. Otherwise a related entity makes a single
                // relation, and otherwise the property is simple. For example, idFact null and
                // idEntRelated 7 gives a single relation listing all rows of entity 7.
                bool multiple = row["idFact"] != DBNull.Value, single = !multiple && row["idEntRelated"] != DBNull.Value, simple = !multiple && !single;
                // An empty display order or attribute size becomes 0. Only the part for the
                // property's kind is filled, and the other parts are null.
                properties.Add(new CUserPropertyMetadataTO(simple, single, multiple, Convert.ToInt32(row["idUserProperty"]), row["userPropertyName"].ToString(),
                    row["userPropertyDisplayName"].ToString(), (EUserPropertyType)Convert.ToInt32(row["idUserPropertyType"]), Flag(row, "upEditable"), Flag(row, "upVisible"),
                    Flag(row, "upRequired"), row["upDisplayOrder"] == DBNull.Value ? 0 : Convert.ToInt32(row["upDisplayOrder"]),
                    simple ? new CUserPropertyMetadataSimpleTypeTO(row["attribName"].ToString(), (EDataType)Convert.ToInt32(row["attribType"]), row["attribSize"] == DBNull.Value ? 0 : Convert.ToInt32(row["attribSize"])) : null,
                    single ? new CUserPropertyMetadataSingMultTO(true, false, Convert.ToInt32(row["idEntRelated"]), Instances(Convert.ToInt32(row["idEntRelated"]), null)) : null,
                    multiple ? new CUserPropertyMetadataMultMultTO(true, false, Instances(Convert.ToInt32(row["idRightEntity"]), null)) : null,
                    Flag(row, "upUserAdministrable"), false, Flag(row, "upIsBasic")));
            }
            return new CUserPropertiesMetadataTO(properties.ToArray());
        }

        /// <summary>The user's values of each property (none for a new user): the row's columns and the fact tables' keys.</summary>
        private static CUserPropertiesValuesTO Values(CUserPropertiesMetadataTO metadata, int? idUser)
        {
            CEntity user = idUser.HasValue ? CEntityManager.GetEntity(UserEntityId(), idUser.Value) : null;
            List<CUserPropertyValueTO> values = new List<CUserPropertyValueTO>();
            foreach (CUserPropertyMetadataTO property in metadata.Properties)
            {
                // Each property's row is queried again, so there is one query per property.
                DataRow row = Row(property.Id);
                // The value is read only when a user row exists and the property has an attribute.
                // Otherwise it stays null.
                object value = user != null && row["attribName"] != DBNull.Value ? user.Attributes[row["attribName"].ToString()].Value : null;
                CEntityInstancesTO related = null;
                if (property.IsMultipleMultipleRelation)
                {
                    // For an existing user, the right-entity keys paired with the user id in the
                    // fact table become the selected instances. A new user gets an empty set, so
                    // none are selected.
                    IEnumerable<object> keys = idUser.HasValue
                        ? new CFactDA().GetChildEntitiesIDsForMultipleMultiple(row["factSrc"].ToString(), KeyOf(row["idLeftEntity"]), idUser.Value, KeyOf(row["idRightEntity"])).AsEnumerable().Select(key => key[0])
                        : Enumerable.Empty<object>();
                    related = Instances(Convert.ToInt32(row["idRightEntity"]), keys);
                }
                values.Add(new CUserPropertyValueTO(property.Id, property.IsSimpleType, property.IsSingleMultipleRelation, property.IsMultipleMultipleRelation,
                    property.IsSimpleType ? new CUserPropertyValueSimpleTypeTO(property.SimpleTypeMetadata.Type, value) : null,
                    property.IsSingleMultipleRelation ? new CEntityInstanceValueNameTO(value) : null, related));
            }
            return new CUserPropertiesValuesTO(values.ToArray());
        }
    }
}
