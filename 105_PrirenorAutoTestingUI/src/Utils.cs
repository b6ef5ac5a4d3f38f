using System;
using System.Configuration;
using System.IO;
using Prirenor.AutoTesting.UI.Tool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Vision.DA;

namespace Prirenor.AutoTesting.UI
{
    /// <summary>
    /// Static class for helpers functions
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Enum to represent highlight style
        /// </summary>
        internal enum HighlightStyle
        {
            Success = 1,
            Info = 2,
            Warning = 3,
            Error = 4
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        internal static string ReadFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                string scenarioFile;
                using (StreamReader sr = File.OpenText(filePath))
                {
                    // File.OpenText reads the file as UTF-8.
                    scenarioFile = sr.ReadToEnd();
                }

                return scenarioFile;
            }
            else
            {
                throw new Exception(string.Format("The file {0} does not exist", filePath));
            }
        }

        /// <summary>
        /// Clones the specified object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        internal static T Clone<T>(T source)
        {
            // Deep copy by JSON round trip. Only members that Json.NET serializes are copied.
            // JObject.FromObject throws when source is null or serializes to something other than
            // an object, such as an array or a primitive.
            string serializedObject = JObject.FromObject(source).ToString();
            object clonedObject = JsonConvert.DeserializeObject(serializedObject, typeof(T));
            return (T)clonedObject;
        }

        internal static string GetFileName(string filePath)
        {
            if (File.Exists(filePath))
            {
                return Path.GetFileName(filePath);
            }
            else
            {
                throw new Exception(string.Format("The file {0} does not exist", filePath));
            }
        }

        /// <summary>
        /// Reads all files from the folder and return a list of files found
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns></returns>
        internal static string[] ReadFilesFromFolder(string folderPath)
        {
            var directory = new DirectoryInfo(folderPath);
            // Only *.test files directly in the folder are read, not subfolders. The file system
            // order is not guaranteed to be sorted.
            FileInfo[] files = directory.GetFiles("*.test");
            string[] scenarios = new string[files.Length];
            for (int i = 0, total = files.Length; i < total; i++)
            {
                // Stores file contents, not names. If one file disappears after listing, the whole
                // call throws.
                scenarios[i] = ReadFile(files[i].FullName);
            }
            return scenarios;
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <param name="args">The args.</param>
        internal static CConfiguration GetConfiguration(AutoTestingOptions args)
        {
            if (args != null)
            {
                // A null args falls back to the parameterless CConfiguration.
                return new CConfiguration(args.Provider, args.ConnectionString);
            }
            return new CConfiguration();
        }

        /// <summary>
        /// Gets the configuration setting from app config
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        internal static string ReadConfigurationSetting(string key)
        {
            string cfgValue = ConfigurationManager.AppSettings[key];
            // A missing key and an empty value both give string.Empty, never null.
            return string.IsNullOrEmpty(cfgValue) ? string.Empty : cfgValue;
        }

        /// <summary>
        /// Reads the configuration setting.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        internal static T ReadConfigurationSetting<T>(string key, T defaultValue)
        {
            string cfgValue = ConfigurationManager.AppSettings[key];
            // Missing or empty keys give defaultValue. Otherwise the value is converted with the
            // current culture, so "30" becomes 30 for int. Text that cannot be converted throws a
            // FormatException.
            return string.IsNullOrEmpty(cfgValue) ? defaultValue : (T)Convert.ChangeType(cfgValue, typeof(T));
        }

        /// <summary>
        /// Parses the arguments.
        /// </summary>
        /// <param name="commandLine">The command line.</param>
        /// <returns></returns>
        internal static string[] ParseArguments(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine))
            {
                return new string[] { };
            }

            // Whitespace outside double quotes becomes a separator, so `run "C:\My Tests" -v`
            // gives run, C:\My Tests and -v. An unmatched quote keeps the rest of the line in one
            // argument.
            char[] parmChars = commandLine.ToCharArray();
            bool inQuote = false;
            for (int index = 0; index < parmChars.Length; index++)
            {
                if (parmChars[index] == '"')
                {
                    inQuote = !inQuote;
                }

                if (!inQuote && char.IsWhiteSpace(parmChars[index]))
                {
                    // '\n' is the split marker, so a newline inside quotes still splits the
                    // argument.
                    parmChars[index] = '\n';
                }
            }

            string[] parameters = new string(parmChars).Split(
                new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // Only leading and trailing quotes and spaces are trimmed. Inner quotes stay, so a"b
            // c"d stays as one argument with its quotes.
            return Array.ConvertAll(parameters, x => x.Trim(new char[] { ' ', '"' }));
        }

        /// <summary>
        /// Writes the console.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="style">The style.</param>
        internal static void WriteConsole(string content, HighlightStyle style)
        {
            ConsoleColor color = GetColor(style);

            Console.ForegroundColor = color;
            Console.WriteLine(content);
            // Restores the console colours so later output is not left coloured.
            Console.ResetColor();
        }

        /// <summary>
        /// Writes the console success.
        /// </summary>
        /// <param name="content">The content.</param>
        internal static void WriteConsoleSuccess(string content)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(content);
            Console.ResetColor();
        }

        /// <summary>
        /// Writes the console error.
        /// </summary>
        /// <param name="content">The content.</param>
        internal static void WriteConsoleError(string content)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(content);
            Console.ResetColor();
        }

        /// <summary>s
        /// Gets the color.
        /// </summary>
        /// <param name="style">The style.</param>
        static ConsoleColor GetColor(HighlightStyle style)
        {
            switch (style)
            {
                case HighlightStyle.Success:
                    return ConsoleColor.Green;

                case HighlightStyle.Info:
                    return ConsoleColor.Blue;

                case HighlightStyle.Warning:
                    return ConsoleColor.Yellow;

                case HighlightStyle.Error:
                    return ConsoleColor.Red;

                default:
                    // Values outside the enum, such as (HighlightStyle)0, print in DarkGray.
                    return ConsoleColor.DarkGray;
            }
        }
        
        internal static AutoTestingOptions GetDefaultOptions()
        {
            // Returns a copy so callers can change options without altering Launcher.Options.
            var options = Clone(Launcher.Options);

            return options;
        }
    }
}
