/*
 * Downloads a car's pictures in the background and reports each local file through a callback.
 * LoadImage queues a request under a lock on itemsToLoad. A dispatcher thread, started by the
 * constructor, checks every 10 ms. While fewer than five loads that started within the last 10
 * seconds sit in itemsLoading, it moves the oldest request there and starts a thread running
 * ThreadLoader for it. ThreadLoader saves pictures as img_<index>_<databaseID> in the loader's
 * folder and then removes its request from itemsLoading. Once a minute a timer deletes img_ files
 * whose car is in neither client.FoundCars nor client.ParkingCars, and Dispose stops both the
 * dispatcher loop and the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SolroNex.Shared
{
    public class ImageLoader : IDisposable
    {
        /// <summary>
        /// Called with the car, the local file path and the tag given to LoadImage. It runs on a
        /// loader thread, not on the thread that called LoadImage.
        /// </summary>
        public delegate void ImageLoadedDelegate(Car c, string Filename, object tag);

        /// <summary>
        /// One queued request. startAt is set when the dispatcher moves the request to
        /// itemsLoading, and CountLoading's 10-second window is measured from it.
        /// </summary>
        class ImageLoadItem
        {
            public Car car;
            public ImageLoadedDelegate callback;
            public bool loadAll;
            public object tag;
            public DateTime startAt;
        }

        Client client;

        /// <summary>
        /// Set by Dispose and checked by the dispatcher loop once per turn. Loader threads already
        /// running do not check it.
        /// </summary>
        bool Disposed = false;

        // A folder of the loader's own, so the cleanup below sees only its own img_ files.
        string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ImageLoader");

        /// <summary>
        /// Requests waiting to start, taken first in first out and guarded by a Monitor lock on the
        /// list itself.
        /// </summary>
        List<ImageLoadItem> itemsToLoad = new List<ImageLoadItem>();
        /// <summary>
        /// Requests whose loader thread is running, also guarded by a lock on the list itself. The
        /// dispatcher takes this lock while holding itemsToLoad's lock, so any code that needs both
        /// must take them in that order.
        /// </summary>
        List<ImageLoadItem> itemsLoading = new List<ImageLoadItem>();

        System.Timers.Timer timerClean = new System.Timers.Timer();

        public ImageLoader(Client client)
        {
            this.client = client;
            // Creates the folder if it does not exist yet, because downloads write into it
            // directly.
            Directory.CreateDirectory(filePath);

            // A new Thread is a foreground thread by default, so this loop keeps the process alive
            // until Dispose sets Disposed.
            Thread t = new Thread(new ParameterizedThreadStart(ThreadStarter));
            t.Start();

            // Elapsed fires on a thread-pool thread every 60 seconds.
            timerClean.Interval = 60000;
            timerClean.Start();
            timerClean.Elapsed += new System.Timers.ElapsedEventHandler(timerClean_Elapsed);
        }

        /// <summary>
        /// Only queues the request and returns at once. The callback fires later from a loader
        /// thread, once for the first picture only or, with loadAll, once per picture.
        /// </summary>
        public void LoadImage(Car c, bool loadAll, ImageLoadedDelegate callback, object tag)
        {
            // add to list to load
            ImageLoadItem it = new ImageLoadItem();
            it.car = c;
            it.callback = callback;
            it.loadAll = loadAll;
            it.tag = tag;

            try
            {
                Monitor.Enter(itemsToLoad);
                itemsToLoad.Add(it);
            }
            finally
            {
                Monitor.Exit(itemsToLoad);
            }
        }

        /// <summary>
        /// Counts requests that started less than 10 seconds ago, so a hung download stops taking a
        /// slot after 10 seconds even while it stays in itemsLoading. Example: a load started at
        /// time t counts until t plus 10 seconds.
        /// </summary>
        int CountLoading
        {
            get
            {
                int ret = 0;

                try
                {
                     Monitor.Enter(itemsLoading);
                     foreach (ImageLoadItem it in itemsLoading)
                     {
                         if (it.startAt.AddSeconds(10).CompareTo(DateTime.Now) > 0)
                             ret++;
                     }
                }
                finally
                {
                    Monitor.Exit(itemsLoading);
                }

                return ret;
            }
        }

        void ThreadStarter(object o)
        {
            while (!Disposed)
            {
                // At most five recent loads run at once; otherwise the request waits for a later
                // 10 ms turn.
                if (CountLoading < 5) 
                {
                    if (itemsToLoad.Count > 0)
                    {
                        ImageLoadItem it = null;

                        try
                        {
                            Monitor.Enter(itemsToLoad);
                            // The oldest request is taken first.
                            it = itemsToLoad[0];
                            itemsToLoad.RemoveAt(0);

                            // The time is stamped before the request joins itemsLoading, so
                            // CountLoading counts it at once.
                            it.startAt = DateTime.Now;

                            try
                            {
                                Monitor.Enter(itemsLoading);
                                itemsLoading.Add(it);
                            }
                            finally
                            {
                                Monitor.Exit(itemsLoading);
                            }
                            
                            // One new thread per request; its slot is freed when ThreadLoader
                            // removes the item.
                            Thread t = new Thread(new ParameterizedThreadStart(ThreadLoader));
                            t.Start(it);
                        }
                        finally
                        {
                            Monitor.Exit(itemsToLoad);
                        }
                    }
                }

                // The wait between dispatch checks.
                Thread.Sleep(10);
            }
        }

        void ThreadLoader(object o)
        {
            ImageLoadItem item = (ImageLoadItem)o; 

            try
            {
                // A car with no picture URLs gets no callback at all.
                if (item != null && item.car.bildUrl.Count > 0)
                {
                    int i = 0;
                    foreach (string url in item.car.bildUrl)
                    {
                        // Bild laden    
                        string filename = "img_" + i.ToString() + "_" + item.car.databaseID.ToString();
                        // Example: the third URL of car 42 is stored as img_2_42. The cleanup
                        // timer reads the car ID from the third underscore-separated part, so this
                        // pattern must stay in step with it.
                        string fullPath = Path.Combine(filePath, filename);

                        // A file that already exists is reused without downloading, so a changed
                        // picture behind the same URL is not fetched again while its file remains.
                        if (!File.Exists(fullPath))
                        {
                            using (WebClient wc = new WebClient())
                            {
                                // The subclass applies this value, in milliseconds, as both the
                                // request timeout and the read/write timeout.
                                wc.Timeout = 10000;
                                wc.DownloadFile(url, fullPath);
                            } 
                        }

                        // Runs for every picture reached, cached or freshly downloaded.
                        item.callback(item.car, fullPath, item.tag);
                        
                        // ok, done!
                        if (!item.loadAll)
                            break;

                        // The index only advances when loading all pictures, so without loadAll
                        // only img_0 is used.
                        i++;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after a thrown download too, so a failing request always frees its slot.
                // Any error skips the remaining pictures without a callback.
                try
                {
                    Monitor.Enter(itemsLoading);
                    itemsLoading.Remove(item);
                }
                finally
                {
                    Monitor.Exit(itemsLoading);
                }
            }
        }

        private bool DownloadFile(string source, string _destination)
        {
            System.Net.HttpWebRequest WebReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(source);
            WebReq.Method = "GET";
            WebReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
            WebReq.KeepAlive = true;
            WebReq.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            WebReq.Timeout = 15000;
            WebReq.ReadWriteTimeout = 15000;

            System.Net.HttpWebResponse WebRes = (System.Net.HttpWebResponse)WebReq.GetResponse();
            Stream stream = WebRes.GetResponseStream();
            // Ausgabedatei erstellen
            FileStream fStream = new FileStream(_destination, System.IO.FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

            byte[] downBuffer = new byte[WebRes.ContentLength];
            // Download
            int bytesSize = 0;
            int read;
            while (bytesSize < downBuffer.Length && (read = stream.Read(downBuffer, bytesSize, downBuffer.Length - bytesSize)) > 0)
                bytesSize += read;

            if (bytesSize == 0)
                return false;

            // Datei schreiben 
            fStream.Write(downBuffer, 0, bytesSize);
            // Dateistream schliessen
            fStream.Close();          
            fStream.Dispose();
       
            return true;
        }

        /// <summary>
        /// Collects img_ files whose car ID is in neither FoundCars nor ParkingCars, then deletes
        /// them. Any error during the scan, such as a name whose third part is not a number, ends
        /// the pass until the next minute. A single failed delete skips only that file.
        /// </summary>
        void timerClean_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                List<String> toDel = new List<string>();

                string[] s = Directory.GetFiles(filePath);
                foreach (string s1 in s)
                {
                    string fn = Path.GetFileNameWithoutExtension(s1);
                    if (fn.StartsWith("img_"))
                    {
                        // Example: img_2_42 splits into img, 2 and 42, giving car 42.
                        int carID = Int32.Parse(fn.Split('_')[2]);

                        bool found = false;
                        foreach (Car c in client.FoundCars)
                        {
                            if (c.databaseID == carID)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            foreach (Car c in client.ParkingCars)
                            {
                                if (c.databaseID == carID)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }

                        if (!found)
                        {
                            toDel.Add(s1);
                        }
                    }
                }

                foreach (string s1 in toDel)
                {
                    try
                    {
                        File.Delete(s1);
                    }
                    catch (Exception)
                    {
                    }                        
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops the dispatcher after its current turn and stops the cleanup timer. Loader threads
        /// already running finish on their own, and queued requests stay unprocessed.
        /// </summary>
        public void Dispose()
        {
            this.Disposed = true;
            timerClean.Dispose();
        }
    }
}
