/*
 * Shows and reads back the general properties of one policy item: name, display name, description,
 * priority, enabled flag and enabled date range. LoadControls copies the item held in PolicyItem
 * into the form fields. The read-only properties then parse the posted field values and fill in
 * defaults for empty fields. Dates are written and parsed with the current thread's UI culture, so
 * a round trip works only when both requests use the same culture.
 */
namespace PrireNor.UI.BusinessPolicies.Control
{
    using System;
    using System.Threading;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using PrireNor.UI.WFBase;
    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Properties tab of the policy item toolbox
    /// </summary>
    public class CPolicyItemProperties : UserControl
    {
        protected RadioButtonList optEnabled;
        protected TextBox txtName;
        protected TextBox txtDisplayName;
        protected TextBox txtDescription;
        protected TextBox txtPriority;
        protected TextBox txtEnabledFromDate;
        protected TextBox txtEnabledToDate;

        private PolicyItemVO policyItem;

        public PolicyItemVO PolicyItem
        {
            get
            {
                return policyItem;
            }
            set
            {
                policyItem = value;
            }
        }

        public bool ItemEnabled
        {
            get
            {
                // An empty selection counts as enabled. Otherwise the value written by
                // LoadControls is parsed with Convert.ToBoolean, so any other text throws
                // FormatException.
                return optEnabled.SelectedValue == string.Empty || Convert.ToBoolean(optEnabled.SelectedValue);
            }
        }

        public string ItemName
        {
            get
            {
                return txtName.Text;
            }
        }

        public string DisplayName
        {
            get
            {
                return txtDisplayName.Text;
            }
        }

        public string Description
        {
            get
            {
                return txtDescription.Text;
            }
        }

        public int Priority
        {
            get
            {
                // Empty text defaults to priority 1. Non-numeric text throws FormatException from
                // Convert.ToInt32.
                if (txtPriority.Text != string.Empty)
                {
                    return Convert.ToInt32(txtPriority.Text);
                }
                return 1;
            }
        }

        public DateTime EnabledFromDate
        {
            get
            {
                // An empty field means no lower bound and is returned as DateTime.MinValue, the
                // same value for which LoadControls leaves the field empty.
                if (txtEnabledFromDate.Text.Length == 0)
                {
                    return DateTime.MinValue;
                }
                return Convert.ToDateTime(txtEnabledFromDate.Text, Thread.CurrentThread.CurrentUICulture);
            }
        }

        public DateTime EnabledToDate
        {
            get
            {
                if (txtEnabledToDate.Text.Length == 0)
                {
                    // An empty field means no upper bound and is returned as DateTime.MaxValue,
                    // mirroring how LoadControls leaves the field empty.
                    return DateTime.MaxValue;
                }
                return Convert.ToDateTime(txtEnabledToDate.Text, Thread.CurrentThread.CurrentUICulture);
            }
        }

        /// <summary>
        /// Requires PolicyItem to be set; a null item throws NullReferenceException on the first
        /// assignment.
        /// </summary>
        public void LoadControls()
        {
            txtName.Text = policyItem.Name;
            txtDisplayName.Text = policyItem.DisplayName;
            txtDescription.Text = policyItem.Description;
            txtPriority.Text = policyItem.Priority.ToString();
            // The strings "true" and "false" are what ItemEnabled later parses back through
            // Convert.ToBoolean.
            optEnabled.SelectedValue = policyItem.Enabled ? "true" : "false";

            // MinValue and MaxValue stand for an open range, so for those bounds the text box
            // keeps its current text instead of showing an extreme date.
            if (policyItem.EnabledFromDate > DateTime.MinValue)
            {
                txtEnabledFromDate.Text = policyItem.EnabledFromDate.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            }
            if (policyItem.EnabledToDate < DateTime.MaxValue)
            {
                txtEnabledToDate.Text = policyItem.EnabledToDate.ToString(Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            }

            // Labels are localized after the selection is set. The list must hold at least two
            // items, or the index throws.
            optEnabled.Items[0].Text = CResourceManager.RM.GetString("BusinessPolicies_True");
            optEnabled.Items[1].Text = CResourceManager.RM.GetString("BusinessPolicies_False");
        }

        public bool IsPrecondition()
        {
            // True only when the item is a PreconditionVO or a type derived from it.
            return policyItem is PreconditionVO;
        }
    }
}
