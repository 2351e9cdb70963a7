/*
 * Runs the service host in-process for the tests and serves fake images it can fetch. The
 * constructor first starts an HttpListener on a free loopback port, then swaps the process-wide
 * console for a reader that blocks until ENTER and a writer that watches for "Host opened". Only
 * then does it invoke the host's entry point on a background thread and wait for that line. Close
 * releases the blocked ReadLine, waits for the thread to end and stops the listener. Because the
 * console is replaced for the whole process, fixtures must not overlap.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SelfHostedTcpAndSilverlight.Tests
{
    /// <summary>
    /// Starts the host through its own entry point, with standard input held open until Dispose
    /// sends ENTER, and serves test images on a loopback HttpListener.
    /// </summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// Set by Close. EnterReader waits on it, so the host stays open until then.
        /// </summary>
        private readonly ManualResetEvent EnterPressed = new ManualResetEvent(false);
        private readonly HttpListener ImageServer = new HttpListener();
        private readonly HostOutput Output = new HostOutput();
        private readonly Thread HostThread;
        /// <summary>
        /// Written on the host thread if the entry point throws. It is read both by the
        /// constructor's wait loop and by Close.
        /// </summary>
        private Exception HostError;

        public HostFixture()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so HttpListener can take that port.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            ImagesUrl = "http://localhost:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/";
            freePort.Stop();
            ImageServer.Prefixes.Add(ImagesUrl);
            ImageServer.Prefixes.Add(LoopbackImagesUrl);
            ImageServer.Start();
            ImageServer.BeginGetContext(ServeImage, null);

            // Replaced before the host starts, so its first ReadLine already blocks on
            // EnterPressed.
            Console.SetIn(new EnterReader(EnterPressed));
            Console.SetOut(Output);
            HostThread = new Thread(() =>
            {
                try
                {
                    // Runs the host assembly's own Main with an empty argument array.
                    typeof(ImageBytesByUrl).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception ex)
                {
                    HostError = ex;
                }
            }) { IsBackground = true };
            HostThread.Start();

            // Polls every 200 ms. It gives up after 30 s, or earlier if the host thread has
            // already ended, for example because Main threw and HostError holds the cause.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!Output.Opened.WaitOne(200))
            {
                if (!HostThread.IsAlive || DateTime.Now > deadline)
                {
                    throw new InvalidOperationException("The host did not open.", HostError);
                }
            }
        }

        public string ImagesUrl { get; private set; }

        /// <summary>
        /// The same images by the loopback address, a host that App.config does not let the service fetch from.
        /// </summary>
        public string LoopbackImagesUrl
        {
            get { return ImagesUrl.Replace("localhost", IPAddress.Loopback.ToString()); }
        }

        /// <summary>
        /// The bytes served for a path; each path gives its own.
        /// </summary>
        public static byte[] ImageBytes(string path)
        {
            // For example, "/large.png" gives the UTF-8 bytes of "image bytes of /large.png". The
            // tests compute expected bytes the same way.
            return Encoding.UTF8.GetBytes("image bytes of " + path);
        }

        private void ServeImage(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = ImageServer.EndGetContext(ar);
            }
            catch (Exception)
            {
                // EndGetContext throws once the listener is closed. Returning here ends the accept
                // loop.
                return;
            }
            // The listener is re-armed before writing the response, so the next request can be
            // accepted while this one is served.
            ImageServer.BeginGetContext(ServeImage, null);
            byte[] body = ImageBytes(context.Request.Url.AbsolutePath);
            context.Response.ContentType = "image/png";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Sends ENTER and tells whether the host then closed without an error.
        /// </summary>
        public bool Close()
        {
            EnterPressed.Set();
            // Join fails if the host thread is still running after 30 s. In that case Close
            // returns false.
            bool closed = HostThread.Join(TimeSpan.FromSeconds(30));
            ImageServer.Close();
            return closed && HostError == null;
        }

        public void Dispose()
        {
            Close();
        }

        private class HostOutput : StringWriter
        {
            public readonly ManualResetEvent Opened = new ManualResetEvent(false);

            /// <summary>
            /// Only lines written through WriteLine(string) are checked for the opening message.
            /// </summary>
            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                if (value.Contains("Host opened"))
                {
                    Opened.Set();
                }
            }
        }

        private class EnterReader : TextReader
        {
            private readonly WaitHandle Enter;

            public EnterReader(WaitHandle enter)
            {
                Enter = enter;
            }

            public override string ReadLine()
            {
                // ManualResetEvent stays set, so after ENTER every later ReadLine returns "" at
                // once.
                Enter.WaitOne();
                return "";
            }
        }
    }
}
