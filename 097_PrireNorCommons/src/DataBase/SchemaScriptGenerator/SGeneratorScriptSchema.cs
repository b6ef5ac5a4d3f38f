/*
 * Generates database schema change scripts by rendering DotLiquid templates, with one set parsed
 * up front for SQL Server and another for every other provider. GenerateScriptForTable dispatches
 * on the table's action; altering walks the table's actions in order and renders each column,
 * index or constraint change as its own line. Each render passes the table, plus the column or
 * constraint, to the template under the local variable's name. The constraint and constraint-query
 * templates are loaded only for SQL Server.
 */
using System.Text;
using PrireNor.Commons.DataBase.Model.SchemaScriptGenerator;
using PrireNor.Commons.DataBase.SchemaScriptGenerator.DBSqlServer;
using DotLiquid;
using Prirenor.DA.Defs;

namespace PrireNor.Commons.DataBase.SchemaScriptGenerator
{
    
    public class SGeneratorScriptSchema
    {
        private Template dropTemplateColumn;
        private Template addTemplateColumn;
        private Template alterTemplateColumn;
        private Template dropTemplateTable;        
        private Template addTemplatePk;
        private Template dropTemplatePk;
        private Template dropConstraint;
        private Template addDefaultConstraint;
        private Template selectConstraintsByTable;
        private Template addDefaultConstraintsToParameter;
        private Template addTable;

        public SGeneratorScriptSchema(EProviderType providerType)
        {
            // RegisterFilter is static in DotLiquid, so ColumnFilter becomes available to every
            // template and is registered again with each new instance.
            Template.RegisterFilter(typeof(ColumnFilter));
            // Any provider other than SqlServer gets the Oracle templates.
            if (providerType == EProviderType.SqlServer)
            {
                LoadTemplatesForSqlServer();
            }
            else
            {
                LoadTemplatesForOracle();
            }
        }

        public string GenerateScriptForTable(STable schemaTable)
        {
            if (schemaTable.SchemaActionType == SchemaActionType.Drop)
            {
                return GenerateScriptToDropTable(schemaTable);
            }
            else if (schemaTable.SchemaActionType == SchemaActionType.Alter)
            {
                return GenerateScriptToAlterTable(schemaTable);
            }
            else if (schemaTable.SchemaActionType == SchemaActionType.Add)
            {
                return GenerateScriptToAddTable(schemaTable);
            }

            // An action outside Drop, Alter and Add renders nothing.
            return string.Empty;
        }

        private string GenerateScriptToAddTable(STable schemaTable)
        {
            // The anonymous property takes its name from the variable, so templates see it as
            // schemaTable; renaming the variable changes the name templates must use.
            Hash hash = Hash.FromAnonymousObject(new { schemaTable });
            return addTable.Render(hash);
        }

        /// <summary>
        /// Renders the selectConstraintsByTable template, which is loaded only for SQL Server.
        /// </summary>
        public string GenerateSelectConstraintsByTable(STable schemaTable)
        {
            Hash hash = Hash.FromAnonymousObject(new { schemaTable });
            return selectConstraintsByTable.Render(hash);
        }

        /// <summary>
        /// Its template is also loaded only for SQL Server.
        /// </summary>
        public string GenerateScriptForAddDefaultConstraintsToParameter(STable schemaTable)
        {
            Hash hash = Hash.FromAnonymousObject(new { schemaTable });
            return addDefaultConstraintsToParameter.Render(hash);
        }

        private string GenerateScriptToDropTable(STable schemaTable)
        {
            Hash hash = Hash.FromAnonymousObject(new { schemaTable });
            return dropTemplateTable.Render(hash);
        }

        private string GenerateScriptForColumn(STable schemaTable, SColumn schemaColumn)
        {
            // Templates receive both schemaTable and schemaColumn.
            Hash hash = Hash.FromAnonymousObject(new { schemaTable, schemaColumn });

            if (schemaColumn.SchemaActionType == SchemaActionType.Drop)
            {
                return dropTemplateColumn.Render(hash);
            }
            else if (schemaColumn.SchemaActionType == SchemaActionType.Alter)
            {
                return alterTemplateColumn.Render(hash);
            }
            else if (schemaColumn.SchemaActionType == SchemaActionType.Add)
            {
                return addTemplateColumn.Render(hash);
            }

            // Other column actions produce an empty line in the alter script.
            return string.Empty;
        }

        /// <summary>
        /// Parses each template from the SQL Server resources once, so every render reuses the
        /// parsed form.
        /// </summary>
        private void LoadTemplatesForSqlServer()
        {
            dropTemplateColumn = Template.Parse(Resources.DropColumn);
            addTemplateColumn = Template.Parse(Resources.AddColumn);
            dropTemplateTable = Template.Parse(Resources.DropTable);
            addTemplatePk = Template.Parse(Resources.AddPrimaryKey);
            dropTemplatePk = Template.Parse(Resources.DropPrimaryKey);
            alterTemplateColumn = Template.Parse(Resources.AlterColumn);
            dropConstraint = Template.Parse(Resources.DropConstraint);
            addDefaultConstraint = Template.Parse(Resources.AddDefaultConstraint);
            selectConstraintsByTable = Template.Parse(Resources.SelectConstraintsByTable);
            addDefaultConstraintsToParameter = Template.Parse(Resources.AddDefaultConstraintsToParameter);
            addTable = Template.Parse(Resources.AddTable);
        }

        /// <summary>
        /// Loads seven templates; the constraint and constraint-query templates stay unset for
        /// Oracle.
        /// </summary>
        private void LoadTemplatesForOracle()
        {
            dropTemplateColumn = Template.Parse(DBOracle.Resources.DropColumn);
            addTemplateColumn = Template.Parse(DBOracle.Resources.AddColumn);
            dropTemplateTable = Template.Parse(DBOracle.Resources.DropTable);
            addTemplatePk = Template.Parse(DBOracle.Resources.AddPrimaryKey);
            dropTemplatePk = Template.Parse(DBOracle.Resources.DropPrimaryKey);
            alterTemplateColumn = Template.Parse(DBOracle.Resources.AlterColumn);
            addTable = Template.Parse(DBOracle.Resources.AddTable);
        }

        private string GenerateScriptToAlterTable(STable schemaTable)
        {
            var sbScript = new StringBuilder();
            // Items that are not SColumn, SIndex or SConstraint add no line; every other item adds
            // its script plus a line break, keeping the list's order.
            foreach (SchemaAction column in schemaTable.AlterActions)
            {
                if (column is Model.SchemaScriptGenerator.SColumn)
                {
                    sbScript.AppendLine(GenerateScriptForColumn(schemaTable, (Model.SchemaScriptGenerator.SColumn)column));
                }
                else if (column is SIndex)
                {
                    sbScript.AppendLine(GenerateScriptForIndex(schemaTable, (SIndex)column));
                }
                else if (column is SConstraint)
                {
                    sbScript.AppendLine(GenerateScriptForConstraint(schemaTable, (SConstraint)column));
                }
            }
            return sbScript.ToString();
        }

        private string GenerateScriptForConstraint(STable schemaTable, SConstraint constraint)
        {
            Hash hash = Hash.FromAnonymousObject(new { schemaTable, constraint});
            // Only Drop and Add are handled; any other action, such as Alter, throws
            // NotImplementedException.
            if (constraint.SchemaActionType == SchemaActionType.Drop)
            {
                return dropConstraint.Render(hash);
            }
            else if (constraint.SchemaActionType == SchemaActionType.Add)
            {
                // Add always uses the default-constraint template.
                return addDefaultConstraint.Render(hash);
            }

            throw new System.NotImplementedException();
        }

        private string GenerateScriptForIndex(STable schemaTable, SIndex sIndex)
        {
            if (sIndex.IndexType == SIndexType.Pk)
            {
                // Stores the index on the table so templates read it through schemaTable; the
                // change stays on the table after the call.
                schemaTable.Primarykey = sIndex;
                Hash hash = Hash.FromAnonymousObject(new { schemaTable });
                // Add and Alter both render the add-primary-key template; only Drop renders the
                // drop template.
                if (sIndex.SchemaActionType != SchemaActionType.Drop)
                {
                    return addTemplatePk.Render(hash);
                }
                return dropTemplatePk.Render(hash);
            }

            // Non-primary-key indexes produce an empty string, which the alter script still
            // appends as a blank line.
            return string.Empty;
        }
    }
}
