/*
 * Maps one row of the BAActivityValidation table through LINQ to SQL attributes, linking a
 * sub-form being validated (GuidForm, XPath, ManagedAsProperty) to its task (IdTask, GuidTask) and
 * its main form (GuidRender). The validation XML is stored once, as a byte array in the
 * validateXML column through ValidateXMLByte. ValidateXML gives a string view of that same field
 * by encoding and decoding it as UTF-8. Both properties share _validateXML, so a write through
 * either one is seen by the other.
 */
namespace Prirenor.BusinessEntities.Processes
{
    using System;
    using System.Text;
    using System.Xml.Serialization;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Representa la Entidad de BAActivityValidacion
    /// </summary>
    [TableAttribute(Name = "BAActivityValidation")]
    public class BAActivityValidation
    {
        /// <summary>
        /// Id de la Activity
        /// </summary>
        private Int32 _id;

        /// <summary>
        /// Id de la Task
        /// </summary>
        private Nullable<Int32> _idTask;

        /// <summary>
        /// Guid de la Task
        /// </summary>
        private Guid _guidTask;

        /// <summary>
        /// Guid del Formulario Principal
        /// </summary>
        private Guid _guidRender;

        /// <summary>
        /// Guid del Sub - Formulario que se esta validando
        /// </summary>
        private Guid _guidForm;

        /// <summary>
        /// Si el SubFormulario esta asociado a alguna propiedad
        /// </summary>
        private bool _managedAsProperty;

        /// <summary>
        /// XPath del SubFormulario
        /// </summary>
        private String _xpath;

        /// <summary>
        /// Codigo de BAActivityValidation
        /// </summary>
        private Byte[] _validateXML;

        /// <summary>
        /// Marked IsDbGenerated, so the database assigns this key on insert and LINQ to SQL writes
        /// the new value back into the property once the insert is submitted.
        /// </summary>
        [Column(Name = "idActivityValidation", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

                        
        /// <summary>
        /// Nullable, so a record may carry no task id; GuidTask is a plain Guid and cannot be null.
        /// </summary>
        [Column(Name = "idTask", CanBeNull = true)]
        public Nullable<Int32> IdTask
        {
            get
            {
                return this._idTask;
            }
            set
            {
                this._idTask = value;
            }
        }

        
        [Column(Name = "guidTask")]
        public Guid GuidTask
        {
            get
            {
                return this._guidTask;
            }
            set
            {
                this._guidTask = value;
            }
        }

        
        [Column(Name = "guidRender")]
        public Guid GuidRender
        {
            get
            {
                return this._guidRender;
            }
            set
            {
                this._guidRender = value;
            }
        }

        
        [Column(Name = "guidForm")]
        public Guid GuidForm
        {
            get
            {
                return this._guidForm;
            }
            set
            {
                this._guidForm = value;
            }
        }

        
        [Column(Name = "managedAsProperty", CanBeNull = true)]
        public bool ManagedAsProperty
        {
            get
            {
                return this._managedAsProperty;
            }
            set
            {
                this._managedAsProperty = value;
            }
        }

        
        [Column(Name = "xpath", CanBeNull = true)]
        public String XPath
        {
            get
            {
                return this._xpath;
            }
            set
            {
                this._xpath = value;
            }
        }

        
        /// <summary>
        /// This is the only mapped form of the validation XML; ValidateXML has no Column attribute
        /// and reads and writes this same array.
        /// </summary>
        [Column(Name = "validateXML", CanBeNull = true)]
        public byte[] ValidateXMLByte
        {
            get
            {
                return this._validateXML;
            }
            set
            {
                this._validateXML = value;
            }
        }
                
        /// <summary>
        /// The string is encoded as UTF-8, so the byte length can exceed the character count:
        /// setting "&lt;v&gt;é&lt;/v&gt;" stores 9 bytes for 8 characters, and reading decodes them
        /// back to the same string.
        /// </summary>
        public String ValidateXML 
        {
            get 
            {
                // A null array reads as String.Empty, so this getter never returns null; writing
                // that empty string back then stores a zero-length array instead of null.
                if (this._validateXML == null)
                    return String.Empty;

                return Encoding.UTF8.GetString(this._validateXML);
            }
            set 
            {
                // Null is checked first because Encoding.GetBytes throws ArgumentNullException on
                // a null string; here null instead clears the stored bytes to null.
                if (value == null)
                {
                    this._validateXML = null;
                    return;
                }

                this._validateXML = Encoding.UTF8.GetBytes(value);
            }
        }
    }
}
