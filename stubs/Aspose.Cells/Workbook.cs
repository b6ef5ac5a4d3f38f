// Stand-in for Aspose.Cells' workbook model (Aspose.Cells is not served by any registry). It reads the
// cell values of each worksheet of an .xlsx package and finds cells by text or regular expression;
// the workbook is saved back as the package it was read from (cells are not edited). PDF output needs
// Aspose's rendering engine and throws NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Aspose.Cells
{
    public enum SaveFormat
    {
        Xlsx,
        Pdf,
        Excel97To2003,
        Html
    }

    public enum LookAtType
    {
        Contains,
        EntireContent
    }

    public enum LookInType
    {
        Values
    }

    public class FindOptions
    {
        public LookAtType LookAtType { get; set; }

        public LookInType LookInType { get; set; }

        public bool SearchNext { get; set; }

        /// <summary>When true the searched text is a regular expression.</summary>
        public bool RegexKey { get; set; }
    }

    public abstract class SaveOptions
    {
    }

    public class PdfSaveOptions : SaveOptions
    {
    }

    public partial class Workbook
    {
        private static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/package/2006/relationships";
        private readonly byte[] _package;

        /// <summary>A new workbook with one empty sheet ("Sheet1").</summary>
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            Worksheets.Add(new Worksheet("Sheet1", 0));
        }

        /// <summary>
        /// The file format argument is ignored in this stub, which always builds the one-sheet
        /// workbook, whereas Aspose.Cells creates a new workbook of the given format.
        /// </summary>
        public Workbook(FileFormatType fileFormatType)
            : this()
        {
        }

        /// <summary>Only .xlsx packages load; other formats need Aspose's engine.</summary>
        public Workbook(Stream stream, LoadOptions loadOptions)
            : this(ReadAll(stream))
        {
        }

        public Workbook(string fileName)
            : this(File.ReadAllBytes(fileName))
        {
        }

        public Workbook(Stream stream)
            : this(ReadAll(stream))
        {
        }

        private Workbook(byte[] package)
        {
            _package = package;
            Worksheets = new WorksheetCollection();
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                // Only an .xlsx package loads here; anything without xl/workbook.xml throws
                // InvalidDataException, whereas Aspose.Cells also opens other formats such as .xls
                // and CSV.
                XDocument workbook = Load(zip, "xl/workbook.xml") ?? throw new InvalidDataException("Aspose.Cells stand-in: not an .xlsx package.");
                XDocument rels = Load(zip, "xl/_rels/workbook.xml.rels");
                XDocument shared = Load(zip, "xl/sharedStrings.xml");
                List<string> strings = shared == null ? new List<string>() : shared.Root.Elements(S + "si").Select(si => string.Concat(si.Descendants(S + "t").Select(t => t.Value))).ToList();
                foreach (XElement sheet in workbook.Root.Element(S + "sheets").Elements(S + "sheet"))
                {
                    string id = (string)sheet.Attribute(R + "id");
                    string target = rels?.Root.Elements(Rel + "Relationship").FirstOrDefault(r => (string)r.Attribute("Id") == id)?.Attribute("Target")?.Value;
                    var worksheet = new Worksheet((string)sheet.Attribute("name"), Worksheets.Count);
                    XDocument data = target == null ? null : Load(zip, target.StartsWith("/") ? target.Substring(1) : "xl/" + target);
                    if (data != null)
                    {
                        foreach (XElement c in data.Descendants(S + "c"))
                        {
                            string type = (string)c.Attribute("t");
                            string value = type == "inlineStr" ? string.Concat(c.Descendants(S + "t").Select(t => t.Value)) : (string)c.Element(S + "v");
                            if (value == null) continue;
                            if (type == "s") value = strings[int.Parse(value)];
                            // Every value is kept as the text found in the package, so a numeric
                            // or boolean cell holds a string here, whereas Aspose.Cells gives it a
                            // typed value; styles and formulas are not read.
                            worksheet.Cells.Add(new Cell((string)c.Attribute("r"), value));
                        }
                    }

                    Worksheets.Add(worksheet);
                }
            }
        }

        public WorksheetCollection Worksheets { get; }

        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, Package());
        }

        /// <summary>The package read, or a new .xlsx package when cells were written.</summary>
        private byte[] Package()
        {
            // A workbook with no changed sheet is saved as the exact bytes it was read from,
            // whereas Aspose.Cells writes the package anew.
            return _package != null && !Worksheets.Cast<Worksheet>().Any(w => w.Cells.Changed) ? _package : XlsxWriter.Write(this);
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Html)
            {
                SaveHtml(stream);
                return;
            }
            // PDF and Excel 97-2003 output throw NotSupportedException in this stub, whereas
            // Aspose.Cells writes both formats.
            if (saveFormat != SaveFormat.Xlsx)
                throw new NotSupportedException("Aspose.Cells stand-in: " + saveFormat + " output needs Aspose's rendering engine.");
            byte[] package = Package();
            stream.Write(package, 0, package.Length);
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            Save(stream, saveOptions is PdfSaveOptions ? SaveFormat.Pdf : saveOptions is XlsSaveOptions ? SaveFormat.Excel97To2003 : SaveFormat.Xlsx);
        }

        private static XDocument Load(ZipArchive zip, string name)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            if (entry == null) return null;
            using (Stream s = entry.Open()) return XDocument.Load(s);
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }

    public partial class WorksheetCollection : IEnumerable
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public int Count { get { return _sheets.Count; } }

        public Worksheet this[int index] { get { return _sheets[index]; } }

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }

        public IEnumerator GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }
    }

    public partial class Worksheet
    {
        internal Worksheet(string name, int index)
        {
            Name = name;
            Index = index;
            Cells = new Cells { Worksheet = this };
        }

        private string _name;

        /// <summary>Renaming a sheet counts as writing it: the workbook then saves as a new package.</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (Cells != null) Cells.Changed = true;
            }
        }

        public int Index { get; }

        public Cells Cells { get; }

        public PageSetup PageSetup { get; } = new PageSetup();

        /// <summary>Column widths are layout, which the stand-in does not keep.</summary>
        public void AutoFitColumns()
        {
        }

        /// <summary>Row heights are layout, which the stand-in does not keep.</summary>
        public void AutoFitRows()
        {
        }
    }

    public partial class Cells
    {
        private readonly List<Cell> _cells = new List<Cell>();

        internal void Add(Cell cell)
        {
            cell.Owner = this;
            _cells.Add(cell);
        }

        /// <summary>
        /// The first cell after <paramref name="previousCell"/> (or from the start when null), in row
        /// then column order, whose text matches; null when there is none.
        /// </summary>
        public Cell Find(string what, Cell previousCell, FindOptions findOptions)
        {
            int start = previousCell == null ? 0 : _cells.IndexOf(previousCell) + 1;
            foreach (Cell cell in _cells.Skip(start))
            {
                string text = cell.Value.ToString();
                bool found;
                if (findOptions != null && findOptions.RegexKey)
                    found = findOptions.LookAtType == LookAtType.EntireContent ? Regex.IsMatch(text, "^(?:" + what + ")$") : Regex.IsMatch(text, what);
                else
                    found = findOptions != null && findOptions.LookAtType == LookAtType.EntireContent ? text == what : text.Contains(what);
                if (found) return cell;
            }

            return null;
        }
    }

    public partial class Cell
    {
        internal Cell(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The cell reference, e.g. "B3".</summary>
        public string Name { get; internal set; }

        public object Value { get; set; }

        internal Style Style { get; private set; }

        public Style GetStyle()
        {
            return Style ?? new Style();
        }

        /// <summary>Keeps a copy of the style.</summary>
        public void SetStyle(Style style)
        {
            Style = style.Copy();
        }
    }
}
