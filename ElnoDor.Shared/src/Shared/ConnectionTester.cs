/*
 * Checks whether a host answers a GET for /ServerMobileDevice.asmx, first over HTTPS and then, if
 * that throws, over a plain TCP HTTP request. The constructor stores its arguments and starts a
 * background thread, so the results arrive later. A caller waits for Finisht and then reads Passed
 * and UsedHTTPS. Only that thread writes these three flags.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace SolroNex.Shared
{
    class ConnectionTester
    {        


        public string usedHost;        

        public System.Net.Sockets.AddressFamily ipVersion;

        public bool Passed;

        /// <summary>
        /// Starts true and is set false only once the plain TCP path has connected, whether or not
        /// that request passed.
        /// </summary>
        public bool UsedHTTPS = true;

        public bool Finisht;

        /// <summary>
        /// Delay in milliseconds before the probe starts; zero skips the sleep.
        /// </summary>
        public int _Pause = 0;

        public ConnectionTester(string host, System.Net.Sockets.AddressFamily addressFamily, int pause)
        {
            Passed = false;

            Finisht = false;

            usedHost = host;
            ipVersion = addressFamily;

            _Pause = pause;

            // The thread starts before the constructor returns, so every field it reads must
            // already be assigned above.
            System.Threading.Thread t = new System.Threading.Thread(TestConnectionHttps);
            t.Start();

        }


        private void TestConnectionHttps()
        {
            if (_Pause != 0)
                System.Threading.Thread.Sleep(_Pause);

            try
            {
                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("https://" + usedHost + "/ServerMobileDevice.asmx");
                httpWebRequest.Method = "GET";
                httpWebRequest.Timeout = 5000;


                // GetResponse throws on error statuses and timeouts, which sends control to the
                // fallback. A success status other than 200 leaves Passed false and does not run
                // the fallback.
                using (System.Net.HttpWebResponse httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // check if you are being redirected to a login page or just check for a 200 response as shown                   
                    if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {

                        Passed = true;
                        UsedHTTPS = true;
                    }
                }
            }
            catch (Exception)
            {
                // The fallback sets Finisht in its own finally, and this method's finally sets it
                // again after the fallback returns.
                TestConnectionHttp();
            }
            finally
            {
                Finisht = true;
            }
        }


        private void TestConnectionHttp()
        {
            try
            {

                using System.Net.Sockets.TcpClient myTcpClient = new System.Net.Sockets.TcpClient(ipVersion);
                myTcpClient.ReceiveTimeout = 5000; // Timeout in millisec.
                myTcpClient.SendTimeout = 5000;

                // "host:8080" connects to port 8080, and a host without a colon uses port 80. A
                // non-numeric port throws, and the empty catch below absorbs it.
                string[] hostPort = usedHost.Split(':');
                myTcpClient.Connect(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80); // Establish connection. 


                if (myTcpClient.Connected)
                {

                    StreamWriter sw = new StreamWriter(myTcpClient.GetStream());
                    StreamReader sr = new StreamReader(myTcpClient.GetStream(), Encoding.UTF8); // uses stream as base stream

                    // send data - write to sw
                    sw.WriteLine("GET /ServerMobileDevice.asmx HTTP/1.1");
                    sw.WriteLine("Host: " + usedHost);
                    sw.WriteLine("Connection: close");
                    sw.WriteLine("");
                    sw.Flush();

                    // receive data from sr
                    String first_line_of_data = sr.ReadLine();

                    // If the server closes without sending a line, ReadLine returns null and
                    // IndexOf throws. The empty catch absorbs that, leaving Passed false.
                    if (first_line_of_data.IndexOf("200 OK") > -1)
                    {
                        Passed = true;                       
                    }


                    myTcpClient.Close(); // Close TcpClient

                    UsedHTTPS = false;
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                Finisht = true;
            }

        }

    }
}
