using System.Data;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that Represents the data result set tables returned by the process task pagination stored procedure
    /// </summary>
    /// <param name="ds">Dataset result set</param>
    /// <param name="ccmVO">The metadata of the conditions</param>
    public class ReturnVO
    {
        /// <summary>
        /// Holds the result tables and their column metadata together so that they travel as one
        /// value.
        /// </summary>
        private DataSet _ds;
        private CustomizedColumnsMetadataVO _ccmVO;

        /// <summary>
        /// Dataset
        /// </summary>
        public DataSet Ds
        {
            get { return _ds; }
            set { _ds = value; }
        }


        /// <summary>
        /// Customized Columns Metadata
        /// </summary>
        public CustomizedColumnsMetadataVO CustColumnsMetadataVO
        {
            get { return _ccmVO; }
            set { _ccmVO = value; }
        }

        /// <summary>
        /// Stores the references without copying; a null DataSet is accepted.
        /// </summary>
        public ReturnVO(DataSet ds, CustomizedColumnsMetadataVO ccmVO)
        {
            Ds = ds;
            CustColumnsMetadataVO = ccmVO;
        }




    }
}
