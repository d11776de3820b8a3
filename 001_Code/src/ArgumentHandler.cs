/*
 * Turns the command line into the program's run state: the target server, one transfer job per
 * local path, and run options kept in static fields of Program. ProcessArguments walks the
 * arguments once. Recognised switches either set Program fields directly or are stored in an
 * options dictionary, and any other argument must be an existing file or directory. After the
 * walk, the server is built by rescanning the raw arguments, and the collected options are copied
 * onto every job. A /traylaunch job file can supply the same settings, and whichever write comes
 * later in the argument order wins.
 */
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using SendTo.Translations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;

namespace SendTo
{
    public static class ArgumentHandler
    {
        /// <summary>
        /// Switches are matched against the lowercased argument, so they are case-insensitive. The
        /// list is also used to reject a value that is itself a switch.
        /// </summary>
        private static readonly List<string> ValidSwitches = new List<string>
        {
            "/tray",
            "/traylaunch",
            "/help",
            "/?",
            "/l",
            "/o",
            "/d",
            "/s",
            "/u",
            "/p",
            "/winlogin",
            "/certissuer",
            "/certname",
            "/certserial",
            "/dn",
            "/t",
            "/m",
            "/ignoreroot",
            "/move",
            "/simulate",
            "/i",
            "/r",
            "/get"
        };

        /// <summary>
        /// Reads the command line: the server, the jobs (one per local path) and the options of the run.
        /// </summary>
        public static void ProcessArguments(string[] args)
        {
            // These switches take the next argument as their value. The others are flags, and a
            // flag with no case of its own, such as /winlogin, is stored in the options dictionary
            // with a null value.
            string[] valueSwitches = { "/s", "/u", "/p", "/certissuer", "/certname", "/certserial", "/l", "/o", "/d", "/dn", "/t", "/m", "/r", "/traylaunch" };
            var localPaths = new List<string>();
            var options = new Dictionary<string, string>();

            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string argument = args[i].ToLower();
                    if (!ValidSwitches.Contains(argument))
                    {
                        // An unknown "/..." argument is still accepted when a file or directory
                        // has that name, so a path that starts with a slash is not mistaken for a
                        // switch. HandleLocalPath then checks that the path exists.
                        if (argument.StartsWith("/") && !File.Exists(args[i]) && !Directory.Exists(args[i]))
                        {
                            throw new Code.Exceptions.ArgumentException("Unknown switch [ " + args[i] + " ]");
                        }

                        localPaths.Add(HandleLocalPath(args[i]));
                        continue;
                    }

                    string value = null;
                    if (Array.IndexOf(valueSwitches, argument) >= 0)
                    {
                        // A value switch needs a following argument that is not a known switch.
                        // For example, "/o /d 5" fails on /o rather than taking "/d" as its value.
                        // CreateServer relies on this check when it reads arguments[i + 1].
                        if (i + 1 >= args.Length || ValidSwitches.Contains(args[i + 1].ToLower()))
                        {
                            throw new Code.Exceptions.ArgumentException("Missing value for [ " + args[i] + " ]");
                        }

                        value = args[++i];
                    }

                    switch (argument)
                    {
                        case "/help":
                        case "/?":
                            // Help is printed only for the console build. The ShowHelp exception
                            // is then rethrown past the catch below so that the caller can stop
                            // the run.
                            if (Util.IsConsoleApp())
                            {
                                OutputUsage();
                            }

                            throw new HandledException(string.Empty, HandledExceptionType.ShowHelp);
                        case "/l":
                            localPaths.Add(HandleLocalPath(value));
                            break;
                        case "/m":
                            Program._transferMode = HandleMode(value.ToLower());
                            break;
                        case "/get":
                            Program._transferMode = TransferMode.Download;
                            break;
                        case "/r":
                            Program._settings.ReportPath = value;
                            break;
                        case "/ignoreroot":
                            Program._settings.IgnoreRoot = true;
                            break;
                        case "/move":
                            Program._settings.Move = true;
                            break;
                        case "/simulate":
                            Program._settings.Simulate = true;
                            break;
                        case "/tray":
                            Program._isTrayController = true;
                            break;
                        case "/i":
                            // The install runs immediately, in the middle of parsing. An
                            // InstallAborted exception from it also passes the catch filter
                            // unchanged.
                            Installer.Install();
                            break;
                        case "/traylaunch":
                            ProcessArgumentXmlFile(new ArgumentXmlFile(value), localPaths, options);
                            break;
                        default:
                            // Server and credential switches (/s, /u, /p, /cert*, /winlogin) land
                            // here. Only the presence of /s is checked from the dictionary;
                            // CreateServer reads their values again from the raw arguments.
                            options[argument] = value;
                            break;
                    }
                }

                // This replaces any server already set by a /traylaunch file, so a /s given on the
                // command line takes precedence over the file.
                if (options.ContainsKey("/s"))
                {
                    Program._server = CreateServer(args);
                }
            }
            catch (HandledException ex) when (ex.HandledExceptionType != HandledExceptionType.ShowHelp && ex.HandledExceptionType != HandledExceptionType.InstallAborted)
            {
                // A HandledException of any other kind, including those raised by HandleMode,
                // HandleLocalPath and CreateServer, becomes an argument error. Its message is used
                // when it has one, otherwise "Invalid arguments" is used.
                throw new Code.Exceptions.ArgumentException(string.IsNullOrEmpty(ex.Message) ? "Invalid arguments" : ex.Message);
            }

            string option;
            var jobs = new List<ProcessJob>();
            // Each job gets the same options. For example, "C:\a C:\b /o 5" yields two jobs that
            // both have ServerDmoid 5. An option that is absent leaves the ProcessJob default in
            // place. With no local paths at all, the job array is empty.
            foreach (string localPath in localPaths)
            {
                var job = new ProcessJob { LocalPath = localPath };
                job.ServerDmoid = options.TryGetValue("/o", out option) ? Convert.ToInt32(option) : job.ServerDmoid;
                job.DataroomID = options.TryGetValue("/d", out option) ? Convert.ToInt32(option) : job.DataroomID;
                job.DataroomName = options.TryGetValue("/dn", out option) ? option : job.DataroomName;
                job.TargetPath = options.TryGetValue("/t", out option) ? option : job.TargetPath;
                jobs.Add(job);
            }

            Program._jobs = jobs.ToArray();
        }

        /// <summary>
        /// Takes the server, the jobs and the options of a job file (see TrayControllerLauncher).
        /// </summary>
        private static void ProcessArgumentXmlFile(ArgumentXmlFile argumentXmlFile, List<string> localPaths, Dictionary<string, string> options)
        {
            // These assignments overwrite whatever earlier command-line switches set, while later
            // switches overwrite the file's values in turn.
            Program._isLaunchedFromTrayController = argumentXmlFile.LaunchedFromTrayController;
            Program._hasUi = argumentXmlFile.HasUI;
            Program._transferMode = argumentXmlFile.TransferMode;
            Program._settings.ExcludePatterns = argumentXmlFile.ExclusionFilter;
            Program._settings.IgnoreRoot = argumentXmlFile.IgnoreRoot;
            Program._settings.Move = argumentXmlFile.Move;
            Program._settings.Simulate = argumentXmlFile.Simulation;
            if (argumentXmlFile.ReportPath != Program._settings.ReportPath)
            {
                Program._settings.ReportPath = argumentXmlFile.ReportPath;
            }

            // The file's paths go through the same existence check as command-line paths.
            localPaths.AddRange(argumentXmlFile.LocalPath.Select(HandleLocalPath));
            // These options are written into the shared dictionary, so a later /o, /d, /dn or /t
            // on the command line replaces them for every job.
            options["/o"] = argumentXmlFile.TargetObjectID.ToString();
            options["/d"] = argumentXmlFile.DataroomID.ToString();
            options["/dn"] = argumentXmlFile.DataroomName;
            options["/t"] = argumentXmlFile.TargetObjectPath;
            Program._server = CreateServer(argumentXmlFile);
        }

        private static TransferMode HandleMode(string argument)
        {
            // The caller passes a lowercased value, so "UP" and "Download" are accepted. Both the
            // empty and the unknown case print to standard error before throwing.
            switch (argument)
            {
                case null:
                case "":
                    {
                        Console.Error.WriteLine("Empty mode given");
                        throw new HandledException(string.Empty, HandledExceptionType.Unknown);
                    }

                case "up":
                case "upload":
                    {
                        return TransferMode.Upload;
                    }

                case "down":
                case "download":
                    {
                        return TransferMode.Download;
                    }

                default:
                    {
                        Console.Error.WriteLine("Unknown MODE given [ " + argument + " ]");
                        throw new HandledException(string.Empty, HandledExceptionType.Unknown);
                    }
            }
        }

        private static string HandleLocalPath(string argument)
        {
            // A path that is null, empty or missing on disk prints a message and throws. A path
            // that exists is returned exactly as given, without being normalised.
            switch (argument)
            {
                case null:
                case "":
                    {
                        Console.WriteLine("Empty path given");
                        throw new HandledException(string.Empty, HandledExceptionType.Unknown);
                    }
            }

            if (File.Exists(argument) || Directory.Exists(argument))
            {
                return argument;
            }

            Console.WriteLine("Local path cannot be found [ {0} ]", argument);
            throw new HandledException(string.Empty, HandledExceptionType.Unknown);
        }

        private static Server CreateServer(string[] arguments)
        {
            int i;
            bool enableCertificatePinning = false;
            string urlWithoutProtocol = null;
            for (i = 0; i < arguments.Length; i++)
            {
                // The loop does not stop at the first match, so the last /s on the command line
                // wins.
                if (arguments[i].ToLower() == "/s")
                {
                    urlWithoutProtocol = arguments[i + 1].Replace("http://", string.Empty).Replace("https://", string.Empty);
                }
            }
            if (urlWithoutProtocol == null)
            {
                throw new HandledException("Can't create server!", HandledExceptionType.CannotCreateServer);
            }
            for (i = 0; i < arguments.Length; i++)
            {
                // /winlogin anywhere on the command line takes precedence over certificate and
                // password login. Certificate pinning is always off on this path.
                if (arguments[i].ToLower() == "/winlogin")
                {
                    return new Server(urlWithoutProtocol, enableCertificatePinning);
                }
            }
            string certIssuer = null;
            string certName = null;
            string certSerial = null;
            for (i = 0; i < arguments.Length; i++)
            {
                if (arguments[i].ToLower() == "/certissuer")
                {
                    certIssuer = arguments[i + 1].ToLower();
                }
                else if (arguments[i].ToLower() == "/certname")
                {
                    certName = arguments[i + 1].ToLower();
                }
                else if (arguments[i].ToLower() == "/certserial")
                {
                    certSerial = arguments[i + 1].ToLower();
                }
            }
            // A certificate is tried only when both the issuer and the name are given, while the
            // serial may be null. If no certificate is found, the method falls through to username
            // and password.
            if (certIssuer != null && certName != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = Brainloop.Client.Tools.Helpers.CertificateUtil.FindCertificate(certIssuer, certName, certSerial, false);
                if (certificate != null)
                {
                    return new Server(urlWithoutProtocol, certificate, enableCertificatePinning);
                }
            }
            string username = null;
            string password = null;
            for (i = 0; i < arguments.Length; i++)
            {
                if (arguments[i].ToLower() == "/u")
                {
                    // The username is lowercased but the password keeps its case. Both must be
                    // present, or the exception below becomes an argument error in
                    // ProcessArguments.
                    username = arguments[i + 1].ToLower();
                }
                else if (arguments[i].ToLower() == "/p")
                {
                    password = arguments[i + 1];
                }
            }
            if (username == null || password == null)
            {
                throw new HandledException("Can't create server!", HandledExceptionType.Unknown);
            }
            return new Server(urlWithoutProtocol, username, Brainloop.Client.Tools.Helpers.SecurityUtil.GetSecureString(password), enableCertificatePinning);
        }

        private static Server CreateServer(ArgumentXmlFile argumentXmlFile)
        {
            string urlWithoutProtocol = argumentXmlFile.Server;
            if (urlWithoutProtocol == null)
            {
                throw new HandledException("Can't create server!", HandledExceptionType.CannotCreateServer);
            }
            urlWithoutProtocol = urlWithoutProtocol.Replace("http://", string.Empty).Replace("https://", string.Empty);
            if (argumentXmlFile.WindowsLogin)
            {
                return new Server(urlWithoutProtocol, argumentXmlFile.EnableCertificatePinning);
            }
            string certIssuer = argumentXmlFile.CertIssuer;
            string certSubject = argumentXmlFile.CertSubject;
            string certSerialnumber = argumentXmlFile.CertSerialnumber;
            // Unlike the command-line path, the job file needs issuer, subject and serial number
            // all set before a certificate is looked up.
            if (certIssuer != null && certSubject != null && certSerialnumber != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = Brainloop.Client.Tools.Helpers.CertificateUtil.FindCertificate(certIssuer, certSubject, certSerialnumber, false);
                if (certificate != null)
                {
                    return new Server(urlWithoutProtocol, certificate, argumentXmlFile.EnableCertificatePinning);
                }
            }
            string username = argumentXmlFile.Username;
            SecureString password = argumentXmlFile.Password;
            if (username != null && password != null)
            {
                return new Server(urlWithoutProtocol, username, password, argumentXmlFile.EnableCertificatePinning);
            }
            // With no login data in the file, the server is taken from the configured list by a
            // case-insensitive comparison of URLs without protocol, so that configured server
            // object is reused.
            if (Program._servers != null && Program._servers.Length != 0)
            {
                Server[] servers = Program._servers;
                for (int i = 0; i < servers.Length; i++)
                {
                    Server server = servers[i];
                    if (server.URLWithoutProtocol.ToLower() == urlWithoutProtocol.ToLower())
                    {
                        return server;
                    }
                }
                Console.WriteLine("Could not find matching server in configuration [ {0} ]", urlWithoutProtocol);
                throw new HandledException(string.Empty, HandledExceptionType.Unknown);
            }
            Console.WriteLine("No servers configured!");
            throw new HandledException(string.Empty, HandledExceptionType.Unknown);
        }

        public static void OutputUsage()
        {
            // The usage text is followed by an empty line.
            Console.Write(Util.GetUsageOfCommandLineArgs());
            Console.WriteLine(string.Empty);
        }
    }
}
