/*
 * Turns a case and work item into a page model. ProcessRequest finds the work item's task, reads
 * the case data set and adds one form, which BuildForm builds from the "PD" renders table. Each
 * render goes through BuildControl: NewControl picks the control type, List loads combo items and
 * Grid builds grid columns by calling BuildControl again for the display form. Then the common
 * properties, the case value and the expressions are filled in. Every optional column is read
 * through Column, so a column the data set lacks behaves like a null cell. The class keeps no
 * state, so each request is independent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.Forms;
using PrireNor.BL;
using PrireNor.BL.Item;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Render.Controls;
using PrireNor.Render.View;
using static Prirenor.UtilCommon.UtilCommons;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.Model
{
    /// <summary>
    /// Entry point of the render model: answers a request with the page of the case and work item.
    /// The page holds the form of the work item's task (the process's global form when the task has
    /// none) as 122's CItem reads it with the case data: the form's renders, in their order, become
    /// the controls of their kind, inside their render groups, with the case's values, the rules that
    /// show, enable and require them, and their validations, behaviours and actions, as the legacy
    /// forms (049's CMagicForm) read the same tables.
    /// </summary>
    public class ModelFacade
    {
        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="requestData">The data posted with the request.</param>
        /// <param name="requestInfo">The request.</param>
        public ResponseInfo ProcessRequest(ArrayList requestData, RequestInfo requestInfo)
        {
            CItemWFBiz item = new CItemWFBiz();
            // The work item is looked up by its id among the case's current work items; when it is
            // not there the task id falls back to 0 and the case is still read.
            DataRow workItem = item.GetCurrentWorkItems(requestInfo.IdCase, item.GetIdWorkFlow(requestInfo.IdCase), null)
                .Select("idWorkItem = " + requestInfo.IdWorkitem).FirstOrDefault();
            int idTask = workItem == null ? 0 : Convert.ToInt32(workItem["idTask"]);
            DataSet dsCase = item.GetCase(null, null, requestInfo.IdCase.ToString(), idTask, false, 0);

            BasicPage page = new BasicPage { IdCase = requestInfo.IdCase, IdWorkitem = requestInfo.IdWorkitem };
            // The page gets exactly one control, the form.
            page.Controls.Add(this.BuildForm(dsCase, "PD"));
            return new ResponseInfo { Page = page };
        }

        /// <summary>The form of the data set, its renders read from the table of that name and its related tables.</summary>
        private FormControl BuildForm(DataSet dsForm, string rendersTable)
        {
            // Without a FORM row the form keeps its default id and name and no confirmation; its
            // renders are still built.
            DataRow form = dsForm.Tables["FORM"].Rows.Count > 0 ? dsForm.Tables["FORM"].Rows[0] : null;
            FormControl formControl = new FormControl { Editable = true };
            if (form != null)
            {
                formControl.Id = Convert.ToInt32(form["idForm"]);
                formControl.DisplayName = Text(Column(form, "frmDisplayName"));
                // Confirmation is required only when the column exists, is not null and converts
                // to true.
                formControl.ConfirmationRequired = !IsNull(Column(form, "frmPromptUsrConf")) && Convert.ToBoolean(form["frmPromptUsrConf"]);
            }

            DataTable caseData = dsForm.Tables["Case"];
            // No Case table, or an empty one, leaves values null, so every control gets a null
            // value.
            DataRow values = caseData != null && caseData.Rows.Count > 0 ? caseData.Rows[0] : null;
            // Groups are created at their first render and added to the form at that position.
            // Renders A (no group), B (group 3), C (no group) and D (group 3) give A, then group 3
            // holding B and D, then C.
            Dictionary<int, Container> groups = new Dictionary<int, Container>();
            foreach (DataRow render in dsForm.Tables[rendersTable].Rows)
            {
                GenericControl control = this.BuildControl(dsForm, rendersTable, render, values);
                if (control == null)
                {
                    continue;
                }
                // A missing or null group id becomes -1, and any negative id puts the control
                // directly on the form.
                int idGroup = IsNull(Column(render, "idRenderGroup")) ? -1 : Convert.ToInt32(render["idRenderGroup"]);
                if (idGroup < 0)
                {
                    formControl.Controls.Add(control);
                    continue;
                }
                Container group;
                if (!groups.TryGetValue(idGroup, out group))
                {
                    // The group takes its display name from its first render's rdrGrpDisplayName.
                    group = new Container { Id = idGroup, ContainerType = EContainerType.Group, DisplayName = Text(Column(render, "rdrGrpDisplayName")) };
                    groups.Add(idGroup, group);
                    formControl.Controls.Add(group);
                }
                group.Controls.Add(control);
            }
            return formControl;
        }

        /// <summary>The control of the render's kind (the render's type, else its attribute's or scope item's), or null for a kind the page does not show.</summary>
        private GenericControl BuildControl(DataSet dsForm, string rendersTable, DataRow render, DataRow values)
        {
            // The render's own rdrType wins; without it an attribute render uses attribType and
            // any other uses sidDataType. For example, a null rdrType with idAttrib 12 and
            // attribType 1 gives kind 1.
            object type = IsNull(Column(render, "rdrType")) ? (IsNull(Column(render, "idAttrib")) ? Column(render, "sidDataType") : Column(render, "attribType")) : render["rdrType"];
            if (IsNull(type))
            {
                return null;
            }
            // A kind that NewControl does not map returns null, and the callers skip the render.
            Control control = NewControl((RenderType)Convert.ToInt32(type), render);
            if (control == null)
            {
                return null;
            }

            int idRender = Convert.ToInt32(render["idRender"]);
            bool isAttribute = !IsNull(Column(render, "idAttrib"));
            // The name comes from the attribute or the scope item; it is both the fallback XPath
            // and the fallback case column.
            string name = isAttribute ? Text(Column(render, "attribName")) : Text(Column(render, "sidName"));
            control.Id = idRender;
            // Each text looks up the render's own entry first and falls back to the attribute's or
            // scope item's, chosen by the same test of idAttrib.
            control.DisplayName = Localized(eMetadataType.RENDER, "rdrDisplayName", idRender, render, isAttribute ? eMetadataType.ATTRIB : eMetadataType.BASCOPEITEMDEF, isAttribute ? "attribDisplayName" : "sidDisplayName");
            control.Description = Localized(eMetadataType.RENDER, "rdrDescription", idRender, render, isAttribute ? eMetadataType.ATTRIB : eMetadataType.BASCOPEITEMDEF, isAttribute ? "attribDescription" : "sidDescription");
            control.HelpText = Localized(eMetadataType.RENDER, "rdrHelpText", idRender, render, isAttribute ? eMetadataType.ATTRIB : eMetadataType.BASCOPEITEMDEF, isAttribute ? "attribHelpText" : "sidHelpText");
            control.Xpath = IsNull(Column(render, "XPath")) ? name : render["XPath"].ToString();
            // Only attribute renders carry a data type; scope items get 0.
            control.DataType = isAttribute && !IsNull(Column(render, "attribType")) ? Convert.ToInt32(render["attribType"]) : 0;
            // Every control starts editable; the rule GUIDs below are Guid.Empty when a render has
            // none.
            control.Editable = true;
            control.VisibleRule = Rule(Column(render, "guidRdrVisible"));
            control.EditableRule = Rule(Column(render, "guidRdrEditable"));
            control.RequiredRule = Rule(Column(render, "guidRdrRequired"));
            // Only the EDisplayTristate.True value sets a line break; any other stored value, or
            // none, leaves it off.
            control.LineBreak = !IsNull(Column(render, "rdrLineBreak")) && Convert.ToInt32(render["rdrLineBreak"]) == (int)EDisplayTristate.True;
            // Missing alignments fall back to DisplayAlign.Default and a missing display type to
            // DisplayType.Both; stored numbers are cast straight to the enums.
            control.LabelAlign = IsNull(Column(render, "rdrLabelAlign")) ? DisplayAlign.Default : (DisplayAlign)Convert.ToInt32(render["rdrLabelAlign"]);
            control.ValueAlign = IsNull(Column(render, "rdrValueAlign")) ? DisplayAlign.Default : (DisplayAlign)Convert.ToInt32(render["rdrValueAlign"]);
            control.DisplayType = IsNull(Column(render, "rdrTypeDisplayField")) ? DisplayType.Both : (DisplayType)Convert.ToInt32(render["rdrTypeDisplayField"]);
            // Grid columns pass null values, so they never read a case value.
            SetValue(control, values == null ? null : CaseValue(values, render, name));
            AddExpressions(dsForm, rendersTable, idRender, control);
            return control;
        }

        /// <summary>The control of each render kind the XML render engine writes.</summary>
        private Control NewControl(RenderType type, DataRow render)
        {
            switch (type)
            {
                case RenderType.Text: return new Text();
                case RenderType.TextEx: return new ExtendedText();
                case RenderType.Combo: return List(new List { RenderType = EComboType.ComboIDescription }, render);
                case RenderType.Radio: return List(new List { RenderType = EComboType.Radio }, render);
                case RenderType.ComboInput: return List(new List { RenderType = EComboType.ComboRadio }, render);
                case RenderType.ComboFavorites: return List(new FavoritesCombo { RenderType = EComboType.Favorites }, render);
                case RenderType.ComboDynamic: return List(new DynamicCombo { RenderType = EComboType.Dynamic }, render);
                case RenderType.Check: return new Check { SubmitOnChange = SubmitOnChange(render) };
                case RenderType.YesNo: return new YesNo { SubmitOnChange = SubmitOnChange(render) };
                case RenderType.Date: return new Date();
                case RenderType.DateTime: return new Controls.DateTime();
                case RenderType.Hidden: return new Hidden { Visible = false };
                case RenderType.Numeric: return new Numeric();
                case RenderType.Money: return new Money();
                case RenderType.Upload: return new Upload();
                case RenderType.Link: return new Link { IdDisplayForm = DisplayForm(render) };
                case RenderType.Letter: return new Letter();
                case RenderType.Label: return new Label();
                // The button's title is the raw rdrDisplayName, not the localized DisplayName that
                // BuildControl sets afterwards.
                case RenderType.Button: return new Button { Title = Text(Column(render, "rdrDisplayName")), IdRule = Rule(Column(render, "guidButtonRule")) };
                case RenderType.JoinSearchField: return new JoinSearch { JoinSearchType = EJoinSearchType.Text };
                case RenderType.JoinSearchNumber: return new JoinSearch { JoinSearchType = EJoinSearchType.Number };
                case RenderType.JoinSearchDialog:
                    return new JoinSearchDialog { IdRelatedEntity = IsNull(Column(render, "idEntRelated")) ? 0 : Convert.ToInt32(render["idEntRelated"]), IdDisplayForm = DisplayForm(render), Filter = Text(Column(render, "filterAttrib")) };
                // Grid may call BuildControl for its display form's renders, so nested grids are
                // built the same way.
                case RenderType.JoinGrid: return this.Grid(render);
                case RenderType.SearchList: return new SearchList();
                case RenderType.Association: return new Association();
                case RenderType.UserField: return new Controls.UserField();
                default: return null;
            }
        }

        /// <summary>The list's items: the rows of its related entity that its filter keeps (122's combo data), each by its key with its columns.</summary>
        private static List List(List list, DataRow render)
        {
            list.SubmitOnChange = SubmitOnChange(render);
            // The item list is always set, empty when the render has no related entity, so
            // ListValues is never null after this method.
            list.ListValues = new ArrayList();
            if (IsNull(Column(render, "idEntRelated")))
            {
                return list;
            }
            object idDisplay = Column(render, "idDisplayAttrib");
            // A null idDisplayAttrib is passed as a null int?, and the filter goes as its text or
            // null.
            DataTable items = new CBLEntity().GetComboDataTableUsingXPath(Convert.ToInt32(render["idEntRelated"]), Text(Column(render, "filterAttrib")), IsNull(idDisplay) ? (int?)null : Convert.ToInt32(idDisplay), 0);
            // The last column of the returned table names the display attribute.
            list.DisplayAttrib = items.Columns[items.Columns.Count - 1].ColumnName;
            foreach (DataRow row in items.Rows)
            {
                // A row whose first column holds 7 becomes an item with Key 7 and every column,
                // the key one included, in Values; the first column must convert to an int.
                ItemValueTO value = new ItemValueTO { Key = Convert.ToInt32(row[0]) };
                foreach (DataColumn column in items.Columns)
                {
                    value.Values[column.ColumnName] = row[column];
                }
                list.ListValues.Add(value);
            }
            return list;
        }

        /// <summary>A grid of the relation, its columns the renders of its display form. Its rows (the related entities) are not read from the case's row.</summary>
        private JoinGridSM Grid(DataRow render)
        {
            JoinGridSM grid = new JoinGridSM { RelationDisplayName = Text(Column(render, "factName")), IdEditForm = DisplayForm(render) };
            // Without a display form the grid has no columns, only its relation name and
            // IdEditForm 0.
            if (grid.IdEditForm > 0)
            {
                DataSet displayForm = new CItem().GetFormInfo(grid.IdEditForm);
                foreach (DataRow column in displayForm.Tables["PD"].Rows)
                {
                    // Columns use the display form's own "PD" tables and no case row, so they get
                    // expressions but no values.
                    GenericControl control = this.BuildControl(displayForm, "PD", column, null);
                    if (control != null)
                    {
                        grid.Columns.Add(new GridColumn { Control = control });
                    }
                }
            }
            return grid;
        }

        /// <summary>The render's validations, behaviours and actions (with their targets), as 049 reads them.</summary>
        private static void AddExpressions(DataSet dsForm, string rendersTable, int idRender, Control control)
        {
            // Expression tables are named after the renders table plus a suffix, e.g. "PD" gives
            // PDURVA, PDURBV, PDURAC and PDURAT; a missing one adds nothing.
            foreach (DataRow row in Rows(dsForm, rendersTable + "URVA", idRender))
            {
                control.ClientValidations.Add(new ValidationExpression { Id = Convert.ToInt32(row["idRenderValidation"]), Expression = Text(row["rdrValExpression"]), Message = Text(row["rdrValMessage"]) });
            }
            foreach (DataRow row in Rows(dsForm, rendersTable + "URBV", idRender))
            {
                // Reset flags are true only when the stored value is exactly 1.
                control.RenderBehaviours.Add(new BehaviourExpression { Id = Convert.ToInt32(row["idRenderBehaviour"]), Expression = Text(row["rdrBvrExpression"]), Command = Text(row["rdrBvrCommand"]), ResetAppearence = Convert.ToInt32(row["rdrBvrResetAppearance"]) == 1 });
            }
            foreach (DataRow row in Rows(dsForm, rendersTable + "URAC", idRender))
            {
                ActionExpression action = new ActionExpression { Id = Convert.ToInt32(row["idRenderAction"]), Expression = Text(row["rdrActExpression"]), ResetAppearence = Convert.ToInt32(row["rdrActResetAppearance"]) == 1 };
                DataTable targets = dsForm.Tables[rendersTable + "URAT"];
                // Targets are matched by the action's id, not the render's; a missing target table
                // yields an action without targets.
                foreach (DataRow target in targets == null ? new DataRow[0] : targets.Select("idRenderAction = " + action.Id))
                {
                    // A missing or null idGroup becomes 0.
                    action.RenderActionTargets.Add(new ActionExpressionTarget { Path = Text(target["rdrActTgtPath"]), Command = Text(target["rdrActTgtCommand"]), IdGroup = IsNull(Column(target, "idGroup")) ? 0 : Convert.ToInt32(target["idGroup"]) });
                }
                control.RenderActions.Add(action);
            }
        }

        private static IEnumerable<DataRow> Rows(DataSet dsForm, string table, int idRender)
        {
            // Rows of the table for one render, or none when the data set lacks that table.
            return dsForm.Tables.Contains(table) ? dsForm.Tables[table].Select("idRender = " + idRender) : new DataRow[0];
        }

        /// <summary>The case's value of the render's attribute: its column (the attribute's source, else its name) in the case's row.</summary>
        private static object CaseValue(DataRow values, DataRow render, string name)
        {
            string source = Text(Column(render, "attribSrc"));
            // The attribute's source column is used when the case table has it, else the render's
            // name. For example, with attribSrc "amt" absent from the case table and name
            // "Amount", the Amount column is read.
            string column = values.Table.Columns.Contains(source) ? source : name;
            // A column the case lacks, or a null cell, gives null.
            return column != null && values.Table.Columns.Contains(column) && !IsNull(values[column]) ? values[column] : null;
        }

        private static void SetValue(Control control, object value)
        {
            // Controls of other types are left without a value.
            if (control is InputControl) ((InputControl)control).Value = value;
            else if (control is List) ((List)control).Value = value;
            else if (control is Check) ((Check)control).Value = value;
            else if (control is YesNo) ((YesNo)control).Value = value;
            else if (control is Hidden) ((Hidden)control).Value = value;
        }

        /// <summary>The render's text in the user's language (088's resource catalog), else its attribute's or scope item's, as 049 reads them.</summary>
        private static string Localized(eMetadataType type, string column, int id, DataRow render, eMetadataType ownerType, string ownerColumn)
        {
            IResourceCatalog resources = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            // The render's own text is looked up first by render type, column and id, passing the
            // row's text with it.
            string value = resources.GetStringMetadata(type, column, id, Text(Column(render, column)));
            object idOwner = Column(render, ownerType == eMetadataType.ATTRIB ? "idAttrib" : "idScopeItemDef");
            // Falls back to the owner's text only when the render's text is empty and the owner id
            // is present.
            return string.IsNullOrEmpty(value) && !IsNull(idOwner) ? resources.GetStringMetadata(ownerType, ownerColumn, Convert.ToInt32(idOwner), Text(Column(render, ownerColumn))) : value;
        }

        private static bool SubmitOnChange(DataRow render)
        {
            // Only EDisplayTristate.True turns submit-on-change on.
            return !IsNull(Column(render, "rdrSubmitOnChange")) && Convert.ToInt32(render["rdrSubmitOnChange"]) == (int)EDisplayTristate.True;
        }

        private static int DisplayForm(DataRow render)
        {
            // 0 means the render has no display form.
            return IsNull(Column(render, "idDisplayForm")) ? 0 : Convert.ToInt32(render["idDisplayForm"]);
        }

        private static Guid Rule(object value)
        {
            // Empty values give Guid.Empty; any other value must be GUID text, or Guid.Parse
            // throws a FormatException.
            return IsEmpty(value) ? Guid.Empty : Guid.Parse(value.ToString());
        }

        /// <summary>The row's value of the column, DBNull when its table has no such column (each schema version names its own).</summary>
        private static object Column(DataRow row, string column)
        {
            // Absent columns read as DBNull.Value like a null cell, so one IsNull test covers
            // both.
            return row.Table.Columns.Contains(column) ? row[column] : DBNull.Value;
        }

        private static string Text(object value)
        {
            // Values that IsNull accepts become null rather than an empty string; others use
            // ToString.
            return IsNull(value) ? null : value.ToString();
        }
    }
}
