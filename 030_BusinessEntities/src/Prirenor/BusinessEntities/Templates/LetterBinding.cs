/*
 * Maps one row of BIZLETTERBINDING: a named XPath, with a display name and description, that
 * belongs to one workflow and carries a Guid and a deployment state. LetterCondition rows refer to
 * a binding through its key, pairing it with a letter.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Templates
{
	#region BIZLETTERBINDING

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BIZLETTERBINDING")]
	public class LetterBinding
	{
		#region Declarations

		private int _idLetterBinding;

		private string _name;

		private string _displayName;

		private string _description;

		private string _xPath;

		private System.Guid _guid;

		private int _idWorkflow;

		private MetadataState _deploymentState;

		#endregion

		#region Properties

		/// <summary>
		/// Database-generated; LetterCondition.IdLetterBinding stores this value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBizLetterBinding", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdLetterBinding
		{
			get
			{
				return _idLetterBinding;
			}
			set
			{
				_idLetterBinding = value;
			}
		}

		/// <summary>
		/// Declared not nullable, as is XPath below, while DisplayName and Description may be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blbName", CanBeNull = false)]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blbDisplayName")]
		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				this._displayName = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blbDescription")]
		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				this._description = value;
			}
		}

		/// <summary>
		/// Kept as text; nothing in this class evaluates the path.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blbXPath", CanBeNull = false)]
		public string XPath
		{
			get
			{
				return this._xPath;
			}
			set
			{
				this._xPath = value;
			}
		}

		/// <summary>
		/// A second identifier beside the generated key. It is not part of the key, so LINQ to SQL
		/// tracks rows by IdLetterBinding alone.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBizLetterBinding")]
		public System.Guid Guid
		{
			get
			{
				return this._guid;
			}
			set
			{
				this._guid = value;
			}
		}

		/// <summary>
		/// A plain non-nullable int, so every binding carries a workflow id, and no association
		/// resolves it here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idWorkflow")]
		public int IdWorkflow
		{
			get
			{
				return this._idWorkflow;
			}
			set
			{
				this._idWorkflow = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBizLetterBinding")]
		public MetadataState DeploymentState
		{
			get
			{
				return this._deploymentState;
			}
			set
			{
				this._deploymentState = value;
			}
		}

		#endregion
	}

	#endregion
}
