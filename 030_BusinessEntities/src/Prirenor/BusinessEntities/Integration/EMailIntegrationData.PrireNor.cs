/*
 * Maps BAEMAILINTEGRATIONDATA, one row per stored e-mail. A row holds the raw body bytes, subject,
 * sender address, read date and a string mail id, plus two integers recording processing tries and
 * status. Unlike the metadata entities it has no Guid or deployment state. No column sets
 * CanBeNull, so only the value-type columns reject null.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace PrireNor.BusinessEntities.Integration
{
    /// <summary>
    /// Email Integration Data Data
    /// </summary>
    [Table(Name = "BAEMAILINTEGRATIONDATA")]
    public class EMailIntegrationData
    {
        private int _id;
        /// <summary>
        /// The body is kept as raw bytes and nothing in this class records how they are encoded, so
        /// readers must decode them the same way the writer encoded them.
        /// </summary>
        private byte[] _body;
        private string _subject;
        private string _fromAddress;
        /// <summary>
        /// A non-nullable DateTime, so every row carries a date; an instance that never sets it
        /// holds DateTime.MinValue.
        /// </summary>
        private DateTime _readDate;

        private int _processingTries;
        private int _status;
        private string _mailid;

        [Column(Name = "idEmail", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        [Column(Name = "body")]
        public byte[] Body
        {
            get
            {
                return _body;
            }

            set
            {
                _body = value;
            }
        }

        [Column(Name = "subject")]
        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                _subject = value;
            }
        }

        [Column(Name = "fromAddress")]
        public string FromAddress
        {
            get
            {
                return _fromAddress;
            }

            set
            {
                _fromAddress = value;
            }
        }

        [Column(Name = "readDate")]
        public DateTime ReadDate
        {
            get
            {
                return _readDate;
            }

            set
            {
                _readDate = value;
            }
        }

        [Column(Name = "processingTries")]
        public int ProcessingTries
        {
            get
            {
                return _processingTries;
            }

            set
            {
                _processingTries = value;
            }
        }

        /// <summary>
        /// Status is a bare int; this class does not fix what each value means.
        /// </summary>
        [Column(Name = "status")]
        public int Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
            }
        }

        [Column(Name = "mailId")]
        public string MailId
        {
            get
            {
                return _mailid;
            }

            set
            {
                _mailid = value;
            }
        }
    }
}
