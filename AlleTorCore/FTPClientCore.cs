/*
 * Parses a command (ls, get or put) and a URL from the command line, then lists, downloads or
 * uploads one remote path. It uses SSH.NET when the scheme is sftp and FluentFTP for any other
 * scheme. Credentials come from the URL's user info, and every failure ends in a one-line message
 * and exit code 1.
 */
using System;
using System.IO;
using System.Linq;
using FluentFTP;
using Renci.SshNet;

namespace AlleTorCore
{
    /// <summary>
    /// The FTP and SFTP client.
    /// </summary>
    public class FTPClientCore
    {
        public static void Main(string[] args)
        {
            // With fewer than two arguments the usage text is printed and the exit code stays 0.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: AlleTor ls|get|put URL [local file]");
                return;
            }
            try
            {
                var uri = new Uri(args[1]);
                // The user info is split at the first colon only and each part is percent-decoded,
                // so "a:b%3Ac" yields "a" and "b:c". With no colon there is one element, and
                // user[1] throws into the catch below.
                string[] user = Array.ConvertAll(uri.UserInfo.Split(':', 2), Uri.UnescapeDataString);
                string path = uri.LocalPath;
                // Without a third argument the local name is the last path segment, so
                // "/dir/a.txt" gives "a.txt".
                string local = args.Length > 2 ? args[2] : Path.GetFileName(path);
                if (uri.Scheme == "sftp")
                {
                    // Uri reports port -1 for sftp because the scheme has no known default, so 22
                    // is used instead.
                    using var sftp = new SftpClient(uri.Host, uri.Port < 0 ? 22 : uri.Port, user[0], user[1]);
                    sftp.Connect();
                    // An unrecognised command connects and then does nothing.
                    if (args[0] == "ls")
                    {
                        sftp.ListDirectory(path).ToList().ForEach(entry => Console.WriteLine(entry.Name));
                    }
                    else if (args[0] == "get")
                    {
                        using Stream remote = sftp.OpenRead(path), file = File.Create(local);
                        remote.CopyTo(file);
                    }
                    else if (args[0] == "put")
                    {
                        using Stream file = File.OpenRead(local);
                        sftp.UploadFile(file, path);
                    }
                }
                else
                {
                    using var ftp = new FtpClient(uri.Host, user[0], user[1], uri.Port);
                    ftp.Connect();
                    if (args[0] == "ls")
                    {
                        Array.ForEach(ftp.GetListing(path), item => Console.WriteLine(item.Name));
                    }
                    else if (args[0] == "get")
                    {
                        ftp.DownloadFile(local, path);
                    }
                    else if (args[0] == "put")
                    {
                        using Stream file = File.OpenRead(local);
                        ftp.UploadStream(file, path);
                    }
                }
            }
            catch (Exception e)
            {
                // GetBaseException reports the innermost cause rather than any wrapping exception.
                Console.WriteLine(e.GetBaseException().Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
