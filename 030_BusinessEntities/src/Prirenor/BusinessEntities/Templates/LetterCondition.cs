/*
 * Maps one row of BIZLETTERCONDITION, which joins one letter to one letter binding and can name a
 * rule by Guid. The letter and binding are held as plain ids whose column names match the key
 * columns of BIZLETTER and BIZLETTERBINDING. No association attributes are declared, so loading
 * either side is left to queries.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Templates
{
	#region BIZLETTERCONDITION

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BIZLETTERCONDITION")]
	public class LetterCondition
	{
		#region Declarations

		private int _idLetterCondition;

		private int _idLetter;

		private int _idLetterBinding;

		private System.Guid _guid;

		private MetadataState _deploymentState;

		private Guid? _guidRule;

		#endregion

		#region Properties

		/// <summary>
		/// Database-generated and copied back by LINQ to SQL after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBizLetterCondition", IsPrimaryKey = true, IsDbGenerated = true)]
		public int IdLetterCondition
		{
			get
			{
				return this._idLetterCondition;
			}
			set
			{
				this._idLetterCondition = value;
			}
		}

		/// <summary>
		/// Nullable, so a condition with no rule stores NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidRule")]
		public Guid? GuidRule
		{
			get
			{
				return this._guidRule;
			}
			set
			{
				this._guidRule = value;
			}
		}

		/// <summary>
		/// Refers to Letter.IdLetter through the idBizLetter column; nothing here checks that the
		/// letter exists.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBizLetter")]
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
		/// Refers to LetterBinding.IdLetterBinding the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBizLetterBinding")]
		public int IdLetterBinding
		{
			get
			{
				return this._idLetterBinding;
			}
			set
			{
				this._idLetterBinding = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBizLetterCondition")]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBizLetterCondition")]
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
