using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Util;

namespace PrireNor.Util
{
    /// <summary>
    /// The file functions behind IFileUtil (077): System.IO and Convert, so that callers can be
    /// given another file system.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FileUtil : IFileUtil
    {
        public void SetFullControlPathRights(string path)
        {
            // Everyone gets full control of the folder, inherited by its files and subfolders.
            var directory = new DirectoryInfo(path);
            var security = directory.GetAccessControl();
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }

        /// <summary>The folder of the program's assemblies (a web application's bin folder).</summary>
        public string GetDirectoryName()
        {
            return AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        public void WriteAllText(string path, string text) => File.WriteAllText(path, text);

        public string Combine(params string[] paths) => Path.Combine(paths);

        public bool Exists(string path) => File.Exists(path);

        public string ReadAllText(string path) => File.ReadAllText(path);

        public DirectoryInfo CreateDirectory(string path) => Directory.CreateDirectory(path);

        public byte[] FromBase64String(string s) => Convert.FromBase64String(s);
    }
}
