/*
 * Checks an SMTP server by opening a TCP connection on port 25, sending HELO, reading one reply
 * and sending QUIT; any exception along the way gives false.
 */
using System.Net.Sockets;
using System.Text;

namespace Prirenor.Diagnostics.Collector.Health
{
    /// <summary>
    /// Encapsulates the SMTP server availability check.
    /// </summary>
    public class SmtpAvailabilityTest : IAvailabilityTest
    {
        private string smtpserver;

        #region IAvailabilityTest Implementation

        public string Name
        {
            get { return "SMTP"; }
        }

        public string Details
        {
            // Port 25 is fixed in both this text and IsAvailable.
            get { return string.Format("SMTP Server:{0} Port:{1}", smtpserver, 25); }
        }


        public SmtpAvailabilityTest(string smtpServer)
        {
            smtpserver = smtpServer;
        }


        public bool IsAvailable()
        {
            //SMTP (Simple Mail Transfer Protocol) server address
            byte[] helo_command = Encoding.ASCII.GetBytes("HELO");
            byte[] quit_command = Encoding.ASCII.GetBytes("QUIT");
            try
            {
                // The constructor connects immediately, so an unknown host or a refused port
                // throws here and is caught below.
                TcpClient client = new TcpClient(smtpserver, 25);
                NetworkStream networkStream = client.GetStream();
                networkStream.Write(helo_command, 0, helo_command.Length);
                client.SendBufferSize = helo_command.Length;
                byte[] result = new byte[client.ReceiveBufferSize];
                // Read blocks until the server sends data or closes the connection; the reply is
                // never inspected, so any answer counts as available.
                networkStream.Read(result, 0, result.Length);
                networkStream.Write(quit_command, 0, quit_command.Length);
                client.SendBufferSize = helo_command.Length;
                networkStream.Close();
                client.Close();
                return true;
            }
            catch 
            {
                return false;
            }
        }
        
        #endregion
    }
}
