/*
 * Keeps a TCP connection to a meter at its configured IP address and port, and moves raw bytes
 * over it for the meter protocol. Connect waits for the connection in 100 ms steps, so a call to
 * AbortConnection from another thread, or the 20 s limit, can end the wait early. Write, Read and
 * DiscardInput expect Connect to have succeeded first. A broken line comes out of them as an
 * IOException tagged under Frame.NoCarrierKey, while a missing reply is a TimeoutException, so
 * callers can tell the two apart. Login and logout pass this object to Frame.Session, which runs
 * the exchange through these methods.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace ZalraNo.Connection
{
    using ZalraNo.Model;

    /// <summary>
    /// A TCP link (TCP_SOCKET, GPRS) to the meter at MeterInfoModel.IpAddress:IpPort.
    /// </summary>
    public class MCOM_TCP_Socket : IMCOM_PortWrapperInterface, IDisposable
    {
        private const int ConnectTimeoutMs = 20000;
        private const int ReplyTimeoutMs = 10000;

        private TcpClient client;
        /// <summary>
        /// The field is volatile so that a flag set from another thread is seen by the polling loop
        /// in Connect.
        /// </summary>
        private volatile bool abort;

        public MCOM_TCP_Socket()
        {
        }

        public bool IsOpen
        {
            // The field is copied to a local first, so that a CloseClient running at the same time
            // cannot turn it null between the checks.
            get { TcpClient c = client; return c != null && c.Client != null && c.Connected; }
        }

        public COMEventArgs Connect(MeterInfoModel meter)
        {
            // Resetting the flag keeps an abort left over from an earlier attempt from cancelling
            // this one.
            abort = false;
            try
            {
                int port = int.Parse(meter.IpPort.Trim());
                TcpClient c = new TcpClient();
                // The client is stored before the connection completes, so that CloseClient or
                // Dispose can close it during the wait.
                client = c;
                IAsyncResult ar = c.BeginConnect(meter.IpAddress.Trim(), port, null, null);
                int waited = 0;
                // With the 20000 ms limit this gives up after 200 unanswered 100 ms waits, and it
                // sees an abort within about 100 ms.
                while (!ar.AsyncWaitHandle.WaitOne(100))
                {
                    waited += 100;
                    if (abort || waited >= ConnectTimeoutMs)
                    {
                        c.Close();
                        client = null;
                        return COMEventArgs.Failed(abort ? new OperationCanceledException("Connection aborted")
                            : (Exception)new TimeoutException("No answer from " + meter.IpAddress + ":" + port));
                    }
                }
                // EndConnect throws when the connection failed, and the catch below turns that
                // into a failed result.
                c.EndConnect(ar);
                c.NoDelay = true;
                return COMEventArgs.Ok("Connected to " + meter.IpAddress + ":" + port);
            }
            catch (Exception exc)
            {
                // The catch also covers a port text that int.Parse rejects.
                CloseClient();
                return COMEventArgs.Failed(exc);
            }
        }

        public void AbortConnection(bool abort)
        {
            this.abort = abort;
        }

        public COMEventArgs Close(MeterInfoModel meter)
        {
            CloseClient();
            return COMEventArgs.Ok("Closed");
        }

        public COMEventArgs PQ100Login(MeterInfoModel meter)
        {
            return Frame.Session(this, "PQ100Login", meter, ReplyTimeoutMs);
        }

        public COMEventArgs PQ100Logout(MeterInfoModel meter)
        {
            return Frame.Session(this, "PQ100Logout", meter, ReplyTimeoutMs);
        }

        public void Write(byte[] data)
        {
            try
            {
                client.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception exc)
            {
                throw LineDropped(exc);
            }
        }

        public byte[] Read(int count, int timeoutMs)
        {
            byte[] buffer = new byte[count];
            int got = 0;
            Socket s = client.Client;
            while (got < count)
            {
                bool ready;
                try
                {
                    // Poll takes microseconds, so 10000 ms becomes 10,000,000. The wait restarts
                    // for each chunk, so a reply that arrives in pieces can take longer than
                    // timeoutMs in total.
                    ready = s.Poll(timeoutMs * 1000, SelectMode.SelectRead);
                }
                catch (Exception exc)
                {
                    throw LineDropped(exc);
                }
                if (!ready)
                    throw new TimeoutException("No reply from the meter within " + timeoutMs + " ms");
                int n;
                try
                {
                    n = s.Receive(buffer, got, count - got, SocketFlags.None);
                }
                catch (Exception exc)
                {
                    throw LineDropped(exc);
                }
                // When Receive returns 0 after the socket reported it readable, the meter has
                // closed its side.
                if (n == 0)
                    throw Frame.NoCarrier("The meter closed the connection");
                got += n;
            }
            return buffer;
        }

        public void DiscardInput()
        {
            Socket s = client == null ? null : client.Client;
            if (s == null)
                return;
            byte[] sink = new byte[4096];
            try
            {
                // Only bytes that have already arrived are dropped, since the loop stops as soon
                // as Available is 0.
                while (s.Available > 0)
                    s.Receive(sink, Math.Min(sink.Length, s.Available), SocketFlags.None);
            }
            catch (Exception exc)
            {
                throw LineDropped(exc);
            }
        }

        public void Dispose()
        {
            CloseClient();
        }

        private void CloseClient()
        {
            // The field is nulled before Close, so a second call finds null and does nothing.
            TcpClient c = client;
            client = null;
            if (c != null)
                c.Close();
        }

        private static Exception LineDropped(Exception exc)
        {
            System.IO.IOException e = new System.IO.IOException("The connection to the meter dropped: " + exc.Message, exc);
            // Callers look for this key to treat the error as a lost carrier rather than a
            // timeout.
            e.Data[Frame.NoCarrierKey] = "NO CARRIER";
            return e;
        }
    }
}
