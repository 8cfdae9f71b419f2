/*
 * Installs the embedded-assembly resolver first, then passes the arguments to the core FTP client
 * through a separate method, so AlleTorCore is needed only afterwards.
 */
using AlleTorCore;

namespace AlleTor 
{
    class Program
    {
        static void Main(string[] args)
        {
            DLLManager.LoadEmbeddedDLL();
            FTPLauncher.StartFTPClient(args);
        }
    }

    class FTPLauncher
    {
        public static void StartFTPClient(string[] args )
        {
            FTPClientCore.Main(args);
        }
    }
}
