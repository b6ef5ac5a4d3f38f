/*
 * A WinForms user control that shows one extended attribute in labels: its name, description, type
 * name, an option summary, who last changed it and how long ago. SetExtendedAttribute fills the
 * labels and calls GetOptions for the option text, and GetOptions also shows or hides the options
 * caption. The modifier's login name becomes a full name only when DiagramModel was assigned
 * before SetExtendedAttribute runs, so callers set the model first.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;
using PrireNor.PM.BusinessEntities;

using DevComponents.DotNetBar;
using Infragistics.Win.Misc;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    /// <summary>
    /// Summary description for ExtendedAttributeInfo.
    /// </summary>
    public class ExtendedAttributeInfo : System.Windows.Forms.UserControl
    {
        #region Private members

        /// <summary>
        /// Used only to turn a login name into a full name; while it is null the login name is
        /// shown as is.
        /// </summary>
        private DiagramModel _diagramModel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private UltraLabel ulDate;
        private UltraLabel ulAttributeName;
        private UltraLabel ulAttributeDescription;
        private UltraLabel ulAttributeOptions;
        private LabelX ulUser;
        private LabelX ulNameTitle;
        private LabelX ulDescription;
        private LabelX ulOptions;
        private LabelX ulType;
        private UltraLabel ulAttributeType;

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the property grid and kept out of designer-generated code, so it is only set
        /// at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DiagramModel DiagramModel
        {
            get
            {
                return _diagramModel;
            }
            set
            {
                _diagramModel = value;
            }
        }
        #endregion

        #region Constructors

        public ExtendedAttributeInfo()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the extended attribute.
        /// </summary>
        /// <param name="extendedAttribute">The extended attribute.</param>
        public void SetExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute)
        {
            // A null attribute leaves every label with whatever text it showed before.
            if (extendedAttribute == null)
            {
                return;
            }
            ulAttributeName.Text = extendedAttribute.Name;
            ulAttributeDescription.Text = extendedAttribute.Description;
           
            // Starts from the current user and switches to ModifiedBy only when that is non-empty,
            // so an attribute never edited is credited to whoever is viewing it.
            string currentUser = UserInfo.CurrentUserName;
            if (!string.IsNullOrEmpty(extendedAttribute.ModifiedBy))
            {
                currentUser = extendedAttribute.ModifiedBy;
            }

            string fullUserName = currentUser;

            // If the model is missing, or its Users lookup yields null, fullUserName stays as the
            // login name.
            if (_diagramModel != null)
            {
                var user = _diagramModel.Users[currentUser];
                if (user != null)
                {
                    fullUserName = user.FullName;
                }
            }

            // Shows the relative time text from DateTimeUtil.TimeAgo, or an empty label if the
            // date's string form is empty.
            ulDate.Text = string.IsNullOrEmpty(extendedAttribute.ModificationDate.ToString()) ? string.Empty : DateTimeUtil.TimeAgo(extendedAttribute.ModificationDate);
            ulUser.Text = fullUserName;
            // GetOptions must run here because it also decides whether the options caption is
            // visible.
            ulAttributeOptions.Text = GetOptions(extendedAttribute);
            ulAttributeType.Text = Resources.EnumStrings.GetExtendedAttributeTypeName(extendedAttribute.AttributeType);

        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <param name="extendedAttribute">The extended attribute.</param>
        /// <returns></returns>
        private string GetOptions(ExtendedAttribute<ElementType> extendedAttribute)
        {
            if (extendedAttribute == null)
            {
                return string.Empty;
            }
            // The caption is made visible first and hidden again only when the type matches none
            // of the branches below; the null return above leaves it unchanged.
            ulOptions.Visible = true;
            if (extendedAttribute.AttributeType == ExtendedAttributeType.Number)
            {
                // Number attributes keep the minimum in Options[0] and the maximum in Options[1],
                // so at least two entries are required. For example, options "1" and "10" give the
                // min caption, "1", the max caption, "10".
                return PrireNor.PM.Resources.UI.Controls.Messages.NumberProperty_MinimunValue + extendedAttribute.Options[0] +
                    PrireNor.PM.Resources.UI.Controls.Messages.NumberProperty_MaximunValue + extendedAttribute.Options[1];
            }
            else if (extendedAttribute.AttributeType == ExtendedAttributeType.List ||
                extendedAttribute.AttributeType == ExtendedAttributeType.CheckList||
                extendedAttribute.AttributeType == ExtendedAttributeType.ElementSelector)
            {
                string options = string.Empty;
                // Joins the option values with ';' and then drops the trailing separator:
                // ["A","B"] becomes "A;B;" and then "A;B". An empty list gives "".
                foreach (string item in extendedAttribute.Options)
                {
                    options += item + ";";
                }

                if (options.Length > 0)
                {
                    options = options.Remove(options.Length - 1, 1);
                }
                return options;
            }
            else if (extendedAttribute.AttributeType == ExtendedAttributeType.Table)
            {
                string columns = string.Empty;
                // Table attributes list their column names, joined the same way as list options.
                foreach (ExtendedAttribute<ElementType> column in extendedAttribute.TableColumns)
                {
                    columns += column.Name + ";";
                }

                if (columns.Length > 0)
                {
                    columns = columns.Remove(columns.Length - 1, 1);
                }
                return columns;
            }
            // Any other type has no option summary, so the caption is hidden as well.
            ulOptions.Visible = false;
            return string.Empty;
        }
        
        #endregion

        #region Cleanup resources

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedAttributeInfo));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.ulDate = new Infragistics.Win.Misc.UltraLabel();
            this.ulAttributeName = new Infragistics.Win.Misc.UltraLabel();
            this.ulAttributeDescription = new Infragistics.Win.Misc.UltraLabel();
            this.ulAttributeOptions = new Infragistics.Win.Misc.UltraLabel();
            this.ulUser = new DevComponents.DotNetBar.LabelX();
            this.ulNameTitle = new DevComponents.DotNetBar.LabelX();
            this.ulDescription = new DevComponents.DotNetBar.LabelX();
            this.ulOptions = new DevComponents.DotNetBar.LabelX();
            this.ulType = new DevComponents.DotNetBar.LabelX();
            this.ulAttributeType = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // ulDate
            // 
            this.ulDate.AccessibleDescription = null;
            this.ulDate.AccessibleName = null;
            resources.ApplyResources(this.ulDate, "ulDate");
            resources.ApplyResources(appearance2, "appearance2");
            this.ulDate.Appearance = appearance2;
            this.ulDate.BackgroundImage = null;
            this.ulDate.Font = null;
            this.ulDate.Name = "ulDate";
            // 
            // ulAttributeName
            // 
            this.ulAttributeName.AccessibleDescription = null;
            this.ulAttributeName.AccessibleName = null;
            resources.ApplyResources(this.ulAttributeName, "ulAttributeName");
            resources.ApplyResources(appearance6, "appearance6");
            this.ulAttributeName.Appearance = appearance6;
            this.ulAttributeName.BackgroundImage = null;
            this.ulAttributeName.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ulAttributeName.Font = null;
            this.ulAttributeName.Name = "ulAttributeName";
            // 
            // ulAttributeDescription
            // 
            this.ulAttributeDescription.AccessibleDescription = null;
            this.ulAttributeDescription.AccessibleName = null;
            resources.ApplyResources(this.ulAttributeDescription, "ulAttributeDescription");
            resources.ApplyResources(appearance7, "appearance7");
            this.ulAttributeDescription.Appearance = appearance7;
            this.ulAttributeDescription.BackgroundImage = null;
            this.ulAttributeDescription.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ulAttributeDescription.Font = null;
            this.ulAttributeDescription.Name = "ulAttributeDescription";
            // 
            // ulAttributeOptions
            // 
            this.ulAttributeOptions.AccessibleDescription = null;
            this.ulAttributeOptions.AccessibleName = null;
            resources.ApplyResources(this.ulAttributeOptions, "ulAttributeOptions");
            resources.ApplyResources(appearance8, "appearance8");
            this.ulAttributeOptions.Appearance = appearance8;
            this.ulAttributeOptions.BackgroundImage = null;
            this.ulAttributeOptions.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ulAttributeOptions.Font = null;
            this.ulAttributeOptions.Name = "ulAttributeOptions";
            // 
            // ulUser
            // 
            this.ulUser.AccessibleDescription = null;
            this.ulUser.AccessibleName = null;
            resources.ApplyResources(this.ulUser, "ulUser");
            this.ulUser.BackgroundImage = null;
            this.ulUser.BackgroundStyle.Class = "";
            this.ulUser.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulUser.CommandParameter = null;
            this.ulUser.Name = "ulUser";
            // 
            // ulNameTitle
            // 
            this.ulNameTitle.AccessibleDescription = null;
            this.ulNameTitle.AccessibleName = null;
            resources.ApplyResources(this.ulNameTitle, "ulNameTitle");
            this.ulNameTitle.BackgroundImage = null;
            this.ulNameTitle.BackgroundStyle.Class = "";
            this.ulNameTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulNameTitle.CommandParameter = null;
            this.ulNameTitle.Name = "ulNameTitle";
            // 
            // ulDescription
            // 
            this.ulDescription.AccessibleDescription = null;
            this.ulDescription.AccessibleName = null;
            resources.ApplyResources(this.ulDescription, "ulDescription");
            this.ulDescription.BackgroundImage = null;
            this.ulDescription.BackgroundStyle.Class = "";
            this.ulDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulDescription.CommandParameter = null;
            this.ulDescription.Name = "ulDescription";
            // 
            // ulOptions
            // 
            this.ulOptions.AccessibleDescription = null;
            this.ulOptions.AccessibleName = null;
            resources.ApplyResources(this.ulOptions, "ulOptions");
            this.ulOptions.BackgroundImage = null;
            this.ulOptions.BackgroundStyle.Class = "";
            this.ulOptions.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulOptions.CommandParameter = null;
            this.ulOptions.Name = "ulOptions";
            // 
            // ulType
            // 
            this.ulType.AccessibleDescription = null;
            this.ulType.AccessibleName = null;
            resources.ApplyResources(this.ulType, "ulType");
            this.ulType.BackgroundImage = null;
            this.ulType.BackgroundStyle.Class = "";
            this.ulType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulType.CommandParameter = null;
            this.ulType.Name = "ulType";
            // 
            // ulAttributeType
            // 
            this.ulAttributeType.AccessibleDescription = null;
            this.ulAttributeType.AccessibleName = null;
            resources.ApplyResources(this.ulAttributeType, "ulAttributeType");
            resources.ApplyResources(appearance1, "appearance1");
            this.ulAttributeType.Appearance = appearance1;
            this.ulAttributeType.BackgroundImage = null;
            this.ulAttributeType.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.None;
            this.ulAttributeType.Font = null;
            this.ulAttributeType.Name = "ulAttributeType";
            // 
            // ExtendedAttributeInfo
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.ulAttributeType);
            this.Controls.Add(this.ulType);
            this.Controls.Add(this.ulOptions);
            this.Controls.Add(this.ulDescription);
            this.Controls.Add(this.ulNameTitle);
            this.Controls.Add(this.ulUser);
            this.Controls.Add(this.ulAttributeOptions);
            this.Controls.Add(this.ulAttributeDescription);
            this.Controls.Add(this.ulAttributeName);
            this.Controls.Add(this.ulDate);
            this.Font = null;
            this.MaximumSize = new System.Drawing.Size(0, 100);
            this.MinimumSize = new System.Drawing.Size(400, 109);
            this.Name = "ExtendedAttributeInfo";
            this.ResumeLayout(false);
            this.PerformLayout();

        } 
        #endregion
        
    }
}
