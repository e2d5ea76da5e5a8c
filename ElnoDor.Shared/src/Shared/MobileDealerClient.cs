/*
 * Keeps a TCP link to a host that sends phone numbers to call, and reconnects on its own. Connect
 * stores host and port in a file under the app data folder and starts a connection thread. That
 * thread connects, expects CMDS as the first line, then answers PING with PONG and raises Call for
 * each callto: line until a read fails or the link drops. Its finally block raises Disconnected
 * and, unless Dispose has run, starts a new thread after one second using the current host and
 * port. CreateFromSavedData rebuilds a client from that file and starts connecting it.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Threading;
using System.Net.Sockets;

namespace SolroNex.Shared
{
    public class MobileDealerClient: IDisposable
    {
        public string LoacalIPAddress;

        private Thread trConnect;
        private TcpClient tcpClient;
        /// <summary>
        /// Holds a single host:port line. The path is static, so every instance shares the same
        /// file.
        /// </summary>
        private static string connectDataFile = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "MobileDealerClient.txt");

        private string host = "";
        private int port = 65007;      

        private bool disposed = false;
              
        /// <summary>
        /// Raised on the connection thread, not the caller's thread, with the text that follows
        /// callto:.
        /// </summary>
        public event EventHandler Call;
        /// <summary>
        /// These are static, so handlers hear Connected and Disconnected from every client
        /// instance; the sender argument tells which one.
        /// </summary>
        public static event EventHandler Connected;
        public static event EventHandler Disconnected;

        public MobileDealerClient()
        {            
        } 

        /// <summary>
        /// Reads false when no TcpClient exists yet, because the null access throws and is caught.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    return tcpClient.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public string Host
        {
            get { return this.host; }
        }

        public int Port
        {
            get { return this.port; }
        }

        public void Connect(string host, int port)
        {
            this.host = host;
            this.port = port;

            // Saved before connecting, so the file holds the latest host and port even when the
            // connection fails.
            SaveConnectData();                
            // One connection thread a client: a second call closes the running connection, and
            // that thread's reconnect uses the new host and port.
            if (trConnect == null)
                StartNewConnectiuon();
            else if (tcpClient != null)
                tcpClient.Close();
        }

        private void StartNewConnectiuon()
        {
            trConnect = new Thread(new ThreadStart(threadConnect));
            trConnect.Start();
        }

        private void threadConnect()
        {
            try
            {
                // A fresh TcpClient for every attempt. With a 5-second receive timeout, a read
                // that waits longer throws and ends the session, so the host has to send a line,
                // such as PING, at least that often.
                tcpClient = new TcpClient();
                tcpClient.ReceiveTimeout = 5000;
                tcpClient.SendTimeout = 5000;
                tcpClient.Connect(host, port);
                
                StreamReader sr = new StreamReader(tcpClient.GetStream(), Encoding.ASCII);
                StreamWriter sw = new StreamWriter(tcpClient.GetStream(), Encoding.ASCII);

                // The first line must be exactly CMDS; anything else ends the session without
                // raising Connected and leads to a reconnect. A closed stream returns null here,
                // which throws and is handled the same way.
                string cmd = sr.ReadLine();
                if (cmd.Equals("CMDS"))
                {
                    if (Connected != null)
                        Connected( this, new EventArgs());

                    while (tcpClient.Connected)
                    {
                        cmd = sr.ReadLine();

                        if (cmd.Equals("PING"))
                        {
                            sw.WriteLine("PONG");
                            sw.Flush();
                        }
                        else if (cmd.StartsWith("callto:", StringComparison.OrdinalIgnoreCase))
                        {
                            // Example: callto:0123 gives 0123. The prefix test above ignores case.
                            string number = cmd.Substring(7, cmd.Length-7);

                            if (Call != null)
                                Call(this, new PhonenumberEventArgs(number));
                        }
                    }
                }   
            }
            catch (Exception)
            {
                // ignored   
            }
            finally 
            {
                // Reached on every exit path, including a Close from Connect or Dispose that makes
                // the blocked read fail.
                if (tcpClient != null)
                    tcpClient.Dispose();
                
                if (Disconnected != null)
                    Disconnected(this, new EventArgs());
                
                // Checked both before and after the pause, so a Dispose during the wait still
                // prevents the reconnect. Each reconnect starts a new thread, and this one then
                // ends.
                if (!disposed)
                {
                    Thread.Sleep(1000);
                    if (!disposed)
                        StartNewConnectiuon();          
                }
            }            
        }

        /// <summary>
        /// Stops reconnecting and closes the socket. The pending read then fails, and the finally
        /// block raises Disconnected without starting a new thread.
        /// </summary>
        public void Dispose()
        {
            disposed = true;

            if (tcpClient != null)         
                tcpClient.Close();
        }

        private void SaveConnectData()
        {
            try
            {
                // Stored as host:port. CreateFromSavedData splits on the colon, so a host that
                // itself contains a colon makes the saved file unusable.
                File.WriteAllText(connectDataFile, host + ":" + port);
            }
            catch (Exception)
            {
                // Apart from the debugger break, a failed save is ignored and connecting goes
                // ahead.
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Returns null when the file is missing, does not split into exactly two parts, or holds a
        /// port that does not parse. Otherwise the returned client is already connecting, and
        /// Connect writes the file again.
        /// </summary>
        public static MobileDealerClient CreateFromSavedData()
        {
            try
            {
                if (File.Exists(connectDataFile))
                {              
                    string[] data = File.ReadAllText(connectDataFile).Split(':');

                    if (data.Length == 2)
                    {
                        MobileDealerClient ret = new MobileDealerClient();
                        ret.host = data[0];
                        ret.port = Int32.Parse(data[1]);           
    
                        ret.Connect(ret.host, ret.port);
                        return ret;
                    }
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }

            return null;
        }
    }
}
