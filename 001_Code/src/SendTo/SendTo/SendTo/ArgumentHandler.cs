using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using SendTo.Translations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace SendTo
{
    public static class ArgumentHandler
    {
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

        private static TransferMode HandleMode(string argument)
        {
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
            Console.Write(Util.GetUsingOfComamndLineArgs());
            Console.WriteLine(string.Empty);
        }
    }
}
