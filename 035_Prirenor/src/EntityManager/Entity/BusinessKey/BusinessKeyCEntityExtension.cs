/*
 * Finds, describes and packages CEntity instances by their business key. FindInstance tries the
 * instance Guid first and then falls back to a WHERE clause built from column name/value pairs;
 * either lookup counts only when the entity list returns exactly one row. BuildColumnValuesVO
 * turns the business key attributes into name/value pairs, or uses the surrogate key when there
 * are none. BuildDataText renders those pairs as text, and DisplayAttribValue and
 * CreateBusinessKeyValuesVO reuse both for master entities.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Interfaces.Entities;
using PrireNor.EntityManager.Entity;
using LanguageExt;
using System;
using System.Collections.Generic;
using static LanguageExt.Prelude;

namespace PrireNor.EntityManager.Entity.BusinessKey
{
    public static class BusinessKeyCEntityExtension
    {
        /// <summary>
        /// Returns None when neither lookup finds exactly one match; the key-column lookup runs
        /// only if the Guid lookup found nothing.
        /// </summary>
        public static Option<CEntity> FindInstance( this CEntity e, BusinessKeyValuesVO bkvVO ) {
            var cEntityOption = GetCEntityByInstanceGuid( e, bkvVO.EntityvalueGuid );
            if ( cEntityOption.IsNone ) {
                cEntityOption = GetCEntityByBusinessKey( e, bkvVO.ColumnValues );
            }
            return cEntityOption;
        }

        public static string DisplayAttribValue( this CEntity e ) {
            // A master entity gets text built from its key values, such as Customer, Code = 'C1'.
            // Any other type returns its stored display value unchanged.
            if ( EntityType.Master.Equals( e.Type ) ) {
                return BuildDataText( e, () => {
                    return BuildColumnValuesVO( e );
                } );
            }
            return e.DisplayAttribValue;
        }

        public static Option<BusinessKeyValuesVO> CreateBusinessKeyValuesVO( this CEntity e ) {
            var result = new Option<BusinessKeyValuesVO>();
            // Non-master entities leave result as None. The pairs are built once, and the lambda
            // passed to BuildDataText returns that same list, so DataText and ColumnValues
            // describe identical values.
            if ( EntityType.Master.Equals( e.Type ) ) {
                var columnValueVOs = e.BuildColumnValuesVO();
                result = new BusinessKeyValuesVO {
                    ContextEntity = e.Name,
                    DataText = BuildDataText(e,() => columnValueVOs ),
                    ColumnValues = columnValueVOs,
                    DisplayAttribute = e.DisplayAttribValue,
                    EntityvalueGuid = e.GUID
                };

            }
            return result;
        }

        private static Option<CEntity> GetCEntityByInstanceGuid( CEntity e, Guid? iGuid ) {
            Option<CEntity> result = Option<CEntity>.None;
            // A null Guid or Guid.Empty skips the query and yields None.
            if ( iGuid.HasValue ) {
                Guid emptyGuid = Guid.Empty;
                if ( !emptyGuid.Equals( iGuid ) ) {
                    var filterWhere = $"{e.SurrogateGuidKeyV2} = '{iGuid}'";
                    var arrCEntities = e.GetEntityList( string.Empty, string.Empty, filterWhere, string.Empty, false );
                    if ( arrCEntities != null && arrCEntities.Length == 1 ) {
                        result = Some( arrCEntities[0] );
                    }
                }
            }
            return result;
        }

        private static Option<CEntity> GetCEntityByBusinessKey( CEntity e, List<ColumnValueVO> columns ) {
            Option<CEntity> result = Option<CEntity>.None;
            var countColumnValueVO = columns?.Count;
            // A null list makes the count null, and null > 0 is false, so a null or empty list
            // returns None without querying. Any column that is not a key column also gives None.
            if ( countColumnValueVO > 0 && AreKeyColumns( e, columns ) ) {
                // Each pair gets a leading " AND ", single quotes in values are doubled, and
                // Substring(5) drops the first prefix: Code=AB and Region=O'N become Code = 'AB'
                // AND Region = 'O''N'.
                var stringAndWhere = columns.Fold( string.Empty,
                    (s, columnValueVO) => s + " AND " + columnValueVO.Name + " = '" + columnValueVO.Value?.Replace( "'", "''" ) + "'" ).Substring( 5 );
                var arrCEntities = e.GetEntityList( string.Empty, string.Empty, stringAndWhere, string.Empty, false );
                if ( arrCEntities != null && arrCEntities.Length == 1 ) {
                    result = Some( arrCEntities[0] );
                }
            }
            return result;
        }

        private static bool AreKeyColumns( CEntity e, List<ColumnValueVO> columns ) {
            // Names match case-insensitively against the business key attribute names plus the
            // surrogate key when it is set. A null column or null name rejects the whole list, and
            // an empty list returns true.
            var keyNames = new System.Collections.Generic.HashSet<string>( StringComparer.OrdinalIgnoreCase );
            foreach ( var attribute in e.BizKeyAttributes ) {
                keyNames.Add( attribute.Name );
            }
            if ( !string.IsNullOrEmpty( e.SurrogateKey ) ) {
                keyNames.Add( e.SurrogateKey );
            }
            foreach ( var column in columns ) {
                if ( column?.Name == null || !keyNames.Contains( column.Name ) ) {
                    return false;
                }
            }
            return true;
        }

        public static string BuildDataText( this CEntity e, Func<List<ColumnValueVO>> columnValueVOBuilder ) {
            // Pairs are joined with ", " after the entity name, so two pairs give Order, A = '1',
            // B = '2', and no pairs give the name followed by ", ".
            var valuesText = columnValueVOBuilder()
                .Fold( string.Empty, (s, c) => {
                    if ( s != string.Empty ) {
                        s += ", ";
                    }
                    return s + c.Name + " = '" + c.Value + "'";
                } );
            return e.Name + ", " + valuesText;
        }

        public static List<ColumnValueVO> BuildColumnValuesVO( this CEntity e ) {
            var columnValues = new List<ColumnValueVO>();
            if ( e.BizKeyAttributes.Length > 0 ) {
                // The fold ignores its accumulator: each step adds to the captured list and
                // returns it. The result has one pair per business key attribute, in array order,
                // with each value converted by ToString or null when the attribute value is null.
                columnValues = e.BizKeyAttributes.Fold(columnValues, (d, s) => {
                    columnValues.Add(new ColumnValueVO { Name = s.Name, Value = e.Attributes[s.Name]?.Value?.ToString() });
                    return columnValues;
                } );
            }
            else {
                columnValues.Add(new ColumnValueVO { Name = e.SurrogateKey, Value = e.SurrogateKeyValue?.ToString() });
            }

            return columnValues;
        }
    }
}
