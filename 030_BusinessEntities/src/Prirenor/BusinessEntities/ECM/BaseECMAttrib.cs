/*
 * Maps rows of BAECMATTRIB, each tying an attribute id to an ECM folder and type, with optional
 * asynchronous settings. BaseECMAttrib holds the mapped columns in protected fields. ECMAttrib
 * derives from it, redeclares each property over those same fields, and can be built as a copy of
 * a BaseECMAttrib. ECMAttrib also reads the ASYNC_ECM setting once, when the type is first
 * initialised.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using Vision.Settings;

namespace PrireNor.BusinessEntities.ECM
{
    [Table(Name="BAECMATTRIB")]
    public class BaseECMAttrib
    {
        /// <summary>
        /// These classes never apply this default themselves; IsAsync stays null until it is set.
        /// </summary>
        public const bool DEFAULT_IS_ASYNC = false;
	   
        /// <summary>
        /// The max number of retries that will execute for doing the resynchronization.
        /// </summary>
        public const int DEFAULT_ASYNC_RETRIES = 3;


        protected Int32 _id;
        protected Int32 _idattrib;
        /// <summary>
        /// Starts at 0 rather than null, so a new instance carries folder id 0 until IdECMFolder is
        /// assigned.
        /// </summary>
        protected Int32? _idecmfolder = 0;
        /// <summary>
        /// Both type strings start empty rather than null.
        /// </summary>
        protected string _ecmtype = string.Empty;
        protected string _ecmtypedisplayname = string.Empty;

		/// <summary>
		/// Null means the attribute has no setting of its own, which is distinct from false or
		/// zero; DEFAULT_IS_ASYNC and DEFAULT_ASYNC_RETRIES are the matching defaults.
		/// </summary>
		protected Boolean? _isAsync = null;
		protected Int32? _asyncRetries = null;


        [Column(Name = "idBAECMAttrib", IsDbGenerated = true, IsPrimaryKey = true)]
        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "idAttrib")]
        public Int32 IdAttrib
        {
            get { return _idattrib; }
            set { _idattrib = value; }
        }

        [Column(Name = "idBAECMFolder")]
        public Int32? IdECMFolder
        {
            get { return _idecmfolder; }
            set { _idecmfolder = value; }
        }

        [Column(Name = "ECMType")]
        public string ECMType
        {
            get { return _ecmtype; }
            set { _ecmtype = value; }
        }

        [Column(Name = "ECMTypeDisplayName")]
        public string ECMTypeDisplayName
        {
            get { return _ecmtypedisplayname; }
            set { _ecmtypedisplayname = value; }
        }
	    
        [Column(Name = "IsAsync")]
        public Boolean? IsAsync
        {
            get { return _isAsync; }
            set { _isAsync = value; }
        }
	    
        [Column(Name = "AsyncRetries")]
        public Int32? AsyncRetries
        {
            get { return _asyncRetries; }
            set { _asyncRetries = value; }
        }

        #region Constructors

        public BaseECMAttrib()
        {
        }

        #endregion
    }

	#region ECMAttrib

	[Table (Name="BAECMATTRIB")]
	public class ECMAttrib : BaseECMAttrib
	{
		/// <summary>
		/// Evaluated once by the static initialiser: true only when the ASYNC_ECM setting is
		/// exactly the string "1", and any other value gives false. Because the field is static
		/// readonly, a later change to the setting is not seen by this field while the process
		/// keeps the type loaded.
		/// </summary>
		public static readonly bool ASYNC_ECM_ON = CSettingsFactory.Settings["ASYNC_ECM"] == "1";

		#region Getters / Setters

		#region Id
		/// <summary>
		/// Hides BaseECMAttrib.Id rather than overriding it. Both declarations read and write the
		/// same protected field, so either view of an object sees the same value.
		/// </summary>
		[Column(Name = "idBAECMAttrib", IsDbGenerated = true, IsPrimaryKey = true)]
		public Int32 Id
		{
			get { return _id; }
			set { _id = value; }
		}
		#endregion

		#region IdAttrib
		[Column(Name = "idAttrib")]
		public Int32 IdAttrib
		{
			get { return _idattrib; }
			set { _idattrib = value; }
		}
		#endregion

		#region IdECMFolder
		[Column(Name = "idBAECMFolder")]
		public Int32? IdECMFolder
		{
			get { return _idecmfolder; }
			set { _idecmfolder = value; }
		}
		#endregion

		#region ECMType
		[Column(Name = "ECMType")]
		public string ECMType
		{
			get { return _ecmtype; }
			set { _ecmtype = value; }
		}
		#endregion

		#region ECMTypeDisplayName
		[Column(Name = "ECMTypeDisplayName")]
		public string ECMTypeDisplayName
		{
			get { return _ecmtypedisplayname; }
			set { _ecmtypedisplayname = value; }
		}
		#endregion

		#region IsAsync
		/// <summary>
		/// Unlike the base declarations, this property and AsyncRetries have no Column attribute,
		/// but they still read and write the shared base fields.
		/// </summary>
		public Boolean? IsAsync
		{
			get { return _isAsync; }
			set { _isAsync = value; }
		}
		#endregion

		#region AsyncRetries
		public Int32? AsyncRetries
		{
			get { return _asyncRetries; }
			set { _asyncRetries = value; }
		}
		#endregion

		#endregion

		#region Constructors

		public ECMAttrib()
		{
		}

		/// <summary>
		/// Copies all seven values from data, Id included, into a new object. Later changes to
		/// either object are not seen by the other. A null argument throws NullReferenceException
		/// at the first read.
		/// </summary>
		public ECMAttrib(BaseECMAttrib data)
		{
			this.Id = data.Id;
			this.IdAttrib = data.IdAttrib;
			this.IdECMFolder = data.IdECMFolder;
			this.ECMType = data.ECMType;
			this.ECMTypeDisplayName = data.ECMTypeDisplayName;
			this.IsAsync = data.IsAsync;
			this.AsyncRetries = data.AsyncRetries;
		}

		#endregion
	}
	#endregion
}
