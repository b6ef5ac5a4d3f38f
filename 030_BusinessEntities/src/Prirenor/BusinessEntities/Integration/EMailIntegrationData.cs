/*
 * Maps one row of BAEMAILINTEGRATIONDATA through LINQ to SQL attributes, each property reading and
 * writing its own field with no checks. It carries an e-mail's raw body bytes, subject, sender,
 * read time, try count, status and mail id.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;

namespace Prirenor.BusinessEntities.Integration
{
	[Table(Name = "BAEMAILINTEGRATIONDATA")]
	public class EMailIntegrationData
	{
		int _id;
		byte[] _body;
		string _subject;
		string _fromAddress;
		DateTime _readDate;
		int _processingTries;
		int _status;
		string _mailid;

		/// <summary>
		/// The database assigns Id on insert, so a new instance holds 0 until LINQ to SQL reads the
		/// value back after a submit.
		/// </summary>
		[Column(Name = "idEmail", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id { get => _id; set => _id = value; }
		[Column(Name = "body")]
		public byte[] Body { get => _body; set => _body = value; }
		[Column(Name = "subject")]
		public string Subject { get => _subject; set => _subject = value; }
		[Column(Name = "fromAddress")]
		public string FromAddress { get => _fromAddress; set => _fromAddress = value; }
		[Column(Name = "readDate")]
		public DateTime ReadDate { get => _readDate; set => _readDate = value; }
		[Column(Name = "processingTries")]
		public int ProcessingTries { get => _processingTries; set => _processingTries = value; }
		[Column(Name = "status")]
		public int Status { get => _status; set => _status = value; }
		[Column(Name = "mailId")]
		public string MailId { get => _mailid; set => _mailid = value; }
	}
}
