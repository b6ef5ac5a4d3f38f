/*
 * Exports a flow chart diagram as a raster image or as SVG, optionally adding a watermarked logo
 * in the lower-right corner below the content, and can export only the currently selected
 * elements. A selected-elements export sets a flag, copies the selection into a list, clears the
 * selection, swaps in a fresh Render and saves to SVG in memory; while the flag and list are set,
 * the CreateRenderList override limits rendering to the copied elements. The logo flag is shared
 * state: both export overrides clear it when the documentation logo is disabled or missing, and it
 * stays cleared for later exports until it is set again. Picture and SVG exports follow the same
 * sizing steps: crop to the render list bounds with a 20-pixel margin, add 50 pixels of height,
 * then enforce a 500 by 200 minimum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;
using Crainiate.ERM4.Svg;
using Image = System.Drawing.Image;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Class that offers Picture creation extended capabilities 
    /// </summary>
    public class PictureFlowChart : BaseFlowChart
    {
        /// <summary>
        /// Backing field for UsePrireNorLogo; both export overrides may set it to false, and
        /// ExportSelectedElementsImage overrides it temporarily and then puts it back.
        /// </summary>
        private bool _usePrireNorLogo;
        /// <summary>
        /// Copy of the selection taken by CaptureSelection; null when nothing was selected or after
        /// RestoreSelection or Dispose releases it.
        /// </summary>
        private List<Element> _capturedSelection;
        /// <summary>
        /// True only during ExportSelectedElementsImage; together with a non-null
        /// _capturedSelection it makes CreateRenderList render only the captured elements.
        /// </summary>
        private bool _creatingSelectedElementsImage;

        public PictureFlowChart(ModelerRuntime modelerRuntime)
            : base(modelerRuntime)
        {
        }

        /// <summary>
        /// Designer-visible switch for the logo; the export overrides read the backing field
        /// directly and may turn it off.
        /// </summary>
        [Category("Behavior")]
        [Description("Determines whether or not to export the diagram image with a logo")]
        [DefaultValue(false)]
        public bool UsePrireNorLogo
        {
            get
            {
                return _usePrireNorLogo;
            }

            set
            {
                _usePrireNorLogo = value;
            }
        }

        /// <summary>
        /// Capture selected elements for future use
        /// </summary>
        public virtual void CaptureSelection()
        {
            // Any earlier capture is dropped first so a new capture never merges with an old one.
            if (_capturedSelection != null)
            {
                _capturedSelection.Clear();
                _capturedSelection = null;
            }

            List<Element> selectedElements = GetSelectedElements();

            // With nothing selected the field stays null, so a later selected-elements export
            // falls back to the full diagram's render list.
            if (selectedElements.Count > 0)
            {
                _capturedSelection = new List<Element>();
                foreach (var element in selectedElements)
                {
                    _capturedSelection.Add(element);
                }
            }
        }

        public override void CreateRenderList(RectangleF rect, bool sort)
        {
            // Only the captured elements are rendered, and the rect argument is ignored; sorting
            // then uses whatever comparer the render list already holds.
            if (_capturedSelection != null && _creatingSelectedElementsImage)
            {
                var renderList = RenderList;
                renderList.Clear();
                renderList.AddRange(_capturedSelection);

                if (sort)
                {
                    renderList.Sort();
                }
            }
            else
            {
                // The full render list is built by the base class and then gets
                // RenderListComparer.Instance as its sort comparer.
                base.CreateRenderList(rect, sort);
                RenderList.Comparer = RenderListComparer.Instance;
            }
        }

        /// <summary>
        /// Reverses CaptureSelection: deselects everything, reselects the captured elements, and
        /// releases the list.
        /// </summary>
        public virtual void RestoreSelection()
        {
            SelectElements(false);
            if (_capturedSelection != null)
            {
                foreach (var element in _capturedSelection)
                {
                    // Captured elements that do not implement ISelectable are skipped and stay
                    // unselected.
                    if (element is ISelectable)
                    {
                        ((ISelectable)element).Selected = true;
                    }
                }

                _capturedSelection.Clear();
                _capturedSelection = null;
            }
        }

        /// <summary>
        /// Maps each shape type to the formatter used for SVG output: the two connecting shape
        /// types use the line formatter, Port uses PortFormatter, and every other listed type uses
        /// the shape formatter. Being virtual, a subclass can register more types.
        /// </summary>
        protected virtual void AddSvgFormatters(SvgDocument svgDocument)
        {
            svgDocument.Formatters.Add(typeof(ActivityShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(TextAnnotationShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(ArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(BaseShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(PrirenorArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(ConnectingEventShape), typeof(SvgPrireNorLineFormatter));
            svgDocument.Formatters.Add(typeof(ConnectingShape), typeof(SvgPrireNorLineFormatter));
            svgDocument.Formatters.Add(typeof(CustomArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(DataObjectShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(EventShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(FlowObjectShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(FormattedTextArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(GatewayShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(GroupShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(HeaderArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(ImageArtifactShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(LaneShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(MilestoneShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(ParticipantShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(Shapes20.Port), typeof(PortFormatter));
            svgDocument.Formatters.Add(typeof(SubProcessShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(SwimlaneShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(TaskShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(DataStoreShape), typeof(SvgPrireNorShapeFormatter));
            svgDocument.Formatters.Add(typeof(TextShape), typeof(SvgPrireNorShapeFormatter));
        }

        /// <summary>
        /// Export only selected Elements to an image
        /// </summary>
        protected Image ExportSelectedElementsImage()
        {
            // The current Render, logo flag and selection are saved here so both the success path
            // and the catch block can put them back.
            var oldRenderList = Render;
            Image render = null;
            bool oldValUsePrireNorLogo = _usePrireNorLogo;
            try
            {
                // The logo is forced on only for the online modeler and off otherwise. The
                // caller's setting comes back from oldValUsePrireNorLogo once the save completes.
                _usePrireNorLogo = ModelerRuntime.ApplicationType == ApplicationType.ModelerOnLine; /*UsePrireNorLogo is only for ModelerOnLine*/

                // The flag must be set before SetRender and Save so that CreateRenderList, if the
                // save calls it, sees the captured list.
                _creatingSelectedElementsImage = true;
                CaptureSelection();
                // The selection is cleared only after it is captured, because CaptureSelection
                // reads the live selection.
                SelectElements(false);
                // A fresh Render is used for the save and the original is restored afterwards.
                SetRender(new Render());
                using (var stream = new MemoryStream())
                {
                    // The diagram is saved as SVG XML into memory and the bitmap is built from
                    // that stream; render stays null if either step fails.
                    Save(stream, SaveFormat.SvgXml);
                    render = new Bitmap(stream);
                }

                _usePrireNorLogo = oldValUsePrireNorLogo;
                RestoreSelection(); //this clear is the _capturedSelection
                SetRender(oldRenderList);
            }
            catch
            {
                // Any failure is swallowed after restoring state, so the caller gets null instead
                // of an exception.
                _usePrireNorLogo = oldValUsePrireNorLogo;
                RestoreSelection();
                SetRender(oldRenderList);
            }
            finally
            {
                // Always cleared, so normal rendering goes back to the full render list whether or
                // not the export succeeded.
                _creatingSelectedElementsImage = false;
            }

            return render;
        }

        protected override void ExportToPicture(Stream stream, ImageFormat format)
        {
          
            // The built-in logo is the default; a documentation logo, when configured, replaces
            // it.
            Bitmap poweredBy =
                        Images.PoweredByPrireNorProcessModeler;

            if (ModelerRuntime.DocumentationLogo != null)
            {
                poweredBy = ModelerRuntime.DocumentationLogo.Logo;
                // A logo type of None or a missing logo bitmap turns off the logo flag, which
                // sends the export down the plain base path below.
                if (ModelerRuntime.DocumentationLogo.DocLogoType == DocumentationLogoType.None ||
                    poweredBy == null)
                {
                    _usePrireNorLogo = false;
                }
            }

            if (_usePrireNorLogo)
            {
                // memStream is kept outside the try so the finally can dispose it if the base
                // export fails before the bitmap takes it over.
                MemoryStream memStream = null;
                try
                {
                    memStream = new MemoryStream();
                    // ClipExport is turned off for the base export and put back afterwards; the
                    // crop below then measures its offsets from the render list bounds in diagram
                    // coordinates.
                    bool oldUseMetaFile = Crainiate.ERM4.Component.Instance.ClipExport;
                    Crainiate.ERM4.Component.Instance.ClipExport = false;
                    base.ExportToPicture(memStream, format);
                    Crainiate.ERM4.Component.Instance.ClipExport = oldUseMetaFile;

                    using (var bitmapUnit = Bitmap.FromStream(memStream))
                    {
                        // Setting the reference to null keeps the finally from disposing the
                        // stream, which Image.FromStream needs kept open while the image is in
                        // use.
                        memStream = null;
                        // The render list is rebuilt over the whole diagram so its bounds give the
                        // area that actually holds shapes.
                        CreateRenderList(new RectangleF(0.0f, 0.0f, DiagramSize.Width, DiagramSize.Height), true);
                        Rectangle contentRect = Rectangle.Round(RenderList.GetBounds());
                        // Example: bounds (100, 60, 300, 200) inflate to (80, 40, 340, 240),
                        // giving a 20-pixel margin on every side.
                        contentRect.Inflate(20, 20);

                        // The origin is clamped to no less than -20, so content lying further into
                        // negative coordinates is not given extra leading space.
                        if (contentRect.X < -20)
                        {
                            contentRect.X = -20;
                        }

                        if (contentRect.Y < -20)
                        {
                            contentRect.Y = -20;
                        }

                        contentRect.Height += 50; //Added extra heigth for the PoweredBy image

                        // Remove all unused contents
                        using (var bitmapCropped = new Bitmap(contentRect.Width, contentRect.Height))
                        {
                            // Mono's GDI+ gives a new bitmap no resolution (Windows gives the screen's),
                            // which SetResolution below refuses; it then takes the diagram bitmap's.
                            if (bitmapCropped.VerticalResolution <= 0)
                            {
                                // Only a bitmap with no resolution is changed, and it takes the
                                // diagram bitmap's resolution so the two images line up when drawn
                                // together.
                                bitmapCropped.SetResolution(bitmapUnit.HorizontalResolution, bitmapUnit.VerticalResolution);
                            }

                            using (Graphics gC = Graphics.FromImage(bitmapCropped))
                            {
                                // Drawing at the negated crop origin moves the crop's top-left
                                // corner to (0, 0); with X = 80 the source pixel at 80 lands at
                                // column 0.
                                gC.DrawImage(bitmapUnit, -contentRect.X, -contentRect.Y);
                            }

                            // The logo's resolution is set to match the diagram bitmaps before it
                            // is drawn onto them.
                            poweredBy.SetResolution(
                                bitmapUnit.HorizontalResolution,
                                bitmapCropped.VerticalResolution);

                            // FIXED SIZE
                            int poweredByBottom = bitmapCropped.Height + poweredBy.Height;
                            // The final image is at least 500 wide and 200 tall. Example: a
                            // 400x300 crop with a 150x40 logo gives a height of 340 and a size of
                            // 500x340.
                            Size newImageSize = new Size(
                                bitmapCropped.Width > 500 ? bitmapCropped.Width : 500,
                                poweredByBottom > 200 ? poweredByBottom : 200);

                            using (var bitmap = new Bitmap(newImageSize.Width, newImageSize.Height))
                            {
                                // The logo sits 20 pixels from the right edge and 10 from the
                                // bottom; for the 500x340 example that gives (330, 290).
                                Point p = new Point(bitmap.Width - poweredBy.Width - 20, bitmap.Height - poweredBy.Height - 10);
                                using (Graphics gP = Graphics.FromImage(bitmap))
                                {
                                    gP.SmoothingMode = SmoothingMode.AntiAlias;
                                    // A white fill first, because the new bitmap starts
                                    // transparent and the crop may be smaller than the final size.
                                    gP.Clear(Color.White);

                                    // Paint old image at the origin
                                    gP.DrawImage(bitmapCropped, new Point(0, 0));

                                    // Paint edited image watermarked
                                    gP.DrawImage(
                                        poweredBy,
                                        new Rectangle(p, poweredBy.Size),
                                        0,
                                        0,
                                        poweredBy.Width,
                                        poweredBy.Height,
                                        GraphicsUnit.Pixel,
                                        BitmapUtil.GetWaterMarkImageAttributes());
                                }

                                // Write on stream
                                bitmap.Save(stream, format);
                            }
                        }
                    }
                }
                finally
                {
                    // Only non-null if the base export or Bitmap.FromStream failed before
                    // ownership moved to the bitmap.
                    if (memStream != null)
                    {
                        memStream.Dispose();
                    }
                }
                
            }
            else
            {
                // With no logo the base export writes straight to the caller's stream, with no
                // cropping or resizing.
                base.ExportToPicture(stream, format);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All of the exceptions have to be re-thrown")]
        protected override void ExportToSvg(Stream stream)
        {
            try
            {
                // The xmlns value is added as an attribute on the root element before the diagram
                // is added.
                SvgDocument document = new SvgDocument();
                document.DocumentElement.SetAttribute("xmlns", "http://www.w3.org/2000/svg");

                // Formatters have to be registered before AddDiagram so that each shape is written
                // with its matching formatter.
                AddSvgFormatters(document);

                document.AddDiagram(this);
                CreateRenderList(new RectangleF(0.0f, 0.0f, DiagramSize.Width, DiagramSize.Height), true);
                // Same 20-pixel margin as the picture export, taken from the full render list
                // bounds.
                Rectangle contentRect = Rectangle.Round(RenderList.GetBounds());
                contentRect.Inflate(20, 20);

                // first take these thins into account (just in case the shapes are translated with respect to the size of the diagram)
                contentRect.Width += contentRect.X;
                // Width and height become extents measured from the diagram origin. Example: (80,
                // 40, 340, 240) becomes 420 wide and 280 tall.
                contentRect.Height += contentRect.Y;

                // Then stabilize the origin
                if (contentRect.X < -20)
                {
                    contentRect.X = -20;
                }

                if (contentRect.Y < -20)
                {
                    contentRect.Y = -20;
                }

                // The 50 extra pixels are added even when no logo is drawn.
                contentRect.Height += 50; //Added extra heigth for the PoweredBy image

                Bitmap poweredBy = Images.PoweredByPrireNorProcessModeler;

                if (ModelerRuntime.DocumentationLogo != null)
                {
                    poweredBy = ModelerRuntime.DocumentationLogo.Logo;
                    // Same rule as the picture export: a None logo type or a missing bitmap turns
                    // the logo flag off.
                    if (ModelerRuntime.DocumentationLogo.DocLogoType == DocumentationLogoType.None ||
                        poweredBy == null)
                    {
                        _usePrireNorLogo = false;
                    }
                }

                var oldImageSize = contentRect.Height;
                if (poweredBy != null)
                {
                    // The logo height is added whenever a logo bitmap exists, even if the flag is
                    // off, so the page size does not depend on the flag.
                    oldImageSize += poweredBy.Height;
                }

                // FIXED SIZE
                int poweredByBottom = oldImageSize;
                // Same minimum of 500 by 200; the 420x330 example with a 40-pixel logo becomes
                // 500x370.
                var newImageSize = new Size(
                    contentRect.Width > 500 ? contentRect.Width : 500,
                    poweredByBottom > 200 ? poweredByBottom : 200);

                if (_usePrireNorLogo)
                {
                    // The logo is placed 20 pixels from the right edge and 10 from the bottom of
                    // the final SVG size.
                    Point p = new Point(newImageSize.Width - poweredBy.Width - 20, newImageSize.Height - poweredBy.Height - 10);
                    using (Bitmap bitMap = new Bitmap(poweredBy.Width, poweredBy.Height))
                    {
                        // The logo is redrawn through the watermark attributes into a bitmap of
                        // its own size, so the embedded image is the watermarked version.
                        using (Graphics g = Graphics.FromImage(bitMap))
                        {
                            g.DrawImage(
                                        poweredBy,
                                        new Rectangle(0, 0, poweredBy.Width, poweredBy.Height),
                                        0,
                                        0,
                                        poweredBy.Width,
                                        poweredBy.Height,
                                        GraphicsUnit.Pixel,
                                        BitmapUtil.GetWaterMarkImageAttributes());
                        }

                        var imgNode = document.CreateElement("image");
                        imgNode.SetAttribute("x", p.X.ToString());
                        imgNode.SetAttribute("y", p.Y.ToString());
                        imgNode.SetAttribute("width", poweredBy.Width.ToString());
                        imgNode.SetAttribute("height", poweredBy.Height.ToString());
                        // The image data goes into an href attribute in the XLink namespace on an
                        // SVG image element at the computed position.
                        imgNode.SetAttribute("href", "http://www.w3.org/1999/xlink", SvgPrireNorShapeFormatter.image_href_constructor(bitMap));

                        document.DocumentElement.AppendChild(imgNode);
                    }
                }

                // The root svg element receives the final pixel width and height, which include
                // the margin, the logo space and the minimum size.
                var svgNode = document.SelectSingleNode("/svg");

                //write the mising attributes
                XmlAttribute attr = document.CreateAttribute("width");
                attr.Value = newImageSize.Width + "px";
                svgNode.Attributes.Append(attr);

                attr = document.CreateAttribute("height");
                attr.Value = newImageSize.Height + "px";
                svgNode.Attributes.Append(attr);

                document.Save(stream);
            }
            catch (Exception )
            {
                // Rethrows without changing the exception or its stack trace.
                throw;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The captured list is released after base disposal so no references to diagram
            // elements outlive the control.
            base.Dispose(disposing);
            if (_capturedSelection != null)
            {
                _capturedSelection.Clear();
                _capturedSelection = null;
            }
        }
    }
}
