/*
 * Stores archived case JSON as files and reads it back. Save validates the JSON and writes it
 * under ArchivingFolderPath, in a folder named after the SolutionDate day, as the IdCase with
 * underscores plus .barc. The file is compressed or plain text, and the case is then added to each
 * affected user's index file. Load searches the whole archive tree for that file name. QueryIndex
 * reads a user's index file and loads every case it lists. FileUtil supplies the text and binary
 * writers and creates the target folder first.
 */
using Prirenor.Archiving.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.Archiving.DA.Indexes;
using Prirenor.Archiving.QueryObjects;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Prirenor.Archiving.DA.Json;

namespace Prirenor.Archiving.DA.PersistenceServiceImpl
{
	internal class FilePersisterServices : IArchivedPersisterServices
	{
		private readonly IValidatorServices _validator;
		private readonly string _extension = PersisterUtil.Extension;
		private ArchivingPersistenceFile _configuration;
		private IFileIndex _fileIndexService;

		public FilePersisterServices(IArchivingPersistenceObject configuration)
		{
			_validator = new ValidatorServicesImpl.ValidatorServices();
			this._configuration = (ArchivingPersistenceFile) configuration;

			// Saving and querying both use the user index file layout defined by UserCatalogIndex.
			_fileIndexService = new UserCatalogIndex(); 
		}               

		public void Save(string json)
		{
            if (!_validator.Validate(json))
            {
                throw new Exception("JSON not valid");
            }
            if (String.IsNullOrEmpty(_configuration.ArchivingFolderPath))
			{
				throw new IOException("Not is configured Archiving Files Path");
			}
			// Cases are grouped in one folder per SolutionDate day, named with eight digits for
			// year, month and day.
			var path = Path.Combine(_configuration.ArchivingFolderPath, GetSubFolderName(json));                        
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(path);
            var idCase = GetCaseId(json);
            // The name comes from the raw IdCase string with dashes replaced. It matches the name
            // PersisterUtil builds from the Guid only when IdCase is in the plain dashed form that
            // Guid.ToString produces.
            var filename = GetFilename(json);
            var fullPath = Path.Combine(path, filename + _extension);
			if (_configuration.CompressData)
			{
				// Compression uses TextEncoding; on load the zip header tells compressed files
				// from plain ones.
				var compress = PrireNor.Commons.Compression.CompressString(json, _configuration.TextEncoding);
				FileUtil.SaveBinaryFile(fullPath, compress);
			}
			else
			{
				FileUtil.SaveTextFile(fullPath, json, _configuration.TextEncoding);
			}
            // Index files are updated after the case file is written, so a failed write leaves
            // no index entry that points to a missing case.
            _fileIndexService.SaveReferences(idCase, json, _configuration);
		}

		public bool Load(Guid idcase, out string json)
		{
			return PersisterUtil.LoadJsonFile(_configuration, idcase, out json);
		}

		public bool QueryIndex(ICatalogIndex catalogIndex, int id, out List<string> json)
		{
			if (!Directory.Exists(_configuration.ArchivingFolderPath))
			{
				throw new DirectoryNotFoundException("Archiving, directory not found: " + _configuration.ArchivingFolderPath);
			}
			bool result = false;
			json = new List<string>();
			// The int parameter is a user id, so 42 reads user_42.bix from the Indexes folder.
			var filename = string.Format(UserCatalogIndex.FileFormat, id);
            // The parts are concatenated rather than combined, so ArchivingFolderPath must end
            // with a separator.
            var indexesFolder = _configuration.ArchivingFolderPath + UserCatalogIndex.IndexesPath;
            if (!Directory.Exists(indexesFolder))
            {
				throw new DirectoryNotFoundException("Archiving, directory not found: " + indexesFolder);
			}
			var path = Path.Combine(indexesFolder, filename);
			// A user with no index file gives false and an empty list instead of an exception.
			if (File.Exists(path))
			{
                var indexData = File.ReadAllText(path);
                var idsCases = GetIdsCases(indexData);
                foreach(var idCase in idsCases)
                {
                    // Each listed case is loaded by a full search of the archive tree; a listed
                    // case whose file is missing makes LoadJsonFile throw.
                    var jsonCase = GetJsonCase(idCase);
                    json.Add(jsonCase);
                }
				result = true;
			}

			return result;
		}

        private string GetJsonCase(string idCase)
        {
            string data;
            PersisterUtil.LoadJsonFile(
                _configuration, 
                new Guid(idCase), 
                out data);

            return data;
        }

        private List<string> GetIdsCases(string indexJsonInfo)
        {
            var joListaIdsCases = JObject.Parse(indexJsonInfo);
            var jaIdsCases = joListaIdsCases["Cases"];
            
            var result = new List<string>();
            foreach (var idCase in jaIdsCases.Children())
            {
                var idCaseToString = idCase.ToString().Trim('"');
                // Duplicate ids added by repeated saves are dropped, and first-seen order is kept.
                if (!result.Contains(idCaseToString))
                {
                    result.Add(idCaseToString);
                }
            }

            return result;
        }

        private Guid GetCaseId(string json)
		{
            Guid result;
            var token = (JToken)JsonUtil.SelectToken(JObject.Parse(json), "$.IdCase");
			if (token != null)
			{
				result = new Guid(token.ToString().Trim('"'));
			}
			else
			{
				throw new ArchivingException("Not found idCase in JSON");
            }
            return result;
        }

        private static string GetFilename(string json)
        {
            // IdCase must be present and be a JSON string for this cast.
            return FormatName((string)JObject.Parse(json).Property("IdCase").Value);
        }
        
        private static string GetSubFolderName(string json)
        {
            var date = JObject.Parse(json).Value<DateTime>("SolutionDate");
            return date.ToString("yyyyMMdd");
        }

        private static string FormatName(string name)
        {
            return name.Replace("-", "_");
        }        
    }

    public sealed class FileUtil
    {
        public static void SaveTextFile(string fileName, string content, Encoding encoding)
        {
            // Each writer creates the target folder first, so callers need not.
            VerifyDirectoryExists(fileName);
            // false overwrites any existing file.
            using (var file = new StreamWriter(fileName, false, encoding))
            {
                file.Write(content);
            }
        }
        public static void SaveBinaryFile(string fileName, byte[] content)
        {
            VerifyDirectoryExists(fileName);
            File.WriteAllBytes(fileName, content);
        }

        public static void VerifyDirectoryExists(string fileName)
        {
            string directory = Path.GetDirectoryName(fileName);
            if (string.IsNullOrEmpty(directory))
            {
                // A bare file name with no folder part is rejected, with the name as the message.
                throw new IOException(fileName);
            }
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
        public static void AppendTextToFile(string fileName, string content, Encoding encoding)
        {
            VerifyDirectoryExists(fileName);
            // true appends to an existing file, or creates it.
            using (var file = new StreamWriter(fileName, true, encoding))
            {
                file.Write(content);
            }
        }
        public static void AppendTextToFile(string fileName, string content)
        {
            // This overload writes ASCII, so non-ASCII characters become '?'.
            AppendTextToFile(fileName, content, Encoding.ASCII);
        }
    }

}
