using System;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// Editors of the "General" element properties (those marked with PropertyAttribute): a text
    /// editor for text, a numeric editor for numbers, a check box for booleans; other property types
    /// get none. SetEditorValue shows the element's current value in such an editor.
    /// </summary>
    public class PropertyEditorManager
    {
        private static readonly PropertyEditorManager _default = new PropertyEditorManager();

        public static PropertyEditorManager Default
        {
            get { return _default; }
        }

        public virtual Control GetPropertyControl(PropertyInfo propertyInfo)
        {
            Type type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
            if (type == typeof(string))
            {
                return new UltraTextEditor();
            }
            if (type == typeof(bool))
            {
                return new UltraCheckEditor();
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(decimal) || type == typeof(double) || type == typeof(float))
            {
                return new UltraNumericEditor();
            }
            return null;
        }

        /// <summary>
        /// Shows the property's value of the element in the editor; a null value leaves it as it is.
        /// Simple properties show their value, others their text.
        /// </summary>
        public virtual void SetEditorValue(PropertyInfo propertyInfo, object element, Control editor, bool isSimple)
        {
            object value = propertyInfo.GetValue(element, null);
            if (editor == null || value == null)
            {
                return;
            }

            UltraCheckEditor checkEditor = editor as UltraCheckEditor;
            if (checkEditor != null && value is bool)
            {
                checkEditor.Checked = (bool)value;
                return;
            }

            editor.Text = isSimple ? Convert.ToString(value) : value.ToString();
        }
    }
}
