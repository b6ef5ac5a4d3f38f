/*
 * Maps one row of the RENDERVALIDATION table: a validation expression and its message, tied to a
 * render through IdRender. Expression and Message are marked as non-null columns, while
 * Description is optional. The class only holds the data; nothing here evaluates the expression or
 * shows the message.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Forms
{
    [Table(Name = "RENDERVALIDATION")]
    public class RenderValidation
    {
        #region Properties
        private int _id;
        /// <summary>
        /// The database assigns this key on insert, and it is read back into the object afterwards.
        /// </summary>
        [Column(Name = "idRenderValidation", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _idRender;
        /// <summary>
        /// A plain int column with no association declared here, so the render itself is not
        /// reached through this class.
        /// </summary>
        [Column(Name = "idRender")]
        public int IdRender
        {
            get { return _idRender; }
            set { _idRender = value; }
        }

        private string _description;
        [Column(Name = "rdrValDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _expression;
        /// <summary>
        /// The text is stored unchanged; CanBeNull = false is a column mapping, not a check in the
        /// setter, which is also true of Message.
        /// </summary>
        [Column(Name = "rdrValExpression", CanBeNull = false)]
        public string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }
        private string _message;
        [Column(Name = "rdrValMessage", CanBeNull = false)]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
        private Guid _guid;
        [Column(Name = "guidRenderValidation")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private bool _isServerValidation;
        /// <summary>
        /// A bool column, so unlike the nullable columns elsewhere it always holds true or false.
        /// </summary>
        [Column(Name = "rdrIsServerValidation")]
        public bool IsServerValidation
        {
            get { return _isServerValidation; }
            set { _isServerValidation = value; }
        }

        private MetadataState _deploymentState;
        [Column(Name = "dplyRenderValidation")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }
        #endregion
    }
}
