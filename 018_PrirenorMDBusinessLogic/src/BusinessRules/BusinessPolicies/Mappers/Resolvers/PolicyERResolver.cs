/*
 * Translates between the integer keys and the Guid keys of applications, workflow classes,
 * workflows, entities, BA definitions and scope definitions, and also finds an application's
 * entity. Each lookup that queries gets the database factory and opens its own data provider in a
 * using block. It then binds one parameter, runs one scalar query and disposes the provider, so no
 * connection or state is shared between calls. Int-to-Guid methods parse the scalar's string form
 * with the Guid constructor, while Guid-to-int methods pass the scalar to Convert.ToInt32. The
 * vocabulary definition mapper calls the entity pair.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class PolicyERResolver : IERResolver
    {
        /// <summary>
        /// If the scalar comes back null, Convert.ToString yields an empty string and the Guid
        /// constructor throws FormatException. An unmatched id therefore fails instead of returning
        /// Guid.Empty.
        /// </summary>
        public Guid GetApplicationId(Int32 id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT guidApplication from APPLICATION where idApplication = @idApplication";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@idApplication", EDataType.Int, 4, id);

                return new Guid(Convert.ToString(dataProvider.RunQueryScalar(sql)));
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns a null scalar into 0, so an unmatched Guid returns 0 rather than
        /// throwing. A DBNull scalar would raise InvalidCastException instead.
        /// </summary>
        public int GetApplicationId(System.Nullable<System.Guid> id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT idApplication  from APPLICATION where guidApplication = @guidApplication";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@guidApplication", EDataType.Text, 4, id);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        /// <summary>
        /// Same lookup pattern as GetApplicationId(Int32), run against WFCLASS; an unmatched id
        /// throws FormatException in the same way.
        /// </summary>
        public Guid GetWorkflowClassId(Int32 id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT guidWFClass from WFCLASS where idWfClass = @idWfClass";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@idWfClass", EDataType.Int, 4, id);

                return new Guid(Convert.ToString(dataProvider.RunQueryScalar(sql)));
            }
        }

        /// <summary>
        /// Reverse of GetWorkflowClassId(Int32); as with GetApplicationId(Guid?), a null scalar
        /// gives 0.
        /// </summary>
        public Int32 GetWorkflowClassId(Nullable<Guid> id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT idWfClass from WFCLASS where guidWFClass = @guidWFClass";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@guidWfClass", EDataType.Text, 4, id);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        /// <summary>
        /// Same int-to-Guid pattern, against WORKFLOW.
        /// </summary>
        public Guid GetWorkflowId(Int32 id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT guidWorkflow from WORKFLOW where idWorkflow = @idWorkflow";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@idWorkflow", EDataType.Int, 4, id);

                return new Guid(Convert.ToString(dataProvider.RunQueryScalar(sql)));
            }
        }

        public Int32 GetWorkflowId(System.Nullable<System.Guid> id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT idWorkflow from WORKFLOW where guidWorkflow = @guidWorkflow";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@guidWorkflow", EDataType.Text, 4, id);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        /// <summary>
        /// An id of 0 or -1 returns Guid.Empty without touching the database. GetDefinitionBE calls
        /// this only for ids above 0, and GetDefinitionVO produces 0 when no entity Guid is
        /// present.
        /// </summary>
        public Guid GetEntityId(Int32 id)
        {
            if (id == 0 || id == -1)
            {
                return Guid.Empty;
            }

            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT guidEnt from ENTITY where idEnt = @idEnt";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@idEnt", EDataType.Int, 4, id);

                return new Guid(Convert.ToString(dataProvider.RunQueryScalar(sql)));
            }
        }

        /// <summary>
        /// Called by GetDefinitionVO only when the related-entity Guid has a value. The result
        /// becomes idRelatedEntity on the legacy definition.
        /// </summary>
        public Int32 GetEntityId(System.Nullable<System.Guid> id)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT idEnt from ENTITY where guidEnt = @guidEnt";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@guidEnt", EDataType.Text, 4, id);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        public Int32 GetApplicationEntity(Int32 idApp)
        {
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                String query = "SELECT idEnt FROM ENTITY INNER JOIN APPLICATION ON ENTITY.entName = APPLICATION.appName WHERE idApplication = @idEnt";

                dataProvider.AddParameter("@idEnt", EDataType.Int, 4, idApp);

                return Convert.ToInt32(dataProvider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Calls ToString on the scalar directly, so unlike the Convert.ToString lookups, a null
        /// result would throw NullReferenceException before any parsing.
        /// </summary>
        public Guid GetDefinitionId(int idDefinition)
        {
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                String query = "SELECT guidBADefinition FROM BADefinition WHERE idBADefinition = @idBADefinition";

                dataProvider.AddParameter("@idBADefinition", EDataType.Int, 4, idDefinition);

                return new Guid(dataProvider.RunQueryScalar(query).ToString());
            }
        }

        /// <summary>
        /// This overload takes a non-nullable Guid, unlike the other Guid-to-int lookups, and that
        /// is all that separates it from the Int32 overload below.
        /// </summary>
        public int GetScopeDefinitionId(System.Guid idScopeDef)
        {
            var databaseFactory = CDatabaseFactory.getDatabaseFactory();
            var sql = "SELECT idScopeDef FROM BASCOPEDEF WHERE guidScopeDef = @scopeDefGuid";
            using (var dataProvider = databaseFactory.createDataProvider())
            {
                dataProvider.AddParameter("@scopeDefGuid", EDataType.Text, 4, idScopeDef);

                return Convert.ToInt32(dataProvider.RunQueryScalar(sql));
            }
        }

        public Guid GetScopeDefinitionId(Int32 idScopeDef)
        {
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                String query = "SELECT guidScopeDef FROM BASCOPEDEF WHERE idScopeDef = @idscope";

                dataProvider.AddParameter("@idscope", EDataType.Int, 4, idScopeDef);

                return new Guid(dataProvider.RunQueryScalar(query).ToString());
            }
        }
    }
}
