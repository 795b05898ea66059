/*
 * Exercises HttpDownloader against a raw TCP server that sends a scripted answer in separately
 * timed pieces, checks that ByteQueue.DequeueByte blocks for a byte still to come, and checks the
 * reports DebugLog posts by parsing their multipart forms in an HttpListener server. The report
 * tests share engine state, test config keys and SaveStorage documents, so each runs NewSession
 * first and EndSession in finally, which clears what it set. Waits are bounded (3 s per download,
 * 5 s per report), so a hang fails the test instead of stalling the run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using App;
using App.Data;
using Core;
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class HttpTests
    {
        // Answers one connection on 127.0.0.1 with the given pieces, written apart from each other.
        private static int Serve(params string[] pieces)
        {
            // Port 0 lets the OS pick a free port. With null pieces the listener stops at once and
            // the port returned has nothing listening: a refused connection, or a free port for
            // FormServer.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            if (pieces == null)
            {
                listener.Stop();
                return port;
            }
            Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] request = new byte[4096];
                    // One read takes the request; it is not parsed.
                    stream.Read(request, 0, request.Length);
                    foreach (string piece in pieces)
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(piece);
                        stream.Write(bytes, 0, bytes.Length);
                        // The 100 ms pause makes each piece arrive in its own read, so a header
                        // split inside a name tests the downloader's reassembly.
                        Thread.Sleep(100);
                    }
                }
                listener.Stop();
            });
            return port;
        }

        [Fact]
        public void AFileWithContentLengthArrivesWhole()
        {
            string body = new string('x', 70000);
            // The split falls inside "Content-Length"; the first 10 body bytes ride with the
            // header's end and the other 69990 follow.
            int port = Serve("HTTP/1.1 200 OK\r\nContent-Len", "gth: 70000\r\n\r\n" + body.Substring(0, 10), body.Substring(10));
            string file = Path.Combine(Path.GetTempPath(), "http-tests.bin");
            HttpDownloader downloader = new HttpDownloader("http://127.0.0.1:" + port + "/files/a.bin", file);
            int calls = 0;
            // The progress callback must fire more than once as the body arrives.
            Assert.True(Task.Run(() => downloader.Download(d => calls++)).Wait(3000), "hangs");
            Assert.True(downloader.Completed && !downloader.Failed && calls > 1);
            Assert.Equal(200, downloader.StatusCode);
            Assert.Equal(1f, downloader.Progress);
            Assert.Equal(body, File.ReadAllText(file));
        }

        [Theory]
        [InlineData("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n", "Server code: 404")]
        [InlineData("HTTP/1.1 200 OK\r\nContent-Length: 10\r\n\r\nabc", "Can't download file")]
        [InlineData("HTTP/1.1 200 OK\r\nConten", "Can't read file size: -1")]
        [InlineData(null, "Can't connect to 127.0.0.1:")]
        [InlineData(null, "Can't connect to no-such-host.invalid:", "no-such-host.invalid")]
        public void AFailedDownloadEndsWithAMessage(string answer, string message, string host = "127.0.0.1")
        {
            // Cases: a 404; 10 bytes declared but 3 sent before close; a header cut off, giving
            // size -1; a port nobody listens on; a name under .invalid, which is reserved and
            // never resolves.
            int port = answer == null ? Serve(null) : Serve(answer);
            HttpDownloader downloader = new HttpDownloader("http://" + host + ":" + port + "/f", Path.Combine(Path.GetTempPath(), "http-tests.bin"));
            Assert.True(Task.Run(() => downloader.Download()).Wait(3000), "hangs");
            Assert.True(downloader.Completed && downloader.Failed);
            Assert.StartsWith(message, downloader.ErrorMessage);
        }

        [Fact]
        public void DequeueByteWaitsForAByteStillToCome()
        {
            // The first byte goes in and out, leaving the queue empty; the second dequeue must
            // block until the task adds 7 after 50 ms.
            ByteQueue queue = new ByteQueue();
            queue.Enqueue(1);
            queue.DequeueByte();
            Task.Run(() => { Thread.Sleep(50); queue.Enqueue(7); });
            Assert.Equal(7, queue.DequeueByte());
        }

        // A 127.0.0.1 server that answers every request and keeps each multipart form it is sent (name to text).
        private sealed class FormServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly BlockingCollection<Dictionary<string, string>> Forms = new BlockingCollection<Dictionary<string, string>>();
            /// <summary>
            /// Serve(null) supplies a port that is free at this moment for the listener's prefix.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + Serve(null) + "/log/";

            public FormServer()
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The boundary comes from the Content-Type, quotes trimmed, with the
                        // leading "--" that starts each part.
                        string boundary = "--" + context.Request.ContentType.Split("boundary=")[1].Trim('"');
                        // Latin-1 maps every byte to one char, so binary parts such as the PNG
                        // screenshot survive and compare as text.
                        string body = new StreamReader(context.Request.InputStream, Encoding.Latin1).ReadToEnd();
                        Dictionary<string, string> form = new Dictionary<string, string>();
                        foreach (string part in body.Split(boundary))
                        {
                            int end = part.IndexOf("\r\n\r\n");
                            Match name = Regex.Match(part, "name=\"?([^\";\r\n]+)");
                            if (end > 0 && name.Success)
                            {
                                // The value runs from after the blank line to before the "\r\n"
                                // preceding the next boundary: length − (end + 4) − 2. Pieces with
                                // no blank line, such as the empty text before the first boundary
                                // and the closing "--\r\n", are skipped.
                                form[name.Groups[1].Value] = part.Substring(end + 4, part.Length - end - 6);
                            }
                        }
                        context.Response.Close();
                        Forms.Add(form);
                    }
                });
            }

            public Dictionary<string, string> Next()
            {
                Dictionary<string, string> form;
                Assert.True(Forms.TryTake(out form, 5000), "no report");
                return form;
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        // A fresh player and a new log session in its own data folder, reporting to the given server.
        private static void NewSession(FormServer server)
        {
            PlayerLoop.Reset();
            // The DataFolder setter also forgets PlayerPrefs; closing and flushing the log starts
            // a new log session for this test.
            PlayerLoop.DataFolder = Path.Combine(Path.GetTempPath(), "http-tests");
            DebugLog.CloseLog();
            DebugLog.Flush();
            TestConfig.Set("LogSendURL", server.Url);
        }

        private static void EndSession()
        {
            // Clears the config keys and profile document a test may have set, so later tests see
            // none of them.
            TestConfig.Set("LogSendURL", null);
            TestConfig.Set("AllowScreenshotInReport", null);
            SaveStorage.Documents.Remove("profile");
            DebugLog.CloseLog();
        }

        [Fact]
        public void TheReportPostsLogDeviceEnvironmentScreenshotAndSaves()
        {
            using (FormServer server = new FormServer())
            {
                try
                {
                    NewSession(server);
                    // A line logged and closed off here belongs to an earlier session and must not
                    // appear in the report.
                    DebugLog.LogInfo("said in an earlier session");
                    DebugLog.CloseLog();
                    DebugLog.Flush();
                    Debug.Log("said to the engine");
                    TestConfig.Set("AllowScreenshotInReport", "true");
                    new GameObject("Camera").AddComponent<Camera>();
                    DataNode save = new DataNode().SetInt("gold", 12);
                    SaveStorage.Documents["profile"] = save;

                    DebugLog.SendReport(true);
                    // One frame is run after SendReport before the form is awaited.
                    PlayerLoop.RunFrame();

                    Dictionary<string, string> form = server.Next();
                    Assert.Contains("said to the engine", form["log"]);
                    Assert.DoesNotContain("earlier session", form["log"]);
                    // The posted log equals log.txt in persistentDataPath; userId is the device id
                    // and "from" ends with its first 8 characters.
                    Assert.Equal(File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt")), form["log"]);
                    Assert.Equal(SystemInfo.deviceUniqueIdentifier, form["userId"]);
                    Assert.EndsWith(" / " + SystemInfo.deviceUniqueIdentifier.Substring(0, 8), form["from"]);
                    Assert.Contains("GLHelper::Version: \n", form["text"]);
                    Assert.Contains("OS: ", form["text"]);
                    Assert.StartsWith("\u0089PNG", form["screenshot"]);
                    // The profile document goes in as a savefile[profile] field, the base64 of its
                    // serialized form.
                    Assert.Equal(Convert.ToBase64String(DataNode.Serialize(save)), form["savefile[profile]"]);
                }
                finally
                {
                    EndSession();
                }
            }
        }

        [Fact]
        public void EngineErrorsSendAtMostOneReportIn30Seconds()
        {
            using (FormServer server = new FormServer())
            {
                try
                {
                    NewSession(server);
                    // With the last report at -10 and one frame per second, the trace runs: "too
                    // early" at t 0 is 10 s after it and is held; "first" at t 21 (31 s) is sent;
                    // "second" at t 31 is 10 s later and held; by t 52 the window has passed, so
                    // the next report carries "second" and "third". Exactly two reports come, none
                    // more within 0.5 s.
                    typeof(DebugLog).GetField("lastAutoReportTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10f);
                    Application.targetFrameRate = 1;
                    Debug.LogError("too early");
                    PlayerLoop.Run(21);
                    Debug.LogError("first");
                    PlayerLoop.Run(10);
                    Debug.LogError("second");
                    PlayerLoop.Run(21);
                    Debug.LogException(new InvalidOperationException("third"));

                    string[] logs = { server.Next()["log"], server.Next()["log"] };
                    Assert.False(server.Forms.TryTake(out _, 500));
                    Assert.Contains(logs, log => log.Contains("first") && !log.Contains("second"));
                    Assert.Contains(logs, log => log.Contains("second") && log.Contains("third"));
                }
                finally
                {
                    EndSession();
                }
            }
        }

        /// <summary>
        /// Draws the FPS overlay at 60 on every OnGUI pass, so its label ends "FPS: 060".
        /// </summary>
        public class FpsLabel : MonoBehaviour
        {
            private void OnGUI()
            {
                GuiStyles.DrawFpsOverlay(60f);
            }
        }

        [Fact]
        public void ADoubleClickOnTheFpsLabelSendsTheReport()
        {
            using (FormServer server = new FormServer())
            {
                try
                {
                    NewSession(server);
                    SaveStorage.Documents["profile"] = new DataNode();
                    new GameObject("Overlay").AddComponent<FpsLabel>();
                    PlayerLoop.RunFrame();
                    // The label's rect is read from the last repaint's draw calls and clicked at
                    // its centre.
                    Rect rect = PlayerLoop.LastGuiFrame.Single(call => call.Kind == "Label" && call.Text.EndsWith("FPS: 060")).Position;
                    Vector2 label = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);

                    // Clicks 20 frames apart send nothing; the third click, one frame after the
                    // second, counts as a double click and shows "Debug log send".
                    PlayerLoop.QueueGuiEvent(EventType.MouseDown, label);
                    PlayerLoop.Run(20);
                    PlayerLoop.QueueGuiEvent(EventType.MouseDown, label);
                    PlayerLoop.RunFrame();
                    Assert.DoesNotContain(PlayerLoop.LastGuiFrame, call => call.Text == "Debug log send");
                    PlayerLoop.QueueGuiEvent(EventType.MouseDown, label);
                    PlayerLoop.RunFrame();

                    Assert.Contains(PlayerLoop.LastGuiFrame, call => call.Text == "Debug log send");
                    Dictionary<string, string> form = server.Next();
                    // The report sent this way carries a texture dump in its log and the profile
                    // save.
                    Assert.Contains("Dump textures:", form["log"]);
                    Assert.True(form.ContainsKey("savefile[profile]"));
                }
                finally
                {
                    EndSession();
                }
            }
        }
    }
}
