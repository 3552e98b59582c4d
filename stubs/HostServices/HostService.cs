/*
 * Stand-in for the host program's network services, listening on this machine:
 * - the port finder, on TCP port 8019: a client sends the major version of the host program as a
 *   decimal line and gets the database server's port for that version back as a decimal line;
 * - the database server, on that port, which accepts connections.
 * The port is worked out as the tool's own GetDBPort does, from the [QBDBPortFinder] section of
 * QBGlobalAppConfig.INI in the common application data folder (%ProgramData%), or its defaults,
 * with the tool's own INI reader.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace HostServices
{
    public class HostService
    {
        public const int PORT_FINDER_PORT = 8019;
        private const int DEFAULT_PORT_SETTING = 32;

        /// <summary>
        /// The INI reader the tool reads the same settings with: stubs/native/QBUtilities.c.
        /// </summary>
        [DllImport("QBUtilities")]
        private static extern uint _UtilGetPrivateProfileInt(string app, string key, int defaultValue, string file, string sourceFile, int line);

        private readonly TcpListener m_Listener;
        private readonly Func<string, string> m_Answer;

        /// <summary>
        /// A service on port that accepts connections; with answer, it reads one line of each
        /// connection and writes back what answer gives for it.
        /// </summary>
        public HostService(int port, Func<string, string> answer)
        {
            m_Listener = new TcpListener(IPAddress.Any, port);
            m_Answer = answer;
        }

        public static HostService PortFinder()
        {
            return new HostService(PORT_FINDER_PORT, version => DatabasePort(int.Parse(version.Trim())).ToString());
        }

        public static HostService DatabaseServer(int version)
        {
            return new HostService(DatabasePort(version), null);
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    {
                        try
                        {
                            if (m_Answer != null)
                            {
                                NetworkStream stream = client.GetStream();
                                StreamWriter writer = new StreamWriter(stream);
                                writer.WriteLine(m_Answer(new StreamReader(stream).ReadLine()));
                                writer.Flush();
                            }
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("Request failed: " + e.Message);
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The database server's port for a major version of the host program.
        /// </summary>
        public static int DatabasePort(int version)
        {
            if (version >= 19)
            {
                string iniFile = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("ProgramData") ?? "", "Intuit"), "Quickbooks");
                iniFile = Path.Combine(iniFile, "QBGlobalAppConfig.INI");
                int startPort = (int)_UtilGetPrivateProfileInt("QBDBPortFinder", "StartPortNumber", DEFAULT_PORT_SETTING, iniFile, "", 0);
                int range = (int)_UtilGetPrivateProfileInt("QBDBPortFinder", "Range", DEFAULT_PORT_SETTING, iniFile, "", 0);
                return range > 0 ? startPort + (version - 19) * range : startPort;
            }
            switch (version)
            {
                case 18: return 10180;
                case 17: return 10172;
                case 16: return 10160;
                default: return 0;
            }
        }
    }
}
