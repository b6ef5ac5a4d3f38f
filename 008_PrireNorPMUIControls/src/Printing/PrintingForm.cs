/*
 * Shows a diagram image in a DevExpress ribbon print preview and keeps the preview's page setup in
 * step with the print preferences stored on a DiagramModel. The constructor reads those
 * preferences. It draws the image into the detail area of a single Link, adds header and footer
 * text, images from the model's header/footer image folder and watermark settings, and builds the
 * document between Begin and End on one PrintingSystem. After that, three handlers link preview
 * and model both ways: page setting and margin changes made in the preview are written back into
 * the model's preferences, and each later rebuild of the link reapplies the stored margins,
 * orientation, paper size and page color. The image, the model and the printing system are held in
 * fields that these handlers share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.Persistence;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System.IO;

namespace PrireNor.PM.UI.Controls.Printing
{
    /// <summary>
    /// Summary description for PrintingForm.
    /// </summary>
    public class PrintingForm : DevExpress.XtraPrinting.Preview.PrintPreviewRibbonFormEx
    {
        /// <summary>
        /// Container for components created with it in InitializeComponent; here that is the bar
        /// and docking controller, so disposing the container disposes that controller.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintingForm));
            this.fPrintControl2 = new DevExpress.XtraPrinting.Control.PrintControl();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            this.SuspendLayout();
            // 
            // fPrintControl2
            // 
            resources.ApplyResources(this.fPrintControl2, "fPrintControl2");
            this.fPrintControl2.LookAndFeel.SkinName = "Office 2007 Silver";
            this.fPrintControl2.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.fPrintControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.fPrintControl2.Name = "fPrintControl2";
            this.fPrintControl2.TabStop = false;
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.LookAndFeel.SkinName = "The Asphalt World";
            this.barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController1.PaintStyleName = "Office2003";
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // PrintingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;            
            this.Name = "PrintingForm";
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            this.ResumeLayout(false);
        }
       
        #endregion

        /// <summary>
        /// Designer-created print control; its skin is fixed in InitializeComponent.
        /// </summary>
        private DevExpress.XtraPrinting.Control.PrintControl fPrintControl2;
        /// <summary>
        /// Becomes the ribbon's controller in the constructor, which may also switch its skin to
        /// Blue or Black from the StyleSchema setting.
        /// </summary>
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// Diagram image drawn by onCreateDetailArea; stays null when the constructor receives
        /// none, and then nothing is drawn.
        /// </summary>
        private Image image;       
        /// <summary>
        /// Model whose PrintPreferences are read at startup and updated by the change handlers;
        /// null when no model is passed, which makes those handlers do nothing.
        /// </summary>
        private DiagramModel project;
        /// <summary>
        /// Owns link1 and is assigned to the form's PrintingSystem property in the constructor.
        /// </summary>
        private DevExpress.XtraPrinting.PrintingSystem printingSystem;

        /// <summary>
        /// Setting this replaces only the private field and does not reassign the form's own
        /// PrintingSystem property, which the constructor already set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrintingSystem Printing
        {
            get { return printingSystem; }
            set { printingSystem = value; }
        }

        /// <summary>
        /// Every step after the preference reads runs only when imageDiagram is not null; otherwise
        /// the form gets no document, no link and no change handlers, though a given model is still
        /// kept in project.
        /// </summary>
        public PrintingForm(Image imageDiagram, string name, DiagramModel model)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem();
            // This one link draws the diagram and carries the header, the footer and the
            // header/footer images.
            DevExpress.XtraPrinting.Link link1 = new DevExpress.XtraPrinting.Link(printingSystem);
            PageHeaderFooter pageHeaderFooter = link1.PageHeaderFooter as PageHeaderFooter;
            PrintMargin printPreferencesMargin = null;
            string orientation = string.Empty;
            string size = string.Empty;
            string pageColor = string.Empty;
            string headerContent = string.Empty;
            string footerContent = string.Empty;
            // Starting from the link's default fonts keeps them in place when the model stores no
            // font.
            Font defaultHeaderFont = pageHeaderFooter.Header.Font;
            Font defaultFooterFont = pageHeaderFooter.Footer.Font; 


            if (model != null) 
            {
                this.project = model;
                printPreferencesMargin = model.PrintPreferences.Margins;
                orientation = model.PrintPreferences.Orientation;
                size = model.PrintPreferences.Size;
                pageColor = model.PrintPreferences.PageColor;
                headerContent = model.PrintPreferences.Header;
                footerContent = model.PrintPreferences.Footer;

                // Footer Font
                if (model.PrintPreferences.FontFooter != null && model.PrintPreferences.FontFooter.FontValue != null)
                {
                    // The stored font is converted and re-created with its stored style; it
                    // replaces the default only when both the font and its FontValue are present.
                    defaultFooterFont = new Font((Font)model.PrintPreferences.FontFooter, model.PrintPreferences.FontFooter.FontValue.Style);
                }                

                // Header Font
                if (model.PrintPreferences.FontHeader != null && model.PrintPreferences.FontHeader.FontValue != null)
                {
                    defaultHeaderFont = new Font((Font)model.PrintPreferences.FontHeader, model.PrintPreferences.FontHeader.FontValue.Style);
                }
            }
            

            if (imageDiagram != null)
            {
                this.image = imageDiagram;
                this.RibbonControl.Controller = this.barAndDockingController1;
                this.RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.ShowOnMultiplePages;               
                this.RibbonControl.ShowToolbarCustomizeItem = false;
                // Matched by End further down; page setup, header, footer and margin work all
                // happen between the two.
                this.printingSystem.Begin();
                this.PrintingSystem = this.printingSystem;
                this.AllowFormSkin = true;

                #region Customize Ribbon
                // Customize the Ribbon
                PrintPreviewRibbonPage page = this.RibbonControl.Pages[0] as PrintPreviewRibbonPage;
                // Ribbon groups and item links are hidden or shown by position, so this depends on
                // the default layout of the preview ribbon page; if that layout changes, these
                // indexes can address other items or go out of range.
                page.Groups[0].Visible = false;
                page.Groups[6].Visible = false;
                RibbonPageGroup group = page.Groups[3];
                group.ItemLinks[0].Visible = false;
                group.ItemLinks[1].Visible = false;
                group = page.Groups[2];
                group.ItemLinks[0].Visible = true;
                group = page.Groups[1];
                group.ItemLinks[2].Visible = false;
                group.ItemLinks[3].Visible = false;
                #endregion

                // Page Color
                if (!string.IsNullOrEmpty(pageColor)) 
                {
                    // The color is stored as a decimal Int32 of packed ARGB: for example "-1" is
                    // 0xFFFFFFFF, opaque white. Convert.ToInt32 throws FormatException on text
                    // that is not a number.
                    this.PrintingSystem.Graph.PageBackColor = Color.FromArgb(Convert.ToInt32(pageColor));
                }


                // Attached before the first CreateDocument so the diagram is drawn into the detail
                // area from the first build.
                link1.CreateDetailArea += new CreateAreaEventHandler(this.onCreateDetailArea);
                printingSystem.Links.Add(link1);
                link1.CreateDocument(printingSystem);
                // Cleared after the first build so no area is skipped on later builds of the link.
                link1.SkipArea = BrickModifier.None;

                // With no model the path is null, and Directory.Exists returns false for null, so
                // the folder scan is skipped and only the built-in image below is used.
                string customPath = model != null ? PersistenceUtil.GetFolderPath(model, Persistence.Providers.ModelerSpecialFolder.HeaderFooterImages) : null;
                if (Directory.Exists(customPath)) 
                {
                    foreach (string file in Directory.GetFiles(customPath))
                    {
                        string directory = file;
                        FileInfo originalFileInfo = new FileInfo(directory);

                        // A file whose name contains "Watermark.png", such as "MyWatermark.png",
                        // becomes the watermark image and is skipped by continue, so it never
                        // joins the header/footer images. If several files match, the last one
                        // enumerated wins.
                        if (originalFileInfo.Name.Contains("Watermark.png"))
                        {
                            Image img = null;
                            // Open a Stream and decode a PNG image
                            using (Stream imageStreamSource = new FileStream(originalFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.None))
                            {
                                // The image is decoded while the stream is still open; the using
                                // block closes the stream afterwards.
                                img = Bitmap.FromStream(imageStreamSource);
                                imageStreamSource.Close();
                            }

                            this.PrintingSystem.Watermark.Image = img;
                            continue;
                        }

                        // Matching is case-insensitive: "Logo.PNG" gives ".png" and is accepted,
                        // while the Tag keeps the original ".PNG".
                        string extension = originalFileInfo.Extension.ToLower();
                        if (extension == ".png" || extension == ".bmp" || extension == ".gif" || extension == ".jpg")
                        {
                            Image img = Image.FromFile(directory);
                            if (img != null)
                            {
                                img.Tag = originalFileInfo.Extension;
                                // Images are numbered in the order Directory.GetFiles returns
                                // them, and header/footer text refers to them by index, as in
                                // "[Image 0]".
                                link1.Images.Add(img);
                            }
                        }
                    }
                }

                // When no image was loaded, the built-in resource becomes image 0 so the default
                // footer placeholder below has something to show.
                if (link1.Images.Count == 0) 
                {
                    Image img = Resources.UI.Controls.Images.PoweredByPrireNorProcessModeler;
                    img.Tag = ".png";
                    link1.Images.Add(img);
                }

                // Only "Blue" and "Dark" change the bar skin; any other value keeps the skin set
                // in InitializeComponent.
                string styleSchema = Persistence.Properties.Settings.Default.StyleSchema;
                switch (styleSchema)
                { 
                    case "Blue":
                        this.barAndDockingController1.LookAndFeel.SkinName = "Blue";
                        break;
                    case "Dark":
                        this.barAndDockingController1.LookAndFeel.SkinName = "Black";
                        break;
                }

                // Add Header y Footer
                if (!string.IsNullOrEmpty(headerContent))
                {
                    // Header text is one string with sections separated by '|': "Title|[Page #]|"
                    // gives three entries, the last one empty. The header font is applied only
                    // when header text exists.
                    string[] arrayHeader = headerContent.Split('|');
                    PageHeaderArea areaHeader = pageHeaderFooter.Header as PageHeaderArea;

                    if (areaHeader != null)
                    {
                        areaHeader.Content.AddRange(arrayHeader);
                        if (defaultHeaderFont != null && !string.IsNullOrEmpty(defaultHeaderFont.Name))
                        {
                            pageHeaderFooter.Header.Font = defaultHeaderFont;
                        }
                    }
                }

                // Unlike the header area, the footer area is used below even when footerContent is
                // empty, so the default content can be inserted.
                PageFooterArea areaFooter = pageHeaderFooter.Footer as PageFooterArea;

                if (!string.IsNullOrEmpty(footerContent))
                {
                    string[] arrayFooter = footerContent.Split('|');
                    if (areaFooter != null)
                    {
                        areaFooter.Content.AddRange(arrayFooter);
                    }
                }


                // With no footer text, the footer gets two empty entries and "[Image 0]" in the
                // third slot, which shows the first image in link1.Images.
                if (areaFooter.Content.Count == 0) 
                {
                    areaFooter.Content.AddRange(new string[3] { "", "", "[Image 0]" });
                }

                // Footer Font
                if (defaultFooterFont != null && !string.IsNullOrEmpty(defaultFooterFont.Name))
                {
                    pageHeaderFooter.Footer.Font = defaultFooterFont;
                }

                // Generation the document
                link1.CreateDocument();

                // Paper Settings
                                
                if (!string.IsNullOrEmpty(size))
                {
                    // The document has just been rebuilt so it picks up the images, header and
                    // footer; paper and orientation are set afterwards. Unknown paper names fall
                    // back to Letter through getPaperKind.
                    printingSystem.PageSettings.PaperKind = this.getPaperKind(size);
                }

                // Only the exact string "Landscape" sets landscape; any other value leaves the
                // current orientation in place rather than forcing portrait.
                if (!string.IsNullOrEmpty(orientation) && orientation == "Landscape")
                {
                    this.PrintingSystem.PageSettings.Landscape = true;
                }

                // Margins
                if (printPreferencesMargin != null)
                {
                    // A stored margin of 0 means not set and keeps the current margin.
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767.
                    if (printPreferencesMargin.Bottom != 0)
                    {
                        printingSystem.PageSettings.BottomMargin = (int)Convert.ToInt16(printPreferencesMargin.Bottom);
                    }

                    if (printPreferencesMargin.Left != 0)
                    {
                        printingSystem.PageSettings.LeftMargin = (int)Convert.ToInt16(printPreferencesMargin.Left);
                    }

                    if (printPreferencesMargin.Right != 0)
                    {
                        printingSystem.PageSettings.RightMargin = (int)Convert.ToInt16(printPreferencesMargin.Right);
                    }

                    if (printPreferencesMargin.Top != 0)
                    {
                        printingSystem.PageSettings.TopMargin = (int)Convert.ToInt16(printPreferencesMargin.Top);
                    }

                    // Assign applies the margins together with the paper kind and orientation
                    // chosen above, so all three take effect as one page setup.
                    printingSystem.PageSettings.Assign(printingSystem.PageSettings.Margins, printingSystem.PageSettings.PaperKind, this.PrintingSystem.PageSettings.Landscape);
                }


                // The handlers below are attached only after End, so they do not fire for the
                // builds done in this constructor; they react to later changes made in the
                // preview.
                printingSystem.End();

                // Add event for set the margins
                link1.AfterCreateAreas += new System.EventHandler(this.link_AfterCreateAreas);
                this.PrintingSystem.AfterMarginsChange += new DevExpress.XtraPrinting.MarginsChangeEventHandler(this.PrintingSystem_AfterMarginsChange);
                this.PrintingSystem.PageSettingsChanged += new System.EventHandler(this.PrintingSystem_PageSettingsChanged);

                // Fit-to-width and scale are set on the finished document, after End.
                if (model != null)
                {
                    this.PrintingSystem.Document.AutoFitToPagesWidth = model.PrintPreferences.AutoFitToPagesWidth;
                    this.PrintingSystem.Document.ScaleFactor = model.PrintPreferences.ScaleFactor;
                }

                // Watermark
                if (model != null && model.PrintPreferences.Watermark != null)
                {
                    // Each watermark property is copied from the stored preferences; enum values
                    // stored as text are parsed by name, e.g. "MiddleCenter" to
                    // ContentAlignment.MiddleCenter. Only null is checked, so Enum.Parse throws
                    // ArgumentException for an empty or unknown name.
                    PrireNor.PM.BusinessEntities.User.PrintWatermark watermarkPrint = model.PrintPreferences.Watermark;

                    if (watermarkPrint.Font != null)
                    {
                        this.PrintingSystem.Watermark.Font = (Font)(Font)watermarkPrint.Font;
                    }

                    if (!string.IsNullOrEmpty(watermarkPrint.ForeColor))
                    {
                        this.PrintingSystem.Watermark.ForeColor = Color.FromArgb(Convert.ToInt32(watermarkPrint.ForeColor));
                    }

                    if (watermarkPrint.ImageAlign != null)
                    {
                        this.PrintingSystem.Watermark.ImageAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), watermarkPrint.ImageAlign);
                    }

                    this.PrintingSystem.Watermark.ImageTiling = watermarkPrint.ImageTiling;
                    this.PrintingSystem.Watermark.ImageTransparency = watermarkPrint.ImageTransparency;

                    if (watermarkPrint.ImageViewMode != null)
                    {
                        this.PrintingSystem.Watermark.ImageViewMode = (DevExpress.XtraPrinting.Drawing.ImageViewMode)Enum.Parse(typeof(DevExpress.XtraPrinting.Drawing.ImageViewMode), watermarkPrint.ImageViewMode);
                    }

                    if (watermarkPrint.PageRange != null)
                    {
                        // The stored page range is passed through as is.
                        this.PrintingSystem.Watermark.PageRange = watermarkPrint.PageRange;
                    }

                    if (!string.IsNullOrEmpty(watermarkPrint.Text))
                    {
                        this.PrintingSystem.Watermark.Text = watermarkPrint.Text;
                    }

                    // ShowBehind, ImageTiling and both transparency values are copied even when
                    // they hold defaults.
                    this.PrintingSystem.Watermark.ShowBehind = watermarkPrint.ShowBehind;

                    if (watermarkPrint.TextDirection != null)
                    {
                        this.PrintingSystem.Watermark.TextDirection = (DevExpress.XtraPrinting.Drawing.DirectionMode)Enum.Parse(typeof(DevExpress.XtraPrinting.Drawing.DirectionMode), watermarkPrint.TextDirection);
                    }

                    this.PrintingSystem.Watermark.TextTransparency = watermarkPrint.TextTransparency;
                }
            }               
        }

        /// <summary>
        /// Writes orientation and paper size from the preview back into the model each time page
        /// settings change. PaperKind.ToString gives names such as "A4" that getPaperKind maps
        /// back; a kind outside its list is stored under its own name but comes back as Letter when
        /// read.
        /// </summary>
        private void PrintingSystem_PageSettingsChanged(object sender, EventArgs args)
        {
            if (this.project != null)
            {
                if (this.PrintingSystem.PageSettings.Landscape)
                {
                    this.project.PrintPreferences.Orientation = "Landscape";
                }
                else
                {
                    this.project.PrintPreferences.Orientation = "Portrait";
                }

                this.project.PrintPreferences.Size = this.PrintingSystem.PageSettings.PaperKind.ToString();
            }            
        }

        /// <summary>
        /// Copies a changed margin into the model. A fractional value is rounded to the nearest
        /// integer, with halves going to the even one: 24.5 gives 24.
        /// </summary>
        private void PrintingSystem_AfterMarginsChange(object sender, DevExpress.XtraPrinting.MarginsChangeEventArgs args)
        {
            if (this.project != null)
            {
                // Side is a flags value, so the combined all-sides change is tested first and sets
                // every side to the same value; the checks below use equality and match only one
                // single side, leaving the others untouched.
                if (args.Side == (MarginSide.Bottom | MarginSide.Left | MarginSide.Right | MarginSide.Top))
                {
                    this.project.PrintPreferences.Margins.Bottom = Convert.ToInt32(args.Value);
                    this.project.PrintPreferences.Margins.Left = Convert.ToInt32(args.Value);
                    this.project.PrintPreferences.Margins.Right = Convert.ToInt32(args.Value);
                    this.project.PrintPreferences.Margins.Top = Convert.ToInt32(args.Value);
                    return;
                }

                if (args.Side == MarginSide.Bottom)
                {
                    this.project.PrintPreferences.Margins.Bottom = Convert.ToInt32(args.Value);
                    return;
                }

                if (args.Side == MarginSide.Left)
                {
                    this.project.PrintPreferences.Margins.Left = Convert.ToInt32(args.Value);
                    return;
                }

                if (args.Side == MarginSide.Right)
                {
                    this.project.PrintPreferences.Margins.Right = Convert.ToInt32(args.Value);
                    return;
                }

                if (args.Side == MarginSide.Top)
                {
                    this.project.PrintPreferences.Margins.Top = Convert.ToInt32(args.Value);
                }
            }
        }


        /// <summary>
        /// Runs after each later rebuild of link1 and reapplies the model's stored margins,
        /// orientation, paper size and page color, so the rebuilt pages keep the saved setup,
        /// including changes the other two handlers wrote back.
        /// </summary>
        private void link_AfterCreateAreas(object sender, System.EventArgs args)
        {
            if (this.project != null)
            {
                PrintMargin printPreferencesMargin = null;
                string orientation = string.Empty;
                string size = string.Empty;
                string pageColor = string.Empty;
                string headerContent = string.Empty;
                string footerContent = string.Empty;
                printPreferencesMargin = this.project.PrintPreferences.Margins;
                orientation = this.project.PrintPreferences.Orientation;
                size = this.project.PrintPreferences.Size;
                pageColor = this.project.PrintPreferences.PageColor;
                                    
                // Margins
                if (printPreferencesMargin != null)
                {
                    if (printPreferencesMargin.Bottom != 0)
                    {
                        this.PrintingSystem.PageSettings.BottomMargin = (int)Convert.ToInt16(printPreferencesMargin.Bottom);
                    }

                    if (printPreferencesMargin.Left != 0)
                    {
                        this.PrintingSystem.PageSettings.LeftMargin = (int)Convert.ToInt16(printPreferencesMargin.Left);
                    }

                    if (printPreferencesMargin.Right != 0)
                    {
                        this.PrintingSystem.PageSettings.RightMargin = (int)Convert.ToInt16(printPreferencesMargin.Right);
                    }

                    if (printPreferencesMargin.Top != 0)
                    {
                        this.PrintingSystem.PageSettings.TopMargin = (int)Convert.ToInt16(printPreferencesMargin.Top);
                    }

                    // Here margins are assigned before orientation and paper size, the reverse of
                    // the constructor's order.
                    this.PrintingSystem.PageSettings.Assign(this.PrintingSystem.PageSettings.Margins, this.PrintingSystem.PageSettings.PaperKind, this.PrintingSystem.PageSettings.Landscape);
                }

                // As in the constructor, a value other than "Landscape" leaves the orientation
                // unchanged.
                if (!string.IsNullOrEmpty(orientation) && orientation == "Landscape")
                {
                    this.PrintingSystem.PageSettings.Landscape = true;
                }

                if (!string.IsNullOrEmpty(size))
                {
                    this.PrintingSystem.PageSettings.PaperKind = this.getPaperKind(size);
                }

                if (!string.IsNullOrEmpty(pageColor))
                {
                    // The same packed ARGB value colors both the selected page border in the
                    // preview control and the page background.
                    this.PrintControl.SelectedPageBorderColor = Color.FromArgb(Convert.ToInt32(pageColor));
                    this.PrintingSystem.Graph.PageBackColor = Color.FromArgb(Convert.ToInt32(pageColor));
                }
            }
        }

        /// <summary>
        /// Draws the whole diagram as a single image at the top-left corner, sized to the image's
        /// Width and Height, with no border; does nothing when no image was given.
        /// </summary>
        private void onCreateDetailArea(object sender, CreateAreaEventArgs args)
        {
            if (this.image != null)
            {
                // Setting the modifier routes the drawn brick into the detail area.
                args.Graph.Modifier = BrickModifier.Detail;

                args.Graph.DrawImage(
                    this.image,
                    new RectangleF(new PointF(0, 0), new SizeF(this.image.Width, this.image.Height)),
                    BorderSide.None, Color.Black);
            }
        }

        /// <summary>
        /// Maps a stored paper name to a PaperKind by exact, case-sensitive match; any other name,
        /// including "a4" or an empty string, gives Letter.
        /// </summary>
        private PaperKind getPaperKind(string paperKind)
        {
            switch (paperKind)
            {
                case "Letter":
                    return PaperKind.Letter;
                case "Legal":
                    return PaperKind.Legal;
                case "Executive":
                    return PaperKind.Executive;
                case "A3":
                    return PaperKind.A3;
                case "A4":
                    return PaperKind.A4;
                case "A5":
                    return PaperKind.A5;
                case "A6":
                    return PaperKind.A6;
                case "B4JisRotated":
                    return PaperKind.B4JisRotated;
                case "B5JisRotated":
                    return PaperKind.B5JisRotated;
                case "Standard11x17":
                    return PaperKind.Standard11x17;
                case "Number10Envelope":
                    return PaperKind.Number10Envelope;
                case "DLEnvelope":
                    return PaperKind.DLEnvelope;
                case "C5Envelope":
                    return PaperKind.C5Envelope;
                case "B5Envelope":
                    return PaperKind.B5Envelope;
                case "MonarchEnvelope":
                    return PaperKind.MonarchEnvelope;
                case "Prc16K":
                    return PaperKind.Prc16K;
                case "B5":
                    return PaperKind.B5;
                case "JapaneseDoublePostcard":
                    return PaperKind.JapaneseDoublePostcard;
                case "JapanesePostcard":
                    return PaperKind.JapanesePostcard;
                default:
                    return PaperKind.Letter;
            }
        }   
    }
}
