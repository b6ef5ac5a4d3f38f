// Stand-in for the Mono.Security.Protocol.Tls classes that Mono 6 removed from Mono.Security.dll.
// Debian's mono-xsp4 4.2 was built against them, so its xsp4.exe fails to start on Mono 6.8
// (TypeLoadException: Mono.Security.Protocol.Tls.PrivateKeySelectionCallback). patch-xsp4.cs points
// xsp4.exe's references to these five types at this assembly. Plain HTTP only: HTTPS (xsp4 --https)
// needs the removed TLS engine and is refused here.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]

namespace Mono.Security.Protocol.Tls
{
	[Flags]
	public enum SecurityProtocolType
	{
		Default = -1073741824,
		Ssl2 = 12,
		Ssl3 = 48,
		Tls = 192
	}

	public delegate AsymmetricAlgorithm PrivateKeySelectionCallback (X509Certificate certificate, string targetHost);

	public delegate bool CertificateValidationCallback (X509Certificate certificate, int[] certificateErrors);

	public abstract class SslStreamBase : Stream
	{
		public virtual int CipherStrength { get { return 0; } }
		public virtual int KeyExchangeStrength { get { return 0; } }
	}

	public class SslServerStream : SslStreamBase
	{
		public SslServerStream (Stream stream, X509Certificate serverCertificate, bool clientCertificateRequired, bool ownsStream)
		{
			throw new NotSupportedException ("HTTPS is not available: Mono 6 removed Mono.Security.Protocol.Tls, which xsp4 4.2 uses.");
		}

		public PrivateKeySelectionCallback PrivateKeyCertSelectionDelegate { get; set; }
		public CertificateValidationCallback ClientCertValidationDelegate { get; set; }

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException (); } }
		public override long Position { get { throw new NotSupportedException (); } set { throw new NotSupportedException (); } }
		public override void Flush () { }
		public override int Read (byte[] buffer, int offset, int count) { throw new NotSupportedException (); }
		public override long Seek (long offset, SeekOrigin origin) { throw new NotSupportedException (); }
		public override void SetLength (long value) { throw new NotSupportedException (); }
		public override void Write (byte[] buffer, int offset, int count) { throw new NotSupportedException (); }
	}
}
