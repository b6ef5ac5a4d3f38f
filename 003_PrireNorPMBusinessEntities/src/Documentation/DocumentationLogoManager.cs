/*
 * Picks which logo bitmap documentation output receives and keeps a user-supplied custom logo as a
 * single image file in a directory. Setting CustomImageDirectory creates that directory if needed
 * and loads the first image found there. SetCustomImageLogo empties the directory, loads the new
 * image, shrinks it to fit 190 by 60 and saves it back. Logo then returns the default bitmap, the
 * custom bitmap or null according to DocLogoType, which reads as Default whenever
 * ModelerProduct_Activated is false. CustomImageDirectory must be set before SetCustomImageLogo or
 * CleanCustomLogoDirectory act.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Drawing = System.Drawing;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    public class DocumentationLogoManager : IDisposable
    {
        #region Fields

        DocumentationLogoType _docLogoType;
        string _customImageDirectory;
        Drawing.Bitmap _defaultLogo;
        Drawing.Bitmap _customLogo;
        string _customLogoName;

        bool _modelerProduct_Activated;

        #endregion Fields

        #region Properties
        public bool ModelerProduct_Activated
        {
            get { return _modelerProduct_Activated; }
            set { _modelerProduct_Activated = value; }
        }

        public DocumentationLogoType DocLogoType
        {
            get {
                // The getter overwrites the stored field, so a Custom or None choice is lost once
                // read while the flag is false and is not restored when the flag later turns true.
                if (!_modelerProduct_Activated)
                {
                    _docLogoType = DocumentationLogoType.Default;
                }
                return _docLogoType; }
            set { _docLogoType = value; }
        }

        public string CustomImageDirectory
        {
            get { return _customImageDirectory; }
            set 
            { 
                _customImageDirectory = value;
                if (!Directory.Exists(_customImageDirectory))
                {
                    Directory.CreateDirectory(_customImageDirectory);
                }
                // Loads any image already present, so CustomLogo is available straight after
                // configuration without a new upload.
                setCustomLogo();
            }
        }

        public Drawing.Bitmap DefaultLogo
        {
            get { return _defaultLogo; }
            set { _defaultLogo = value; }
        }

        public Drawing.Bitmap CustomLogo
        {
            get { return _customLogo; }
        }

        public string CustomLogoFileName
        {
            get { return _customLogoName; }
        }

        public Drawing.Bitmap Logo
        {
            get
            {
                switch (DocLogoType)
                {
                    case DocumentationLogoType.None:
                        return null;
                    case DocumentationLogoType.Default:
                        return DefaultLogo;
                    case DocumentationLogoType.Custom:
                        return CustomLogo;
                    default:
                        // Any enum value outside the three handled cases yields no logo.
                        return null;
                }
            }
        }

        #endregion Properties

        #region Private Methods

        void setCustomLogo()
        {
            if (Directory.Exists(CustomImageDirectory))
            {
                DirectoryInfo di = new DirectoryInfo(CustomImageDirectory);
                // Results are grouped by pattern in the order given, so files[0] is a .bmp
                // whenever one exists, ahead of any .png, .jpg or .gif.
                List<FileInfo> files = getDirectoryFiles(di, "*.bmp|*.png|*.jpg|*.gif");
                if (files.Count > 0)
                {
                    // The decoded image is copied into a new Bitmap while the stream is still
                    // open, so the bitmap can outlive the stream and the file is not kept open.
                    using (FileStream fs = new FileStream(files[0].FullName, FileMode.Open, FileAccess.Read))
                    {
                        using (Drawing.Image img = Drawing.Image.FromStream(fs))
                        {
                            _customLogo = new Drawing.Bitmap(img);
                        }
                        _customLogoName = files[0].Name;
                    }
                }
            }
        }

        /// <summary>
        /// Directory.GetFiles accepts only one pattern, so each "|"-separated pattern is run
        /// separately and the results are appended. The list is empty when nothing matches.
        /// </summary>
        List<FileInfo> getDirectoryFiles(DirectoryInfo directory, string searchPattern)
        {
            List<FileInfo> files = new List<FileInfo>();
            string[] searchPatterns = searchPattern.Split('|');
            foreach (string pattern in searchPatterns)
            {
                FileInfo[] auxFIleList = directory.GetFiles(pattern);
                foreach (FileInfo fi in auxFIleList)
                {
                    files.Add(fi);
                }
            }
            return files;
        }

        /// <summary>
        /// Scales down by one factor for both sides so the aspect ratio is kept. For example,
        /// 380x60 gives min(190/380, 60/60) = 0.5, so the result is 190x30. Images already within
        /// 190x60 are copied at their own size, and fractional sizes are truncated by the int cast.
        /// </summary>
        void resizeCustomImageLogoToDefaultSize()
        {
            float actualSize = 0F;
            float newWidth = _customLogo.Width;
            float newHeight = _customLogo.Height;
            Drawing.Bitmap auxBitmap = null;
            if (_customLogo.Width > 190 || _customLogo.Height > 60)
            {
                actualSize = Math.Min((float)190 / _customLogo.Width, (float)60 / _customLogo.Height);
                newWidth = newWidth * actualSize;
                newHeight = newHeight * actualSize;
            }
            auxBitmap = new Drawing.Bitmap(_customLogo, (int)newWidth, (int)newHeight);
            _customLogo = auxBitmap;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Deletes every file in the folder whatever its extension, then clears the loaded custom
        /// bitmap. The stored file name is left unchanged.
        /// </summary>
        public void CleanCustomLogoDirectory()
        {
            if (Directory.Exists(CustomImageDirectory))
            {
                DirectoryInfo di = new DirectoryInfo(CustomImageDirectory);
                foreach (FileInfo fi in di.GetFiles())
                {
                    fi.Delete();
                }
                _customLogo = null;
            }
        }

        public void SetCustomImageLogo(string sourceFilePath)
        {
            // Null, blank or missing paths make the call do nothing, leaving the current custom
            // logo in place.
            if (sourceFilePath != null
                && !string.IsNullOrEmpty(sourceFilePath.Trim())
                && File.Exists(sourceFilePath))
            {
                FileInfo sourceFileInfo = new FileInfo(sourceFilePath);
                if (Directory.Exists(CustomImageDirectory))
                {
                    // The folder is cleared first so the next directory scan finds only the new
                    // file.
                    CleanCustomLogoDirectory();
                    using (FileStream fs = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read))
                    {
                        using (Drawing.Image img = Drawing.Image.FromStream(fs))
                        {
                            _customLogo = new Drawing.Bitmap(img);
                        }
                        _customLogoName = sourceFileInfo.Name;
                    }
                    resizeCustomImageLogoToDefaultSize();
                    // The resized bitmap is saved under the source file's name, which
                    // CustomLogoFileName then reports.
                    _customLogo.Save(Path.Combine(CustomImageDirectory, _customLogoName));
                }
            }
        }

        #endregion Public Methods

        #region IDisposable Members

        /// <summary>
        /// Only managed bitmaps are released, so a call with disposing false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _customImageDirectory = null;
                _customLogoName = null;
                if (_defaultLogo != null)
                {
                    _defaultLogo.Dispose();
                    _defaultLogo = null;
                }
                if (_customLogo != null)
                {
                    _customLogo.Dispose();
                    _customLogo = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
