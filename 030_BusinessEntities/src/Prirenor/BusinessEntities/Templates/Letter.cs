/*
 * Maps one row of BIZLETTER: a named template whose file content is held as raw bytes, with a
 * Guid, an optional context-entity id and a deployment state.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Templates
{
	#region BIZLETTER

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BIZLETTER")]
	public class Letter
	{
		#region Declarations

		private int _idLetter;

		private string _templateName;

		private System.Guid _guid;

		private byte[] _templateFile;

		private int? _idContextEnt;

		private MetadataState _deploymentState;

		#endregion

		#region Properties

		/// <summary>
		/// Database-generated; LetterCondition.IdLetter stores this value in its idBizLetter
		/// column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBizLetter", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdLetter
		{
			get
			{
				return this._idLetter;
			}
			set
			{
				this._idLetter = value;
			}
		}

		/// <summary>
		/// Marked CanBeNull = false, so the mapping declares the column as not nullable, unlike the
		/// other string-free members here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blTemplateName", CanBeNull = false)]
		public string TemplateName
		{
			get
			{
				return this._templateName;
			}
			set
			{
				this._templateName = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBizLetter")]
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
		/// Holds the whole file in memory as one array, both when loaded and when saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "blTemplateFile")]
		public byte[] TemplateFile
		{
			get
			{
				return this._templateFile;
			}
			set
			{
				this._templateFile = value;
			}
		}

		/// <summary>
		/// Nullable, so a letter with no context entity stores NULL rather than a number.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idContextEnt")]
		public int? IdContextEnt
		{
			get
			{
				return this._idContextEnt;
			}
			set
			{
				this._idContextEnt = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBizLetter")]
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
